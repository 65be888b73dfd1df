/*
 * Front for the chest, door and campfire managers. It routes registration and removal to the right
 * one, either by the main-layer BuildManagerType in the tile's settings or by ItemId checks on an
 * existing entity. GetDoor, GetChest and GetCampfire repair a missing entity by registering it on
 * the spot and looking again. It also gathers entities within a 32-tile column range and clears
 * entities for one chunk or for all.
 */
using System.Collections.Generic;
using System.Linq;
using WELDAZO.Terraria.ServiceLocator;
using WELDAZO.Terraria.Tiles;
using UnityEngine;
using Utilities;

namespace WELDAZO.Terraria.Entities.Tiles
{
    public class TileEntityManager
    {                                                                              
        /// <summary>
        /// DoorManager is built here, so its hook on World.PlayerAdded starts when this manager is
        /// created.
        /// </summary>
        public TileEntityManager(IMainInstance mainInstance)
        {
            ChestManager = new ChestManager(mainInstance);
            DoorManager = new DoorManager(mainInstance);
            CampfireManager = new CampfireManager(mainInstance);
        }

        public ChestManager ChestManager { get; private set; }
        public DoorManager DoorManager { get; private set; }
        public CampfireManager CampfireManager { get; private set; }

        /// <summary>
        /// Uses the template tile from TileSet for the id, not the world tile; returns false when
        /// its BuildManagerType has no manager.
        /// </summary>
        public bool RegisterTileEntity(ItemId itemId, Vector2i worldBlockPos)
        {
            var tile = TileSet.GetTile(itemId);
            
            if (tile.TileSettings(global::Terraria.Enums.ChunkletLayer.Main).BuildManagerType == global::Terraria.Enums.BuildManagerType.Chest)
            {
                return ChestManager.RegisterEntity(worldBlockPos, tile.TileId);
            }
            
            if (tile.TileSettings(global::Terraria.Enums.ChunkletLayer.Main).BuildManagerType == global::Terraria.Enums.BuildManagerType.Door)
            {
                return DoorManager.RegisterEntity(worldBlockPos, tile.TileId);
            }
            
            if (tile.TileSettings(global::Terraria.Enums.ChunkletLayer.Main).BuildManagerType == global::Terraria.Enums.BuildManagerType.Campfire)
            {
                return CampfireManager.RegisterEntity(worldBlockPos, tile.TileId);
            }

            return false;
        }

        /// <summary>
        /// Routes by ItemId checks in the order chest, door, campfire. The first check that matches
        /// takes the entity, and if none matches the result is false.
        /// </summary>
        public bool RegisterTileEntity(ITileEntity tileEntity)
        {
            if (tileEntity.ItemId.IsChest())
            {
                return ChestManager.RegisterEntity(tileEntity, tileEntity.WorldPos);
            }
            
            if (tileEntity.ItemId.IsDoor())
            {
                return DoorManager.RegisterEntity(tileEntity, tileEntity.WorldPos);
            }
            
            if (tileEntity.ItemId.IsCampfire())
            {
                return CampfireManager.RegisterEntity(tileEntity, tileEntity.WorldPos);
            }

            return false;
        }

        /// <summary>
        /// Reads the settings of the given tile data; each matching type is unregistered, and other
        /// types are ignored.
        /// </summary>
        public void UnregisterTileEntity(TileData block, Vector2i worldBlockPos)
        {
            if (block.TileSettings(global::Terraria.Enums.ChunkletLayer.Main).BuildManagerType == global::Terraria.Enums.BuildManagerType.Chest)
            {
                ChestManager.UnregisterEntity(worldBlockPos);
            }
            
            if (block.TileSettings(global::Terraria.Enums.ChunkletLayer.Main).BuildManagerType == global::Terraria.Enums.BuildManagerType.Door)
            {
                DoorManager.UnregisterEntity(worldBlockPos);
            }
            
            if (block.TileSettings(global::Terraria.Enums.ChunkletLayer.Main).BuildManagerType == global::Terraria.Enums.BuildManagerType.Campfire)
            {
                CampfireManager.UnregisterEntity(worldBlockPos);
            }
        }

        /// <summary>
        /// Only Door, Chest and Campfire have a manager; the other kinds appear only in log text.
        /// </summary>
        private enum TileEntityType
        {
            Bed,
            Door,
            Chest,
            Furnace,
            EnchantmentTable,
            Sign,
            MobSpawner,
            ItemFrame,
            Anvil,
            Workbench,
            Campfire
        }

        /// <summary>
        /// Looks up the door at worldPos and recreates it if missing; may return null, as traced in
        /// RepairTileEntity.
        /// </summary>
        public Door GetDoor(Vector2i worldPos, ItemId tileId)
        {
            return RepairTileEntity<Door>(worldPos, TileEntityType.Door, tileId);
        }

        public Chest GetChest(Vector2i worldPos, ItemId tileId)
        {
            return RepairTileEntity<Chest>(worldPos, TileEntityType.Chest, tileId);
        }

        public Campfire GetCampfire(Vector2i worldPos, ItemId tileId)
        {
            return RepairTileEntity<Campfire>(worldPos, TileEntityType.Campfire, tileId);
        }

