/*
 * Wires debug buttons and toggles to game-wide cheats through Main.Instance. These cover skipping
 * time, player flight, collisions and immortality, disabling tick spawning, idling hostile
 * creatures, spawning every entity type near the player, and resetting quest timers. Player cheats
 * act only on the first entry of World.Players and do nothing when it is missing or is not a
 * Player. Listeners are attached in Awake, so every serialized control must be assigned in the
 * scene.
 */
using System.Linq;
using WELDAZO.Terraria.ServiceLocator;
using WELDAZO.Terraria.Entities.Inventory;
using UnityEngine;
using UnityEngine.UI;
using WELDAZO.Terraria.Entities.Players;
using WELDAZO.Terraria.Entities;
using WELDAZO.Terraria.WorldDatas;
using Utilities;
using Terraria.Enums;

namespace WELDAZO.Terraria.Client.GUI
{
    public class DebugButtons : MonoBehaviour
    {
        [SerializeField] private Button _time;
        [SerializeField] private Toggle _fly;
        [SerializeField] private Toggle _ignoreCollide;
        [SerializeField] private Toggle _immortality;
        [SerializeField] private Toggle _spawn;
        [SerializeField] private Toggle _idle;
        [SerializeField] private Button _spawnAll;
        [SerializeField] private Button _addQuest;
        [SerializeField] private Button _setTimeForQuest;
        
        private void Awake()
        {
            _time.onClick.AddListener(ChangeTime);
            _fly.onValueChanged.AddListener(Fly);
            _ignoreCollide.onValueChanged.AddListener(IgnoreCollide);
            _immortality.onValueChanged.AddListener(Immortality);
            _spawn.onValueChanged.AddListener(Spawn);
            _idle.onValueChanged.AddListener(Idle);
            _spawnAll.onClick.AddListener(SpawnAll);
            _addQuest.onClick.AddListener(NewQuest);
            _setTimeForQuest.onClick.AddListener(QuestTimerSetTo1Min);
        }

        /// <summary>
        /// Advances time to the next multiple of 12000 plus 1000. With Time 5000 it adds 12000 -
        /// 5000 + 1000 = 8000, landing on 13000. With Time 12000 it adds 13000, landing on 25000.
        /// </summary>
        private void ChangeTime()
        {
            Main.Instance.UnityEvents.AddTime(12000 - MathHelper.Mod(Main.Instance.UnityEvents.Time, 12000) + 1000);
        }

        private void Fly(bool val)
        {
            // Only the first registered player is affected, and a missing or non-Player entry
            // makes this a no-op.
            Player player = Main.Instance.World.Players.FirstOrDefault() as Player;
            if (player != null)
            {
                player.Fly = val;
            }
        }

        private void IgnoreCollide(bool val)
        {
            Player player = Main.Instance.World.Players.FirstOrDefault() as Player;
            if (player != null)
            {
                player.IgnoreCollisions = val;
            }
        }

        private void Immortality(bool val)
        {
            Player player = Main.Instance.World.Players.FirstOrDefault() as Player;
            if (player != null)
            {
                player.Immortality = val;
            }
        }
        
        /// <summary>
        /// A true value turns off tick spawning; the Idle toggle writes the same flag.
        /// </summary>
        private void Spawn(bool val)
        {
            Main.Instance.SpawnManager.DisableTickSpawn = val;
            Debug.Log("Disable Tick Spawn:" + Main.Instance.SpawnManager.DisableTickSpawn);
        }

        /// <summary>
        /// Visits every entity in every loaded chunk and switches only those with Hostile
        /// behaviour. It also sets DisableTickSpawn to the same value, so turning idle off
        /// re-enables tick spawning whatever the Spawn toggle shows.
        /// </summary>
        private void Idle(bool val)
        {
            foreach (IChunk chunk in Main.Instance.World.Chunks)
            {
                foreach (ILivingCreature creature in chunk.Entities)
                {
                    if (creature.Behaviour.Behavior == EntityBehavior.Hostile)
                    {
                        (creature as HostileEntity).MakeIdle(val);
                    }
                }
            }

            Main.Instance.SpawnManager.DisableTickSpawn = val;
            Debug.Log($"Set idle action to hostile entities: {val}");
        }

