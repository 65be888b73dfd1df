/*
 * Drives the background layers as the camera moves. For each biome it instantiates the biome's
 * parallax set from ParallaxBox, crossfades from the old set over half a second, and lines up
 * matching layers while both are visible. Every update scrolls the current set, any set still
 * fading out, and the hell layers, which belong to no biome and always scroll. Vertical limits for
 * each layer are chosen from the camera's world layer and the layer's own. UpdateParallax does
 * nothing until Init has run and SetBiome has created a set.
 */
using System.Collections;
using System.Linq;
using WELDAZO.Terraria.Biomes;
using WELDAZO.Terraria.Light;
using WELDAZO.Terraria.ServiceLocator;
using UnityEngine;
using WorldLayer = global::Terraria.Enums.WorldLayer;

namespace WELDAZO.Terraria.Client.Parallax {
	public class Parallaxing : MonoBehaviour {
		#region inspector
		/// <summary>
		/// Underworld layers shared by all biomes; they are scrolled and limited on every update
		/// and never faded.
		/// </summary>
		[SerializeField] private System.Collections.Generic.List<ParallaxLayerData> _hellLayers;
		#endregion

		private const float FADE_DURATION = 0.5f;
		#region private
		private ParallaxBiomeData _currentParallaxData;
		private ParallaxBiomeData _previousParallaxData;
		/// <summary>
		/// Camera position at the end of the last update; Scroll measures movement from it, and an
		/// unchanged position skips the update.
		/// </summary>
		private Vector2 _lastFramePos;
		private bool _initialized;
		private BiomeId _biomeId;
		/// <summary>
		/// World layer the camera was last in; limits are only recomputed when this changes.
		/// </summary>
		private WorldLayer _worldLayer;
		private Coroutine _fadeCoroutine;
		#endregion

		public void Init() {
			_initialized = true;
			// Back light for the underworld scaled by 1/127, written into the first two channels
			// of the static light.
			var alpha = LightController.GetLightForBack(WorldLayer.Underworld) / 127f;
			for (int i = 0; i < _hellLayers.Count; i++) {
				_hellLayers[i].Element.SetStaticLight(new Vector4(alpha, alpha, 0f, 0f));
			}
		}

		public void SetBiome(BiomeId biomeId, Vector3 trPosition) {
			// The stored id is updated before the fallback, so a biome with no asset still counts
			// as current and later calls with it return at once.
			if(_biomeId == biomeId)
				return;
			_biomeId = biomeId;

			var parallax = Main.Instance.WorldObjects.ParallaxBox.GetAsset(biomeId);
			if (parallax == null) {
				// Biomes without an asset use the Forest set.
				parallax = Main.Instance.WorldObjects.ParallaxBox.GetAsset(BiomeId.Forest);
			}
			
			// Avoids restarting the fade when the fallback gives the set already shown, for
			// example moving between two biomes that both fall back to Forest.
			if(_currentParallaxData != null && _currentParallaxData.BiomeId == parallax.BiomeId)
				return;
			
			// Keeps this object at the camera's x and at height 0.
			transform.position = new Vector3(trPosition.x, 0f);
			ReplaceParallax(parallax);
			// Limits are forced here because the new set has never had them applied, even if the
			// camera's world layer has not changed.
			UpdateParallaxInternal(_currentParallaxData, trPosition, true);
			for (int i = 0; i < _currentParallaxData.Layers.Count; i++) {
				var layer = _currentParallaxData.Layers[i].WorldLayer;
				// Only cavern and underground layers get the static light, taken from the back
				// light for their own world layer.
				if (NeedToUpdateBlockLight(layer)) {
					_currentParallaxData.Layers[i].Element.SetStaticLight(
						new Vector4(
							LightController.GetLightForBack(layer) / 127f, 
							0f, 
							0f, 
							0f));
				}
			}
		}

		public void UpdateParallax(Vector3 position, bool force) {
			if (!_initialized) {
				return;
			}

			Vector2 pos = position;
			if (_lastFramePos == pos) {
				return;
			}

			if (_currentParallaxData == null) {
				return;
			}

			// With force, the last position becomes the new one first, so every Scroll below gets
			// a zero delta. The layers are refreshed at the new height without horizontal
			// movement. For example, last (10,5) and new (15,5) give a delta of (0,0).
			if (force){
				_lastFramePos = position;
			}
			
			UpdateParallaxInternal(_currentParallaxData, pos);
			
			// A set that is still fading out keeps scrolling so it stays aligned with the new one.
			if(_previousParallaxData != null)
				UpdateParallaxInternal(_previousParallaxData, pos);
			
			Scroll(_currentParallaxData, pos);
			_lastFramePos = position;
			transform.position = new Vector3(_lastFramePos.x, 0f);
		}

