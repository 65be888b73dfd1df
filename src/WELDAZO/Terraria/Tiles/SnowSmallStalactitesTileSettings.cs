/*
 * The snow version of the small stalactite tile keeps every base setting and only swaps the
 * digging sound for ice.
 */
using WELDAZO.Terraria.Client.Sound;
using WELDAZO.Terraria.Loot;
using Utilities;

namespace WELDAZO.Terraria.Tiles
{
	public class SnowSmallStalactitesTileSettings : SmallStalactitesTileSettings
	{
		public override SoundType SoundDuringDigging => SoundType.DigIce;
	}
}