        /// <summary>
        /// Tries every EntityId in name order, skipping Item, None, Player and Projectile. Each one
        /// goes to the same tile 10 tiles ahead of the first player's facing side. An entity is
        /// spawned only if it fits after clearing, otherwise it is disposed.
        /// </summary>
        private void SpawnAll()
        {
            Player player = Main.Instance.World.Players.FirstOrDefault() as Player;
            if (player != null)
            {
                // A FaceDirection of 0 counts as facing the positive x side.
                int direction = player.PlayerController.FaceDirection >= 0 ? 10 : -10;
                Vector2i spawnPosition = new Vector2i(player.CurrentPosWorld.x + direction, player.CurrentPosWorld.y);
                var enumValues = System.Enum.GetValues(typeof(EntityId)).OfType<EntityId>().OrderBy(x => x.ToString());
                foreach (var entityId in enumValues)
                {
                    if (entityId == EntityId.Item || entityId == EntityId.None || entityId == EntityId.Player || entityId == EntityId.Projectile)
                    {
                        continue;
                    }
                
                    Debug.Log($"EntityId{entityId}");
                    // The entity comes from the pool, so the failure branch must dispose it rather
                    // than drop it.
                    Entity entity = Main.Instance.PoolManager.GetEntity(entityId);
                    ClearRespawnPosition(spawnPosition, entity.BoundsSizeInt);
                    if (Main.Instance.World.CanFit(spawnPosition, entity.BoundsSizeInt, false, !entity.MovementBaseData.IsSwimming))
                    {
                        // Bosses are spawned with the flag set from their own Behavior.
                        Main.Instance.SpawnManager.SpawnEntity(entity, spawnPosition, entity.Behavior == EntityBehavior.Boss);
                    }
                    else
                    {
                        entity.Dispose();
                    }
                }
            }
        }
        
        /// <summary>
        /// Scans a box two tiles wider than the entity on every side; for size (2,3) that is x from
        /// -2 to 3 and y from -2 to 4. Each collider tile on the Main layer is destroyed, together
        /// with a WoodTreeBlock in its Up neighbour, and the tree tile is destroyed first.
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
        /// Makes a new quest due immediately by setting NextQuest to now and LastQuestChanged to
        /// four hours ago, both stored as DateTime ticks. It then refills the first player's quest
        /// journal.
        /// </summary>
        private void NewQuest()
        {
            Main.Instance.PrefsManager.NextQuest.Set(System.DateTime.UtcNow.Ticks);
            Main.Instance.PrefsManager.LastQuestChanged.Set((System.DateTime.UtcNow - System.TimeSpan.FromHours(4)).Ticks);
            if (Main.Instance.World.Players.FirstOrDefault() is Player player)
            {
                (player as IPlayerClient).QuestJournal.FillQuests();
            }
        }

        /// <summary>
        /// Puts NextQuest one minute in the past and LastQuestChanged 239 minutes ago, one minute
        /// short of four hours. It then schedules a notification at the stored NextQuest ticks.
        /// </summary>
        private void QuestTimerSetTo1Min()
        {
            Main.Instance.PrefsManager.NextQuest.Set((System.DateTime.UtcNow - System.TimeSpan.FromMinutes(1)).Ticks);
            Main.Instance.PrefsManager.LastQuestChanged.Set((System.DateTime.UtcNow - System.TimeSpan.FromMinutes(239)).Ticks);
            Main.Instance.NotificationManager.ScheduleNotification(Main.Instance.PrefsManager.NextQuest.Get());
        }
    }
}
