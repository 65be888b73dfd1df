/*
 * Hit effect for a tile: PlayHit moves it onto a tile, points the hit renderer's shared material
 * at that tile's area of its chunklet texture, sets its block light and starts the hit particles
 * unless they are already running. StopHit halts them, and OnDestroy clears the textures from both
 * shared materials.
 */
using WELDAZO.Terraria;
using WELDAZO.Terraria.Helpers;
using WELDAZO.Terraria.Tiles;
using Terraria.Enums;
using UnityEngine;
using Utilities;
using static WELDAZO.Terraria.ServiceLocator.Main;

namespace WELDAZO.Terraria.Client
{
	public class TileParticle : MonoBehaviour
	{
		#region SerializeFields
		[SerializeField] private ParticleSystem _blockHit = default;
		[SerializeField] private Renderer _hitRenderer = default;
		[SerializeField] private ParticleSystem _blockDig = default;
		[SerializeField] private Renderer _digRenderer = default;
		#endregion


		/// <summary>
		/// The shared materials can be used by other renderers, so the texture references set on
		/// them are cleared when this object goes.
		/// </summary>
		private void OnDestroy()
		{
			_hitRenderer.sharedMaterial.mainTexture = null;
			_digRenderer.sharedMaterial.mainTexture = null;
		}

		public void PlayHit(Vector2i worldPos, TileData tileData, ChunkletLayer layer, Vector4 blockLight)
		{
			transform.position = worldPos.ToV3();
			SetTextureOffset(tileData, layer);
			// Unity's renderer.material gives this renderer its own material copy, so the light
			// value doesn't reach the shared material.
			_hitRenderer.material.SetVector("_BlockLight", blockLight);
			// Repeated hits keep one running effect instead of restarting it.
			if (!_blockHit.isPlaying)
			{
				_blockHit.Play();
			}
		}

		public void StopHit()
		{
			_blockHit.Stop();
		}

		private void SetTextureOffset(TileData tileData, ChunkletLayer layer)
		{
			// Layers other than Main and Wall keep UV (0,0).
			Vector2i uv = new Vector2i();

			switch (layer)
			{
				case ChunkletLayer.Main:
					uv = global::Terraria.Tiles.UVSet.GetUV(tileData.TileId, tileData.TileDecorId);
					break;

				case ChunkletLayer.Wall:
					uv = global::Terraria.Tiles.UVSet.GetUV(tileData.WallId, tileData.WallDecorId);
					break;
			}


			Vector2 tileSize = tileData.GetTileSize(layer);
		
			Texture tex = Instance.ResourceManager.GetChunkletMaterial((int)tileData.TileSettings(layer).Submesh).mainTexture;
	
			// With no texture, the material keeps its earlier texture and offset.
			if(tex == null)
			{
				return;
			}
			_hitRenderer.sharedMaterial.mainTexture = tex;
			// Offset is the UV index times the tile size: with tileSize.x 0.0625 and uv (3,2),
			// offset is (0.1875, 0.125) and scale is 0.0625 on both axes.
			_hitRenderer.sharedMaterial.mainTextureOffset = new Vector2(tileSize.x * uv.x, tileSize.x * uv.y);
			_hitRenderer.sharedMaterial.mainTextureScale = new Vector2(tileSize.x, tileSize.x);
		}
	}
}
