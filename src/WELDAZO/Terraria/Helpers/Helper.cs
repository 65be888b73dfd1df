/*
 * Static extension helpers used across the game, mostly independent of one another and holding no
 * state. They cover vector conversions, chunk coordinate math on 32-tile-wide chunks, dp and pixel
 * scaling, byte bit flags, backpack capacity checks, dropping an item in front of the player, ray
 * hits against creature bounds, loot rolls, tile atlas sizes per layer, and small string,
 * GameObject and map-file utilities. WorldToInChunkPos builds on WorldToChunkPosition, and
 * ThrowItem relies on the vector conversions to query tiles and place the drop.
 */
using UnityEngine;
using System;
using System.Linq;
using WELDAZO.Terraria.ServiceLocator;
using WELDAZO.Terraria.Loot;
using System.Collections.Generic;
using WELDAZO.Terraria.Tiles;
using Terraria.Enums;
using WELDAZO.Terraria.Entities;
using WELDAZO.Terraria.Client.Sound;
using WELDAZO.Terraria.Entities.Inventory;
using HashTable;
using UnityEngine.UI;
using WELDAZO.Terraria.Items;
using WELDAZO.Terraria.Mesh;
using System.IO;
using Utilities;

namespace WELDAZO.Terraria.Helpers
{
    public static class Helper

    {
        /// <summary>
        /// Widening conversions set z to 0 and narrowing ones drop z; the Vector1i overload puts
        /// its x on the x axis with y = 0.
        /// </summary>
        public static Vector3 ToV3(this Vector2i self)
        {
            return new Vector3(self.x, self.y, 0);
        }
        public static Vector3 ToV3(this Vector2 self)
        {
            return new Vector3(self.x, self.y, 0);
        }
        public static Vector2 ToV2(this Vector3 self)
        {
            return new Vector2(self.x, self.y);
        }
        public static Vector2 ToV2(this Vector2i self)
        {
            return new Vector2(self.x, self.y);
        }
        public static Vector2i ToV2i(this Vector3 self)
        {
            return new Vector2i(self.x, self.y);
        }
        public static Vector2i ToV2i(this Vector2 self)
        {
            return new Vector2i(self.x, self.y);
        }
        public static Vector2i ToV2i(this Vector1i self)
        {
            return new Vector2i(self.x, 0);
        }
        /// <summary>
        /// Subtracts the chunk's start column and keeps y: x = 70 lies in the chunk starting at 64,
        /// giving in-chunk x = 6.
        /// </summary>
        public static Vector2i WorldToInChunkPos(this Vector2i worldsPos)
        {
            Vector1i chunkPosition = WorldToChunkPosition(worldsPos);
            return new Vector2i(worldsPos.x - chunkPosition.x, worldsPos.y);
        }

        /// <summary>
        /// The scale factor is Screen.dpi / 160, so at 320 dpi the factor is 2 and 10 dp becomes 20
        /// px; both directions round to a whole value.
        /// </summary>
        public static float DpToPixels(float dp)
        {
            return Mathf.Round(dp * GetScaleFactor());
        }

        public static float PixelsToDp(float px)
        {
            return Mathf.Round(px / GetScaleFactor());
        }

        private static float GetScaleFactor()
        {
            var scaleFactor = Screen.dpi/160f;
            return scaleFactor;
        }

        /// <summary>
        /// Snaps x down to a multiple of 32 through MathHelper.Floor: x = 70 gives floor(2.1875) *
        /// 32 = 64, and x = -5 gives -1 * 32 = -32, not 0.
        /// </summary>
        public static Vector1i WorldToChunkPosition(this Vector2i worldsPos)
        {
            return new global::Utilities.Vector1i(MathHelper.Floor(worldsPos.x / 32f) * 32);
        }
        public static Vector1i WorldToChunkPosition(this Vector2 worldsPos)
        {
            return new global::Utilities.Vector1i(MathHelper.Floor(worldsPos.x / 32f * 1f) * 32);
        }
        /// <summary>
        /// Same snapping on both axes, so (70, 40) maps to (64, 32).
        /// </summary>
        public static Vector2i WorldToChunkletPosition(this Vector2i worldsPos)
        {
            return new global::Utilities.Vector2i(MathHelper.Floor(worldsPos.x / 32f) * 32,
                                                  MathHelper.Floor(worldsPos.y / 32f) * 32);
        }

