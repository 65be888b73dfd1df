/*
 * World-editing contract. Build places a TileData for a player in a given direction, and Destroy
 * removes a tile from a ChunkletLayer with an optional drop; both return bool. Flags let a caller
 * skip tile-entity and render updates.
 */
using System.Collections.Generic;
using WELDAZO.Terraria.Entities;
using WELDAZO.Terraria.Items;
using WELDAZO.Terraria.Tiles;
using Terraria.Enums;
using Terraria.Tiles;
using Utilities;

namespace WELDAZO.Terraria.WorldDatas
{
    public interface IBuildManager
    {
        bool Build(IPlayer player, MoveDirection buildDirection, Vector2i worldPos, TileData tileData, bool updateTileEntity = true, bool updateRender = true, bool ignoreEntity = false);
        bool Destroy(IPlayer player, bool drop, Vector2i worldPos, bool updateTileEntity = true, bool updateRender = true, ChunkletLayer layerId = ChunkletLayer.Main);
        bool ScoopLiquid(IPlayer player, Vector2i worldPos, int right, int left, bool updateRender);
        void CheckFallingBlock(Vector2i worldPos);
        bool CanBuildOverEntity(Dictionary<Vector2i, ItemId> buildCandidates, Vector2i worldPos);
        bool UpdateBrickStyle(IPlayer player, Vector2i worldPos, BrickStyle brickStyle);
    }        
}
