/*
 * Serializable pairing of a biome with an audio clip, set up in the Inspector.
 */
using System;
using WELDAZO.Terraria.Biomes;
using UnityEngine;

namespace WELDAZO.Terraria.Client.Sound
{
	[Serializable]
	public struct BiomeSound
	{
		public BiomeId BiomeId;
		public AudioClip Clip;
	}
}
