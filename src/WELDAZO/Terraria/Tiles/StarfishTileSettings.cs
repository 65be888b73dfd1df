/*
 * A starfish tile built on the herb settings that doesn't act as a light source, isn't broken by
 * swing attacks, and uses the stone digging sound.
 */
using WELDAZO.Terraria.Client.Sound;
using UnityEngine;

namespace WELDAZO.Terraria.Tiles
{
	public class StarfishTileSettings : HerbTileSettings
	{
		public override bool IsLightSource => false;
		public override Color32 Color => new Color32(228, 213, 173, 0); //Original CC: E4D5AD
		public override bool DestroyBySwingAttack => false;
		public override SoundType SoundDuringDigging => SoundType.DigStone;
	}
}
