/*
 * Tracks dropped item entities in the world and decides what happens to each one. Drop takes a
 * pooled Drop, spawns it and listens for the end of its movement. Every fifth tick, idle drops in
 * lava are removed and those a player can collect are sent toward that player. When movement ends,
 * a drop headed to a player goes into the nearest living player's backpack, a drop in lava is
 * removed, and others merge into a nearby idle stack of the same item if it fits. Game ejection
 * unhooks the handlers and empties the list.
 */
using System.Collections.Generic;
using System.Linq;
using Terraria.Enums;
using WELDAZO.Terraria.Client.Sound;
using WELDAZO.Terraria.Entities;
using WELDAZO.Terraria.Entities.Inventory;
using WELDAZO.Terraria.Items;
using WELDAZO.Terraria.ServiceLocator;
using WELDAZO.Terraria.Tiles;
using UnityEngine;
using Constants = Terraria.Constants;

namespace WELDAZO.Terraria.WorldDatas
{
    public class DropManager
    {
        /// <summary>
        /// For example, ticks 10 and 15 run the check, and ticks 11–14 skip it.
        /// </summary>
        private const int TicksPerCheck = 5;

        private readonly IMainInstance _mainInstance;

        public DropManager(IMainInstance mainInstance)
        {
            _mainInstance = mainInstance;
            _mainInstance.UnityEvents.OnTick += OnTicked;
            _mainInstance.GameEjected += OnGameEjected;
        }

        public List<Drop> Items { get; } = new List<Drop>();

        public void Drop(Item item, Vector2 position, bool playSound = false, bool randomPos = false)
        {
            // A null item or an empty stack spawns nothing.
            if (item == null || item.StackCount <= 0)
            {
                return;
            }

            var drop = (Drop) _mainInstance.PoolManager.GetEntity(EntityId.Item);
            drop.Spawn(item, position, playSound);
            // Removing the handler before adding it keeps exactly one subscription when a pooled
            // Drop is reused.
            drop.MovementFinished -= OnMovementFinished;
            drop.MovementFinished += OnMovementFinished;
            lock (Items)
            {
                // Disposed entries are removed first, and Contains keeps a reused instance from
                // being listed twice.
                Items.RemoveAll(d => d.State == ItemGOState.Disposed);
                if (!Items.Contains(drop))
                {
                    Items.Add(drop);
                }
            }

            drop.DropItem(randomPos);
        }

        public void RemoveItem(Drop drop)
        {
            // Unhooks and removes the drop, then disposes it only if it is not already disposed.
            drop.MovementFinished -= OnMovementFinished;
            lock (Items)
            {
                Items.Remove(drop);
            }

            if (drop.State != ItemGOState.Disposed)
            {
                drop.Dispose();
            }
        }

        private void OnMovementFinished(Drop drop, ItemGOState state)
        {
            // A drop without an item is ignored.
            if (drop.Item == null)
            {
                return;
            }

            // A drop moving to a player is picked up even if it ends in lava.
            if (state == ItemGOState.MoveToPlayer)
            {
                PickUp(drop);
            }
            else if (IsInLava(drop))
            {
                RemoveItem(drop);
            }
            else
            {
                Stack(drop);
            }
        }

        private void PickUp(Drop drop)
        {
            // Picks the living player whose bounds center is closest, not necessarily the one the
            // drop moved toward. If nobody is alive, the drop is left as it is.
            IPlayer player = _mainInstance.World.Players
                .Where(p => p.PlayerStatsController.IsAlive)
                .OrderBy(p => Vector2.Distance(p.Bounds.center, drop.Bounds.center))
                .FirstOrDefault();
            if (player == null)
            {
                return;
            }

            Item item = drop.Item;
            player.Backpack.AddItem(item, item.StackCount, OriginOfItem.Drop);
            _mainInstance.SoundController.PlaySound(SoundType.PickUp, drop.TrPosition);
            _mainInstance.FloatingTextManager.ShowFloatingDropText(item, player.Bounds.center, Color.white);
            RemoveItem(drop);
        }

        private void Stack(Drop drop)
        {
            Drop target;
            lock (Items)
            {
                // For example, with MaxStackCount 99, a 60-item stack absorbs a 30-item drop (90)
                // but not a 40-item one (100).
                target = Items.FirstOrDefault(d => d != drop && d.State == ItemGOState.Idle && d.Item != null &&
                                                   d.Item.ItemId == drop.Item.ItemId &&
                                                   d.Item.StackCount + drop.Item.StackCount <= d.Item.MaxStackCount &&
                                                   Vector2.Distance(d.TrPosition, drop.TrPosition) <= Constants.STACK_DISTANCE);
            }

            if (target == null)
            {
                return;
            }

            // The merged drop is then removed, and the target's chunk is marked as changed if it
            // has one.
            target.Item.StackCount += drop.Item.StackCount;
            target.OccupiedChunk?.MarkAsChanged();
            RemoveItem(drop);
        }

        /// <summary>
        /// True only when the tile has lava and the item's tile settings do not ignore lava.
        /// </summary>
        private bool IsInLava(Drop drop)
        {
            return _mainInstance.World.GetTileData(drop.CurrentPosWorld).ContainsLava() &&
                   !TileSettingsSet.GetTileSettings(drop.Item.ItemId).IsIgnoreLava;
        }

        private void OnTicked(long tick)
        {
            if (tick % TicksPerCheck != 0)
            {
                return;
            }

            List<Drop> drops;
            lock (Items)
            {
                Items.RemoveAll(d => d.State == ItemGOState.Disposed);
                // The snapshot lets RemoveItem, which locks and changes Items, run inside the loop
                // below.
                drops = Items.Where(d => d.State == ItemGOState.Idle && d.Item != null).ToList();
            }

            foreach (Drop drop in drops)
            {
                if (IsInLava(drop))
                {
                    RemoveItem(drop);
                    continue;
                }

                IPlayer player = drop.CheckPickUp();
                if (player != null)
                {
                    // Sent with state MoveToPlayer, so OnMovementFinished adds it to a backpack
                    // when that move ends.
                    drop.MoveTo(player, ItemGOState.MoveToPlayer, 18);
                }
            }
        }

        /// <summary>
        /// The list is cleared without disposing the drops in it.
        /// </summary>
        private void OnGameEjected()
        {
            _mainInstance.UnityEvents.OnTick -= OnTicked;
            _mainInstance.GameEjected -= OnGameEjected;
            lock (Items)
            {
                Items.Clear();
            }
        }
    }
}
