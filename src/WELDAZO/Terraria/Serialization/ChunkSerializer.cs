/*
 * Saves and loads one world column ("chunk") as a single compressed binary file named after the
 * chunk's x position. Serialize gathers the chunk's chests, doors, campfires, dropped items and
 * serializable creatures, sizes a pooled buffer with the GetXxxBufferSize helpers, and writes a
 * header followed by sections in a fixed order: chunklets, chests, doors, campfires, drops,
 * entities. Deserialize reads the same sections back in the same order with one shared offset, so
 * any change to a section's layout must be made on both sides. Each section other than the
 * chunklets starts with an int count followed by that many fixed-size records.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using System.Linq;
using System.Threading;
using WELDAZO.Terraria.Entities;
using WELDAZO.Terraria.Entities.Inventory;
using WELDAZO.Terraria.Entities.Tiles;
using WELDAZO.Terraria.Items;
using WELDAZO.Terraria.Light;
using WELDAZO.Terraria.Tiles;
using WELDAZO.Terraria.WorldDatas;
using Terraria;
using Terraria.Entities;
using Terraria.Enums;
using Utilities.ThreadPool;
using WELDAZO.Utilities;
using WELDAZO.Utilities.Buffers;
using UnityEngine;
using Task = Utilities.Task;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using Terraria.ThreadPool;
using Utilities;
using WELDAZO.Terraria.ServiceLocator;

namespace WELDAZO.Terraria.Serialization {
    public class ChunkSerializer {
        /// <summary>
        /// Entry point for loading: reads the compressed file under a lock on the chunk, falling
        /// back to a streamed asset copy when the file can't be read, then parses the bytes with
        /// the three-argument overload.
        /// </summary>
        public static bool Deserialize(IChunk chunk, IMainInstance mainInstance) {
            bool emergencyLoading = false;
            MemoryStream chunkData = null;
            lock(chunk) {
                string chunkPath = ChunkPath(chunk.WorldPos, mainInstance.World.WorldData.WorldId);
                var chunkName = System.IO.Path.GetFileName(chunkPath);
                // A null result means no usable save could be read from the chunk's path.
                chunkData = Utils.DoubleBufferDeserializationCompressed(chunkPath);
                if(chunkData == null) {
                    // The asset load is a coroutine, so it is queued to run on the main thread,
                    // and its Finished callback sets the flag that this thread is polling.
                    ThreadProcessor.Instance.AddTask(() => {
                        Task task = new Task(LoadChunkFromAssets(chunkPath, chunkName, mainInstance), true);
                        task.Finished += delegate(bool result) {
                            emergencyLoading = true;
                        };
                    },  Priority.MainThread);
                    // Blocks the calling thread in 100 ms sleeps, still holding the chunk lock,
                    // until the copied file has been written.
                    while(!emergencyLoading) {
                        Thread.Sleep(100);
                    }

                    // Reads again from the same save path, which LoadChunkFromAssets has just
                    // filled in.
                    chunkData = Utils.DoubleBufferDeserializationCompressed(chunkPath);
                }
            }

            return Deserialize(chunk, mainInstance, chunkData);
        }

        /// <summary>
        /// Fetches the chunk's file from a seed-dependent folder under streaming assets and writes
        /// its raw bytes to the save path, where the caller's retry will find them.
        /// </summary>
        private static IEnumerator LoadChunkFromAssets(string savePath, string chunkName, IMainInstance mainInstance) {
            var absolutePath = PathHelper.GetStreamingAssetsDataPath("world_"+ PathHelper.GetRndBasedOnSeed(mainInstance.World.WorldData.RandomSeed)+"/"+chunkName);
            var www = new WWW(absolutePath);
            yield return www;
            System.IO.File.WriteAllBytes(savePath, www.bytes);
        }
        /// <summary>
        /// Writes the chunk to its file. The buffer comes from GetBufferSize, so every field
        /// written below must also be counted there, or later writes will run past the buffer's
        /// capacity.
        /// </summary>
        public static void Serialize(IChunk chunk, IMainInstance mainInstance) {
            List<ITileEntity> chests = mainInstance.TileEntityManager.GetTileEntitiesByChunkPos(chunk.WorldPos).Where(t => t is Chest).ToList();
            List<ITileEntity> doors = mainInstance.TileEntityManager.GetTileEntitiesByChunkPos(chunk.WorldPos).Where(t => t is Door).ToList();
            List<ITileEntity> campfires = mainInstance.TileEntityManager.GetTileEntitiesByChunkPos(chunk.WorldPos).Where(t => t is Campfire).ToList();
            List<Drop> drop = chunk.Items.ToList();
            // Only creatures whose Serialize flag is set are stored.
            List<ILivingCreature> entities = chunk.Entities.Where(e => e.Serialize).ToList();
            int offset = 0;
            // The capacity is an upper bound: drops with a null item are counted here but skipped
            // when written, so the real length is the final offset.
            int capacity = GetBufferSize(chunk, chests, doors, entities, campfires, drop);
            byte[] buffer = BufferPool.GetByteBuffer(capacity);
            // Header, 18 bytes: format version 6, int capacity, the force-loot flag, int chunk x,
            // then the time value that the reader takes back as a long.
            buffer[offset] = 6;
            offset++;
            offset += ByteConverter.CopyToByteArray(capacity, buffer, offset);
            // Always 0 here; on load a 1 makes every chest in the chunk receive freshly generated
            // loot.
            buffer[offset] = 0;
            offset++;
            offset += ByteConverter.CopyToByteArray(chunk.WorldPos.x, buffer, offset);
            offset += ByteConverter.CopyToByteArray(mainInstance.UnityEvents.Time, buffer, offset);

            SerializeChunklets(chunk, ref buffer, ref offset);
            SerializeChests(chests, ref buffer, ref offset);
            SerializeDoor(doors, ref buffer, ref offset);
            SerializeCampfire(campfires, ref buffer, ref offset);
            SerializeDrop(drop, ref buffer, ref offset);
            SerializeEntities(entities, ref buffer, ref offset);
            // Only the first offset bytes are written, and the buffer goes back to the pool only
            // after that write.
            Utils.DoubleBufferSerialization(ChunkPath(chunk.WorldPos, mainInstance.World.WorldData.WorldId), buffer, offset, true);
            BufferPool.PutBuffer(buffer);
        }

        private static int GetBufferSize(IChunk chunk, List<ITileEntity> chests, List<ITileEntity> doors, List<ILivingCreature> entities, List<ITileEntity> campfires, List<Drop> drop) {
            return 18 + GetChunkletBufferSize(chunk) + GetChestBufferSize(chests) + GetDoorBufferSize(doors) + GetDropBufferSize(drop) + GetEntityBufferSize(entities) + GetCampfireBufferSize(campfires);
        }
        
        /// <summary>
        /// Non-empty chunklet: 2 header bytes, 1024 tiles of TileSerializer.Size plus 2 light bytes
        /// each, then 1 biome count byte and 4 bytes per biome entry. Empty chunklet: just its 2
        /// header bytes. Example with tile size T, 8 chunklets of which 2 are non-empty with 3
        /// biome entries each: 2*(2+1024*(T+2)) + 6*2 + 2*(1+12).
        /// </summary>
        public static int GetChunkletBufferSize(IChunk chunk) {
            int chunkletSize = chunk.Chunklets.Count(c => !c.IsEmpty);
            int emptyChunklets = chunk.Chunklets.Length - chunkletSize;
            int biomeCount = 0;
            foreach (var c in chunk.Chunklets) {
                if (!c.IsEmpty) {
                    biomeCount++;
                    biomeCount += c.BiomeTiles.Count * (2 + 2);
                }
            }
            int sizePerChunklet = 2 + 1024 * (TileSerializer.Size + 2);
            return sizePerChunklet * chunkletSize + 2 * emptyChunklets + biomeCount;
        }

        public static int GetDropBufferSize(List<Drop> drops) {
            return 4 + drops.Count * DropSerializer.Size;
        }
        
        public static int GetChestBufferSize(List<ITileEntity> chests) {
            // 4 bytes for the count plus a fixed record per chest, plus one item record for each
            // non-null slot.
            int chestCount = 4 + chests.Count * ChestSerializer.Size;
            foreach (var cc in chests) {
                foreach (var item in ((Chest) cc).Items) {
                    if (item != null) {
                        chestCount += ItemSerializer.Size;
                    }
                }
            }
            return chestCount;
        }
        
        public static int GetDoorBufferSize(List<ITileEntity> doors) {
            return 4 + doors.Count * DoorSerializer.Size;
        }
        
        public static int GetCampfireBufferSize(List<ITileEntity> campfires) {
            return 4 + campfires.Count * CampfireSerializer.Size;
        }
        
        public static int GetEntityBufferSize(List<ILivingCreature> entities) {
            return 4 + entities.Count * LivingCreatureSerializer.Size;
        }

        public static void SerializeChunklets(IChunk chunk, ref byte[] buffer, ref int offset) {
            // The chunklet index is stored in a byte, so this layout assumes fewer than 256
            // chunklets per chunk.
            for (byte y = 0; y < chunk.Chunklets.Length; y++) {
                buffer[offset] = (byte)(chunk.Chunklets[y].IsEmpty ? 0 : 1);
                offset++;
                buffer[offset] = y;
                offset++;
                if (chunk.Chunklets[y].IsEmpty) continue;
                
                for (int i = 0; i < 1024; i++) {
                    // Tiles are stored in 32×32 blocks of 1024 per chunklet, so chunklet 2, cell 5
                    // maps to 2*1024+5 = 2053.
                    var pixPos = y * 32 * 32 + i;
                    TileSerializer.Serialize(chunk.Tiles.ElementAt(pixPos), ref buffer, ref offset);
                    LightData lightData = chunk.GetLight(pixPos);
                    buffer[offset] = lightData.BlockLight;
                    offset++;
                    buffer[offset] = lightData.SkyLight;
                    offset++;
                }
                SerializeBiome(chunk, y, ref buffer, ref offset);
            }
        }
        
        public static void SerializeBiome(IChunk chunk, byte y, ref byte[] buffer,
            ref int offset) {
            // The entry count fits in one byte, and each entry is written as a short id plus its
            // value.
            buffer[offset] = (byte) chunk.Chunklets[y].BiomeTiles.Count;
            offset++;
            foreach (var t in chunk.Chunklets[y].BiomeTiles) {
                offset += ByteConverter.CopyToByteArray((short)t.Key, buffer, offset);
                offset += ByteConverter.CopyToByteArray(t.Value, buffer, offset);
            }
        }

        public static void SerializeDrop(List<Drop> drops, ref byte[] buffer, ref int offset) {
            // Items are cloned before writing, and null-item drops are dropped here, so the count
            // written is that of the clones, not of the input list.
            Dictionary<Item, Vector2> copyOfDrops = new Dictionary<Item, Vector2>();
            foreach (var drop in drops) {
                if (drop.Item != null) {
                    copyOfDrops.Add((Item)drop.Item.Clone(), drop.TrPosition);
                }
            }
            offset += ByteConverter.CopyToByteArray(copyOfDrops.Count, buffer, offset);
            foreach (var kv in copyOfDrops) {
                // The dictionary holds item → position, while DropSerializer takes and returns the
                // pair in position, item order.
                DropSerializer.Serialize(kv.Value, kv.Key, ref buffer, ref offset);
            }
        }

        public static void SerializeChests(List<ITileEntity> chests, ref byte[] buffer, ref int offset) {
            offset += ByteConverter.CopyToByteArray(chests.Count, buffer, offset);

            // The foreach casts each entry to Chest; Serialize filters the list by type so the
            // cast holds.
            foreach (Chest chest in chests) {
                ChestSerializer.Serialize(chest, ref buffer, ref offset);
            }
        }

        public static void SerializeDoor(List<ITileEntity> doors, ref byte[] buffer, ref int offset) {
            offset += ByteConverter.CopyToByteArray(doors.Count(), buffer, offset);

            foreach (Door door in doors) {
                DoorSerializer.Serialize(door, ref buffer, ref offset);
            }
        }
        
        public static void SerializeCampfire(List<ITileEntity> campfires, ref byte[] buffer, ref int offset) {
            offset += ByteConverter.CopyToByteArray(campfires.Count, buffer, offset);

            foreach (Campfire campfire in campfires) {
                CampfireSerializer.Serialize(campfire, ref buffer, ref offset);
            }
        }
        
        public static void SerializeEntities(List<ILivingCreature> entities, ref byte[] buffer, ref int offset) {
            offset += ByteConverter.CopyToByteArray(entities.Count, buffer, offset);

            foreach (ILivingCreature entity in entities) {
                LivingCreatureSerializer.Serialize(entity, ref buffer, ref offset);
            }
        }
        
       
        /// <summary>
        /// Parses a whole chunk from a pooled stream and returns the stream to the pool; always
        /// returns true once parsing ends.
        /// </summary>
        public static bool Deserialize(IChunk chunk, IMainInstance mainInstance, MemoryStream data) {
            int offset = 0;
            byte dataVersion = data.GetBuffer()[offset];
            offset++;
            int bufferSize = 0;
            // Versions before 5 have no capacity field, so the flag byte follows the version
            // directly.
            if(dataVersion >= 5) {
                offset += ByteConverter.ByteArrayToInt(data.GetBuffer(), offset, ref bufferSize);
            }
            bool forceToEvent = data.GetBuffer()[offset] == 1;
            offset++;
            
            int chunkPosX = 0;
            // The chunk x and time fields are read to move the offset past them; the chunk's
            // position comes from the chunk object.
            offset += ByteConverter.ByteArrayToInt(data.GetBuffer(), offset, ref chunkPosX);
            long time = 0;
            offset += ByteConverter.ByteArrayToLong(data.GetBuffer(), offset, ref time);

            // Sections must be read in exactly the order Serialize wrote them, since each one
            // starts where the previous one ended.
            DeserializeChunklets(chunk, data.GetBuffer(), ref offset);
            DeserializeChests(data.GetBuffer(), ref offset, out List<ITileEntity> chests);
            foreach (var chest in chests) {
                if (forceToEvent) {
                    // Loot is chosen for the world layer of the chest's y position and added as
                    // generated items.
                    List<Item> items = mainInstance.TileEntityManager.ChestManager.GetLoot(mainInstance.World.WorldPosToLayer(chest.WorldPos.y));
                    foreach (var item in items) {
                        ((Chest) chest).AddItem(item, item.StackCount, OriginOfItem.Generated, -1);
                    }
                }
                mainInstance.TileEntityManager.RegisterTileEntity(chest);
            }
            
            DeserializeDoors(data.GetBuffer(), ref offset, out List<ITileEntity> doors);
            foreach (var door in doors) {
                mainInstance.TileEntityManager.RegisterTileEntity(door);
            }
            
            DeserializeCampfire(data.GetBuffer(), ref offset, out List<ITileEntity> campfires);
            foreach (var campfire in campfires) {
                mainInstance.TileEntityManager.RegisterTileEntity(campfire);
            }
            
            DeserializeDrop(data.GetBuffer(), ref offset, out List<KeyValuePair<Vector2, Item>> dropData);
            DeserializeEntities(data.GetBuffer(), ref offset, out List<LivingCreatureData> entities);
           
            // The stream goes back to the pool once every section has been read; its buffer must
            // not be used after this.
            BufferPool.PutBuffer(data);
            
            chunk.InitializeData(entities, dropData);
            return true;

        }
        
        /// <summary>
        /// Each chunklet's position comes from the loop index; the stored index byte is read only
        /// to advance the offset.
        /// </summary>
        public static void DeserializeChunklets(IChunk chunk, byte[] data, ref int offset) {
            for (byte cht = 0; cht < chunk.Chunklets.Length; cht++) {
                bool emptyChunk = data[offset] == 0;
                offset++;
                byte y = data[offset];
                offset++;
                for (int i = 0; i < 1024; i++) {
                    int pixPos = cht * 32 * 32 + i;
                    // An empty chunklet has no stored tiles, so all 1024 cells are reset to a
                    // default tile on the Main layer with undefined light.
                    if (emptyChunk) {
                        chunk.SetTile(pixPos, new TileData(), ChunkletLayer.Main, false);
                        chunk.TrySetLight(pixPos, LightData.Undefined);
                    }
                    else {
                        // Stored tiles are applied to all layers, and each is followed by its
                        // block light and sky light bytes.
                        chunk.SetTile(pixPos, TileSerializer.Deserialize(data, ref offset), ChunkletLayer.All, false);
                        var blockLight = data[offset];
                        offset++;
                        var skyLight = data[offset];
                        offset++;
                        chunk.TrySetLight(pixPos, new LightData(blockLight, skyLight));
                    }
                }
                if (!emptyChunk) {
                    DeserializeBiome(chunk, cht, data, ref offset);
                }
            }
        }
        
        /// <summary>
        /// Reads the count byte and that many (short id, short value) pairs, passing each pair to
        /// the chunklet.
        /// </summary>
        public static void DeserializeBiome(IChunk chunk, byte y, byte[] data, ref int offset) {
            byte biomeMasks = data[offset];
            offset++;
            for (byte i = 0; i < biomeMasks; i++) {
                short id = 0;
                short biomeCount = 0;
                offset +=ByteConverter.ByteArrayToShort(data, offset, ref id);
                offset +=ByteConverter.ByteArrayToShort(data, offset, ref biomeCount);
                chunk.Chunklets[y].UpdateBiomeTiles((ItemId)id, biomeCount);
            }
        }
        
        /// <summary>
        /// The reader must use the same record size that DropSerializer.Serialize writes.
        /// </summary>
        public static void DeserializeDrop(byte[] data, ref int offset, out List<KeyValuePair<Vector2, Item>> dropData) {
            dropData = new List<KeyValuePair<Vector2, Item>>();
            int dropSize = 0;
            offset += ByteConverter.ByteArrayToInt(data, offset, ref dropSize);
            for (int i = 0; i < dropSize; i++) {
                dropData.Add(DropSerializer.Deserialize(data, ref offset));
            }
        }

        /// <summary>
        /// Chests are rebuilt empty of registrations; the caller registers them and adds loot when
        /// the header flag is set.
        /// </summary>
        public static void DeserializeChests(byte[] data, ref int offset, out List<ITileEntity> chests) {
            chests = new List<ITileEntity>();
            int chestSize = 0;
            offset += ByteConverter.ByteArrayToInt(data, offset, ref chestSize);
            for (int i = 0; i < chestSize; i++) {
                chests.Add(ChestSerializer.Deserialize(data, ref offset));
            }
        }

        public static void DeserializeDoors(byte[] data, ref int offset, out List<ITileEntity> doors) {
            doors = new List<ITileEntity>();
            int doorSize = 0;
            offset += ByteConverter.ByteArrayToInt(data, offset, ref doorSize);
            for (int i = 0; i < doorSize; i++) {
                doors.Add(DoorSerializer.Deserialize(data, ref offset));
            }
        }
        
        public static void DeserializeCampfire(byte[] data, ref int offset, out List<ITileEntity> campfires) {
            campfires = new List<ITileEntity>();
            int campfireSize = 0;
            offset += ByteConverter.ByteArrayToInt(data, offset, ref campfireSize);
            for (int i = 0; i < campfireSize; i++) {
                campfires.Add(CampfireSerializer.Deserialize(data, ref offset));
            }
        }

        /// <summary>
        /// Returns plain creature data, not live creatures; the chunk builds them in
        /// InitializeData.
        /// </summary>
        public static void DeserializeEntities(byte[] data, ref int offset, out List<LivingCreatureData> entities) {
            entities = new List<LivingCreatureData>();
            int entitiesSize = 0;
            offset += ByteConverter.ByteArrayToInt(data, offset, ref entitiesSize);
            for (int i = 0; i < entitiesSize; i++) {
                entities.Add(LivingCreatureSerializer.Deserialize(data, ref offset));
            }
        }
        
        private static string ChunkName(Vector1i worldPos) {
            // Example: chunk x = -3 gives the file name "c.-3".
            return $"c.{worldPos.x}";
        }

        private static string ChunkPath(Vector1i worldPos, int worldId) {
            return $"{PathHelper.WorldDataPath(worldId)}//{ChunkName(worldPos)}";
        }

        /// <summary>
        /// Checks only that the save file exists, not that its contents can be read.
        /// </summary>
        public static bool IsSaved(Vector1i chunkPos, int worldId) {
            string chunkPath = ChunkPath(chunkPos, worldId);
            return System.IO.File.Exists(chunkPath);
        }
    }
}
