/*
 * Builds the render mesh for one 32×32 chunklet of a chunk and then hands the result to the thread
 * processor as a main-thread render task. For every cell, CalculateChunkMeshData gathers the
 * cell's light, the light of its eight neighbours and the tiles around it, reading from the chunk
 * where the neighbour lies inside the chunk and from the world otherwise. It then emits faces in a
 * fixed order: main tile, slope and edge mask faces, liquid, walls, and special-block markers. The
 * decor id chosen for a main tile is written back into the chunk, so later passes start from the
 * stored value. One pooled MeshData collects every face of the chunklet.
 */
using System.Collections.Generic;
using Terraria.Enums;
using Terraria.Tiles;
using Terraria.ThreadPool;
using WELDAZO.Terraria.Helpers;
using WELDAZO.Terraria.Light;
using WELDAZO.Terraria.ServiceLocator;
using WELDAZO.Terraria.Tiles;
using WELDAZO.Terraria.WorldDatas;
using WELDAZO.Terraria.ThreadTask;
using Utilities;
using Utilities.ThreadPool;

namespace WELDAZO.Terraria.Mesh
{
    public static class MeshBuilder
    {
        /// <summary>
        /// Bounds are chunk-local: x is the column inside the chunk and y is the row counted over
        /// all chunklets of the chunk (globalY), not the row inside one chunklet. A false result
        /// sends the caller to a world lookup, or to an Air/Undefined fallback.
        /// </summary>
        private static bool BlockInRange(int x, int y)
        {
            return x >= 0 && x < 32 && y >= 0 && y < 1184;
        }

        /// <summary>
        /// Entry point for one chunklet. A MeshData is taken from the pool first, so even an empty
        /// chunklet queues a render task, just with no faces in it.
        /// </summary>
        public static void CalculateChunkletMesh(IChunk currentChunk,int chunkletIndex)
        {
            // chunkletIndex selects the vertical slice; it is also multiplied by 32 below to turn
            // chunklet rows into chunk rows.
            IChunklet chunklet = currentChunk.Chunklets[chunkletIndex];
            MeshData meshData = Main.Instance.PoolManager.GetMeshData();
            if (chunklet.IsEmpty)
            {
                OnComplete(chunklet, meshData);
                return;
            }
            CalculateChunkMeshData(currentChunk, chunkletIndex,chunklet, meshData);
        }

