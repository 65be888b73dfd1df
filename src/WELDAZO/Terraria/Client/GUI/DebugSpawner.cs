/*
 * Fills a dropdown with entity type names and spawns the chosen type 10 tiles ahead of the player
 * on click. Swimming entities first get a water pool built for them, and others get the
 * surrounding solid tiles cleared. The entity is spawned only if it then fits, otherwise it is
 * disposed back. The spawn relies on PlayerClient, which DebugPanel.Init must have set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Terraria.Enums;
using WELDAZO.Terraria.ServiceLocator;
using WELDAZO.Terraria.Entities;
using WELDAZO.Terraria.Entities.Inventory;
using WELDAZO.Terraria.Items;
using WELDAZO.Terraria.Tiles;
using UnityEngine;
using UnityEngine.UI;
using Utilities;

namespace WELDAZO.Terraria.Client.GUI
{
    public class DebugSpawner : DebugPanel
    {
        [SerializeField] private Dropdown _dropdown;
        [SerializeField] private Button _spawnButton;
        
        private void Awake()
        {
            _spawnButton.onClick.AddListener(OnSpawnClicked);
            var options = new List<Dropdown.OptionData>();
            // Options are exactly the enum names sorted by name, which lets OnSpawnClicked parse
            // the caption text straight back into an EntityId.
            var enumValues = System.Enum.GetValues(typeof(EntityId))
                .OfType<EntityId>().OrderBy(x => x.ToString());
            foreach (var entityId in enumValues)
            {
                if (entityId == EntityId.Player || entityId == EntityId.None || entityId == EntityId.Item || entityId == EntityId.Projectile)
                {
                    continue;
                }
                
                options.Add(new Dropdown.OptionData(entityId.ToString()));
            }
            _dropdown.ClearOptions();
            _dropdown.AddOptions(options);
        }

        private void OnSpawnClicked()
        {
            // A FaceDirection of 0 counts as facing the positive x side, as in DebugButtons.
            int direction = PlayerClient.PlayerController.FaceDirection >= 0 ? 10 : -10;
            Vector2i spawnPosition = new Vector2i(PlayerClient.CurrentPosWorld.x + direction, PlayerClient.CurrentPosWorld.y);
            // Reads the selected type from the shown caption; a caption that is not an EntityId
            // name makes Enum.Parse throw.
            EntityId chosenEntity = (EntityId) Enum.Parse(typeof(EntityId), _dropdown.captionText.text);
            Entity entity = Main.Instance.PoolManager.GetEntity(chosenEntity);
            if (entity.MovementBaseData.IsSwimming)
            {
                BuildSwimmingPool(spawnPosition, entity.BoundsSizeInt);
            }
            else
            {
                ClearRespawnPosition(spawnPosition, entity.BoundsSizeInt);
            }
            // Swimming entities are fit-checked with the last argument false, after the pool has
            // been filled with water.
            if (Main.Instance.World.CanFit(spawnPosition, entity.BoundsSizeInt, false, !entity.MovementBaseData.IsSwimming))
            {
                Main.Instance.SpawnManager.SpawnEntity(entity, spawnPosition, entity.Behavior == EntityBehavior.Boss);
            }
            else
            {
                entity.Dispose();
            }
        }

        /// <summary>
        /// Destroys every collider tile on the Main layer in a box two tiles wider than the entity
        /// on each side, and removes a WoodTreeBlock in a tile's Up neighbour first.
        /// </summary>
        private void ClearRespawnPosition(Vector2i spawnPosition, Vector2i size)
        {
            for (int x = -2; x < size.x + 2; x++)
            {
                for (int y = -2; y < size.y + 2; y++)
                {
                    Vector2i checkPosition = spawnPosition + new Vector2i(x, y);
                    if (Main.Instance.World.GetTileData(checkPosition).TileSettings(ChunkletLayer.Main).IsCollider)
                    {
                        if (Main.Instance.World.GetTileData(checkPosition + Vector2i.Up).TileId == ItemId.WoodTreeBlock)
                        {
                            Main.Instance.BuildManager.Destroy(null, true, checkPosition + Vector2i.Up, true, true);
                        }
                        Main.Instance.BuildManager.Destroy(null, true, checkPosition, true, true);
                    }
                }
            }
        }

        /// <summary>
        /// Destroys every tile in the same box as ClearRespawnPosition, and any tree tile in the Up
        /// neighbour, then rebuilds it. The columns x = -2 and x = size.x + 1 and the row y = -2
        /// become dirt, and the rest becomes water. For size (2,2), x runs from -2 to 3 with dirt
        /// at -2 and 3, and y runs from -2 to 3, so the y = size.y + 1 side is left without a dirt
        /// wall.
        /// </summary>
        private void BuildSwimmingPool(Vector2i spawnPosition, Vector2i size)
        {
            for (int x = -2; x < size.x + 2; x++)
            {
                for (int y = -2; y < size.y + 2; y++)
                {
                    Vector2i checkPosition = spawnPosition + new Vector2i(x, y);
                    if (Main.Instance.World.GetTileData(checkPosition + Vector2i.Up).TileId == ItemId.WoodTreeBlock)
                    {
                        Main.Instance.BuildManager.Destroy(null, true, checkPosition + Vector2i.Up, true, true);
                    }
                    Main.Instance.BuildManager.Destroy(null, true, checkPosition, true, true);
                    // size.x + 2 - 1 is the last column the loop reaches.
                    if ( x == -2
                        || x == size.x + 2-1
                        || y == -2
                        )
                    {
                        Main.Instance.BuildManager.Build(null, MoveDirection.Right, checkPosition, new TileData(ItemId.Dirt));
                    }
                    else
                    {
                        Main.Instance.BuildManager.Build(null, MoveDirection.Right, checkPosition, new TileData(ItemId.Water));
                    }
                   
                }
            }
        }
    }
}
