/*
 * Solid, opaque tile that, when a player uses it, finds the chunk holding the tile and asks the
 * explosion manager to fuse TNT there with ExplosionPower 4 and the using player.
 */
using WELDAZO.Terraria.Entities;
using WELDAZO.Terraria.Helpers;
using WELDAZO.Terraria.ServiceLocator;
using WELDAZO.Terraria.WorldDatas;
using Utilities;

namespace WELDAZO.Terraria.Tiles
{
    public class TntTileSettings : TileSettings
    {
        public const byte ExplosionPower = 4;

        public override bool IsCollider => true;
        public override bool IsTransparent => false;

        public TntTileSettings() { }

        public override bool Use(IPlayer player, Vector2i worldPos, TileData tileData, IMainInstance mainInstance)
        {
            IgniteTNT(worldPos, mainInstance, player);
            return true;
        }

        private void IgniteTNT(Vector2i worldPos, IMainInstance mainInstance, IPlayer player = null)
        {
            IChunk chunk = mainInstance.World.GetChunk(Helper.WorldToChunkPosition(worldPos));
            // When GetChunk returns null the method returns without fusing, yet Use still reports
            // true to its caller.
            if (chunk == null)
                return;

            mainInstance.ExplosionManager.FuseTnt(worldPos, player, ExplosionPower);
        }
    }
}
