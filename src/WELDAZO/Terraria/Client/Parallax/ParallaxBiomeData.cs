/*
 * One biome's parallax set: the biome id, its layers with their speeds, and an optional cloud
 * layer. Parallaxing instantiates one of these per biome and fades it in and out through SetAlpha.
 */
using System.Collections.Generic;
using WELDAZO.Terraria.Biomes;
using UnityEngine;

namespace WELDAZO.Terraria.Client.Parallax {
	public class ParallaxBiomeData : MonoBehaviour {

		#region inspector
		[SerializeField] private BiomeId _biomeId;
		[SerializeField] private List<ParallaxLayerData> _layers;
		[SerializeField] private CloudsParallaxElement _clouds;
		#endregion

		#region Properties
		public BiomeId BiomeId {
			get { return _biomeId; }
		}

		public List<ParallaxLayerData> Layers {
			get { return _layers; }
		}

		public CloudsParallaxElement Clouds
		{
			get { return _clouds; }
		}
		#endregion

		public void SetAlpha(float alpha) {
			foreach (var layer in _layers) {
				layer.Element.SetAlpha(alpha);
			}

			// Clouds may be absent, so the call is skipped then.
			_clouds?.SetAlpha(alpha);
		}
	}
}
