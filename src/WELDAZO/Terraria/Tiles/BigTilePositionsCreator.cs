/*
 * Builds the local cell offsets of a multi-cell tile's footprint, one row at a time.
 */
using UnityEngine;

using Utilities;

namespace WELDAZO.Terraria.Tiles {
    public static class BigTilePositionsCreator {
        public static Vector2i[] GetRightTilePositions(byte sizeX, byte sizeY, bool isRightDirection) {
            Vector2i[] tiles = new Vector2i[sizeX * sizeY];
            for (int y = 0; y < sizeY; y++) {
                for (int x = 0; x < sizeX; x++) {
                    // The index is y * sizeX + x. Facing left mirrors x, so each row of a 3×2
                    // footprint runs 0, -1, -2.
                    tiles[y * sizeX + x] = isRightDirection ? new Vector2i(x, y) : new Vector2i(-x, y);
                }
            }
            return tiles;
        }
    }
}
