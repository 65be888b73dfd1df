/*
 * Writes a player's saved state and a per-world map of discovered points to binary files, and
 * reads them back into existing objects. Each writer gets a pooled byte buffer of an estimated
 * size and writes a leading version byte. It then walks the data with a running index that every
 * ByteConverter call advances by the bytes it wrote. The filled part goes to
 * Utils.DoubleBufferSerialization and the buffer returns to the pool. Each reader takes bytes from
 * Utils.DoubleBufferDeserialization and must consume fields in exactly the writer's order, using
 * the version byte to include fields added later.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WELDAZO.Terraria.Client;
using WELDAZO.Terraria.Effects;
using WELDAZO.Terraria.Entities;
using WELDAZO.Terraria.Items;
using WELDAZO.Utilities;
using WELDAZO.Utilities.Buffers;
using UnityEngine;
using Utilities;
using Vector2i = Utilities.Vector2i;

namespace WELDAZO.Terraria.Serialization
{
    public class PlayerSerializer
    {
        #region Player


        /// <summary>
        /// When player is null, every value comes from playerData. Otherwise the timestamp, health
        /// and mana are taken live from the player, with effect bonuses removed from the maxima.
        /// Always returns true.
        /// </summary>
        public static bool Serialize(IPlayer player, global::Terraria.Entities.PlayerData playerData, ServiceLocator.IMainInstance mainInstance)
        {
            // Size estimate for the pooled buffer: a fixed part plus a part per collection. Armor
            // and accessory lists take an int count plus a short per id, and each kill or effect
            // entry takes a short plus an int. Inventory is sized by the full list even though
            // null slots are skipped, so the estimate can be larger than what gets written.
            int bufferSize = 546 + ItemSerializer.Size * playerData.InventoryItems.Count +
                             sizeof(int) + sizeof(short) * playerData.ArmorIds.Length +
                             sizeof(int) + sizeof(short) * playerData.AccessoryIds.Length +
                             sizeof(int) + sizeof(short) * playerData.KilledEntities.Count +
                             sizeof(int) * playerData.KilledEntities.Count +
                             sizeof(int) + sizeof(short) * playerData.Effects.Count +
                             sizeof(int) * playerData.Effects.Count +
                             sizeof(int) + sizeof(int);

            byte[] array = BufferPool.GetByteBuffer(bufferSize);

            int index = 0;
            // Format version 6. Deserialize reads the size field only from version 5 up and mana
            // only from version 6 up.
            array[index] = (byte)6;
            ++index;
            // Writes the estimated size, not the final length; Deserialize reads this field and
            // discards it.
            index += ByteConverter.CopyToByteArray(bufferSize, array, index);
            array[index] = playerData.IsNew ? (byte)1 : (byte)0;
            ++index;
            // The string is encoded four bytes ahead to leave room for its int length prefix, and
            // bufferSize is reused to hold the encoded byte count. For a 5-byte Id this writes the
            // prefix 5, then the bytes, and index moves by 9.
            bufferSize = ByteConverter.CopyToByteArray(playerData.Id, array, index + sizeof(int));
            index += ByteConverter.CopyToByteArray(bufferSize, array, index);
            index += bufferSize;
            bufferSize = ByteConverter.CopyToByteArray(playerData.Name, array, index + sizeof(int));
            index += ByteConverter.CopyToByteArray(bufferSize, array, index);
            index += bufferSize;

            // A live player stamps the current ticks; without one, the stored timestamp is kept,
            // so a re-save does not change it.
            index += ByteConverter.CopyToByteArray(player == null ? playerData.LastTimePlayed : DateTime.Now.Ticks, array, index);

            
            index += ByteConverter.CopyToByteArray(player == null ? playerData.Health : player.PlayerStatsController.Health, array, index);
            // Stores the base maximum: a live maximum of 120 with a health bonus of 20 from
            // effects is saved as 100, so the saved value excludes the effect bonus.
            index += ByteConverter.CopyToByteArray(player == null ? playerData.MaxHealth : player.PlayerStatsController.MaxHealth - player.EffectManager.HealthBonus, array, index);
            index += ByteConverter.CopyToByteArray(playerData.Oxygen, array, index);
            index += ByteConverter.CopyToByteArray(playerData.SelectedId, array, index);

            // The count covers only non-null slots, matching the loop below that skips nulls. The
            // reader rebuilds a list of exactly this many items with no gaps.
            index += ByteConverter.CopyToByteArray(playerData.InventoryItems.Count(item => item != null), array, index);
            for (int i = 0; i < playerData.InventoryItems.Count; i++)
            {
                if (playerData.InventoryItems[i] == null)
                {
                    continue;
                }
                // ItemSerializer advances index itself through the ref parameter.
                ItemSerializer.Serialize(playerData.InventoryItems[i], ref array, ref index);
            }

            index += ByteConverter.CopyToByteArray(playerData.ArmorIds.Length, array, index);
            for (int i = 0; i < playerData.ArmorIds.Length; i++)
            {
                // Ids are narrowed to short, so they must fit in its range to read back unchanged.
                index += ByteConverter.CopyToByteArray((short)playerData.ArmorIds[i], array, index);
            }
            index += ByteConverter.CopyToByteArray(playerData.AccessoryIds.Length, array, index);
            for (int i = 0; i < playerData.AccessoryIds.Length; i++)
            {
                index += ByteConverter.CopyToByteArray((short)playerData.AccessoryIds[i], array, index);
            }

            // Each kill entry is a short entity id followed by an int count.
            index += ByteConverter.CopyToByteArray(playerData.KilledEntities.Count, array, index);
            foreach (KeyValuePair<global::Terraria.Enums.EntityId, int> pair in playerData.KilledEntities)
            {
                index += ByteConverter.CopyToByteArray((short)pair.Key, array, index);
                index += ByteConverter.CopyToByteArray(pair.Value, array, index);
            }

            // Only effects with time left are saved. The count uses the same Duration > 0 test as
            // the loop, so it matches the entries written: effects with durations 10, 0 and 5 give
            // a count of 2.
            index += ByteConverter.CopyToByteArray(playerData.Effects.Count(consumable=> consumable.Duration > 0), array, index);
            for (int i = 0; i < playerData.Effects.Count; i++)
            {
                if (playerData.Effects[i].Duration > 0)
                {
                    index += ByteConverter.CopyToByteArray((short) playerData.Effects[i].ItemId, array, index);
                    index += ByteConverter.CopyToByteArray(playerData.Effects[i].Duration, array, index);
                }
            }

            // Mana fields come last, which lets a version 5 file end before them.
            index += ByteConverter.CopyToByteArray(player == null ? playerData.Mana : player.PlayerStatsController.Mana, array, index);
            index += ByteConverter.CopyToByteArray(player == null ? playerData.MaxMana : player.PlayerStatsController.MaxMana - player.EffectManager.ManaBonus, array, index);

            var path = $"{PathHelper.PlayerDataPath(playerData.Id)}/playerData";

            // index, not bufferSize, is the number of bytes actually written and passed on.
            Utils.DoubleBufferSerialization(path, array, index);

            // The buffer goes back to the pool after the write and must not be touched afterwards.
            BufferPool.PutBuffer(array);

            return true;
        }

        /// <summary>
        /// Fills data in place from the saved file. Returns false and leaves data unchanged when no
        /// bytes can be read.
        /// </summary>
        public static bool Deserialize(string playerId, global::Terraria.Entities.PlayerData data)
        {
            var path = $"{PathHelper.PlayerDataPath(playerId)}/playerData";
            byte[] bytes = Utils.DoubleBufferDeserialization(path);
            if (bytes == null)
            {
                return false;
            }

            int index = 0;

            // The version byte controls the optional fields: files below version 5 have no size
            // field, and files below version 6 have no mana.
            byte version = bytes[index];
            index += sizeof(byte);
            //Data size
            if (version >= 5)
            {
                int dataSize = 0;
                // The stored size is read only to step past it.
                index += ByteConverter.ByteArrayToInt(bytes, index, ref dataSize);
            }
            data.IsNew = bytes[index]==1;
            ++index;

            int length = 0;
            // Strings are stored as an int byte length followed by the bytes.
            index += ByteConverter.ByteArrayToInt(bytes, index, ref length);
            ByteConverter.ByteArrayToString(bytes, index, length, ref data.Id);
            index += length;

            length = 0;
            index += ByteConverter.ByteArrayToInt(bytes, index, ref length);
            ByteConverter.ByteArrayToString(bytes, index, length, ref data.Name);
            index += length;

            index += ByteConverter.ByteArrayToLong(bytes, index, ref data.LastTimePlayed);
            index += ByteConverter.ByteArrayToFloat(bytes, index, ref data.Health);
            index += ByteConverter.ByteArrayToFloat(bytes, index, ref data.MaxHealth);
            index += ByteConverter.ByteArrayToInt(bytes, index, ref data.Oxygen);
            index += ByteConverter.ByteArrayToInt(bytes, index, ref data.SelectedId);
            length = 0;
            index += ByteConverter.ByteArrayToInt(bytes, index, ref length);
            // With a count of zero, data.InventoryItems keeps its previous list rather than being
            // emptied.
            if (length > 0)
            {
                List<Item> items = new List<Item>(length);
                for (int i = 0; i < length; i++)
                {
                    items.Add(ItemSerializer.Deserialize(bytes, ref index));
                }
                data.InventoryItems = items;
            }
            length = 0;
            index += ByteConverter.ByteArrayToInt(bytes, index, ref length);
            if (length > 0)
            {
                short itemId = 0;
                for (int i = 0; i < length; i++)
                {
                    itemId = 0;
                    index += ByteConverter.ByteArrayToShort(bytes, index, ref itemId);
                    // Ids are written into the existing ArmorIds array by position, so it must
                    // already hold at least as many slots as were saved.
                    data.ArmorIds[i] = (ItemId) itemId;
                }
            }
            length = 0;
            index += ByteConverter.ByteArrayToInt(bytes, index, ref length);
            if (length > 0)
            {
                for (int i = 0; i < length; i++)
                {
                    short itemId = 0;
                    index += ByteConverter.ByteArrayToShort(bytes, index, ref itemId);
                    // Same rule as for armor: AccessoryIds must be at least as long as the saved
                    // count.
                    data.AccessoryIds[i] = (ItemId) itemId;
                }
            }

            length = 0;
            index += ByteConverter.ByteArrayToInt(bytes, index, ref length);
            if (length > 0)
            {
                for (int i = 0; i < length; i++)
                {
                    short entityId = 0;
                    int kills = 0;
                    index += ByteConverter.ByteArrayToShort(bytes, index, ref entityId);
                    index += ByteConverter.ByteArrayToInt(bytes, index, ref kills);
                    // Entries are added to whatever KilledEntities already holds rather than
                    // replacing it.
                    data.KilledEntities.Add((global::Terraria.Enums.EntityId)entityId, kills);
                }
            }

            length = 0;
            index += ByteConverter.ByteArrayToInt(bytes, index, ref length);
            if (length > 0)
            {
                for (int i = 0; i < length; i++)
                {
                    short itemid = 0;
                    int duration = 0;
                    index += ByteConverter.ByteArrayToShort(bytes, index, ref itemid);
                    index += ByteConverter.ByteArrayToInt(bytes, index, ref duration);

                    // Each effect is rebuilt from its item id: a clone of the item supplies the
                    // consumable properties, which produce the effect with the saved remaining
                    // duration.
                    var item = ItemSet.GetItemClone((ItemId) itemid, 1);
                    var consumable = item.Properties.ConsumableProperties.GetConsumable((ItemId)itemid, duration);
                    data.Effects.Add(consumable);
                }
            }

            // Older files leave Mana and MaxMana at the values data already had.
            if (version >= 6)
            {
                index += ByteConverter.ByteArrayToFloat(bytes, index, ref data.Mana);
                index += ByteConverter.ByteArrayToFloat(bytes, index, ref data.MaxMana);
            }
            return true;
        }

        #endregion

        #region WorldMap

        /// <summary>
        /// Writes every chunklet point, drawn or not, and then only the minimap points marked for
        /// drawing. Always returns true.
        /// </summary>
        public static bool SerializeWorldMap(string playerId, int worldId, WorldMap worldMap)
        {
            // 3 covers the version byte and the short chunklet count, and 2 covers the short
            // minimap count. The minimap part is sized by all points, though only drawn ones are
            // written.
            int bufferSize = 3 + worldMap.VisibleChunklets.Sum(c => c.Value.Count) * MapData.Size + 2 + worldMap.MiniMapPoints.Count * MapData.Size;
            byte[] array = BufferPool.GetByteBuffer(bufferSize);
            int index = 0;
            array[index] = (byte)6;
            ++index;
            // Total points across all chunklets, as a short: chunklets with 3 and 4 points give 7.
            // The reader sees one flat list that is not grouped by chunklet.
            index += ByteConverter.CopyToByteArray((short) worldMap.VisibleChunklets.Sum(c => c.Value.Count), array, index);

            foreach (KeyValuePair<Vector1i, List<MapData>> pair in worldMap.VisibleChunklets)
            {
                for (int i = 0; i < pair.Value.Count; i++)
                {
                    // Each point is a type byte, an int x, an int y and a draw-flag byte.
                    array[index] = (byte) pair.Value[i].PointType;
                    ++index;

                    index += ByteConverter.CopyToByteArray(pair.Value[i].Position.x, array, index);
                    index += ByteConverter.CopyToByteArray(pair.Value[i].Position.y, array, index);

                    array[index] = pair.Value[i].NeedToDraw ? (byte) 1 : (byte) 0;
                    ++index;
                }
            }

            // The count uses the same NeedToDraw filter as the loop, so it matches the entries
            // written.
            index += ByteConverter.CopyToByteArray((short) worldMap.MiniMapPoints.Count(p=>p.NeedToDraw), array, index);
            foreach (MapData point in worldMap.MiniMapPoints)
            {
                if (!point.NeedToDraw)
                {
                    continue;
                }

                array[index] = (byte) point.PointType;
                ++index;

                index += ByteConverter.CopyToByteArray(point.Position.x, array, index);
                index += ByteConverter.CopyToByteArray(point.Position.y, array, index);

                // Always 1 here, since undrawn points were skipped above.
                array[index] = point.NeedToDraw ? (byte) 1 : (byte) 0;
                ++index;
            }

            var path = $"{PathHelper.WorldMapPath(playerId, worldId)}";
            Utils.DoubleBufferSerialization(path, array, index);

            BufferPool.PutBuffer(array);
            return true;
        }

        /// <summary>
        /// Replays the saved points into worldMap. Returns false when the file cannot be read.
        /// </summary>
        public static bool DeserializeMap(string playerId, int worldId, WorldMap worldMap)
        {
            var path = $"{PathHelper.WorldMapPath(playerId, worldId)}";
            byte[] bytes = Utils.DoubleBufferDeserialization(path);
            if (bytes == null)
            {
                return false;
            }

            int index = 0;

            // The version is read only to step past it; no field depends on it here.
            byte version = bytes[index];
            index += sizeof(byte);
            
            short mapPointsLength = 0;
            index += ByteConverter.ByteArrayToShort(bytes, index, ref mapPointsLength);
            for (int i = 0; i < mapPointsLength; i++)
            {
                // The type byte is consumed to keep the cursor aligned; AddChunklet gets only the
                // position and the draw flag.
                MiniMapPointType type = (MiniMapPointType) bytes[index];
                ++index;

                int x =0;
                int y =0;
                index += ByteConverter.ByteArrayToInt(bytes, index, ref x);
                index += ByteConverter.ByteArrayToInt(bytes, index, ref y);
                var needToDraw = bytes[index] == 1;
                ++index;
                worldMap.AddChunklet(new Vector2i(x, y), needToDraw, false);
            }

            short miniMapPointsLength = 0;
            index += ByteConverter.ByteArrayToShort(bytes, index, ref miniMapPointsLength);
            for (int i = 0; i < miniMapPointsLength; i++)
            {
                MiniMapPointType type = (MiniMapPointType)bytes[index];
                ++index;

                int x = 0;
                int y = 0;
                index += ByteConverter.ByteArrayToInt(bytes, index, ref x);
                index += ByteConverter.ByteArrayToInt(bytes, index, ref y);
                var needToDraw = bytes[index] == 1;
                ++index;
                // Minimap points are passed on with their saved type, position and flag.
                worldMap.OnMinimapPointUpdated(type, new Vector2i(x, y), needToDraw);
            }
            return true;
        }

        #endregion
    }
}
