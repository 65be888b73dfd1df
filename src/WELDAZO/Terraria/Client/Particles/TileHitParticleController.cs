/*
 * Turns a pooled particle view into a burst textured with the hit tile's image and tinted by the
 * light at the hit spot. Init selects the tile's atlas cell and lights the renderer, and the view
 * disposes itself once its particles stop.
 */
using Terraria.Enums;
using Terraria.Tiles;
using WELDAZO.Terraria.Helpers;
using WELDAZO.Terraria.ServiceLocator;
using WELDAZO.Terraria.Tiles;
using UnityEngine;

namespace WELDAZO.Terraria.Client.Particles
{
    public class TileHitParticleController : ParticleController
    {
        public TileHitParticleController(IMainInstance container, ParticleType particleType) : base(container, particleType)
        {
            // Resets the scale of the view taken from the pool.
            View.transform.localScale = Vector3.one;
        }

        public void Init(Vector2 worldPos, TileData tileData, ChunkletLayer layer)
        {
            var tilePos = UVSet.GetUV(tileData.TileId, tileData.TileDecorId);
            var tileSize = Helper.GetTileSize(tileData, layer);
            var tileTexture = GetTexture(tileData, layer);
            
            // Without a texture, Init returns before positioning the view or hooking OnStop.
            if (tileTexture == null)
            {
                return;
            }

            var renderer = View.GetComponent<Renderer>();
            View.transform.position = worldPos;
            View.OnStop += OnParticlesStop;

            if (renderer != null)
            {
                // Texture, offset and scale are set on the shared material, while the light below
                // uses renderer.material, which Unity instantiates per renderer.
                renderer.sharedMaterial.mainTexture = tileTexture;
                renderer.sharedMaterial.mainTextureOffset = new Vector2(tileSize.x * tilePos.x, tileSize.x * tilePos.y);
                renderer.sharedMaterial.mainTextureScale = new Vector2(tileSize.x, tileSize.x);
                
                var light = Container.World.GetLightData(worldPos.ToV2i());
                // Light levels are divided by 127 to map them into 0–1; a SkyLight of 127 gives 1.
                var skyLight = light.SkyLight * 1f / 127f;
                var blockLight = light.BlockLight * 1f / 127f;

                var match = new Vector4(skyLight, blockLight, 1f, 0);
                renderer.material.SetVector("_BlockLight", match);
            }
        }

        private void OnParticlesStop()
        {
            View.OnStop -= OnParticlesStop;
            View.Dispose();
        }

        private Texture GetTexture(TileData tileData, ChunkletLayer layer)
        {
            return Container.ResourceManager.GetChunkletMaterial((int) tileData.TileSettings(layer).Submesh)
                .mainTexture;
        }
    }
}
