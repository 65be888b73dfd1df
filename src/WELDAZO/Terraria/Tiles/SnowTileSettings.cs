/*
 * Snow block settings: a solid block that uses the regular build manager and the snow digging
 * sound, with a pale blue map color.
 */
using Terraria.Enums;
using WELDAZO.Terraria.Client.Sound;
using WELDAZO.Terraria.Loot;
using WELDAZO.Terraria.WorldDatas;
using UnityEngine;

namespace WELDAZO.Terraria.Tiles
{
	public class SnowTileSettings : TileSettings
	{
		public override bool IsCollider => true;

		public override Color32 Color => new Color32(211, 236, 241, 0);
		public override BuildManagerType BuildManagerType => BuildManagerType.Regular;
		public override SoundType SoundDuringDigging => SoundType.DigSnow;

		public override bool MultipleTiles => true;

		/// <summary>
		/// This is half of the TileSettings default of 100.
		/// </summary>
		public override float DigTimeMultiplyer => 50.0f;
	}
}
