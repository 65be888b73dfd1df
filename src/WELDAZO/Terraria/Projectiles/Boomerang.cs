/*
 * Flies outward for a fixed time, then steers back toward its owner on every update at its current
 * speed, ignoring collisions on the way back. It disposes itself once within catch distance or
 * when the owner is dead. Finish also starts the return. Dispose resets the timer and flag so the
 * instance can fly again.
 */
using WELDAZO.Terraria.Helpers;
using UnityEngine;

namespace WELDAZO.Terraria.Projectiles
{
    public class Boomerang : BaseProjectile
    {
        private const float OutwardDuration = 0.6f;
        private const float CatchDistance = 1f;

        private bool _returning;
        private float _flightTime;

        protected override bool IgnoreCollision => _returning;

        protected override void UpdateVelocity(float deltaTime)
        {
            _flightTime += deltaTime;
            // For example, at 60 fps the 0.6 s outward leg lasts about 36 updates.
            if (_flightTime >= OutwardDuration)
            {
                _returning = true;
            }

            if (!_returning)
            {
                return;
            }

            var toOwner = Owner.Bounds.center.ToV2() - Bounds.center.ToV2();
            if (toOwner.magnitude <= CatchDistance || !Owner.StatsController.IsAlive)
            {
                Dispose();
                return;
            }

            // Only the direction changes. The speed stays at whatever magnitude the velocity
            // already has.
            Velocity = toOwner.normalized * Velocity.magnitude;
        }

        protected override void Finish(bool drop)
        {
            _returning = true;
        }

        public override void Dispose()
        {
            StopFlight();
            _returning = false;
            _flightTime = 0f;
            ItemController.Disable();
            ItemController.Dispose();
            Item = null;
        }
    }
}
