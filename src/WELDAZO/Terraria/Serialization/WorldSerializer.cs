/*
 * Saves a WorldData to a per-world file as one byte record and rebuilds it from that file.
 * Serialize first stamps time and last-played for the live world, then snapshots the liquid list.
 * It sizes a pooled buffer, writes a fixed header, then four count-prefixed lists (spawn
 * positions, liquids, bosses, kill counts), and hands the bytes to the double-buffered file
 * writer. Deserialize reads the same layout in the same order. A static lock keeps file reads and
 * writes of all worlds from overlapping.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Terraria.Enums;
using WELDAZO.Terraria.ServiceLocator;
using WELDAZO.Terraria.WorldDatas;
using WELDAZO.Utilities;
using WELDAZO.Utilities.Buffers;
using Utilities;

namespace WELDAZO.Terraria.Serialization
{
    public class WorldSerializer
    {
        private const string FileName = "world";
        /// <summary>
        /// Shared by Serialize and Deserialize across all world ids, so only one file access of
        /// this kind runs at a time.
        /// </summary>
        private static readonly object Lock = new object();

        public static void Serialize(WorldData data, IMainInstance mainInstance)
        {
            // Time is only refreshed when this data is the world currently running; otherwise the
            // stored values are written as they are.
            if (mainInstance.GameInitialized && ReferenceEquals(mainInstance.World.WorldData, data))
            {
                data.Time = mainInstance.UnityEvents.Time;
                data.LastTimePlayed = DateTime.Now.Ticks;
            }

            List<Vector2i> liquids;
            // Copying under the list's own lock lets other threads keep changing UpdatedLiquids.
            // The snapshot's count is used for both sizing and writing, so the two stay
            // consistent.
            lock (data.UpdatedLiquids)
            {
                liquids = new List<Vector2i>(data.UpdatedLiquids);
            }

            lock (Lock)
            {
                // The fixed fields come to 114 bytes (version 1, size 4, id 4, name prefix 4, seed
                // 8, two flags 2, time 8, difficulty 1, three longs 24, five vectors 40, two flags
                // 2, four list counts 16), so 128 covers them. The per-item sizes are 8 per
                // liquid, 2 per boss and 6 per kill entry.
                int bufferSize = 128 + Encoding.UTF8.GetByteCount(data.WorldName ?? string.Empty) + 8 * liquids.Count +
                                 2 * data.BossesInWorld.Count + 6 * data.KilledEntities.Count;
                foreach (KeyValuePair<string, SpawnPositionInfo> pair in data.SpawnPositions)
                {
                    // Each spawn entry takes a 4-byte name length plus two 8-byte vectors, hence
                    // the 20.
                    bufferSize += 20 + Encoding.UTF8.GetByteCount(pair.Key);
                }

                // The pooled array may be longer than requested; only the first index bytes are
                // written to disk.
                byte[] array = BufferPool.GetByteBuffer(bufferSize);
                int index = 0;
                array[index++] = (byte) global::Terraria.Constants.DATA_VERSION;
                // Stores the size estimate, not the final written length.
                index += ByteConverter.CopyToByteArray(bufferSize, array, index);
                index += ByteConverter.CopyToByteArray(data.WorldId, array, index);
                WriteString(data.WorldName ?? string.Empty, array, ref index);
                index += ByteConverter.CopyToByteArray(data.RandomSeed, array, index);
                array[index++] = (byte) (data.IsNew ? 1 : 0);
                array[index++] = (byte) (data.IsTutorial ? 1 : 0);
                index += ByteConverter.CopyToByteArray(data.Time, array, index);
                array[index++] = (byte) data.Difficulty;
                index += ByteConverter.CopyToByteArray(data.LastTimePlayed, array, index);
                index += ByteConverter.CopyToByteArray(data.StartWeatherEvent, array, index);
                index += ByteConverter.CopyToByteArray(data.StopWeatherEvent, array, index);
                WriteVector(data.WorldSpawnPosition, array, ref index);
                WriteVector(data.WyvernSpawnPosition, array, ref index);
                WriteVector(data.WyvernTriggerPosition, array, ref index);
                WriteVector(data.DarkSpiritSpawnPosition, array, ref index);
                WriteVector(data.DarkSpiritTriggerPosition, array, ref index);
                array[index++] = (byte) (data.WyvernKilled ? 1 : 0);
                array[index++] = (byte) (data.DarkSpiritKilled ? 1 : 0);

                // Each list is preceded by its int count, which Deserialize uses as its loop
                // bound.
                index += ByteConverter.CopyToByteArray(data.SpawnPositions.Count, array, index);
                foreach (KeyValuePair<string, SpawnPositionInfo> pair in data.SpawnPositions)
                {
                    WriteString(pair.Key, array, ref index);
                    WriteVector(pair.Value.SpawnPosition, array, ref index);
                    WriteVector(pair.Value.RespawnPosition, array, ref index);
                }

                index += ByteConverter.CopyToByteArray(liquids.Count, array, index);
                foreach (Vector2i liquid in liquids)
                {
                    WriteVector(liquid, array, ref index);
                }

                index += ByteConverter.CopyToByteArray(data.BossesInWorld.Count, array, index);
                foreach (EntityId boss in data.BossesInWorld)
                {
                    index += ByteConverter.CopyToByteArray((short) boss, array, index);
                }

                index += ByteConverter.CopyToByteArray(data.KilledEntities.Count, array, index);
                foreach (KeyValuePair<EntityId, int> pair in data.KilledEntities)
                {
                    index += ByteConverter.CopyToByteArray((short) pair.Key, array, index);
                    index += ByteConverter.CopyToByteArray(pair.Value, array, index);
                }

                // Only index bytes are passed, so any unused tail of the pooled buffer is not
                // saved.
                Utils.DoubleBufferSerialization(PathHelper.FilePath(data.WorldId, FileName), array, index, false);
                // Returned to the pool only after the write call, since the writer reads from this
                // array.
                BufferPool.PutBuffer(array);
            }
        }

        public static WorldData Deserialize(int worldId, IMainInstance mainInstance)
        {
            // When nothing was saved, the caller gets a default WorldData carrying only the
            // requested id.
            var data = new WorldData {WorldId = worldId};
            byte[] bytes;
            lock (Lock)
            {
                bytes = Utils.DoubleBufferDeserialization(PathHelper.FilePath(worldId, FileName));
            }

            if (bytes == null)
            {
                return data;
            }

            int index = 0;
            // From here, every read must follow Serialize's write order byte for byte.
            data.Version = bytes[index++];
            int bufferSize = 0;
            index += ByteConverter.ByteArrayToInt(bytes, index, ref bufferSize);
            index += ByteConverter.ByteArrayToInt(bytes, index, ref data.WorldId);
            data.WorldName = ReadString(bytes, ref index);
            index += ByteConverter.ByteArrayToLong(bytes, index, ref data.RandomSeed);
            // Any stored byte other than 1 reads back as false.
            data.IsNew = bytes[index++] == 1;
            data.IsTutorial = bytes[index++] == 1;
            index += ByteConverter.ByteArrayToLong(bytes, index, ref data.Time);
            data.Difficulty = (Difficulty) bytes[index++];
            index += ByteConverter.ByteArrayToLong(bytes, index, ref data.LastTimePlayed);
            index += ByteConverter.ByteArrayToLong(bytes, index, ref data.StartWeatherEvent);
            index += ByteConverter.ByteArrayToLong(bytes, index, ref data.StopWeatherEvent);
            data.WorldSpawnPosition = ReadVector(bytes, ref index);
            data.WyvernSpawnPosition = ReadVector(bytes, ref index);
            data.WyvernTriggerPosition = ReadVector(bytes, ref index);
            data.DarkSpiritSpawnPosition = ReadVector(bytes, ref index);
            data.DarkSpiritTriggerPosition = ReadVector(bytes, ref index);
            data.WyvernKilled = bytes[index++] == 1;
            data.DarkSpiritKilled = bytes[index++] == 1;

            int count = 0;
            index += ByteConverter.ByteArrayToInt(bytes, index, ref count);
            for (int i = 0; i < count; i++)
            {
                string id = ReadString(bytes, ref index);
                // If a key appears twice, the later entry overwrites the earlier one.
                data.SpawnPositions[id] = new SpawnPositionInfo
                {
                    SpawnPosition = ReadVector(bytes, ref index),
                    RespawnPosition = ReadVector(bytes, ref index)
                };
            }

            count = 0;
            index += ByteConverter.ByteArrayToInt(bytes, index, ref count);
            for (int i = 0; i < count; i++)
            {
                data.UpdatedLiquids.Add(ReadVector(bytes, ref index));
            }

            count = 0;
            index += ByteConverter.ByteArrayToInt(bytes, index, ref count);
            for (int i = 0; i < count; i++)
            {
                short id = 0;
                index += ByteConverter.ByteArrayToShort(bytes, index, ref id);
                data.AddBoss((EntityId) id);
            }

            count = 0;
            index += ByteConverter.ByteArrayToInt(bytes, index, ref count);
            for (int i = 0; i < count; i++)
            {
                short id = 0;
                int kills = 0;
                index += ByteConverter.ByteArrayToShort(bytes, index, ref id);
                index += ByteConverter.ByteArrayToInt(bytes, index, ref kills);
                // Duplicate entity ids keep the last stored count.
                data.KilledEntities[(EntityId) id] = kills;
            }

            return data;
        }

        /// <summary>
        /// Writes the payload 4 bytes ahead to learn its length, then fills the length prefix in
        /// front of it. For example, a 5-byte name at index 10 occupies bytes 14–18, its prefix
        /// 10–13, and index ends at 19.
        /// </summary>
        private static void WriteString(string value, byte[] array, ref int index)
        {
            int length = ByteConverter.CopyToByteArray(value, array, index + sizeof(int));
            index += ByteConverter.CopyToByteArray(length, array, index);
            index += length;
        }

        /// <summary>
        /// Reads the 4-byte length, decodes that many bytes, then moves past them.
        /// </summary>
        private static string ReadString(byte[] bytes, ref int index)
        {
            int length = 0;
            string value = string.Empty;
            index += ByteConverter.ByteArrayToInt(bytes, index, ref length);
            ByteConverter.ByteArrayToString(bytes, index, length, ref value);
            index += length;
            return value;
        }

        /// <summary>
        /// Each vector takes 8 bytes: x, then y.
        /// </summary>
        private static void WriteVector(Vector2i value, byte[] array, ref int index)
        {
            index += ByteConverter.CopyToByteArray(value.x, array, index);
            index += ByteConverter.CopyToByteArray(value.y, array, index);
        }

        private static Vector2i ReadVector(byte[] bytes, ref int index)
        {
            int x = 0;
            int y = 0;
            index += ByteConverter.ByteArrayToInt(bytes, index, ref x);
            index += ByteConverter.ByteArrayToInt(bytes, index, ref y);
            return new Vector2i(x, y);
        }
    }
}
