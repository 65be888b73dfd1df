/*
 * Describes a 2-by-1 workbench that sits bottom-anchored on a required collider. It lets entities
 * pass but collides for building, and it registers itself as the Workbench crafting station.
 */
using WELDAZO.Terraria.Client.Sound;
using WELDAZO.Terraria.Entities;
using WELDAZO.Terraria.ServiceLocator;
using WELDAZO.Terraria.WorldDatas;
using UnityEngine;
using Utilities;
using Terraria.Enums;

namespace WELDAZO.Terraria.Tiles
{
    public class WorkbenchTileSettings : BigTileSettings
    {
        public override byte SizeX => 2;
        public override byte SizeY => 1;
        public override bool IsCollider => false;
        public override bool IsColliderForBuild => true;
        public override Color32 Color => new Color32(191, 142, 111, 0);
        public override bool IsTransparent => true;
        public override Pivot Pivot => Pivot.Bottom;
        /// <summary>
        /// Like the campfire, it needs support beneath it, but there is no CanBuild override adding
        /// further checks such as the campfire's water test.
        /// </summary>
        public override bool NeedColliderUnder => true;
        public override BuildManagerType BuildManagerType => BuildManagerType.Regular;
        public override SoundType SoundDuringDigging => SoundType.DigWood;
        public override CraftingStation CraftingStation => CraftingStation.Workbench;
    }
}
