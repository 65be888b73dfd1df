/*
 * Grants and removes the CozyFire buff for players depending on whether any registered campfire
 * can heal them where they stand. Players are collected as the world adds them, and each move is
 * rechecked against every campfire. A campfire's burn and extinguish events run the same check
 * across all collected players. Registering a campfire hooks those events. Lookups also match
 * tiles next to a campfire, so unregistering from an adjacent tile still finds it. Eject undoes
 * the subscriptions made here.
 */
namespace WELDAZO.Terraria.Entities.Tiles
{
    using System.Collections.Generic;
    using WELDAZO.Terraria.Entities.Players;
    using WELDAZO.Terraria.Helpers;
    using UnityEngine;
    using Vector2i = global::Utilities.Vector2i;

    public class CampfireManager : BaseTileEntityManager
    {
        /// <summary>
        /// Filled only through World.PlayerAdded and never shrunk in this class; every buff check
        /// walks this list.
        /// </summary>
        private List<IPlayer> _players = new List<IPlayer>();
        /// <summary>
        /// Subscribes at construction, so players added to the world before this manager exists are
        /// never tracked.
        /// </summary>
        public CampfireManager(WELDAZO.Terraria.ServiceLocator.IMainInstance mainInstance) : base(mainInstance)
        {
            MainInstance.World.PlayerAdded += OnPlayerAdded;
            MainInstance.GameEjected += Eject;
        }

        /// <summary>
        /// Builds a campfire for a placed tile and gives the buff at once to any tracked player it
        /// can heal who lacks it. It then registers the campfire through the overload below, which
        /// also attaches its burn and extinguish handlers.
        /// </summary>
        public override bool RegisterEntity(Vector2i worldPos, ItemId tileId)
        {
            Campfire entity = new Campfire(worldPos, true);
            entity.Init(MainInstance, false);
            foreach(IPlayer p in _players)
            {
                if (entity.CanHealingAtPosition(p.CurrentPosWorld) && !p.EffectManager.HasEffect(global::Terraria.Enums.BuffId.CozyFire))
                {
                    p.EffectManager.Apply(WELDAZO.Terraria.Items.ItemSet.GetItem(ItemId.CozyFire).Properties.ConsumableProperties.GetConsumable(ItemId.CozyFire, 0));
                }
            }
            return RegisterEntity(entity, worldPos);
        }

