/*
 * Connects an entity's data to its movement, its surroundings and a pooled game object. The
 * constructor builds the surrounding, bounds and movement controllers in order, because each later
 * one takes the earlier ones, and it listens to movement events. LoadGO swaps in a pooled game
 * object on the main thread. Enable and Disable attach and detach the world and frame events, so
 * they must be called in pairs. Position changes update the entity and its surroundings, and each
 * frame pushes the entity's position to the game object.
 */
using Terraria.Entities;
using Terraria.Entities.Movement;
using Terraria.Enums;
using Terraria.ThreadPool;
using WELDAZO.Terraria.Client;
using WELDAZO.Terraria.Entities.Movement;
using WELDAZO.Terraria.Helpers;
using WELDAZO.Terraria.ServiceLocator;
using UnityEngine;
using Utilities;
using Utilities.ThreadPool;

namespace WELDAZO.Terraria.Entities
{
    /// <summary>
    ///     Abstraction of entity objects.
    ///     <para>Handles lifetime of game object and physics.</para>
    /// </summary>
    public class EntityController<T> where T : EntityGO
    {
        protected IMainInstance MainInstance;

        /// <summary>
        /// Collision gap passed to the BoundsController.
        /// </summary>
        private const float COLLISION_DISTANCE = 0.1f;

        /// <summary>
        /// Starts with an empty handler, so OnPositionChanged can raise it without a null check.
        /// </summary>
        public event System.Action<Vector2i> Collided = (a) => { };

        public EntityController(IEntity entity, IMainInstance mainInstance)
        {
            Entity = entity;
            MainInstance = mainInstance;

            SurroundingController = new SurroundingController(entity, mainInstance);
            BoundsController = new BoundsController(SurroundingController, COLLISION_DISTANCE, entity.Bounds);

            MovementController = new MovementController(mainInstance, Entity, SurroundingController, BoundsController, entity.MovementBaseData);
            MovementController.PositionChanged += OnPositionChanged;
            MovementController.FallingStateChanged += OnFallingStateChanged;
            MovementController.GroundStateChanged += OnGroundStateChanged;
        }

        public MovementController MovementController { get; }
        public SurroundingController SurroundingController { get; }
        public BoundsController BoundsController { get; }
        public T EntityGO { get; set; }
        public IEntity Entity { get; }

        public virtual void LoadGO()
        {
            // The work is queued with main-thread priority, and OnGOLoaded runs when the task
            // completes.
            ThreadProcessor.Instance.AddTask(() =>
            {
                // Skips the work if play mode has ended by the time the task runs.
                if (Application.isPlaying)
                {
                    // Any previous game object goes back to the pool first, so repeated LoadGO
                    // calls hold only one.
                    if (EntityGO != null)
                    {
                        EntityGO.Dispose();
                        EntityGO = null;
                    }
                    EntityGO = (T) MainInstance.PoolManager.GetEntityGO(Entity.EntityId);
                }
            }, Priority.MainThread, OnGOLoaded);
        }

        protected virtual void OnGOLoaded()
        {
            // The entity may have been disposed while the task was queued, so the newly fetched
            // game object is released again here.
            if (Application.isPlaying && Entity.Disposed) { Dispose(); }
        }

        /// <summary>
        /// Returns the game object to the pool and clears surrounding data. Event subscriptions are
        /// left to Disable.
        /// </summary>
        public virtual void Dispose()
        {
            if (EntityGO != null)
            {
                EntityGO.Dispose();
                EntityGO = null;
            }
            SurroundingController.Clear();
        }

        public virtual void Enable()
        {
            // C# events keep duplicates, so calling Enable twice without Disable would run each
            // handler twice.
            MovementController.Enabled = true;
            MainInstance.World.TileChanged += OnTileChanged;
            MainInstance.World.LiquidTileChanged += OnTileChanged;
            MainInstance.World.ChunkletActivated += OnChunkletActivated;
            MainInstance.UnityEvents.OnUpdate += OnUpdated;
        }

        public virtual void Disable()
        {
            MovementController.Enabled = false;
            MainInstance.World.TileChanged -= OnTileChanged;
            MainInstance.World.LiquidTileChanged -= OnTileChanged;
            MainInstance.World.ChunkletActivated -= OnChunkletActivated;
            MainInstance.UnityEvents.OnUpdate -= OnUpdated;
        }

        public virtual void Move(MovementUpdateData movementData)
        {
            MovementController.Move(movementData);
        }

        public virtual void UpdateStaticLight(Vector4 blockLight)
        {
            if (EntityGO != null) { EntityGO.SetBlockLight(blockLight); }
        }

        protected virtual void OnPositionChanged(Vector2 position, bool collided, Vector2i collissionPos)
        {
            // When the entity is in a cobweb and moved more than 0.01 units (squared distance
            // 0.0001), the cobweb manager is told the old position. This check must happen before
            // TrPosition is overwritten.
            if (SurroundingController.IsInCobweb && Vector2.SqrMagnitude(Entity.TrPosition - position) > 0.0001f)
            {
                MainInstance.CobwebManager.MovementInCobweb(Entity.TrPosition.ToV2i());
            }
            Entity.TrPosition = position;

            // Surroundings are refreshed after the new position is stored, so they use the new
            // position.
            SurroundingController.UpdateBlocks(Entity.TrPosition);

            if (collided) { Collided(collissionPos); }
        }

        protected virtual void OnFallingStateChanged(bool isFalling, float fallingDamage) {}

        protected virtual void OnGroundStateChanged(bool isGrounded) {}

        private void OnUpdated()
        {
            // Runs every frame and hands the logical position to the game object, which smooths
            // toward it.
            if (EntityGO != null) { EntityGO.UpdatePosition(Entity.TrPosition, Entity.TrRotation); }
        }

        private void OnTileChanged(Terraria.WorldDatas.IChunk chunk, System.Collections.Generic.List<Vector2i> worldPostitons, System.Collections.Generic.List<WELDAZO.Terraria.Tiles.TileData> oldDatas, System.Collections.Generic.List<WELDAZO.Terraria.Tiles.TileData> newDatas,
                                   System.Collections.Generic.List<ChunkletLayer> layers)
        {
            // Handles both solid and liquid tile changes and refreshes only the changed positions.
            foreach (var wp in worldPostitons) { SurroundingController.UpdateTile(wp); }
        }

        private void OnChunkletActivated(Vector2i worldPos, bool activated)
        {
            // Refreshes on activation of a chunklet exactly 32 away on x or on y. For example,
            // with the entity's chunklet at (64,0), activating (96,0) or (64,32) triggers a
            // refresh.
            if (activated &&
                (Mathf.Abs(Entity.CurrentPosChunklet.x - worldPos.x) == 32 ||
                 Mathf.Abs(Entity.CurrentPosChunklet.y - worldPos.y) == 32))
            {
                SurroundingController.UpdateBlocks(Entity.TrPosition, force: true);
            }
        }
    }
}