        /// <summary>
        /// Walks the chunklet column by column (x outer, y inner) and adds every face into
        /// meshData. It then queues the finished data through OnComplete. The row direction is
        /// upward: "top" means row + 1 and "bottom" means row − 1, which is why faces said to fall
        /// below a cell are built at y − 1.
        /// </summary>
        private static void CalculateChunkMeshData(IChunk chunk, int chunkletIndex, IChunklet chunklet, MeshData meshData)
        {
            TileData currentTileData;
            int random = 0;
            // Reused for every cell's wall-mask pass and cleared before each use. At most four
            // entries can appear, one for each orthogonal neighbour wall id.
            Dictionary<ItemId, byte> masks = new Dictionary<ItemId, byte>(4);
            for (byte x = 0; x < 32; x++)
            {
                for (byte y = 0; y < 32; y++)
                {
                    // The tile is read by chunk row, not chunklet row. For example, chunkletIndex
                    // 2 and y 5 read chunk row 69.
                    currentTileData = chunk.GetTile(x, y + chunkletIndex * 32);
                    LightDatas lightDatas = new LightDatas
                    {
                        Current = chunk.GetLight(x, y + chunkletIndex * 32),
                    };
                    // globalX is a world column, but globalY stays chunk-relative because only
                    // WorldPos.x is added. World lookups below therefore pair a world x with a
                    // chunk row.
                    int globalX = chunk.WorldPos.x + x;
                    int globalY = y + chunkletIndex * 32;
                    // Checkerboard parity: 0 on cells where x + y is even, 1 where it is odd. For
                    // example, x 3 and y 4 give 1. ApplyMask uses it to alternate which of two
                    // tiles draws the shared border mask.
                    random = ((x + y) % 2);
                    // Vertical neighbours outside the column get LightData.Undefined. Horizontal
                    // and diagonal ones fall back to the world, so lighting carries across chunk
                    // borders.
                    lightDatas.Top = BlockInRange(x, globalY + 1) ? chunk.GetLight(x, globalY + 1) : LightData.Undefined;
                    lightDatas.Bottom = BlockInRange(x, globalY - 1) ? chunk.GetLight(x, globalY - 1) : LightData.Undefined;
                    lightDatas.Right = BlockInRange(x + 1, globalY) ? chunk.GetLight(x + 1, globalY) : Main.Instance.World.GetLightData(new global::Utilities.Vector2i(globalX + 1, globalY));
                    lightDatas.Left = BlockInRange(x - 1, globalY) ? chunk.GetLight(x - 1, globalY) : Main.Instance.World.GetLightData(new global::Utilities.Vector2i(globalX - 1, globalY));
                    lightDatas.TopRight = BlockInRange(x + 1, globalY + 1) ? chunk.GetLight(x + 1, globalY + 1) : Main.Instance.World.GetLightData(new global::Utilities.Vector2i(globalX + 1, globalY + 1));
                    lightDatas.BottomRight = BlockInRange(x + 1, globalY - 1) ? chunk.GetLight(x + 1, globalY - 1) : Main.Instance.World.GetLightData(new global::Utilities.Vector2i(globalX + 1, globalY - 1));
                    lightDatas.BottomLeft = BlockInRange(x - 1, globalY - 1) ? chunk.GetLight(x - 1, globalY - 1) : Main.Instance.World.GetLightData(new global::Utilities.Vector2i(globalX - 1, globalY - 1));
                    lightDatas.TopLeft = BlockInRange(x - 1, globalY + 1) ? chunk.GetLight(x - 1, globalY + 1) : Main.Instance.World.GetLightData(new global::Utilities.Vector2i(globalX - 1, globalY + 1));

                    // Above or below the column, missing tiles count as Air. Left and right
                    // neighbours outside the chunk are fetched from the world. Only the two lower
                    // diagonals are needed, and they become Air whenever the row below does not
                    // exist.
                    TileData topTileData = BlockInRange(x, globalY + 1) ? chunk.GetTile(x, globalY + 1) : TileSet.Air;
                    TileData bottomTileData = BlockInRange(x, globalY - 1) ? chunk.GetTile(x, globalY - 1) : TileSet.Air;
                    TileData rightTileData = BlockInRange(x + 1, globalY) ? chunk.GetTile(x + 1, globalY) : Main.Instance.World.GetTileData(new global::Utilities.Vector2i(globalX + 1, globalY));
                    TileData leftTileData = BlockInRange(x - 1, globalY) ? chunk.GetTile(x - 1, globalY) : Main.Instance.World.GetTileData(new global::Utilities.Vector2i(globalX - 1, globalY));
                    TileData bottomLeft = BlockInRange(x, globalY - 1) ? BlockInRange(x - 1, globalY - 1) ? chunk.GetTile(x - 1, globalY - 1) : Main.Instance.World.GetTileData(new global::Utilities.Vector2i(globalX - 1, globalY - 1)) : TileSet.Air;
                    TileData bottomRight = BlockInRange(x, globalY - 1) ? BlockInRange(x + 1, globalY - 1) ? chunk.GetTile(x + 1, globalY - 1) : Main.Instance.World.GetTileData(new global::Utilities.Vector2i(globalX + 1, globalY - 1)) : TileSet.Air;

                    // Main-layer settings for the cell and its bottom, left and right neighbours
                    // are read once here. The mask logic below and ApplyMask both take them from
                    // here.
                    TileSettings currentTileSettingsMain = currentTileData.TileSettings(ChunkletLayer.Main);
                    TileSettings bottomTileSettingsMain = bottomTileData.TileSettings(ChunkletLayer.Main);
                    TileSettings leftTileSettingsMain = leftTileData.TileSettings(ChunkletLayer.Main);
                    TileSettings rightTileSettingsMain = rightTileData.TileSettings(ChunkletLayer.Main);

                    if (currentTileData.TileId != ItemId.Air)
                    {
                        // The decor is recomputed from the neighbours on every build. It is
                        // written both to the local copy, which BuildFace and the wall test read,
                        // and to the chunk, so a later build (for instance of a multi-atlas tile)
                        // can recover its atlas offset from it.
                        byte brickStyle = GetDecorForMainTile(currentTileData, bottomTileData, leftTileData, topTileData, rightTileData, bottomLeft, bottomRight, chunklet);
                        if(currentTileData.TileDecorId != brickStyle)
                        {
                            currentTileData.UpdateDecorId(brickStyle, ChunkletLayer.Main);
                            chunk.SetDecor(x, globalY, ChunkletLayer.Main, brickStyle);
                        }

                        meshData.BuildFace(x, y, currentTileData, lightDatas, currentTileData.TileSettings(ChunkletLayer.Main).Submesh, ChunkletLayer.Main, chunk, globalY);

                        // Border masks against the bottom and left neighbours are only handled
                        // here, for non-air tiles. Top and right borders are handled when those
                        // neighbour cells run this same step.
                        ApplyMask(meshData, x, y, chunk, chunkletIndex, random,
                            lightDatas, currentTileData, bottomTileData, leftTileData, topTileData, rightTileData,
                            currentTileSettingsMain, bottomTileSettingsMain, leftTileSettingsMain);
                    }

                    // A multi-tile with a sloped or half-height top puts a mask face of its own
                    // tile into the cell below when that cell is air or transparent. The face uses
                    // decor 23 at y − 1.
                    if (currentTileSettingsMain.MultipleTiles)
                    {
                        if (currentTileData.BrickStyle == BrickStyle.SlopeTopRight || currentTileData.BrickStyle == BrickStyle.SlopeTopLeft || currentTileData.BrickStyle == BrickStyle.HalfBrick)
                        {
                            if (bottomTileData.TileId == ItemId.Air || bottomTileSettingsMain.IsTransparent)
                            {
                                meshData.BuildFace(x, y - 1, new TileData(currentTileData.TileId, 23, ItemId.Air), lightDatas, Submesh.Mask, ChunkletLayer.Main, chunk, (y - 1) + chunkletIndex * 32);
                            }
                        }
                    }

                    // Slopes with a right-hand orientation put a decor-24 mask of their own tile
                    // into the left cell when that cell is air or transparent.
                    if (currentTileSettingsMain.MultipleTiles)
                    {
                        if (currentTileData.BrickStyle == BrickStyle.SlopeTopRight || currentTileData.BrickStyle == BrickStyle.SlopeBottomRight)
                        {
                            if (leftTileData.TileId == ItemId.Air || leftTileSettingsMain.IsTransparent)
                            {
                                meshData.BuildFace(x - 1, y, new TileData(currentTileData.TileId, 24, ItemId.Air), lightDatas, Submesh.Mask, ChunkletLayer.Main, chunk, y + chunkletIndex * 32);
                            }
                        }
                    }

                    // An empty or transparent cell receives mask faces from neighbours whose slope
                    // leans toward it. A bottom-facing slope below gives decor 21, and a
                    // left-facing slope to the right gives decor 22, both built in this cell.
                    if (currentTileData.TileId == ItemId.Air || currentTileSettingsMain.IsTransparent)
                    {
                        if (bottomTileSettingsMain.MultipleTiles)
                        {
                            if (bottomTileData.BrickStyle == BrickStyle.SlopeBottomLeft || bottomTileData.BrickStyle == BrickStyle.SlopeBottomRight)
                            {
                                meshData.BuildFace(x, y, new TileData(bottomTileData.TileId, 21, ItemId.Air), lightDatas, Submesh.Mask, ChunkletLayer.Main, chunk, y + chunkletIndex * 32);
                            }
                        }
                        if (rightTileSettingsMain.MultipleTiles)
                        {
                            if (rightTileData.BrickStyle == BrickStyle.SlopeTopLeft || rightTileData.BrickStyle == BrickStyle.SlopeBottomLeft)
                            {
                                meshData.BuildFace(x, y, new TileData(rightTileData.TileId, 22, ItemId.Air), lightDatas, Submesh.Mask, ChunkletLayer.Main, chunk, y + chunkletIndex * 32);
                            }
                        }
                    }
                    #region Liquid
                    if (currentTileData.ContainsLiquid)
                    {
                        // When the same liquid continues from the cell above, the liquid is drawn
                        // at full height 1. Otherwise the cell's own Height is used.
                        float fallingLiqudHeight = GetFallingLiquidHeight(currentTileData, topTileData, currentTileData.LiquidType);
                        float objHeight = fallingLiqudHeight < 0f ? currentTileData.Height : fallingLiqudHeight;
                        // A side neighbour holding the same liquid passes on its own height. Any
                        // other neighbour repeats objHeight, so the edge is drawn level with this
                        // cell.
                        LiquidNeighbors liquidNeighbors = new LiquidNeighbors
                        {
                            RightUp = IsLiquidSuit(currentTileData.LiquidType, rightTileData) ? rightTileData.Height : objHeight,
                            LeftUp = IsLiquidSuit(currentTileData.LiquidType, leftTileData) ? leftTileData.Height : objHeight,
                            IsDown = IsLiquidSuit(currentTileData.LiquidType, bottomTileData),
                        };
                        TileData toDraw = TileSet.GetEmptyLiquidSource(currentTileData.LiquidType);
                        // Decor 2 on the liquid layer is set only when nothing liquid lies above
                        // and either the tile above is not a collider or this cell is not full.
                        // For example, Height 0.5 under a solid collider still gets decor 2
                        // because 0.5 < 1.
                        if (!topTileData.ContainsLiquid)
                        {
                            if (!topTileData.TileSettings(ChunkletLayer.Main).IsCollider || currentTileData.Height < 1.0f)
                            {
                                toDraw.UpdateDecorId(2, ChunkletLayer.Liquid);
                            }
                        }

                        meshData.BuildFaceLiquid(x, y, toDraw, lightDatas,
                          Submesh.Water, objHeight, liquidNeighbors);

                        // Liquid in a half-brick cell also spills a face into each dry horizontal
                        // neighbour.
                        if (currentTileData.BrickStyle == BrickStyle.HalfBrick)
                        {
                            if (!leftTileData.ContainsLiquid)
                            {
                                meshData.BuildFaceLiquid(x - 1, y, toDraw, lightDatas,
                                Submesh.Water, objHeight, liquidNeighbors);
                            }
                            if (!rightTileData.ContainsLiquid)
                            {
                                meshData.BuildFaceLiquid(x + 1, y, toDraw, lightDatas,
                                Submesh.Water, objHeight, liquidNeighbors);
                            }
                        }

                        // Liquid also fills a dry neighbour whose sloped or half-height shape
                        // leaves an open corner on the side facing this cell: the left neighbour
                        // with a right-side slope or half brick, the right neighbour with a
                        // left-side one.
                        if (!leftTileData.ContainsLiquid)
                        {
                            if (leftTileData.BrickStyle == BrickStyle.SlopeTopRight || leftTileData.BrickStyle == BrickStyle.SlopeBottomRight
                                || leftTileData.BrickStyle == BrickStyle.HalfBrick)
                            {
                                meshData.BuildFaceLiquid(x - 1, y, toDraw, lightDatas,
                                Submesh.Water, objHeight, liquidNeighbors);
                            }
                        }
                        if (!rightTileData.ContainsLiquid)
                        {
                            if (rightTileData.BrickStyle == BrickStyle.SlopeTopLeft || rightTileData.BrickStyle == BrickStyle.SlopeBottomLeft
                                || rightTileData.BrickStyle == BrickStyle.HalfBrick)
                            {
                                meshData.BuildFaceLiquid(x + 1, y, toDraw, lightDatas,
                                Submesh.Water, objHeight, liquidNeighbors);
                            }
                        }
                        // A face is added into the cell below only when that cell and both lower
                        // diagonals are dry and the cell below has a sloped or half-height top. It
                        // is forced to height 1 instead of objHeight.
                        if (!bottomTileData.ContainsLiquid && !bottomLeft.ContainsLiquid && !bottomRight.ContainsLiquid)
                        {
                            if (bottomTileData.BrickStyle == BrickStyle.SlopeTopRight || bottomTileData.BrickStyle == BrickStyle.SlopeTopLeft
                                || bottomTileData.BrickStyle == BrickStyle.HalfBrick)
                            {
                                meshData.BuildFaceLiquid(x, y - 1, toDraw, lightDatas,
                                     Submesh.Water, 1f, liquidNeighbors);
                            }
                        }
                        // When this liquid cell is not a collider, full multi-tile neighbours on
                        // the left, right or bottom that hold no liquid also draw their mask edge
                        // inside this cell. Those neighbours use decor 22, 24 and 21 respectively,
                        // and the bottom case also needs this cell to be full.
                        if (!leftTileData.ContainsLiquid && leftTileSettingsMain.MultipleTiles
                            && !currentTileSettingsMain.IsCollider && leftTileData.BrickStyle == BrickStyle.Full)
                        {
                            meshData.BuildFace(x, y, new TileData(leftTileData.TileId, 22, ItemId.Air), lightDatas,
                                Submesh.Mask, ChunkletLayer.Main, chunk, y + chunkletIndex * 32);
                        }
                        if (!rightTileData.ContainsLiquid && rightTileSettingsMain.MultipleTiles
                            && !currentTileSettingsMain.IsCollider && rightTileData.BrickStyle == BrickStyle.Full)
                        {
                            meshData.BuildFace(x, y, new TileData(rightTileData.TileId, 24, ItemId.Air), lightDatas,
                                Submesh.Mask, ChunkletLayer.Main, chunk, y + chunkletIndex * 32);
                        }
                        if (!bottomTileData.ContainsLiquid && bottomTileSettingsMain.MultipleTiles
                            && currentTileData.BrickStyle == BrickStyle.Full && bottomTileData.BrickStyle == BrickStyle.Full)
                        {
                            meshData.BuildFace(x, y, new TileData(bottomTileData.TileId, 21, ItemId.Air), lightDatas,
                                Submesh.Mask, ChunkletLayer.Main, chunk, y + chunkletIndex * 32);
                        }
                    }
                    #endregion
                    #region Walls
                    // A wall only shows through when the main tile does not hide it: the cell is
                    // air, transparent, or a multi-tile with a nonzero decor.
                    if (currentTileData.TileId == ItemId.Air || currentTileData.TileSettings(ChunkletLayer.Main).IsTransparent ||
                        (currentTileData.TileSettings(ChunkletLayer.Main).MultipleTiles && currentTileData.TileDecorId != 0))
                    {
                        if (currentTileData.WallId != ItemId.Air)
                        {
                            meshData.BuildFace(x, y, currentTileData, lightDatas, Submesh.Wall, ChunkletLayer.Wall, chunk, y + chunkletIndex * 32);
                        }
                        else
                        {
                            // A cell without its own wall still draws the edges of neighbouring
                            // walls. ApplyWallMask groups the neighbours by wall id, and one face
                            // is built for each distinct id with its combined side bits as decor.
                            if (!bottomTileData.IsAir(ChunkletLayer.Wall) || !leftTileData.IsAir(ChunkletLayer.Wall)
                                || !topTileData.IsAir(ChunkletLayer.Wall) || !rightTileData.IsAir(ChunkletLayer.Wall))
                            {
                                masks.Clear();
                                ApplyWallMask(bottomTileData, leftTileData, topTileData, rightTileData, ref masks);
                                if (masks != null && masks.Count > 0)
                                {
                                    foreach (KeyValuePair<ItemId, byte> mask in masks)
                                    {
                                        meshData.BuildFace(x, y, new TileData(ItemId.Air, 0, mask.Key, mask.Value), lightDatas, Submesh.Wall, ChunkletLayer.Wall, chunk, y + chunkletIndex * 32);
                                    }
                                }
                            }
                        }
                    }
                    #endregion
                    #region Special blocks
                    // Special blocks are only registered on the first build of a chunklet, so
                    // rebuilding an already-rendered chunklet does not add them twice. Positions
                    // are the chunklet's WorldPos plus the local (x, y).
                    if (!chunklet.IsRendered)
                    {
                        if (currentTileData.TileId.IsOre())
                        {
                            meshData.AddSpecialBlock(chunklet.WorldPos + new global::Utilities.Vector2i(x, y), SpecialBlockType.Ore);
                        }
                        else if (currentTileData.TileId.IsTorch())
                        {
                            meshData.AddSpecialBlock(chunklet.WorldPos + new global::Utilities.Vector2i(x, y), SpecialBlockType.Torch);
                        }
                        else if (currentTileData.TileId.IsShiningFlower())
                        {
                            meshData.AddSpecialBlock(chunklet.WorldPos + new global::Utilities.Vector2i(x, y), SpecialBlockType.Flowers);
                        }
                        else if (currentTileData.TileId.IsCampfire())
                        {
                            // A campfire is only registered when its decor id is 1.
                            if (currentTileData.TileDecorId == 1)
                            {
                                meshData.AddSpecialBlock(chunklet.WorldPos + new global::Utilities.Vector2i(x, y), SpecialBlockType.Campfire);
                            }
                        }
                    }
                    #endregion
                }
            }
            OnComplete(chunklet, meshData);
        }

