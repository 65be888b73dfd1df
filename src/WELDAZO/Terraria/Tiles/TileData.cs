/*
 * Value type describing one cell of the world: main tile id and decor, wall id and decor, liquid
 * type with a depth where 128 means full, facing, brick style, and a bit mask of the layers a
 * player placed. TileSettings resolves the settings for a chosen layer, and Height turns depth or
 * brick style into a fill fraction. Because it is a struct, the Update methods change only the
 * copy they are called on. They must be called on the stored value, such as an array element, to
 * take effect.
 */
using System.Runtime.InteropServices;
using WELDAZO.Terraria.Helpers;
using Terraria.Tiles;
using UnityEngine;

namespace WELDAZO.Terraria.Tiles
{
    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct TileData
    {
        public TileData(ItemId tileId = ItemId.Air,
                        byte tileDecorId = 0,
                        ItemId wallId = ItemId.Air,
                        byte wallDecorId = 0,
                        byte depth = 0,
                        global::Terraria.Tiles.LiquidType liquidType = global::Terraria.Tiles.LiquidType.None,
                        global::Terraria.Enums.MoveDirection faceDirection = global::Terraria.Enums.MoveDirection.Undefined,
                        global::Terraria.Tiles.BrickStyle brickStyle = global::Terraria.Tiles.BrickStyle.Full,
                        byte generatedByPlayerMask = 0)
        {
            // Resets every field to zero first, so each property's backing field is assigned
            // before the setters below run.
            this = new TileData();

            TileId = tileId;
            TileDecorId = tileDecorId;
            WallId = wallId;
            WallDecorId = wallDecorId;
            Depth = depth;
            FaceDirection = faceDirection;
            LiquidType = liquidType;
            BrickStyle = brickStyle;
            // After the reset IsGeneratedByPlayer is zero, so the result is just
            // generatedByPlayerMask.
            IsGeneratedByPlayer = (byte)(IsGeneratedByPlayer | generatedByPlayerMask);
        }

        public ItemId TileId { get; private set; }

        public ItemId WallId { get; private set; }

        public byte TileDecorId { get; private set; }

        public byte WallDecorId { get; private set; }

        public BrickStyle BrickStyle { get; private set; }

        public LiquidType LiquidType { get; private set; }

        /// <summary>
        /// Settable directly, unlike the other properties.
        /// </summary>
        public global::Terraria.Enums.MoveDirection FaceDirection { get; set; }

        /// <summary>
        /// One bit per layer, taken from Helper.GetGeneratedByPlayerMask.
        /// </summary>
        public byte IsGeneratedByPlayer { get; private set; }

        public byte Depth { get; private set; }

        /// <summary>
        /// For example, water at depth 64 gives 64 / 128 = 0.5; a dry tile gives 1 for a Full brick
        /// and 0.5 for any other style.
        /// </summary>
        public float Height => GetHeightFromDepth();

        public bool ContainsLiquid => LiquidType != global::Terraria.Tiles.LiquidType.None;

        /// <summary>
        /// Main and unknown layers use TileId, and Wall uses WallId. Liquid uses the Water or Lava
        /// settings, falling back to TileId when the cell holds no liquid.
        /// </summary>
        public TileSettings TileSettings(global::Terraria.Enums.ChunkletLayer layer = global::Terraria.Enums.ChunkletLayer.Main)
        {
            return layer switch
            {
                global::Terraria.Enums.ChunkletLayer.Main => TileSettingsSet.GetTileSettings(TileId),
                global::Terraria.Enums.ChunkletLayer.Wall => TileSettingsSet.GetTileSettings(WallId),
                global::Terraria.Enums.ChunkletLayer.Liquid => LiquidType switch
                {
                    global::Terraria.Tiles.LiquidType.Water => TileSettingsSet.GetTileSettings(ItemId.Water),
                    global::Terraria.Tiles.LiquidType.Lava => TileSettingsSet.GetTileSettings(ItemId.Lava),
                    _ => TileSettingsSet.GetTileSettings(TileId)
                },
                _ => TileSettingsSet.GetTileSettings(TileId)
            };
        }

        /// <summary>
        /// Omitted arguments reset to their defaults, so calling it with only tileId clears decor
        /// and facing and sets BrickStyle to Full; the player bit is only ever added, never
        /// cleared.
        /// </summary>
        public void UpdateMainTile(
            ItemId tileId = ItemId.Air,
            BrickStyle brickStyle = BrickStyle.Full,
            byte tileDecorId = 0,
            global::Terraria.Enums.MoveDirection faceDirection = global::Terraria.Enums.MoveDirection.Undefined,
            bool isGeneratedByPlayer = false)
        {
            TileId = tileId;
            TileDecorId = tileDecorId;
            FaceDirection = faceDirection;
            BrickStyle = brickStyle;

            if (isGeneratedByPlayer)
            {
                IsGeneratedByPlayer |= Helper.GetGeneratedByPlayerMask(global::Terraria.Enums.ChunkletLayer.Main);
            }
        }

        /// <summary>
        /// Same pattern for the wall layer; the wall's player bit is only added.
        /// </summary>
        public void UpdateWallTile(ItemId wallId = ItemId.Air, byte wallDecorId = 0, bool isGeneratedByPlayer = false)
        {
            WallId = wallId;
            WallDecorId = wallDecorId;

            if (isGeneratedByPlayer)
            {
                IsGeneratedByPlayer |= Helper.GetGeneratedByPlayerMask(global::Terraria.Enums.ChunkletLayer.Wall);
            }
        }

        /// <summary>
        /// Depth is stored as given; Height expects 0..128.
        /// </summary>
        public void UpdateLiquid(LiquidType liquidType, byte depth, bool isGeneratedByPlayer = false)
        {
            LiquidType = liquidType;
            Depth = depth;

            if (isGeneratedByPlayer)
            {
                IsGeneratedByPlayer |= Helper.GetGeneratedByPlayerMask(global::Terraria.Enums.ChunkletLayer.Liquid);
            }
        }

        public void UpdateDecorId(byte decorId, global::Terraria.Enums.ChunkletLayer layer)
        {
            // The liquid layer shares TileDecorId with the main tile; every other layer writes
            // WallDecorId.
            if (layer == global::Terraria.Enums.ChunkletLayer.Main || layer == global::Terraria.Enums.ChunkletLayer.Liquid)
            {
                TileDecorId = decorId;
            }
            else
            {
                WallDecorId = decorId;
            }
        }

        public void UpdateFaceDirection(global::Terraria.Enums.MoveDirection faceDirection)
        {
            FaceDirection = faceDirection;
        }

        public Bounds GetBoundBox()
        {
            // Unit box at the origin, the same for every tile.
            var center = Vector3.zero;
            var size = Vector3.one;

            return new Bounds(center, size);
        }

        public bool IsEmptyWater()
        {
            // True for an air cell holding water, which is the state TileSet.Water starts in.
            return TileId == ItemId.Air && ContainsLiquid && LiquidType == LiquidType.Water;
        }

        public bool IsEmptyLava()
        {
            return TileId == ItemId.Air && ContainsLiquid && LiquidType == LiquidType.Lava;
        }

        public bool ContainsWater()
        {
            return ContainsLiquid && LiquidType == LiquidType.Water;
        }

        public bool ContainsLava()
        {
            return ContainsLiquid && LiquidType == LiquidType.Lava;
        }

        public bool EqualsLiquid(global::Terraria.Tiles.LiquidType liquidType)
        {
            return ContainsLiquid && LiquidType == liquidType;
        }

        public override string ToString()
        {
            return $"[{TileId}:{Depth}]";
        }

        public bool IsLayerGeneratedByPlayer(global::Terraria.Enums.ChunkletLayer layer)
        {
            return (IsGeneratedByPlayer & Helper.GetGeneratedByPlayerMask(layer)) != 0;
        }

        /// <summary>
        /// A liquid type other than None, Water or Lava throws ArgumentOutOfRangeException.
        /// </summary>
        private float GetHeightFromDepth()
        {
            if (ContainsLiquid)
            {
                return LiquidType switch
                {
                    LiquidType.Water => 1f * Depth / 128f,
                    LiquidType.Lava => 1f * Depth / 128f,
                    _ => throw new System.ArgumentOutOfRangeException()
                };
            }

            return BrickStyle switch
            {
                BrickStyle.Full => 1f,
                _ => 0.5f
            };
        }
    }
}
