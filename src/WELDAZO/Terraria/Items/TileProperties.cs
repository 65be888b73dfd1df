/*
 * Immutable holder for an item's tile type; Clone builds a new instance from the same value.
 */
using System;
using Terraria.Enums;

namespace WELDAZO.Terraria.Items
{
    public class TileProperties : ICloneable
    {
        public TileProperties(TileType tileType = TileType.None)
        {
            TileType = tileType;
        }

        public TileType TileType { get; }

        public object Clone()
        {
            return new TileProperties(TileType);
        }
    }
}