        /// <summary>
        /// Returns the decor id for a main-layer tile. Fixed ids 16–20 are used for half bricks and
        /// slopes, rope and platform rules apply to those tiles, and other connecting multi-tiles
        /// get a 4-bit mask of exposed sides. Multi-atlas tiles carry an atlas offset of 0 or 32
        /// added on top.
        /// </summary>
        private static byte GetDecorForMainTile(TileData tile, TileData bottom, TileData left, TileData top,
            TileData right, TileData bottomLeft, TileData bottomRight, IChunklet chunklet)
        {
            byte decorId = 0;
            TileSettings tileSettings = tile.TileSettings(ChunkletLayer.Main);

            byte atlasOffset = 0;
            // On the first build the atlas is picked at random: a result of 1 gives offset 32,
            // otherwise 0. Later builds recover the offset from the stored decor by integer
            // division. For example, a stored decor of 41 gives 41 / 32 * 32 = 32, and 9 gives 0.
            if (tileSettings.MultipleAtalses)
            {
                if (!chunklet.IsRendered)
                {
                    int result = RandomManager.Next(0, 2);
                    if (result == 1)
                    {
                        atlasOffset = 32;
                    }
                }
                else
                {
                    atlasOffset = (byte)(tile.TileDecorId / 32 * 32);
                }
            }

            if (tile.BrickStyle != BrickStyle.Full && tileSettings.MultipleTiles)
            {
                switch (tile.BrickStyle)
                {
                    case BrickStyle.HalfBrick:
                        // A half brick with a tree tile above does not take the half-brick id. It
                        // breaks out of the switch and continues to the rules below.
                        if (!EnumHelper.IsTreeTile(top.TileId))
                        {
                            decorId = (byte)(16 + atlasOffset);
                            return decorId;
                        };
                        break;
                    case BrickStyle.SlopeTopRight:
                        decorId = (byte)(17 + atlasOffset);
                        return decorId;
                    case BrickStyle.SlopeTopLeft:
                        decorId = (byte)(18 + atlasOffset);
                        return decorId;
                    case BrickStyle.SlopeBottomRight:
                        decorId = (byte)(19 + atlasOffset);
                        return decorId;
                    case BrickStyle.SlopeBottomLeft:
                        decorId = (byte)(20 + atlasOffset);
                        return decorId;
                    default:
                        break;
                }
            }
            //Rope
            if (tile.TileId.IsRope())
            {
                GetDecorForRope(tile, bottom, left, top, right, bottomLeft, bottomRight, out decorId);
                return decorId;
            }

            //Platform
            if (tile.TileId.IsPlatform())
            {
                GetDecorForPlatform(tile, left, right, out decorId);
                return decorId;
            }

            // The side mask uses bit 3 for bottom, bit 2 for left, bit 1 for top and bit 0 for
            // right. A bit is set when that side is exposed: air, a slope or half brick turned
            // away from this tile, or a non-collider tile of another kind, with exceptions such as
            // doors, stalactites, torches, platforms and liquid.
            if (tileSettings.MultipleTiles && !tileSettings.IsBigTileEntity)
            {
                if (bottom.TileId == ItemId.Air || bottom.BrickStyle == BrickStyle.SlopeTopRight || bottom.BrickStyle == BrickStyle.SlopeTopLeft
                    || bottom.BrickStyle == BrickStyle.HalfBrick || (bottom.TileSettings(ChunkletLayer.Main).Submesh == Submesh.NonColliders &&
                    (tile.TileId != bottom.TileId && !bottom.TileId.IsDoor() && !bottom.TileId.IsStalactite())))
                {
                    Helper.SetBit(ref decorId, 3, true);
                }
                if (EnumHelper.IsAir(left, ChunkletLayer.Main) || left.BrickStyle == BrickStyle.SlopeTopRight
                        || left.BrickStyle == BrickStyle.SlopeBottomRight || left.BrickStyle == BrickStyle.HalfBrick ||
                    (left.TileSettings(ChunkletLayer.Main).Submesh == Submesh.NonColliders && (!left.ContainsLiquid && tile.TileId != left.TileId && !left.TileId.IsTorch() && !left.TileId.IsPlatform())))
                {
                    Helper.SetBit(ref decorId, 2, true);
                }
                if (EnumHelper.IsAir(top, ChunkletLayer.Main) || top.BrickStyle == BrickStyle.SlopeBottomRight || top.BrickStyle == BrickStyle.SlopeBottomLeft ||
                    (top.TileSettings(ChunkletLayer.Main).Submesh == Submesh.NonColliders && !top.ContainsLiquid && !top.TileId.IsDoor()))
                {
                    Helper.SetBit(ref decorId, 1, true);
                }
                if (EnumHelper.IsAir(right, ChunkletLayer.Main) || right.BrickStyle == BrickStyle.SlopeTopLeft || right.BrickStyle == BrickStyle.SlopeBottomLeft
                                    || right.BrickStyle == BrickStyle.HalfBrick || (right.TileSettings(ChunkletLayer.Main).Submesh == Submesh.NonColliders
                    && (!right.ContainsLiquid && tile.TileId != right.TileId && !right.TileId.IsTorch() && !right.TileId.IsPlatform())))
                {
                    Helper.SetBit(ref decorId, 0, true);
                }
            }
            else
            {
                // Tiles without side masks keep their stored decor. For multi-atlas tiles the
                // offset is removed with % 32 and added again on return. For example, a stored 45
                // with offset 32 gives 13 + 32 = 45, so the id is unchanged.
                decorId = tileSettings.MultipleAtalses ? (byte)(tile.TileDecorId % 32) : tile.TileDecorId;
            }
            // The side mask is at most 15, so adding an offset of 32 keeps the result inside a
            // byte.
            return (byte)(decorId + atlasOffset);
        }