        /// <summary>
        /// Returns the opposite direction; Undefined and any other value give Undefined.
        /// </summary>
        public static MoveDirection Invert(this MoveDirection direction)
        {
            if (direction == MoveDirection.Down) return MoveDirection.Up;
            if (direction == MoveDirection.Up) return MoveDirection.Down;
            if (direction == MoveDirection.Right) return MoveDirection.Left;
            if (direction == MoveDirection.Left) return MoveDirection.Right;
            return MoveDirection.Undefined;
        }

        /// <summary>
        /// Measures between corners rather than centers: when the creature is left of the target,
        /// from the creature's max corner to the target's min corner, otherwise from the creature's
        /// min corner to the target's max corner.
        /// </summary>
        public static float Distance(this WELDAZO.Terraria.Entities.ILivingCreature creature, ILivingCreature target)
        {
            if (creature.Bounds.center.x < target.Bounds.center.x)
                return UnityEngine.Vector2.Distance(creature.Bounds.center.ToV2() + (creature.Bounds.size / 2).ToV2(), target.Bounds.center.ToV2() - (target.Bounds.size / 2).ToV2());
            return UnityEngine.Vector2.Distance(creature.Bounds.center.ToV2() - (creature.Bounds.size / 2).ToV2(), target.Bounds.center.ToV2() + (target.Bounds.size / 2).ToV2());

        }

        /// <summary>
        /// Positions 0 to 7 address the byte's bits, e.g. setting position 2 on 0 yields 4;
        /// positions 8 to 31 fall outside the byte and leave it unchanged.
        /// </summary>
        public static void SetBit(ref byte aByte, int pos, bool value)
        {
            if (value)
            {
                aByte = (byte)(aByte | (1 << pos));
            }
            else
            {
                aByte = (byte)(aByte & ~(1 << pos));
            }
        }

        /// <summary>
        /// Reads the bit written by SetBit; GetBit(4, 2) is true.
        /// </summary>
        public static bool GetBit(byte aByte, int pos)
        {
            return (aByte & (1 << pos)) != 0;
        }

        /// <summary>
        /// With any free slot, returns the item's MaxStackCount. When the backpack is full, it sums
        /// the room left in partial stacks with the same ItemId. For two stacks of max 99 holding
        /// 90 and 95, the room is 13, so a 20-item stack gives 13 and a 10-item stack gives 10.
        /// </summary>
        public static int CanSwapCount(this Item item, IBackpack reciever)
        {
            int emptySpace = 0;
            emptySpace = reciever.Size - reciever.Items.Count(i => i != null);

            if (emptySpace > 0)
                return item.MaxStackCount;


            long reservedSpace = 0;
            for (int i = 0; i < reciever.Items.Count; i++)
            {
                Item reciverItem = reciever.Items[i];
                if (reciverItem != null &&
                    reciverItem.ItemId == item.ItemId &&
                    reciverItem.StackCount < reciverItem.MaxStackCount)
                    reservedSpace += (reciverItem.MaxStackCount - reciverItem.StackCount);
            }
            // A full backpack with no matching room already returns 0 here for any positive stack;
            // the zero check below only matters when StackCount is 0 or less.
            if (reservedSpace < item.StackCount)
                return (int)reservedSpace;

            if (reservedSpace == 0)
                return 0;

            return item.StackCount;
        }

