/*
 * Settings for a 2×2 chest that stands on solid ground and uses the chest build manager. Using any
 * of its cells first resolves the chest's origin. It then looks up the stored chest for that
 * position and tile id and tries to lock it to the player. The chest UI opens only when that lock
 * succeeds.
 */
using WELDAZO.Terraria.Client.GUI;
using WELDAZO.Terraria.Client.Sound;
using WELDAZO.Terraria.Entities;
using WELDAZO.Terraria.Entities.Tiles;
using WELDAZO.Terraria.ServiceLocator;
using UnityEngine;

using Utilities;

namespace WELDAZO.Terraria.Tiles {
    public class ChestTileSettings : BigTileSettings
    {
        public ChestTileSettings() { }

        public override byte SizeX => 2;
        public override byte SizeY => 2;
        public override bool IsCollider => false;
        public override bool IsColliderForBuild => true;
        public override global::Terraria.Enums.Pivot Pivot => global::Terraria.Enums.Pivot.Bottom;
        public override bool IsTransparent => true;
        public override Color32 Color => new Color32(233, 207, 94, 0);
        public override bool NeedColliderUnder => true;
        public override SoundType SoundDuringDigging => SoundType.DigWood;
        public override global::Terraria.Enums.BuildManagerType BuildManagerType => global::Terraria.Enums.BuildManagerType.Chest;
        public override bool IsIgnoreLava => true;

        public override bool Use(IPlayer player, Vector2i worldPos, TileData tileData, IMainInstance mainInstance) {
            Chest chest = mainInstance.TileEntityManager.GetChest(TileMainPosition(tileData, worldPos), tileData.TileId);
            if (chest != null) {
                // The lock result is also the return value, so false means either that the lock
                // failed or that no chest was found.
                bool isLocked = chest.Lock(player);
                if (isLocked) {
                    GameUI.Instance.OpenChest(chest);
                }

                return isLocked;
            }

            return false;
        }
    }
}