        /// <summary>
        /// Trace: the entity at worldPos is cast to T. If that gives null, because the entity is
        /// absent or of another type, the first error is logged, the manager registers worldPos
        /// with tileId, and the lookup repeats. A second null logs the second error and returns
        /// null. Only kinds that GetTileEntityManager maps may be passed.
        /// </summary>
        private T RepairTileEntity<T>(Vector2i worldPos, TileEntityType type, ItemId tileId) where T : class
        {
            var tileEntityManager = GetTileEntityManager(type);
            
            var door = tileEntityManager.GetEntity(worldPos) as T;

            if (door == null)
            {
                Debug.LogError(GetTileEntityError(type));
                // For doors, this reaches DoorManager's override, which ignores tileId and
                // registers a closed door from the world tile.
                tileEntityManager.RegisterEntity(worldPos, tileId);

                door = tileEntityManager.GetEntity(worldPos) as T;

                if (door == null)
                {
                    Debug.LogError(GetTileEntityError2(type));
                }
            }

            return door;
        }

        /// <summary>
        /// Kinds without a manager give null.
        /// </summary>
        private BaseTileEntityManager GetTileEntityManager(TileEntityType type)
        {
            return type switch
            {
                TileEntityType.Door => DoorManager,
                TileEntityType.Chest => ChestManager,
                TileEntityType.Campfire => CampfireManager,
                _ => null
            };
        }

        /// <summary>
        /// Log text for a missing entity before the repair attempt; unlisted values give an empty
        /// string.
        /// </summary>
        private string GetTileEntityError(TileEntityType type)
        {
            return type switch
            {
                TileEntityType.Bed => "Кровать-потеряшка!",
                TileEntityType.Door => "Дверь-потеряшка!",
                TileEntityType.Chest => "Сундук-потеряшка!",
                TileEntityType.Furnace => "Печка-потеряшка!",
                TileEntityType.EnchantmentTable => "Енчант-потеряшка!",
                TileEntityType.Sign => "Знак-потеряшка!",
                TileEntityType.MobSpawner => "Моб cпавнер-потеряшка!",
                TileEntityType.ItemFrame => "Итем фрейм-потеряшка!",
                TileEntityType.Anvil => "Наковальня-потеряшка!",
                TileEntityType.Workbench => "CampfireLightStatic-потеряшка!",
                TileEntityType.Campfire => "CampfireLightStatic-потеряшка!",
                _ => string.Empty
            };
        }

        /// <summary>
        /// Log text when the repair attempt still finds no entity.
        /// </summary>
        private string GetTileEntityError2(TileEntityType type)
        {
            return type switch
            {
                TileEntityType.Bed => "Cant fix lost bed!",
                TileEntityType.Door => "Cant fix lost door!",
                TileEntityType.Chest => "Cant fix lost chest!",
                TileEntityType.Furnace => "Cant fix lost furnace!",
                TileEntityType.EnchantmentTable => "Cant fix lost enchantment table!",
                TileEntityType.Sign => "Cant fix lost sign!",
                TileEntityType.MobSpawner => "Cant fix lost mob spawner!",
                TileEntityType.ItemFrame => "Cant fix lost item frame!",
                TileEntityType.Anvil => "Cant fix lost anvil!",
                TileEntityType.Workbench => "Cant fix lost crafting table!",
                TileEntityType.Campfire => "Cant fix lost campfire!",
                _ => string.Empty
            };
        }

        /// <summary>
        /// Collects chests, then doors, then campfires whose WorldPos.x lies in [worldPos.x,
        /// worldPos.x + 32); for example, worldPos.x = 64 selects x from 64 through 95. The y
        /// coordinate is not checked.
        /// </summary>
        public List<ITileEntity> GetTileEntitiesByChunkPos(Vector1i worldPos)
        {
            var blockPosList = new List<ITileEntity>();

            blockPosList.AddRange(ChestManager.Entities.Where(e => e.WorldPos.x >= worldPos.x &&
                                                                   e.WorldPos.x < worldPos.x + 32));
            blockPosList.AddRange(DoorManager.Entities.Where(e => e.WorldPos.x >= worldPos.x &&
                                                                  e.WorldPos.x < worldPos.x + 32));
            blockPosList.AddRange(CampfireManager.Entities.Where(e => e.WorldPos.x >= worldPos.x &&
                                                                      e.WorldPos.x < worldPos.x + 32));

            return blockPosList;
        }

        /// <summary>
        /// Clears every entity in all three managers.
        /// </summary>
        public void UnregisterTileEntities()
        {
            ChestManager.UnregisterAllEntity();
            DoorManager.UnregisterAllEntity();
            CampfireManager.UnregisterAllEntity();
        }

        /// <summary>
        /// Clears the entities of one chunk in all three managers.
        /// </summary>
        public void UnregisterTileEntitiesOnChunk(Vector1i chunkPos)
        {
            ChestManager.UnregisterEntitiesOnChunk(chunkPos);
            DoorManager.UnregisterEntitiesOnChunk(chunkPos);
            CampfireManager.UnregisterEntitiesOnChunk(chunkPos);
        }
    }
}
