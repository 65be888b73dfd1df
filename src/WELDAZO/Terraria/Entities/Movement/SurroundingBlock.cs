/*
 * Immutable snapshot of one grid cell near an entity: its position, its tile data, whether it
 * blocks movement, and a world-space box built from the tile's height. Equality and hashing
 * combine all four values, so two snapshots match only when every one of them matches.
 */
using System;
using WELDAZO.Terraria.Helpers;
using WELDAZO.Terraria.Tiles;
using UnityEngine;
using Utilities;

namespace WELDAZO.Terraria.Entities.Movement
{
    public struct SurroundingBlock : IEquatable<SurroundingBlock>
    {
        public SurroundingBlock(Vector2i position, TileData tileData, bool isCollider, bool isEntityTile) : this()
        {
            TileData = tileData;
            Position = position;
            BoundBox = GetTileBounds(position, tileData);
            IsMovementCollider = isCollider;
        }
        
        public TileData TileData { get; }

        public Vector2i Position { get; }
        public Bounds BoundBox { get; }
        public bool IsMovementCollider { get; }

        private Bounds GetTileBounds(Vector2i position, TileData tileData)
        {
            if (EnumHelper.IsPlatform(tileData.TileId))
            {
                // A platform gets a box half the tile height tall, raised by 0.25. For example,
                // Height 1 at y 5 gives a centre of 5.25 and a size of 0.5, spanning 5.0 to 5.5,
                // which is the upper half of the cell.
                return new Bounds(position.ToV3() + new Vector3(0, tileData.Height / 2f - 0.5f + 0.25f), new Vector3(1, tileData.Height / 2f, 1));
            }
            // Other tiles start at the cell floor, y - 0.5, and rise by their height. Height 1 at
            // y 5 spans 4.5 to 5.5, and Height 0.5 spans 4.5 to 5.0.
            return new Bounds(position.ToV3() + new Vector3(0, tileData.Height / 2f - 0.5f), new Vector3(1, tileData.Height, 1));
        }

        public bool Equals(SurroundingBlock other)
        {
            return TileData.Equals(other.TileData) && Position.Equals(other.Position) && BoundBox.Equals(other.BoundBox) && IsMovementCollider == other.IsMovementCollider;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            return obj is SurroundingBlock && Equals((SurroundingBlock) obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                var hashCode = TileData.GetHashCode();
                hashCode = (hashCode * 397) ^ Position.GetHashCode();
                hashCode = (hashCode * 397) ^ BoundBox.GetHashCode();
                hashCode = (hashCode * 397) ^ IsMovementCollider.GetHashCode();
                return hashCode;
            }
        }
    }
}
