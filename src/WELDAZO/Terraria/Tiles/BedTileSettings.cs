/*
 * Settings for a 4×2 bed that must stand on solid ground and uses the bed build manager. Using the
 * bed moves the player's respawn point to the bed's main tile, but only if the world already has a
 * spawn record for that player. It then shows a spawn-changed alert, and the base Use decides the
 * return value.
 */
using WELDAZO.Terraria.Client.GUI;
using WELDAZO.Terraria.Client.Sound;
using WELDAZO.Terraria.Entities;
using WELDAZO.Terraria.Entities.Players;
using WELDAZO.Terraria.Mesh;
using WELDAZO.Terraria.ServiceLocator;
using WELDAZO.Terraria.WorldDatas;
using Terraria.Enums;
using UnityEngine;

using Utilities;

namespace WELDAZO.Terraria.Tiles {
    public class BedTileSettings : BigTileSettings
    {
        public BedTileSettings() {}

        public override byte SizeX => 4;
        public override byte SizeY => 2;
        public override bool IsCollider => false;
        public override bool IsColliderForBuild => true;
        public override bool IsTransparent => true;
        public override Color32 Color => new Color32(191, 142, 111, 0);
        public override bool NeedColliderUnder => true;
        public override Pivot Pivot => Pivot.Bottom;
        public override BuildManagerType BuildManagerType => BuildManagerType.Bed;
        public override SoundType SoundDuringDigging => SoundType.DigWood;
        public override Submesh Submesh => Submesh.NonColliders;

        public override bool Use(IPlayer player, Vector2i worldPos, TileData tileData, IMainInstance mainInstance) {
            if (mainInstance.World.WorldData.SpawnPositions.TryGetValue(player.PlayerId, out var spawnPositionInfo)) {
                // TileMainPosition maps the used cell back to the bed's origin, so each of the
                // eight cells gives the same respawn point.
                spawnPositionInfo.RespawnPosition = TileMainPosition(tileData, worldPos);
            }
            // The alert is shown even when no spawn record was found and nothing changed.
            GameUI.Instance.ShowAlert(null, Main.Instance.LocalizationController.GetDescription(UIText.SpawnPointChanged), InfoView.AboveHotbar);
                
            return base.Use(player, worldPos, tileData, mainInstance);
        }
    }
}
