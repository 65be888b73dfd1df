/*
 * Flies a creature along randomly chosen slanted curves that keep it near a target height 10 above
 * the averaged surface of its current chunk. A trajectory ends once _progress passes 3; Tick then
 * recomputes the target, promotes the queued _nextCurve (bending it back toward the band if the
 * creature has drifted out) and queues a fresh one. Nearby solid or liquid blocks, collected
 * whenever the creature's world position event fires, override the curve with a push away from
 * them. PlayOnCreature subscribes to that event, and the subscription is removed only by Exit.
 */
using System.Collections.Generic;
using WELDAZO.Terraria.Helpers;
using WELDAZO.Terraria.ServiceLocator;
using WELDAZO.Terraria.WorldDatas;
using UnityEngine;
using Utilities;

namespace WELDAZO.Terraria.Entities.Actions
{
    public class RoamFlyingCreatureAction : BaseMovingCreatureAction
    {
        /// <summary>
        /// Progress climbs from 0.1 by 0.03 per tick and finishes once past 3, so a trajectory
        /// lasts about 97 ticks.
        /// </summary>
        private const float TRAJECTORY_DURATION = 3f;
        private const float TRAJECTORY_DELTA = 0.03f;
        private const float TRAJECTORY_START = 0.1f;

        private float _targetHeight;
        private Vector2 _curve;
        private Vector2 _nextCurve;
        private float _progress;
        private readonly List<Vector2i> _collisionPoints = new List<Vector2i>();
        private float[] _moveX = new float[] { -1, 1 };
        private bool _turnChanged;

        private bool IsOnTop => Creature.TrPosition.y > _targetHeight + Creature.Behaviour.FlyingAmplitude && MovementUpdateData.VerticalInput > 0;
        private bool IsOnBottom => Creature.TrPosition.y < _targetHeight - Creature.Behaviour.FlyingAmplitude && MovementUpdateData.VerticalInput < 0;
        private bool IsCollided => _collisionPoints.Count != 0;
        private bool TrajectoryFinished => _progress > TRAJECTORY_DURATION;

        public override void PlayOnCreature(LivingCreature creature, long tick, global::Terraria.Entities.Movement.MovementUpdateData movementUpdateData)
        {
            base.PlayOnCreature(creature, tick, movementUpdateData);
            Creature.WorldPositionChanhged += OnWorldPositionChanged;

            MovementUpdateData.Position = Creature.TrPosition;
            MovementUpdateData.Rotation = Creature.TrRotation;

            // Each curve pairs a horizontal direction of -1 or 1 with a vertical slope of random
            // sign and size 0.2 to 1, e.g. (-1, 0.63).
            _curve = new Vector2(_moveX[RandomManager.Next(0, _moveX.Length)], Mathf.Sign(_moveX[RandomManager.Next(0, _moveX.Length)]) * RandomManager.NextFloat(0.2f, 1f));
            _nextCurve = new Vector2(_moveX[RandomManager.Next(0, _moveX.Length)], Mathf.Sign(_moveX[RandomManager.Next(0, _moveX.Length)]) * RandomManager.NextFloat(0.2f, 1f));

            if (CreateTarget(ref _targetHeight))
            {
                MovementUpdateData.HorizontalInput = _curve.x;
                MovementUpdateData.VerticalInput = _curve.y;
            }
            else
            {
                MovementUpdateData.HorizontalInput = 0;
                MovementUpdateData.VerticalInput = 0;
            }
        }

        /// <summary>
        /// Collision points are rebuilt only here, so a detected collision keeps steering each tick
        /// until the creature's world position changes again.
        /// </summary>
        private void OnWorldPositionChanged(IEntity arg1, Vector2i arg2, Vector2i arg3)
        {
            HandleCollisions();
        }

        public override void Tick()
        {
            if (TrajectoryFinished)
            {
                if (CreateTarget(ref _targetHeight))
                {
                    // A creature that has drifted past the band around the target while still
                    // moving outward gets a queued curve heading back: downward from above, upward
                    // from below.
                    if (IsOnTop) _nextCurve = new Vector2(_moveX[RandomManager.Next(0, _moveX.Length)], -1 * RandomManager.NextFloat(0.2f, 1f));
                    if (IsOnBottom) _nextCurve = new Vector2(_moveX[RandomManager.Next(0, _moveX.Length)], 1 * RandomManager.NextFloat(0.2f, 1f));

                    _curve = _nextCurve;
                    _nextCurve = new Vector2(_moveX[RandomManager.Next(0, _moveX.Length)], Mathf.Sign(_moveX[RandomManager.Next(0, _moveX.Length)]) * RandomManager.NextFloat(0.2f, 1f));
                    _progress = TRAJECTORY_START;
                }
                else
                {
                    TickResult = TickResult.Break;
                    return;
                }
            }

            if (IsCollided)
            {
                Vector2 collisionDirection = CalculateCollisionDirection();
                // The escape direction becomes the current curve and the trajectory restarts, so
                // the creature keeps following it after the obstacles clear.
                _curve = collisionDirection;
                _nextCurve = new Vector2(_moveX[RandomManager.Next(0, _moveX.Length)], Mathf.Sign(_moveX[RandomManager.Next(0, _moveX.Length)]) * RandomManager.NextFloat(0f, 1f));
                _progress = TRAJECTORY_START;

                UpdateMoveData(collisionDirection);
            }
            else
            {
                UpdateMoveData(_curve);
            }

            _progress += TRAJECTORY_DELTA;
            TickResult = TickResult.Yield;
        }

