/*
 * A melee walking boss whose ultimate throws a small forest zombie at the target along a ballistic
 * arc. The throw runs as a task stored in _task and stops by itself once the zombie's y is no
 * longer above 0. FinishTask stops it early when the zombie reports a collision or overlaps a
 * nearby player, and also unhooks the zombie. Each new ultimate calls FinishTask first, so only
 * one throw is tracked at a time.
 */
using System;
using System.Collections;
using WELDAZO.Terraria.Client;
using WELDAZO.Terraria.Helpers;
using Enums = Terraria.Enums;
using UnityEngine;
using Utilities;
using Task = Utilities.Task;

namespace WELDAZO.Terraria.Entities
{
    public class MegaZombie : HostileMeleeWalkingBoss
    {
        private Task _task;
        private Entity _smallZombie;

        public override MiniMapPointType MiniMapPointType => MiniMapPointType.MegaZombie;

        public override void Spawn(Vector2i worldPos, bool serialize)
        {
            base.Spawn(worldPos, serialize);

            MainInstance.World.WorldData.AddBoss(Settings.EntityId);
        }

        /// <summary>
        /// The base ultimate is first started without a callback; the real onComplete goes to a
        /// second base call, which Ultimate makes after its two-second wait.
        /// </summary>
        public override void UltimateAttack(ILivingCreature target, Action onComplete)
        {
            FinishTask();

            base.UltimateAttack(target, null);

            LivingCreatureController.Ult(target, () =>
            {
                Ulta(target);
            });

            var task = new Task(Ultimate(target, () =>
            {
                base.UltimateAttack(target, onComplete);
            }));
        }

        private IEnumerator Ultimate(ILivingCreature target, Action onComplete)
        {
            LivingCreatureController.Ult(target, () =>
            {
                Ulta(target);
            });

            yield return new WaitForSeconds(2);


            onComplete?.Invoke();
        }

        private void Ulta(ILivingCreature target)
        {
            LivingCreatureController.StopUlt();

            // The launch angle is 60° when the target lies to the right of the boss and 120°
            // otherwise, both pointing upward.
            var ang = Bounds.center.x < target.Bounds.center.x ? 60 : 120;

            if (ang < 0)
            {
                ang = 360 + ang;
            }

            // The thrown zombie comes from the pool, is watched through its Collided event and is
            // spawned at the boss's centre.
            _smallZombie = MainInstance.PoolManager.GetEntity(Enums.EntityId.ZombieForest);

            (_smallZombie as LivingCreature).LivingCreatureController.Collided += OnCollided;

            MainInstance.SpawnManager.SpawnEntity(_smallZombie, Bounds.center.ToV2i());

            _task = new Task(ShootCor(_smallZombie, 5, ang, 2f));
        }

        private void OnCollided(Vector2i collisiionPos)
        {
            FinishTask();
        }

        /// <summary>
        /// Moves the entity along x = v·cos θ·t, y = v·sin θ·t − g·t²/2 from its start, with v =
        /// speed·3 and g = 9.81·gravityMultiplayer. For speed 5, 60° and multiplier 2, v = 15 and g
        /// = 19.62, so at t = 0.5 the offset is about (3.75, 4.04). Each step passes the gap
        /// between that point and the current position, divided by the frame time, to the movement
        /// controller as velocity.
        /// </summary>
        private IEnumerator ShootCor(IEntity entity, float speed, float angle, float gravityMultiplayer)
        {
            speed *= 3;

            var t = 0f;

            var g = 9.81f * gravityMultiplayer;

            var start = entity.TrPosition;

            while (entity.TrPosition.y > 0f)
            {
                var sin = Mathf.Sin(angle * Mathf.Deg2Rad);
                var speedSin = speed * sin;
                var top = speedSin - g * t;

                var cos = Mathf.Cos(angle * Mathf.Deg2Rad);
                var speedCos = speed * cos;
                var atan = Mathf.Atan(top / speedCos);

                var rot = atan * Mathf.Rad2Deg;

                if (angle > 90 && angle < 270)
                {
                    rot += 180;
                }

                var dx = speed * Mathf.Cos(angle * Mathf.Deg2Rad) * t;
                var dy = (speed * Mathf.Sin(angle * Mathf.Deg2Rad) * t) - g * Mathf.Pow(t, 2) / 2;

                var dv = new Vector2(dx, dy);

                var delta = (start + dv) - entity.TrPosition;

                (entity as ILivingCreature).LivingCreatureController.MovementController.Move(entity.TrPosition, delta / Time.deltaTime);

                // Any nearby player overlapping the thrown entity ends the throw through
                // OnCollided.
                var entities = MainInstance.World.GetNearbyPlayers(OccupiedChunk);

                for (int i = 0; i < entities.Count; i++)
                {
                    if (entities[i].Bounds.Intersects(entity.Bounds))
                    {
                        OnCollided(Vector2i.Zero);
                    }
                }

                t += Time.deltaTime;

                yield return null;
            }
        }

        private void FinishTask()
        {
            if (_task != null && _task.Running)
            {
                _task.Stop();
                _task = null;
            }

            if (_smallZombie != null)
            {
                (_smallZombie as LivingCreature).LivingCreatureController.Collided -= OnCollided;

                _smallZombie = null;
            }
        }
    }
}