        /// <summary>
        /// Starts from the rope's stored decor and sets side bits with the same layout as the
        /// main-tile mask. Bottom, left and right bits need the same rope tile on that side. The
        /// top bit also counts any non-air tile that is not transparent, such as a solid block
        /// above the rope.
        /// </summary>
        private static void GetDecorForRope(TileData tile, TileData bottom, TileData left, TileData top,
            TileData right, TileData bottomLeft, TileData bottomRight, out byte decorId)
        {
            decorId = tile.TileDecorId;
            if (bottom.TileId != ItemId.Air && bottom.TileId == tile.TileId)
            {
                Helper.SetBit(ref decorId, 3, true);
            }
            if (left.TileId != ItemId.Air && left.TileId == tile.TileId)
            {
                Helper.SetBit(ref decorId, 2, true);
            }
            if (top.TileId != ItemId.Air)
            {
                if ((top.TileId == tile.TileId) || !top.TileSettings(ChunkletLayer.Main).IsTransparent)
                {
                    Helper.SetBit(ref decorId, 1, true);
                }
            }
            if (right.TileId != ItemId.Air && right.TileId == tile.TileId)
            {
                Helper.SetBit(ref decorId, 0, true);
            }
        }

        /// <summary>
        /// Chooses one of four ids from the horizontal neighbours. Id 3 means a foreign collider on
        /// both sides, 1 means the same platform on both sides, 0 a foreign collider only on the
        /// left, and 2 only on the right. Anything else falls back to 1; for example, stone on the
        /// left and the same platform on the right gives 0.
        /// </summary>
        private static void GetDecorForPlatform(TileData tile, TileData left, TileData right, out byte decorId)
        {
            decorId = tile.TileDecorId;
            if (left.TileId != tile.TileId && left.TileSettings(ChunkletLayer.Main).IsCollider
                && right.TileId != tile.TileId && right.TileSettings(ChunkletLayer.Main).IsCollider)
            {
                decorId = 3;
            }
            else if (left.TileId == tile.TileId && right.TileId == tile.TileId)
            {
                decorId = 1;
            }
            else if (left.TileId != tile.TileId && left.TileSettings(ChunkletLayer.Main).IsCollider)
            {
                decorId = 0;
            }
            else if (right.TileId != tile.TileId && right.TileSettings(ChunkletLayer.Main).IsCollider)
            {
                decorId = 2;
            }
            else
            {
                decorId = 1;
            }
        }

