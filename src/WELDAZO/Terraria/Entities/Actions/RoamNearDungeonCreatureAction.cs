/*
 * Moves a creature in an endless loop through five waypoints set inside a 64 by 32 box centred on
 * its spawn position. Each tick it heads toward the front waypoint of a queue and moves that
 * waypoint to the back once the creature is within 1.5 units. The offset becomes sign-only inputs
 * at half strength horizontally and quarter strength vertically.
 */
using System.Collections.Generic;
using WELDAZO.Terraria.Helpers;
using WELDAZO.Terraria.ServiceLocator;
using UnityEngine;
using Utilities;

namespace WELDAZO.Terraria.Entities.Actions
{
    public class RoamNearDungeonCreatureAction : BaseMovingCreatureAction
    {
        private Bounds _dungeonBounds;
        private Vector2i _spawnPos;
        private readonly Queue<Vector2> _path = new Queue<Vector2>();

        public void PlayOnCreature(LivingCreature creature, long tick, Vector2i spawnPos, global::Terraria.Entities.Movement.MovementUpdateData movementUpdateData)
        {
            base.PlayOnCreature(creature, tick, movementUpdateData);

            _spawnPos = spawnPos;
            SetRoamPath();

            Vector2i creaturePos = creature.TrPosition.ToV2i();
            var chunk = Main.Instance.World.GetChunk(creaturePos);
            // With no loaded chunk at the creature the inputs are zeroed, though the path is
            // already built for later ticks.
            if (chunk == null)
            {
                MovementUpdateData.Position = Creature.TrPosition;
                MovementUpdateData.Rotation = Creature.TrRotation;
                MovementUpdateData.HorizontalInput = 0f;
                MovementUpdateData.VerticalInput = 0f;
                return;
            }

            UpdateMovementData();
        }

        public override void Tick()
        {
            UpdateMovementData();
            TickResult = TickResult.Yield;
        }

        protected override void Reset()
        {
            _spawnPos = Vector2i.Zero;
            base.Reset();
        }

        private void SetRoamPath()
        {
            _path.Clear();
            // Extents are 32 by 16, so with spawn (100, 50) the waypoints are (69, 65), (131, 65),
            // (131, 42), (100, 50) and (69, 42): along the top, down the right, through the centre
            // and out to the left.
            _dungeonBounds = new Bounds(_spawnPos.ToV3(), new Vector2(64, 32));
            float x, y;

            x = _dungeonBounds.center.x - _dungeonBounds.extents.x + 1;
            y = _dungeonBounds.center.y + _dungeonBounds.extents.y - 1;
            _path.Enqueue(new Vector2(x, y));
            x = _dungeonBounds.center.x + _dungeonBounds.extents.x - 1;
            y = _dungeonBounds.center.y + _dungeonBounds.extents.y - 1;
            _path.Enqueue(new Vector2(x, y));
            x = _dungeonBounds.center.x + _dungeonBounds.extents.x - 1;
            y = _dungeonBounds.center.y - _dungeonBounds.extents.y * 0.5f;
            _path.Enqueue(new Vector2(x, y));
            _path.Enqueue(_dungeonBounds.center);
            x = _dungeonBounds.center.x - _dungeonBounds.extents.x + 1;
            y = _dungeonBounds.center.y - _dungeonBounds.extents.y * 0.5f;
            _path.Enqueue(new Vector2(x, y));
        }

        private Vector2 GetTarget()
        {
            Vector2 target = _path.Peek();
            if (Vector2.Distance(Creature.TrPosition, target) < 1.5f)
            {
                // Rotating the waypoint to the back instead of discarding it keeps the patrol
                // cyclic, and the new front is targeted at once.
                _path.Enqueue(_path.Dequeue());
                target = _path.Peek();
            }

            return target;
        }

        private void UpdateMovementData()
        {
            Vector2 target = GetTarget();

            float horizontalDirection = target.x - Creature.TrPosition.x;
            float verticalDirection = target.y - Creature.TrPosition.y;
            float horizontalInput = Mathf.Sign(horizontalDirection);
            float verticalInput = Mathf.Sign(verticalDirection);

            // Each axis whose offset is under 0.25 gets zero input; without this, Sign would flip
            // the input back and forth across the waypoint.
            if (Mathf.Abs(horizontalDirection) < 0.25f)
            {
                horizontalInput = 0;
            }
            if (Mathf.Abs(verticalDirection) < 0.25f)
            {
                verticalInput = 0;
            }

            MovementUpdateData = new global::Terraria.Entities.Movement.MovementUpdateData
            {
                Position = Creature.TrPosition,
                Rotation = Creature.TrRotation,
                HorizontalInput = horizontalInput * 0.5f,
                VerticalInput = verticalInput * 0.5f * 0.5f,
                IsControlledVerticalInput = true
            };
        }
    }
}
