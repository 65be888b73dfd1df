/*
 * Base for chase actions: subclasses fill MovementUpdateData in Tick, and Update hands it to the
 * creature's movement controller each frame. StartChase sets up the target and the starting
 * movement data, and CheckStuck counts ticks in which the creature wants to move but does not.
 * CanMove probes the tiles ahead for walls, step-ups, lava and drops, and Reset clears the chase
 * state.
 */
using Terraria.Entities.Movement;
using Terraria.Enums;
using WELDAZO.Terraria.Helpers;
using WELDAZO.Terraria.ServiceLocator;
using UnityEngine;
using Utilities;

namespace WELDAZO.Terraria.Entities.Actions
{
    public abstract class BaseMovingCreatureAction : CreatureAction
    {
        private const float StuckMoveDistance = 0.01f;

        protected int StuckCounter;

        protected ILivingCreature Target;

        private Vector2 _lastPosition;

        /// <summary>
        /// The number of stuck ticks in a row before IsStuck becomes true; subclasses may override
        /// it.
        /// </summary>
        protected virtual int StuckDuration => 20;

        public virtual bool IsStuck => StuckCounter >= StuckDuration;

        public override void Update()
        {
            MovementUpdateData.Position = Creature.TrPosition;
            Creature.LivingCreatureController.Move(MovementUpdateData);
        }

        protected Vector2 TargetDirection => (Target.Bounds.center - Creature.Bounds.center).ToV2().normalized;

        protected void StartChase(LivingCreature creature, ILivingCreature target, long tick, MovementUpdateData movementUpdateData)
        {
            base.PlayOnCreature(creature, tick, movementUpdateData);
            Target = target;

            // Movement starts from the creature's current position and rotation.
            MovementUpdateData.Position = Creature.TrPosition;
            MovementUpdateData.Rotation = Creature.TrRotation;
            MovementUpdateData.IsControlledVerticalInput = true;
        }

        protected void MoveFreely(Vector2 direction)
        {
            MovementUpdateData.Position = Creature.TrPosition;
            // Direction components go straight into the inputs, and a normalized direction keeps
            // them within -1 to 1.
            MovementUpdateData.HorizontalInput = direction.x;
            MovementUpdateData.VerticalInput = direction.y;
            MovementUpdateData.IsControlledVerticalInput = true;
        }

        protected bool StopIfStuck()
        {
            CheckStuck();
            if (IsStuck)
            {
                TickResult = TickResult.Stuck;
            }

            return IsStuck;
        }

        protected void CheckStuck()
        {
            var delta = Creature.TrPosition - _lastPosition;
            var isFreeMoving = Creature.MovementBaseData.IsFlying || Creature.MovementBaseData.IsSwimming;
            // Ground creatures count only horizontal input and horizontal movement. Flying or
            // swimming ones also count vertical input and measure total distance.
            var wantsToMove = MovementUpdateData.HorizontalInput != 0f || isFreeMoving && MovementUpdateData.VerticalInput != 0f;
            var moved = isFreeMoving ? delta.magnitude >= StuckMoveDistance : Mathf.Abs(delta.x) >= StuckMoveDistance;

            // Example: a walker with HorizontalInput 1 that moves 0.004 in x this tick adds one to
            // the count. Twenty such ticks in a row make IsStuck true, and any tick with no input
            // or with movement of at least 0.01 resets the count.
            if (wantsToMove && !moved)
            {
                StuckCounter++;
            }
            else
            {
                StuckCounter = 0;
            }

            // The first check after Reset measures from the origin, because _lastPosition is zero
            // then.
            _lastPosition = Creature.TrPosition;
        }

        protected bool CanMove(MoveDirection direction, LivingCreature creature)
        {
            var world = Main.Instance.World;
            // Probes the column just past the creature's edge. At x 10.2 with width 2, moving
            // right gives ceil(12.7) = 13 and moving left gives floor(9.7) = 9, while y 5.3 gives
            // round(5.8) = 6 as the foot row.
            var x = direction == MoveDirection.Right
                ? Mathf.CeilToInt(creature.TrPosition.x + creature.Settings.Size.X + 0.5f)
                : Mathf.FloorToInt(creature.TrPosition.x - 0.5f);
            var y = Mathf.RoundToInt(creature.TrPosition.y + 0.5f);
            var height = creature.BoundsSizeInt.y;

            if (IsBlocked(world, x, y, height))
            {
                // A blocked column can be climbed by one tile only if the creature can auto-jump
                // and the column one tile higher is free.
                if (!creature.MovementBaseData.CanAutoJump || IsBlocked(world, x, y + 1, height))
                {
                    return false;
                }

                y++;
            }

            // Looks down below the foot row by SafeFallingDistance tiles, and at least one. The
            // first lava tile found means no, solid ground means yes, and no ground within reach
            // means the drop is too far.
            var maxDrop = Mathf.Max(1, (int)creature.MovementBaseData.SafeFallingDistance);
            for (int i = 1; i <= maxDrop && y - i >= 0; i++)
            {
                var tile = world.GetTileData(new Vector2i(x, y - i));
                if (tile.ContainsLava())
                {
                    return false;
                }

                if (tile.TileSettings(ChunkletLayer.Main).IsCollider)
                {
                    return true;
                }
            }

            return false;
        }

        private static bool IsBlocked(WorldDatas.IWorld world, int x, int y, int height)
        {
            for (int i = 0; i < height; i++)
            {
                if (world.GetTileData(new Vector2i(x, y + i)).TileSettings(ChunkletLayer.Main).IsCollider)
                {
                    return true;
                }
            }

            return false;
        }

        protected override void Reset()
        {
            Target = null;
            StuckCounter = 0;
            _lastPosition = Vector2.zero;
        }
    }
}