        /// <summary>
        /// Drops a clone, so the passed item is not modified; a nonzero count replaces the clone's
        /// stack size.
        /// </summary>
        public static void ThrowItem(this IPlayer player, Item dropItem, IMainInstance mainInstance, int count = 0)
        {
            Item itemDrop = (Item)dropItem.Clone();
            if (count != 0)
                itemDrop.StackCount = count;

            int i = 5;
            Vector2 dropPosition = player.TrPosition.ToV3();
            // Tries spots one tile up and 5 down to 0 tiles ahead in the facing direction, taking
            // the first whose Main-layer tile is not a collider. If all collide, the loop ends on
            // the i = 0 spot directly above the player.
            for (; i >= 0; i--)
            {
                dropPosition = player.TrPosition + UnityEngine.Vector2.up + UnityEngine.Mathf.Sign(player.PlayerController.FaceDirection) * UnityEngine.Vector2.right * i;
                if (!mainInstance.World.GetTileData(dropPosition.ToV2i()).TileSettings(ChunkletLayer.Main).IsCollider)
                {
                    break;
                }
            }
            mainInstance.DropManager.Drop(itemDrop, dropPosition.ToV3(), false, true);

        }
        /// <summary>
        /// ATTENTION:distance measuring from the start point parameter of ray
        /// </summary>
        public static Dictionary<ILivingCreature, float> AABBEntityRaycast(UnityEngine.Vector3 start, UnityEngine.Vector3 dir, float minDist, IReadOnlyList<ILivingCreature> entities)
        {
            UnityEngine.Ray ray = new UnityEngine.Ray(start, dir);
            Dictionary<ILivingCreature, float> entityData = new Dictionary<ILivingCreature, float>();
            var minDistance = minDist;
            // The accepted distance shrinks with each hit, so an entity is added only if it is no
            // farther than every earlier hit. With minDist 10 and hits at 5, 3, 4, the result
            // holds the 5 and 3 entities but not the 4.
            for (int i = 0; i < entities.Count; i++)
            {
                float tmpDist = 0;
                if (!entities[i].Bounds.IntersectRay(ray, out tmpDist) || tmpDist > minDistance)
                    continue;

                minDistance = tmpDist;

                // Guards against the same creature appearing twice in the list.
                if (!entityData.ContainsKey(entities[i]))
                    entityData.Add(entities[i], tmpDist);

            }

            return entityData;

        }