		private void UpdateParallaxInternal(ParallaxBiomeData parallax, Vector2 position, bool forceCheckLimits = false)
		{
			CheckLimits(parallax, position.y, forceCheckLimits);
			Scroll(parallax, position);
		}

		private void Scroll(ParallaxBiomeData parallax, Vector2 position) {
			// The delta is taken from _lastFramePos, which changes only at the end of
			// UpdateParallax, so every Scroll call in one update uses the same delta.
			var pos = position - _lastFramePos;
			for (int i = 0; i < parallax.Layers.Count; i++) {
				parallax.Layers[i].Element.Scroll(pos, position.y, parallax.Layers[i].HorizontalSpeed,
					parallax.Layers[i].VerticalSpeed);
			}

			for (int i = 0; i < _hellLayers.Count; i++) {
				_hellLayers[i].Element.Scroll(pos, position.y, _hellLayers[i].HorizontalSpeed,
					_hellLayers[i].VerticalSpeed);
			}
		}

		private void DisposePreviousParallax() {
			if (_previousParallaxData != null)
				Destroy(_previousParallaxData.gameObject);
			_previousParallaxData = null;
		}

		/// <summary>
		/// Stopping a running fade and destroying its old set first means at most two sets exist at
		/// once. The new set starts fully transparent, and its clouds take over the old clouds'
		/// shift and positions, or are scattered when there were none.
		/// </summary>
		private void ReplaceParallax(ParallaxBiomeData parallax) {
			if (_fadeCoroutine != null) {
				StopCoroutine(_fadeCoroutine);
				DisposePreviousParallax();
			}
			
			_previousParallaxData = _currentParallaxData;
			var oldClouds = _currentParallaxData?.Clouds;
			_currentParallaxData = Instantiate(parallax, transform, false);
			_currentParallaxData.SetAlpha(0f);
			_currentParallaxData.Clouds?.UpdateCloudsPositions(oldClouds);
			_fadeCoroutine = StartCoroutine(FadeParallaxRoutine());
		}

		/// <summary>
		/// Layers are paired by ParallaxLayer, and each frame the new layer is moved to the old
		/// one's position. Alpha runs from t / 0.5: at t = 0.25 both sets have 0.5. Without a
		/// previous set the new one becomes opaque at once.
		/// </summary>
		private IEnumerator FadeParallaxRoutine() {
			var t = FADE_DURATION;
			if (_previousParallaxData != null) {
				var matches = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<int, int>>();
				for (var i = 0; i < _previousParallaxData.Layers.Count; i++) {
					var match = _currentParallaxData.Layers.FirstOrDefault(l => l.ParallaxLayer == _previousParallaxData.Layers[i].ParallaxLayer);
					if (match != null) {
						matches.Add(new System.Collections.Generic.KeyValuePair<int, int>(i,_currentParallaxData.Layers.IndexOf(match)));
					}
				}
				while (t > 0f) {
					float alpha = t / FADE_DURATION;
					_previousParallaxData.SetAlpha(alpha);
					_currentParallaxData.SetAlpha(1f - alpha);
					for (int i = 0; i < matches.Count; i++) {
						_currentParallaxData.Layers[matches[i].Value].Element.SetPosition(
							_previousParallaxData.Layers[matches[i].Key].Element.Position);
					}

					yield return null;
					// Time is subtracted after the yield, so the first frame always shows the old
					// set fully opaque.
					t -= Time.deltaTime;
				}
				DisposePreviousParallax();
			}

			_currentParallaxData.SetAlpha(1f);
			_fadeCoroutine = null;
		}