        /// <summary>
        /// The entity is treated as a Campfire. Handlers are attached only when the base
        /// registration succeeds; on failure the method returns false and the entity stays
        /// unhooked.
        /// </summary>
        public override bool RegisterEntity(ITileEntity entity, Vector2i worldPos)
        {
            if (base.RegisterEntity(entity, worldPos))
            {
                var campfire = entity as Campfire;
                campfire.OnBurn += HandleBurn;
                campfire.OnExtinguish += HandleExtinguish;
                campfire.Init(MainInstance, false);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Applies the buff to players inside the burning campfire's Bounds who lack it. This test
        /// uses Bounds, while the other checks here use CanHealingAtPosition.
        /// </summary>
        public void HandleBurn(Campfire campfire)
        {
            foreach (IPlayer p in _players)
            {
                if (campfire.Bounds.Contains(p.CurrentPosWorld.ToV2()))
                {
                    if (!p.EffectManager.HasEffect(global::Terraria.Enums.BuffId.CozyFire))
                    {
                        p.EffectManager.Apply(WELDAZO.Terraria.Items.ItemSet.GetItem(ItemId.CozyFire).Properties.ConsumableProperties.GetConsumable(ItemId.CozyFire, 0));
                    }                       
                }
            }
        }

        /// <summary>
        /// Removes the buff only from players at whose position no registered campfire reports
        /// healing, so a player near a second fire keeps it.
        /// </summary>
        public void HandleExtinguish(Campfire campfire)
        {
            foreach(var player in _players)
            {
                bool healing = false;
                foreach (var entity in Entities)
                {
                    Campfire fire = entity as Campfire;
                    if (fire.CanHealingAtPosition(player.CurrentPosWorld))
                    {
                        healing = true;
                        break;
                    }
                }
                if(!healing && player.EffectManager.HasEffect(global::Terraria.Enums.BuffId.CozyFire))
                {
                    player.EffectManager.Remove(global::Terraria.Enums.BuffId.CozyFire);
                }
            }         
        }


        /// <summary>
        /// Hooks the player's position event before storing it, so every later move rechecks the
        /// buff.
        /// </summary>
        private void OnPlayerAdded(IPlayer player)
        {
            player.WorldPositionChanhged += OnPositionChanged;
            _players.Add(player);
        }

        /// <summary>
        /// Acts only on entities of type Player. If any campfire heals at the new position, a
        /// missing buff is applied; otherwise an existing buff is removed.
        /// </summary>
        private void OnPositionChanged(IEntity entity, Vector2i oldPos, Vector2i current)
        {
            if (entity is Player player)
            {
                bool healing = false;
                foreach (var e in Entities)
                {
                    Campfire fire = e as Campfire;
                    if (fire.CanHealingAtPosition(current))
                    {
                        healing = true;
                        break;
                    }
                }


                if (healing)
                {
                    if (!player.EffectManager.HasEffect(global::Terraria.Enums.BuffId.CozyFire))
                    {
                        player.EffectManager.Apply(WELDAZO.Terraria.Items.ItemSet.GetItem(ItemId.CozyFire).Properties.ConsumableProperties.GetConsumable(ItemId.CozyFire, 0));
                    }
                }
                else
                {
                    if (player.EffectManager.HasEffect(global::Terraria.Enums.BuffId.CozyFire))
                    {
                        player.EffectManager.Remove(global::Terraria.Enums.BuffId.CozyFire);
                    }
                }
            }
        }

        /// <summary>
        /// GetEntity may resolve a neighbouring tile, so the campfire is disposed and worldPos is
        /// replaced by its own WorldPos before the base removal. For example, a query at (11,5)
        /// that finds a campfire stored at (10,5) removes the (10,5) entry.
        /// </summary>
        public override ITileEntity UnregisterEntity(Vector2i worldPos)
        {
            if (GetEntity(worldPos) is Campfire entity)
            {
                entity.Dispose();
                worldPos = entity.WorldPos;
            }
            return base.UnregisterEntity(worldPos);
        }

        /// <summary>
        /// Disposes each campfire before the base clears the collection.
        /// </summary>
        public override void UnregisterAllEntity()
        {
            foreach(var el in Entities)
            {
                var fire = el as Campfire;
                fire.Dispose();
            }
            base.UnregisterAllEntity();
        }

        /// <summary>
        /// Tries the exact position first, then each offset of Vector2i.Directions8 in order. It
        /// returns the first stored entity found, or null when nothing is at the position or around
        /// it.
        /// </summary>
        public override ITileEntity GetEntity(Vector2i worldPos)
        {
            ITileEntity entity = null;
            if (TileEntities.ContainsKey(worldPos))
            {
                entity = TileEntities[worldPos];
            }
            else
            {
                foreach(var p in Vector2i.Directions8)
                {
                    if (TileEntities.ContainsKey(worldPos + p))
                    {
                        entity = TileEntities[worldPos + p];
                        break;
                    }
                }
            }
            return entity;
        }

        /// <summary>
        /// Unhooks players, the world, itself and every campfire's events; the _players list keeps
        /// its entries.
        /// </summary>
        void Eject()
        {
            foreach (IPlayer player in _players)
            {
                player.WorldPositionChanhged -= OnPositionChanged;
            }
            MainInstance.World.PlayerAdded -= OnPlayerAdded;
            MainInstance.GameEjected -= Eject;
            foreach (var entity in Entities)
            {
                var campfire = entity as Campfire;
                campfire.OnBurn -= HandleBurn;
                campfire.OnExtinguish -= HandleExtinguish;
            }
        }
    }
}
