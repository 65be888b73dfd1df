/*
 * Keeps tile entities in a dictionary keyed by world position, so each position holds at most one
 * entity. Subclasses decide how to build an entity from a tile id; registration, lookup and
 * removal go through the shared map.
 */
using System.Collections.Generic;
using System.Linq;
using WELDAZO.Terraria.ServiceLocator;
using WELDAZO.Terraria.WorldDatas;
using Utilities;

namespace WELDAZO.Terraria.Entities.Tiles
{
    public abstract class BaseTileEntityManager
    {
        protected BaseTileEntityManager(IMainInstance mainInstance)
        {
            MainInstance = mainInstance;
        }

        protected IMainInstance MainInstance { get; }

        protected Dictionary<Vector2i, ITileEntity> TileEntities { get; } = new Dictionary<Vector2i, ITileEntity>();

        public IEnumerable<ITileEntity> Entities => TileEntities.Values;

        public abstract bool RegisterEntity(Vector2i worldPos, ItemId tileId);

        public virtual bool RegisterEntity(ITileEntity entity, Vector2i worldPos)
        {
            // TryAdd returns false and keeps the existing entity when the position is already
            // taken.
            return TileEntities.TryAdd(worldPos, entity);
        }

        public virtual bool RegisterFromSave(IChunk chunk, Vector2i worldPos, ItemId tileId)
        {
            return RegisterEntity(worldPos, tileId);
        }

        public virtual ITileEntity UnregisterEntity(Vector2i worldPos)
        {
            // Returns the removed entity, or null when nothing was registered at the position.
            return TileEntities.Remove(worldPos, out var entity) ? entity : null;
        }

        public virtual ITileEntity GetEntity(Vector2i worldPos)
        {
            return TileEntities.TryGetValue(worldPos, out var entity) ? entity : null;
        }

        public virtual void UnregisterAllEntity()
        {
            TileEntities.Clear();
        }

        public void UnregisterEntitiesOnChunk(Vector1i chunkPos)
        {
            // Selects keys whose x lies in [chunkPos.x, chunkPos.x + ChunkSizeX), for every y. The
            // keys are copied to a list first because removing entries while enumerating Keys
            // would throw. Removal goes through the virtual UnregisterEntity, so subclass
            // overrides run.
            foreach (var worldPos in TileEntities.Keys.Where(p => p.x >= chunkPos.x && p.x < chunkPos.x + global::Terraria.Constants.ChunkSizeX).ToList())
            {
                UnregisterEntity(worldPos);
            }
        }
    }
}
