/*
 * A pooled world entity for an item lying on the ground or moving. Spawn sets the item, subscribes
 * to tile changes, loads and enables its controller and queues a scan of its surroundings on the
 * main thread. DropItem then starts a pickup move toward a nearby player, launches a random
 * flight, or lets the item fall onto the nearest solid tile below. Moves run as coroutine tasks
 * that stop at a collider or at lava the item does not ignore, and each end of movement is
 * reported through MovementFinished. Dispose unsubscribes, clears the state and puts the drop back
 * into the pool.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using WELDAZO.Terraria.Entities.Controllers;
using WELDAZO.Terraria.Helpers;
using WELDAZO.Terraria.ServiceLocator;
using WELDAZO.Terraria.Tiles;
using WELDAZO.Terraria.WorldDatas;
using UnityEngine;
using Utilities;
using Terraria.Enums;
using Terraria.ThreadPool;

namespace WELDAZO.Terraria.Entities
{
    public class Drop : Entity
    {
        /// <summary>
        /// Move speed in world units per second. A positive speed argument to MoveTo overwrites it,
        /// and the new value stays for later moves.
        /// </summary>
        private float _moveSpeed = 12f;

        /// <summary>
        /// Task running the current MoveTo coroutine, or null when none runs.
        /// </summary>
        private Task _moveCor;

        protected ItemController ItemController;
        
        public Items.Item Item { get; protected set; }
        public ItemGOState State { get; private set; }

        public bool PlayDropSound { get; private set; }

        public event Action<Drop, ItemGOState> MovementFinished = delegate { };

        protected override void CreateController(IMainInstance mainInstance)
        {
            ItemController = new ItemController(this, MainInstance);
        }

        public void Spawn(Items.Item item, Vector2 dropPos, bool playSound)
        {
            Item = item;
            PlayDropSound = playSound;
            
            MainInstance.World.TileChanged += OnTileChanged;
            
            TrPosition = dropPos;
            
            ItemController.LoadGO();
            ItemController.Enable();

            // The surroundings scan is queued for the main thread, so it runs after Spawn returns.
            global::Terraria.ThreadPool.ThreadProcessor.Instance.AddTask(() =>
            {
                ItemController.SurroundingController.UpdateBlocks(TrPosition, true, true);
            }, global::Utilities.ThreadPool.Priority.MainThread, null);
        }

        public void DropItem(bool randomPos)
        {
            Spawn();
            // If spawning left the drop disposed, it is neither rotated nor moved.
            if (Disposed)
            {
                return;
            }
            
            // Arrows and throwing knives are turned 270 degrees about z; every other item is
            // upright.
            if (EnumHelper.IsArrow(Item.ItemId) || Item.ItemId == ItemId.ThrowingKnife)
            {
                TrRotation = Quaternion.Euler(new Vector3(0, 0, 270));
            }
            else
            {
                TrRotation = Quaternion.identity;
            }
          
            // Only an idle drop chooses its first movement. A player who can take it gets it moved
            // to them at speed 18; otherwise it flies randomly or falls.
            if (State == ItemGOState.Idle)
            {
                IPlayer player = CheckPickUp();
                if (player != null)
                {
                    MoveTo(player, ItemGOState.MoveToPlayer, 18);
                }
                else
                {
                    State = ItemGOState.MoveToPosition;
                    
                    if (randomPos)
                    {
                        // The handler is attached before Fly so that the end of the flight is
                        // caught; OnMovementFinished detaches it again.
                        ItemController.MovementFinished += OnMovementFinished;
                        ItemController.Fly();
                    }
                    else
                    {
                        TryToFall();
                    }
                }
            }
        }

        public override void AddToChunk()
        {
            base.AddToChunk();
            IChunk chunk = OccupiedChunk;
            // A drop outside any chunk is not registered with one.
            if (chunk == null)
            {
                return;
            }
            
            chunk.AddItem(this);
        }
        
        public override void RemoveFromChunk()
        {
            base.RemoveFromChunk();
            IChunk chunk = OccupiedChunk;
            if (chunk == null)
            {
                return;
            }
            
            chunk.RemoveItem(this);
        }

        public override void UpdateStaticLight(Vector4 blockLight)
        {
            base.UpdateStaticLight(blockLight);
            ItemController.UpdateStaticLight(blockLight);
        }

        /// <summary>
        /// Runs once per flight. It unhooks itself and refreshes the grid position if the flight
        /// left the drop in another tile. It then reports the end at once when the flight ended in
        /// lava, or otherwise lets the item fall to the ground.
        /// </summary>
        private void OnMovementFinished(bool destroy)
        {
            ItemController.MovementFinished -= OnMovementFinished;
            if (!CurrentPosWorld.Equals(Helper.ToV2i(TrPosition)))
            {
                UpdateCurrentPosition();
            }

            if (destroy)
            {
                MovementFinished(this, ItemGOState.MoveToPosition);
            }
            else
            {
                TryToFall();
            }
        }

        /// <summary>
        /// Moves to a fixed point under the given state. The default speed of -1 keeps the last
        /// speed.
        /// </summary>
        public void MoveTo(Vector3 targetPos, ItemGOState state, float speed = -1)
        {
            State = state;

            if (speed > 0)
            {
                _moveSpeed = speed;
            }

            MoveTo(MoveToCor(targetPos));
        }

        public void MoveTo(ILivingCreature target, ItemGOState state, float speed = -1)
        {
            // Following a creature first cancels any flight and its finish handler, so the flight
            // cannot start a fall afterwards.
            ItemController.StopFlying();
            ItemController.MovementFinished -= OnMovementFinished;
            State = state;
            
            if (speed > 0)
            {
                _moveSpeed = speed;
            }

            MoveTo(MoveToTargetCor(target));
        }

        public IPlayer CheckPickUp()
        {
            // The first nearby player who is dead, or whose backpack cannot take the whole stack,
            // ends the search with null without checking later players. Otherwise the first player
            // within 4 units is returned, unless the drop is already moving to a player.
            foreach (var player in MainInstance.World.GetNearbyPlayers(OccupiedChunk))
            {
                if (Item == null || !player.StatsController.IsAlive || Helper.CanSwapCount(Item, player.Backpack) < Item.StackCount)
                {
                    return null;
                }
                
                float distance = Vector2.Distance(Bounds.center, player.Bounds.center);
                
                if (distance <= 4F && State != ItemGOState.MoveToPlayer && Helper.CanSwapCount(Item, player.Backpack) > 0)
                {
                    return player as IPlayer;
                }
            }

            return null;
        }

        private void MoveTo(IEnumerator coroutine)
        {
            // A running move is stopped so the new one replaces it.
            if (_moveCor != null)
            {
                _moveCor.Stop();
                _moveCor = null;
            }
            
            // The task is created through the main-thread queue, so the move starts later and
            // _moveCor stays null until then.
            global::Terraria.ThreadPool.ThreadProcessor.Instance.AddTask(() =>
            {
                _moveCor = new Task(coroutine, true);
            }, global::Utilities.ThreadPool.Priority.MainThread, null);
        }

        private void OnTileChanged(IChunk chunk, List<Vector2i> positions, List<TileData> oldData, List<TileData> newData, List<ChunkletLayer> layers)
        {
            // Tile changes are ignored while the item flies or heads to a player.
            if ((State == ItemGOState.MoveToPlayer) || ItemController != null && (bool)ItemController?.IsFlying)
            {
                return;
            }
            
            for (int i = 0; i < positions.Count; i++)
            {
                Vector3 targetPos = new Vector3();
                bool move = false;
                // On a change to the drop's own tile, lava the item does not ignore reports the
                // end of movement, and a tile that is not a collider ends the handling. A new
                // collider lets the loop go on to the next position.
                if (positions[i] == Bounds.center.ToV2i())
                {
                    if (newData[i].ContainsLava() && !TileSettingsSet.GetTileSettings(Item.ItemId).IsIgnoreLava)
                    {
                        MovementFinished(this, State);
                        return;
                    }
                    
                    if (!newData[i].TileSettings(ChunkletLayer.Main).IsCollider)
                    {
                        return;
                    }
                }
                else if (positions[i].x == (int)System.Math.Round(Bounds.center.x, MidpointRounding.AwayFromZero))
                {
                    // A change elsewhere in the drop's column re-searches for ground below and
                    // moves there, or disposes the drop when none is found. The column is the
                    // centre x rounded half away from zero, so 4.5 gives 5.
                    BlockUnderData data = CheckBlockUnder();
                    if (data.IsOk)
                    {
                        targetPos = data.Position;
                        move = true;
                    }
                    else
                    {
                        Dispose();
                        return;
                    }
                }
                else
                {
                    // A change outside that column stops the handling of the remaining positions.
                    return;
                }

                if (move)
                {
                    MoveTo(targetPos, ItemGOState.MoveToPosition);
                }
            }
        }

        /// <summary>
        /// Scans down one row at a time from the row below the centre until it meets a main-layer
        /// collider, and returns a point half a tile below the current scan row. For example,
        /// centre y 10 with the first collider at row 8 gives y 8.5. The scan fails when the drop
        /// has no chunk or the checked row goes below 0.
        /// </summary>
        private BlockUnderData CheckBlockUnder()
        {
            float yPos = Bounds.center.y;
            
            while (true)
            {
                Vector2i checkPos = new Vector2i(Bounds.center.x, yPos - 1);
                if (OccupiedChunk == null || checkPos.y < 0)
                {
                    return new BlockUnderData
                    {
                        IsOk = false
                    };
                }
                
                if (MainInstance.World.GetTileData(checkPos).TileSettings(ChunkletLayer.Main).IsCollider)
                {
                    return new BlockUnderData
                    {
                        IsOk = true,
                        Position = new Vector3(TrPosition.x, yPos-0.5f)
                    };
                }

                yPos--;
                    
            }
        }

        /// <summary>
        /// Moves in a straight line toward targetPos at _moveSpeed, waiting while the game is
        /// paused. Each time the drop enters a new tile, it refreshes its surroundings and stops
        /// early on a collider or on lava it does not ignore. Arrival means a squared distance
        /// below 0.1, that is within about 0.32 units.
        /// </summary>
        private IEnumerator MoveToCor(Vector2 targetPos)
        {
            while ((targetPos - TrPosition).sqrMagnitude >= 0.1f)
            {
                while (MainInstance.UnityEvents.Paused)
                {
                    yield return null;
                }
                
                TrPosition = Vector3.MoveTowards(TrPosition, targetPos, Time.deltaTime * _moveSpeed);
                
                if (!CurrentPosWorld.Equals(Helper.ToV2i(TrPosition)))
                {
                    UpdateCurrentPosition();
                    ItemController.SurroundingController.UpdateBlocks(TrPosition, true, false);
                    if (MainInstance.World.GetTileData(CurrentPosWorld).TileSettings(ChunkletLayer.Main).IsCollider || 
                        MainInstance.World.GetTileData(CurrentPosWorld).ContainsLava() && !TileSettingsSet.GetTileSettings(Item.ItemId).IsIgnoreLava)
                    {
                        _moveCor = null;
                        // The event is raised before State turns Idle, so handlers still see the
                        // moving state.
                        MovementFinished(this, State);
                        State = ItemGOState.Idle;
                        yield break;
                    }
                }
                
                yield return null;    
            }
            
            _moveCor = null;
            MovementFinished(this, State);
            State = ItemGOState.Idle;
            yield return null;
        }

        /// <summary>
        /// Works like MoveToCor, but it chases the creature's current position every frame. Arrival
        /// means a squared distance below 0.2, that is within about 0.45 units.
        /// </summary>
        private IEnumerator MoveToTargetCor(ILivingCreature creature)
        {
            while ((creature.TrPosition - TrPosition).sqrMagnitude >= 0.2f)
            {
                while (MainInstance.UnityEvents.Paused)
                {
                    yield return null;
                }
                
                TrPosition = Vector3.MoveTowards(TrPosition, creature.TrPosition, Time.deltaTime * _moveSpeed);
                
                if (!CurrentPosWorld.Equals(Helper.ToV2i(TrPosition)))
                {
                    UpdateCurrentPosition();
                    ItemController.SurroundingController.UpdateBlocks(TrPosition, true, false);
                    if (MainInstance.World.GetTileData(CurrentPosWorld).TileSettings(ChunkletLayer.Main).IsCollider || 
                        MainInstance.World.GetTileData(CurrentPosWorld).ContainsLava() && !TileSettingsSet.GetTileSettings(Item.ItemId).IsIgnoreLava)
                    {
                        _moveCor = null;
                        MovementFinished(this, State);
                        State = ItemGOState.Idle;
                        yield break;
                    }
                }
                
                yield return null;    
            }
            
            _moveCor = null;
            MovementFinished(this, State);
            State = ItemGOState.Idle;
            yield return null;
        }

        public void TryToFall()
        {
            BlockUnderData data = CheckBlockUnder();

            // When the ground point lies in another row, the drop moves down to it. Otherwise it
            // is already resting, so it goes Idle, drops any flight and its handler, and reports
            // MoveToPosition at once.
            if (data.Position.ToV2i().y != CurrentPosWorld.y)
            {
                MoveTo(data.Position, ItemGOState.MoveToPosition);
            }
            else
            {
                State = ItemGOState.Idle;
                ItemController.StopFlying();
                ItemController.MovementFinished -= OnMovementFinished;
                MovementFinished(this, ItemGOState.MoveToPosition);
            }
        }
        
        public override void Dispose()
        {
            base.Dispose();
            MainInstance.World.TileChanged -= OnTileChanged;
            PlayDropSound = false;
            State = ItemGOState.Disposed;
            Item = null;
            ItemController.StopFlying();
            ItemController.MovementFinished -= OnMovementFinished;
            ItemController.Disable();
            ItemController.Dispose();
            // The drop goes back into the pool only after its subscriptions, flight and controller
            // are released and State is Disposed.
            MainInstance.PoolManager.Put(this);
        }

        public override void OnGetFromPool()
        {
            // State is reset before reuse because DropItem only starts movement from Idle.
            State = ItemGOState.Idle;
            base.OnGetFromPool();
        }

        public override void OnPutToPool()
        {
            if (_moveCor != null)
            {
                // A move still running when the drop is pooled is stopped, so it cannot move a
                // recycled drop.
                _moveCor.Stop();
            }
            base.OnPutToPool();
        }
    }
}
