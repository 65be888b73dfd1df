/*
 * Asset holding per-biome parallax data; GetAsset returns the first non-null entry for the biome,
 * or null when none matches.
 */
using System.Collections.Generic;
using System.Linq;
using WELDAZO.Terraria.Biomes;
using UnityEngine;

namespace WELDAZO.Terraria.Client.Parallax
{
	public class ParallaxBox : ScriptableObject
	{
		[SerializeField] private List<ParallaxBiomeData> _assets = new List<ParallaxBiomeData>();

		public ParallaxBiomeData GetAsset(BiomeId biomeId)
		{
			return _assets.FirstOrDefault(asset => asset != null && asset.BiomeId == biomeId);
		}
	}
}
