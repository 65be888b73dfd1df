/*
 * Sound contract covering sounds played at world positions, dig and build sounds, menu, biome and
 * weather audio, and a laser sound that callers switch on or off. ActivateLaserSound activates by
 * default.
 */
using Terraria.Enums;
using WELDAZO.Terraria.Biomes;
using WELDAZO.Terraria.Tiles;
using UnityEngine;

namespace WELDAZO.Terraria.Client.Sound
{
	public interface ISoundController
	{
		void PlaySound(SoundType type, Vector2 worldPos);
		void PlayDigSound(SoundType type, Vector2 worldPos);
		void StopDigPlaying();
		void SetMenuSound();
		void SetBiomeSound(BiomeId biomeId);
		void SetWeatherSound(WeatherType weatherType, Transform parent);
		void PlayBuildSound(TileSettings settings, Vector2 worldPos);
		void ActivateLaserSound(Vector2 worldPos, bool activate = true);
	}
}