        private void UpdateMoveData(Vector2 input)
        {
            MovementUpdateData.Position = Creature.TrPosition;
            MovementUpdateData.Rotation = Creature.TrRotation;
            // Only the sign of the horizontal input survives, scaled by GetSpeed; the vertical
            // part passes through unchanged.
            MovementUpdateData.HorizontalInput = Mathf.Sign(input.x) * GetSpeed(MovementUpdateData.HorizontalInput, input.x);
            MovementUpdateData.VerticalInput = input.y;
            MovementUpdateData.IsControlledVerticalInput = true;
        }

        /// <summary>
        /// Eases horizontal speed within 0.5 to 1. After a turn or a start from rest it ramps up,
        /// e.g. progress 0.1 gives 0.5 and 0.4 gives 0.8. Near the end of a trajectory that will
        /// turn or leave the band it ramps down, e.g. 2.6 gives 0.8 and 2.8 gives 0.5.
        /// </summary>
        private float GetSpeed(float prevDir, float nextDir)
        {
            if (prevDir == 0 || nextDir == 0 || Mathf.Sign(prevDir) != Mathf.Sign(nextDir))
            {
                _turnChanged = true;
            }
           
            if (_turnChanged && _progress < 0.5f)
            {
                return Mathf.Clamp(_progress * 2, 0.5f, 1f);
            }
            if ((_curve.x != _nextCurve.x || IsOnBottom || IsOnTop) && _progress > 2.5f)
            {
                return Mathf.Clamp((TRAJECTORY_DURATION - _progress) * 2, 0.5f, 1f);
            }

            // Clearing the flag at full speed means a later restart without a change of direction
            // skips the ramp-up.
            _turnChanged = false;
            return 1f;
        }

        /// <summary>
        /// The target is the mean of the heights found at local columns 0, 16 and 31 of the current
        /// chunk, plus 10, e.g. 20, 23 and 26 give 33.
        /// </summary>
        private bool CreateTarget(ref float target)
        {
            IChunk chunk = Main.Instance.World.GetChunk(Creature.CurrentPosChunk);
            if (chunk != null)
            {
                target = GetNonLiquidHeight(0, chunk);
                target += GetNonLiquidHeight(16, chunk);
                target += GetNonLiquidHeight(31, chunk);

                target = target / 3;
                target += 10;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Starts at the chunk's height, climbs at least one tile and keeps climbing through
        /// liquid, e.g. height 20 with liquid at 21 and 22 returns 23.
        /// </summary>
        private int GetNonLiquidHeight(int pos, IChunk chunk)
        {
            int height = chunk.GetHeight(pos);
            WELDAZO.Terraria.Tiles.TileData tile = new WELDAZO.Terraria.Tiles.TileData();

            do
            {
                height++;
                tile = chunk.GetTile(new Vector2i(pos, height));
            }
            while (tile.ContainsLiquid);

            return height;
        }

        private void HandleCollisions()
        {
            _collisionPoints.Clear();

            Movement.SurroundingBlock block;
            Movement.SurroundingBlock[,] surroundingBlocks = Creature.LivingCreatureController.SurroundingController.SurroundingBlocks;

            int i_max = surroundingBlocks.GetLength(0);
            int j_max = surroundingBlocks.GetLength(1);

            for (int i = 0; i < i_max; i++)
            {
                for (int j = 0; j < j_max; j++)
                {
                    block = surroundingBlocks[i, j];
                    // Liquid counts as a collision just like a main-layer collider, so the
                    // creature steers away from water too.
                    if (block.TileData.ContainsLiquid || block.TileData.TileSettings(global::Terraria.Enums.ChunkletLayer.Main).IsCollider)
                    {
                        _collisionPoints.Add(block.Position);
                    }
                }
            }
        }

        /// <summary>
        /// Sums a unit vector pointing away from each point, weighted by one over its distance, so
        /// a block at distance 1 pushes twice as hard as one at distance 2; the result is zero when
        /// the pushes cancel.
        /// </summary>
        private Vector2 CalculateCollisionDirection()
        {
            Vector2 direction = Vector2.zero;
            Vector3 position = Creature.Bounds.center;

            foreach (Vector2i point in _collisionPoints)
            {
                Vector2 normalizedDirection = Helper.ToV2(position) - Helper.ToV2(point);
                if (normalizedDirection.magnitude != 0)
                {
                    direction += normalizedDirection.normalized / normalizedDirection.magnitude;
                }
            }

            return direction.normalized;
        }

        public override void Exit()
        {
            Creature.WorldPositionChanhged -= OnWorldPositionChanged;
        }

        protected override void Reset()
        {
            _targetHeight = 0f;
            _curve = Vector2.zero;
            _nextCurve = Vector2.zero;
            _progress = 0f;
            base.Reset();
        }
    }
}