        /// <summary>
        /// Appends to the caller's list and never clears it; only Common entries can yield items,
        /// and other loot types leave stackCount at 0.
        /// </summary>
        public static void GetLoot(WELDAZO.Terraria.Loot.LootData lootData, ref List<Item> lootItems)
        {
            for (int i = 0; i < lootData.LootItems.Length; i++)
            {
                LootItem lootItem = lootData.LootItems[i];
                int stackCount = 0;
                
                switch (lootItem.LootType)
                {
                    case LootType.Common:
                        // Each Common entry rolls independently, so several entries can drop from
                        // one call.
                        if (RandomManager.NextFloat() <= lootItem.Probability)
                        {
                            stackCount = RandomManager.Next(lootItem.MinCount, lootItem.MaxCount + 1);
                        }
                        break;
                    case LootType.Uncommon:
                        break;
                    case LootType.Rare:
                        break;
                    case LootType.Equiped:
                        break;
                    case LootType.Experience:
                        break;
                    default:
                        break;
                }

                if (stackCount > 0)
                {
                    Item lootableItem = ItemSet.GetItemClone(lootItem.ItemId, 1);
                    // A count below the max stack becomes one item; otherwise the loot is added as
                    // stackCount separate clones requested with count 1.
                    if (stackCount < lootableItem.MaxStackCount)
                    {
                        lootableItem.StackCount = stackCount;
                        lootItems.Add(lootableItem);
                    }
                    else
                    {
                        for (int j = 0; j < stackCount; j++)
                        {
                            lootItems.Add(ItemSet.GetItemClone(lootItem.ItemId, 1));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Wall and NonColliders Main tiles take the 1k atlas constants, Tiles Main and Liquid take
        /// the 2k ones; any other layer or submesh returns zero.
        /// </summary>
        public static Vector2 GetTileSize(this TileData tileData, ChunkletLayer layer)
        {
            Vector2 size = Vector2.zero;
            
            if (layer == ChunkletLayer.Wall)
            {
                size.x = global::Terraria.Constants.TileSize_1kAtlas;
                size.y = global::Terraria.Constants.TexCrc_1kAtlas;
            }
            else if (layer == ChunkletLayer.Main)
            {
                if (tileData.TileSettings(ChunkletLayer.Main).Submesh == Submesh.NonColliders)
                {
                    size.x = global::Terraria.Constants.TileSize_1kAtlas;
                    size.y = global::Terraria.Constants.TexCrc_1kAtlas;
                }
                else if (tileData.TileSettings(ChunkletLayer.Main).Submesh == Submesh.Tiles)
                {
                    size.x = global::Terraria.Constants.TileSize_2kAtlas;
                    size.y = global::Terraria.Constants.TexCrc_2kAtlas;
                }
            }
            else if (layer == ChunkletLayer.Liquid)
            {
                size.x = global::Terraria.Constants.TileSize_2kAtlas;
                size.y = global::Terraria.Constants.TexCrc_2kAtlas;
            }

            return size;
        }

        /// <summary>
        /// Flags for bits 0 to 2, so All is 1 | 2 | 4 = 7; unknown layers give 0.
        /// </summary>
        public static byte GetGeneratedByPlayerMask(this ChunkletLayer layer)
        {
            switch (layer)
            {
                case ChunkletLayer.Main:
                    return 1;
                case ChunkletLayer.Wall:
                    return 2;
                case ChunkletLayer.Liquid:
                    return 4;
                case ChunkletLayer.All:
                    return 7;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// The "N" format yields 32 hex digits with no hyphens.
        /// </summary>
        public static string CreatePlayerId()
        {
            return Guid.NewGuid().ToString("N");
        }

        /// <summary>
        /// Trims surrounding whitespace first, then removes every double quote, so whitespace
        /// inside the quotes survives; null gives an empty string.
        /// </summary>
        public static string FixArgsParam(string inputStr)
        {
            char[] arrayChar;
            if (inputStr != null)
            {
                var str = inputStr.Trim();
                arrayChar = str.Where(c => c != '\"').ToArray();
            }
            else
            {
                arrayChar = new char[0];
            }
            return new string(arrayChar);
        }

        /// <summary>
        /// The x and z tests are strict while y is inclusive: boxes sharing only a vertical side
        /// edge do not count, but boxes stacked edge to edge on y do.
        /// </summary>
        public static bool IntersectsWithoutSideBorders(this UnityEngine.Bounds bounds1, UnityEngine.Bounds bounds2)
        {
            return bounds1.min.x < bounds2.max.x &&
                   bounds1.max.x > bounds2.min.x &&
                   bounds1.min.y <= bounds2.max.y &&
                   bounds1.max.y >= bounds2.min.y &&
                   bounds1.min.z < bounds2.max.z &&
                   bounds1.max.z > bounds2.min.z;
        }

        /// <summary>
        /// Attaches without keeping world position and resets the local transform so the child sits
        /// at the parent's origin; with a null parent the instance stays at the scene root as
        /// instantiated.
        /// </summary>
        public static GameObject AddChild(GameObject parent, GameObject prefab, string name = null)
        {
            var go = GameObject.Instantiate(prefab);
            if (go != null && parent != null)
            {
                Transform t = go.transform;
                t.SetParent(parent.transform, false);
                t.localPosition = Vector3.zero;
                t.localRotation = Quaternion.identity;
                t.localScale = Vector3.one;
            }

            return go;
        }

        /// <summary>
        /// Map files are named by player id and world id separated by ';'.
        /// </summary>
        public static void DeleteMapFile(string playerId, int worlId)
        {
            string[] files = System.IO.Directory.GetFiles(PathHelper.WorldMapSavePath());
            foreach (string file in files)
            {
                string fileName = System.IO.Path.GetFileNameWithoutExtension(file);
                // Because of the short-circuit &&, the second segment is indexed and parsed only
                // for files whose first segment matches playerId; such a file without a numeric
                // second segment makes the call throw.
                string[] formatName = fileName.Split(';');
                //формат названия: ProfileId;worldId
                if (formatName[0].Equals(playerId) && int.Parse(formatName[1]) == worlId)
                    File.Delete(file);
            }
        }

    }
}
