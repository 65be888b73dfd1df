/*
 * The snow version of the large stalactite tile keeps every base setting and only swaps the
 * digging sound for ice.
 */
using WELDAZO.Terraria.Client.Sound;
using WELDAZO.Terraria.Loot;
using Utilities;

namespace WELDAZO.Terraria.Tiles
{
	public class SnowLargeStalactitesTileSettings : LargeStalactitesTileSettings
	{
		public override SoundType SoundDuringDigging => SoundType.DigIce;
	}
}
