/*
 * The snow version of the 1x1 ground decoration tile keeps every base setting and only swaps the
 * digging sound for ice.
 */
using WELDAZO.Terraria.Client.Sound;
using WELDAZO.Terraria.Loot;
using Utilities;

namespace WELDAZO.Terraria.Tiles
{
	public class SnowGroundDecos1x1TileSettings : GroundDecos1x1TileSettings
	{
		public override SoundType SoundDuringDigging => SoundType.DigIce;
	}
}