		private void CheckLimits(ParallaxBiomeData parallax, float height, bool force) {
			// The camera height is cast to int to look up its world layer.
			var newLayer = Main.Instance.World.WorldPosToLayer((int) height);
			// _worldLayer is shared across calls, so when the current set updates it, the call for
			// the fading set in the same update sees no change unless forced.
			if (_worldLayer != newLayer || force) {
				_worldLayer = newLayer;
				for (int i = 0; i < parallax.Layers.Count; i++) {
					CheckLayerLimits(parallax.Layers[i].Element, parallax.Layers[i].WorldLayer);
				}

				for (int i = 0; i < _hellLayers.Count; i++) {
					CheckLayerLimits(_hellLayers[i].Element, WorldLayer.Underworld);
				}
			}
		}

		/// <summary>
		/// Sets min and max height from a table keyed by the camera's world layer, then the layer's
		/// world layer; other combinations leave limits unchanged. For example, with the camera in
		/// Underworld a Space layer gets world height to world height + 85, while from Space or
		/// Surface it gets 825 to world height + 85. The Space and Surface camera rows are
		/// identical.
		/// </summary>
		private void CheckLayerLimits(ParallaxElement parallax, WorldLayer worldLayer) {
			switch (_worldLayer) {
				case WorldLayer.Space:
					if (worldLayer == WorldLayer.Space) {
						parallax.SetMinLimit(825f);
						parallax.SetMaxLimit(Main.Instance.World.Size.y + 85f);
					}
					else if (worldLayer == WorldLayer.Surface) {
						parallax.SetMinLimit(825f);
						parallax.SetMaxLimit(1056f);
					}
					else if (worldLayer == WorldLayer.Underground || worldLayer == WorldLayer.Caverns) {
						parallax.SetMinLimit(594f);
						parallax.SetMaxLimit(825f);
					}
					else if (worldLayer == WorldLayer.Underworld) {
						parallax.SetMinLimit(-683f);
						parallax.SetMaxLimit(152f);
					}

					break;
				case WorldLayer.Surface:
					if (worldLayer == WorldLayer.Space) {
						parallax.SetMinLimit(825f);
						parallax.SetMaxLimit(Main.Instance.World.Size.y + 85f);
					}
					else if (worldLayer == WorldLayer.Surface) {
						parallax.SetMinLimit(825f);
						parallax.SetMaxLimit(1056f);
					}
					else if (worldLayer == WorldLayer.Underground || worldLayer == WorldLayer.Caverns) {
						parallax.SetMinLimit(594f);
						parallax.SetMaxLimit(825f);
					}
					else if (worldLayer == WorldLayer.Underworld) {
						parallax.SetMinLimit(-683f);
						parallax.SetMaxLimit(152f);
					}
					break;
				case WorldLayer.Caverns:
				case WorldLayer.Underground:
					if (worldLayer == WorldLayer.Space) {
						parallax.SetMinLimit(825f);
						parallax.SetMaxLimit(Main.Instance.World.Size.y + 85f);
					}
					else if (worldLayer == WorldLayer.Surface) {
						parallax.SetMinLimit(825f);
						parallax.SetMaxLimit(1498f);
					}
					else if (worldLayer == WorldLayer.Underground || worldLayer == WorldLayer.Caverns) {
						parallax.SetMinLimit(152f);
						parallax.SetMaxLimit(825f);
					}
					else if (worldLayer == WorldLayer.Underworld) {
						parallax.SetMinLimit(-521f);
						parallax.SetMaxLimit(152f);
					}
					break;
				case WorldLayer.Underworld:
					if (worldLayer == WorldLayer.Space) {
						parallax.SetMinLimit(Main.Instance.World.Size.y);
						parallax.SetMaxLimit(Main.Instance.World.Size.y + 85f);
					}
					else if (worldLayer == WorldLayer.Surface) {
						parallax.SetMinLimit(825f);
						parallax.SetMaxLimit(1056f);
					}
					else if (worldLayer == WorldLayer.Underground || worldLayer == WorldLayer.Caverns) {
						parallax.SetMinLimit(152f);
						parallax.SetMaxLimit(314f);
					}
					else if (worldLayer == WorldLayer.Underworld) {
						parallax.SetMinLimit(-10f);
						parallax.SetMaxLimit(152f);
					}
					break;
			}
		}
		
		/// <summary>
		/// Cavern and underground layers are the only ones relit when the biome changes.
		/// </summary>
		private bool NeedToUpdateBlockLight(WorldLayer layer) {
			return layer == WorldLayer.Caverns || layer == WorldLayer.Underground;
		}
	}
}