        #region Wall Decoration
        /// <summary>
        /// Adds one side bit per neighbouring wall to the entry for that wall's id, with the same
        /// bit layout as the main-tile mask. For example, stone walls below and to the left plus a
        /// wood wall above give stone bits 3 and 2 and wood bit 1.
        /// </summary>
        private static void ApplyWallMask(TileData bottom, TileData left, TileData top,
            TileData right, ref Dictionary<ItemId, byte> masks)
        {
            if (!bottom.IsAir(ChunkletLayer.Wall))
            {
                UpdateDict(bottom.WallId, 3, ref masks);
            }
            if (!left.IsAir(ChunkletLayer.Wall))
            {
                UpdateDict(left.WallId, 2, ref masks);
            }
            if (!top.IsAir(ChunkletLayer.Wall))
            {
                UpdateDict(top.WallId, 1, ref masks);
            }
            if (!right.IsAir(ChunkletLayer.Wall))
            {
                UpdateDict(right.WallId, 0, ref masks);
            }
        }

        /// <summary>
        /// Merges a side bit into an existing entry for the wall id, or creates the entry with only
        /// that bit set.
        /// </summary>
        private static void UpdateDict(ItemId maskId, byte bit, ref Dictionary<ItemId, byte> masks)
        {
            byte decorId = 0;
            if (masks.ContainsKey(maskId))
            {
                decorId = masks[maskId];
                Helper.SetBit(ref decorId, bit, true);
                masks[maskId] = decorId;
            }
            else
            {
                Helper.SetBit(ref decorId, bit, true);
                masks.Add(maskId, decorId);
            }
        }
        #endregion

