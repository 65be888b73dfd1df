/*
 * Configures a 3-by-2 campfire: a bottom-anchored, transparent light source that needs a collider
 * beneath it. Its placement check adds a water test on top of the base rules.
 */
using System.Collections.Generic;
using WELDAZO.Terraria.Client.Sound;
using WELDAZO.Terraria.Entities;
using WELDAZO.Terraria.ServiceLocator;
using WELDAZO.Terraria.WorldDatas;
using UnityEngine;
using Utilities;
using Terraria.Enums;

namespace WELDAZO.Terraria.Tiles
{
    internal class CampfireTileSettings : BigTileSettings
    {
		public override byte SizeX => 3;
		public override byte SizeY => 2;
		public override bool IsCollider => false;
		public override Color32 Color => new Color32(254, 121, 2, 0);
		public override bool IsColliderForBuild => true;
		public override bool IsTransparent => true;
		public override bool NeedColliderUnder => true;
		public override Pivot Pivot => Pivot.Bottom;
		public override bool IsLightSource => true;
		/// <summary>
		/// Both brightness bounds are set to the same value of 100.
		/// </summary>
		public override float BrightnessLow => 100;
		public override float BrightnessHigh => 100;
		public override SoundType SoundDuringDigging => SoundType.DigWood;
		public override BuildManagerType BuildManagerType => BuildManagerType.Campfire;
		/// <summary>
		/// This override only forwards to the base implementation, so using a campfire behaves as
		/// the base class defines.
		/// </summary>
		public override bool Use(IPlayer player, Vector2i worldPos, TileData tileData, IMainInstance mainInstance)
		{
			return base.Use(player, worldPos, tileData, mainInstance);
		}
		public override bool CanBuild(Vector2i worldPos, ItemId itemId, MoveDirection faceDirection, ChunkletLayer layer, IWorld world, out TileData[] oldBlocks, out Dictionary<Vector2i, ItemId> buildCandidates, out List<Vector2i> ground)
		{
			// The base check runs first and fills all three out parameters. Those values are
			// passed back unchanged whichever way the water test ends.
			if (base.CanBuild(worldPos, itemId, faceDirection, layer, world, out oldBlocks, out buildCandidates, out ground))
			{
				var center = world.GetTileData(worldPos);
				var left = world.GetTileData(worldPos + Vector2i.Left);
				var right = world.GetTileData(worldPos + Vector2i.Right);
				// Only the three cells in worldPos's row (x-1, x and x+1) are tested, and water in
				// any of them fails placement. Cells in the second row are not checked for water
				// here.
				return !center.ContainsWater() && !left.ContainsWater() && !right.ContainsWater();
			}
			return false;
		}
	}
}
