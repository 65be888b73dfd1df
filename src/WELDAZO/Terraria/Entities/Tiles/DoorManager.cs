/*
 * Creates and registers Door entities from the tile found in the world, and drives them from
 * player movement: each position change of an added player makes the registered doors react to
 * that player's new position.
 */
using WELDAZO.Terraria.Helpers;
using WELDAZO.Terraria.ServiceLocator;
using UnityEngine;
using Utilities;

namespace WELDAZO.Terraria.Entities.Tiles
{
    public class DoorManager : BaseTileEntityManager
    {

        public DoorManager(IMainInstance mainInstance) : base(mainInstance)
        {
            // Only players added after this manager is built get the position hook.
            mainInstance.World.PlayerAdded += OnPlayerAdded;

        }

        public bool RegisterEntity(Vector2i worldPos, bool isClosed)
        {
            var chunk = MainInstance.World.GetChunk(worldPos);
            var blockPos = worldPos.WorldToInChunkPos();
            var tile = chunk.GetTile(blockPos);

            var entity = new Door(worldPos, tile.TileId, isClosed);

            return RegisterEntity((ITileEntity)entity, worldPos);
        }

        public override bool RegisterEntity(Vector2i worldPos, ItemId tileId)
        {
            // The tile id argument is ignored; the door is registered as closed, with its id read
            // from the world tile.
            return RegisterEntity(worldPos, true);
        }

        public override bool RegisterEntity(ITileEntity entity, Vector2i worldPos)
        {
            if (entity is Door door)
            {
                // Init runs before base registration, so the door can reach the main instance as
                // soon as it is stored.
                door.Init(MainInstance);
            }

            return base.RegisterEntity(entity, worldPos);
        }
        
        private void OnPlayerAdded(IPlayer player)
        {    
            player.WorldPositionChanhged += OnPlayerPositionChanged;
        }
    
        private void OnPlayerPositionChanged(IEntity entity, Vector2i oldPos, Vector2i newPos)
        {
            try
            {
                foreach (var item in TileEntities)
                {
                    // The first entry that is not a Door ends the whole pass.
                    if (item.Value is not Door door) return;
                    door.Interact(newPos);
                }
            }
            catch (System.Exception e)
            {
                // An exception stops the pass and is only logged, with its message.
                Debug.LogWarning(e.Message);
            }
        
        }
    }
}