        /// <summary>
        /// Decides which of two different multi-tiles draws the mask along their shared bottom or
        /// left border. The bottom border is handled first, then the left, and the two are
        /// independent. Both tiles must be non-air, of different groups and ids, multi-tile, and
        /// not NonColliders.
        /// </summary>
        private static void ApplyMask(MeshData meshData, int x, int y, IChunk chunk, int chunkletIndex, int rnd, LightDatas currentLightDatas,
            TileData current, TileData bottom, TileData left, TileData top, TileData right,
            TileSettings currentTileSettingsMain, TileSettings bottomTileSettingsMain, TileSettings leftTileSettingsMain)
        {
            if (bottom.TileId != ItemId.Air && !current.TileId.IsSameGroup(bottom.TileId))
            {
                if (currentTileSettingsMain.MultipleTiles && bottomTileSettingsMain.MultipleTiles
                    && bottom.TileId != current.TileId && currentTileSettingsMain.Submesh != Submesh.NonColliders
                     && bottomTileSettingsMain.Submesh != Submesh.NonColliders)
                {
                    // A transparent tile over an opaque one takes the mask in its own cell (decor
                    // 21). An opaque tile over a transparent one gives its mask into the cell
                    // below (decor 23).
                    if (currentTileSettingsMain.IsTransparent && !bottomTileSettingsMain.IsTransparent)
                    {
                        if (CanTakeMaskFromBottom(current, bottom))
                        {
                            meshData.BuildFace(x, y, new TileData(bottom.TileId, 21, ItemId.Air), currentLightDatas,
                                Submesh.Mask, ChunkletLayer.Main, chunk, y + chunkletIndex * 32);
                        }

                    }
                    else if (!currentTileSettingsMain.IsTransparent && bottomTileSettingsMain.IsTransparent)
                    {
                        if (CanGiveMaskToBottom(current, bottom))
                        {
                            meshData.BuildFace(x, (y - 1), new TileData(current.TileId, 23, ItemId.Air), currentLightDatas,
                                Submesh.Mask, ChunkletLayer.Main, chunk, (y - 1) + chunkletIndex * 32);
                        }
                    }
                    else
                    {
                        // When both tiles are equally transparent, parity picks the side. On even
                        // cells this tile takes the mask, but only if it holds no liquid; on odd
                        // cells it gives its mask downward. For example, x 4 and y 7 give rnd 1,
                        // so the mask is given. If the chosen check fails, no mask is drawn.
                        if (rnd == 0 && (!current.ContainsLiquid) &&
                            CanTakeMaskFromBottom(current, bottom))
                        {
                            meshData.BuildFace(x, y, new TileData(bottom.TileId, 21, ItemId.Air), currentLightDatas,
                                 Submesh.Mask, ChunkletLayer.Main, chunk, y + chunkletIndex * 32);
                        }
                        else if (rnd == 1 && CanGiveMaskToBottom(current, bottom))
                        {
                            meshData.BuildFace(x, (y - 1), new TileData(current.TileId, 23, ItemId.Air), currentLightDatas,
                                Submesh.Mask, ChunkletLayer.Main, chunk, (y - 1) + chunkletIndex * 32);
                        }
                    }
                }
            }
            if (left.TileId != ItemId.Air && !current.TileId.IsSameGroup(left.TileId))
            {
                if (currentTileSettingsMain.MultipleTiles && leftTileSettingsMain.MultipleTiles
                    && left.TileId != current.TileId && currentTileSettingsMain.Submesh != Submesh.NonColliders
                          && leftTileSettingsMain.Submesh != Submesh.NonColliders)
                {
                    // Same rule on the left border, with decor 22 taken into this cell or decor 24
                    // given to x − 1.
                    if (currentTileSettingsMain.IsTransparent && !leftTileSettingsMain.IsTransparent)
                    {
                        if (CanTakeMaskFromLeft(current, left))
                        {
                            meshData.BuildFace(x, y, new TileData(left.TileId, 22, ItemId.Air), currentLightDatas,
                                Submesh.Mask, ChunkletLayer.Main, chunk, y + chunkletIndex * 32);
                        }
                    }
                    else if (!currentTileSettingsMain.IsTransparent && leftTileSettingsMain.IsTransparent)
                    {
                        if (CanGiveMaskToLeft(current, left))
                        {
                            meshData.BuildFace(x - 1, y, new TileData(current.TileId, 24, ItemId.Air), currentLightDatas,
                                Submesh.Mask, ChunkletLayer.Main, chunk, y + chunkletIndex * 32);
                        }
                    }
                    else
                    {
                        // Unlike the bottom case, a transparent tile always tries to take the left
                        // mask regardless of parity, and liquid does not block taking.
                        if ((rnd == 0 || currentTileSettingsMain.IsTransparent) && CanTakeMaskFromLeft(current, left))
                        {
                            meshData.BuildFace(x, y, new TileData(left.TileId, 22, ItemId.Air), currentLightDatas,
                                 Submesh.Mask, ChunkletLayer.Main, chunk, y + chunkletIndex * 32);
                        }
                        else if (rnd == 1 && CanGiveMaskToLeft(current, left))
                        {
                            meshData.BuildFace(x - 1, y, new TileData(current.TileId, 24, ItemId.Air), currentLightDatas,
                                Submesh.Mask, ChunkletLayer.Main, chunk, y + chunkletIndex * 32);
                        }
                    }
                }
            }
        }

        #region Decoration permissions
        /// <summary>
        /// Taking from below needs a multi-tile below and a current tile whose bottom is not
        /// sloped. The tile below must be full or have a sloped bottom.
        /// </summary>
        private static bool CanTakeMaskFromBottom(TileData current, TileData bottom)
        {
            if (!bottom.TileSettings(ChunkletLayer.Main).MultipleTiles)
            {
                return false;
            }
            if (current.BrickStyle == BrickStyle.SlopeBottomRight || current.BrickStyle == BrickStyle.SlopeBottomLeft)
            {
                return false;
            }
            if (bottom.BrickStyle == BrickStyle.Full || bottom.BrickStyle == BrickStyle.SlopeBottomLeft
                                               || bottom.BrickStyle == BrickStyle.SlopeBottomRight)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Taking from the left needs a multi-tile on the left and a current tile that is not a
        /// left-side slope or half brick. The left tile must be full or a left-side slope.
        /// </summary>
        private static bool CanTakeMaskFromLeft(TileData current, TileData left)
        {
            if (!left.TileSettings(ChunkletLayer.Main).MultipleTiles)
            {
                return false;
            }
            if (current.BrickStyle == BrickStyle.SlopeTopLeft || current.BrickStyle == BrickStyle.SlopeBottomLeft
                                                                     || current.BrickStyle == BrickStyle.HalfBrick)
            {
                return false;
            }
            if (left.BrickStyle == BrickStyle.Full || left.BrickStyle == BrickStyle.SlopeTopLeft
                                               || left.BrickStyle == BrickStyle.SlopeBottomLeft)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same shape test as CanTakeMaskFromBottom, except that the current tile is the one that
        /// must be a multi-tile.
        /// </summary>
        private static bool CanGiveMaskToBottom(TileData current, TileData bottom)
        {
            if (!current.TileSettings(ChunkletLayer.Main).MultipleTiles)
            {
                return false;
            }
            if (current.BrickStyle == BrickStyle.SlopeBottomRight || current.BrickStyle == BrickStyle.SlopeBottomLeft)
            {
                return false;
            }
            if (bottom.BrickStyle == BrickStyle.Full || bottom.BrickStyle == BrickStyle.SlopeBottomLeft
                                               || bottom.BrickStyle == BrickStyle.SlopeBottomRight)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same shape test as CanTakeMaskFromLeft, except that the current tile is the one that
        /// must be a multi-tile.
        /// </summary>
        private static bool CanGiveMaskToLeft(TileData current, TileData left)
        {
            if (!current.TileSettings(ChunkletLayer.Main).MultipleTiles)
            {
                return false;
            }
            if (current.BrickStyle == BrickStyle.SlopeBottomLeft || current.BrickStyle == BrickStyle.SlopeTopLeft
                || current.BrickStyle == BrickStyle.HalfBrick)
            {
                return false;
            }
            if (left.BrickStyle == BrickStyle.Full || left.BrickStyle == BrickStyle.SlopeTopLeft
                                               || left.BrickStyle == BrickStyle.SlopeBottomLeft)
            {
                return true;
            }
            return false;
        }
        #endregion

        /// <summary>
        /// Hands the chunklet and its filled MeshData to a RenderTask queued with MainThread
        /// priority. Every path through CalculateChunkletMesh ends here exactly once.
        /// </summary>
        private static void OnComplete(IChunklet chunklet, MeshData meshData)
        {
            ThreadProcessor.Instance.AddTask(new RenderTask(chunklet, meshData, Priority.MainThread));
        }

        /// <returns>-1 if there is no falling liquid</returns>
        private static float GetFallingLiquidHeight(TileData currentBlockData, TileData aboveBlockData, LiquidType liquidType)
        {
            // Any liquid type other than water or lava yields −1. The check uses the current
            // tile's liquid type for both cells, so a different liquid above does not count as
            // falling.
            switch (liquidType)
            {
                case LiquidType.Water:
                    if (!currentBlockData.ContainsWater() || !aboveBlockData.ContainsWater())
                    {
                        return -1f;
                    }
                    else
                    {
                        return 1;
                    }
                case LiquidType.Lava:
                    if (!currentBlockData.ContainsLava() || !aboveBlockData.ContainsLava())
                    {
                        return -1f;
                    }
                    else
                    {
                        return 1f;
                    }
            }
            return -1f;
        }

        /// <summary>
        /// True when the neighbour holds the same kind of liquid, water or lava. Any other type
        /// returns false, so that neighbour is treated as dry.
        /// </summary>
        private static bool IsLiquidSuit(LiquidType liquidType, TileData dataToCheck)
        {
            switch (liquidType)
            {
                case LiquidType.Water:
                    return dataToCheck.ContainsWater();
                case LiquidType.Lava:
                    return dataToCheck.ContainsLava();
            }
            return false;
        }
    }
}
