/*
 * Ranged attack: starts the cooldown and plays the controller's attack with Shoot as its callback.
 * Shoot fires a pooled projectile aimed at the target's centre, lobbing it when the ammo has a
 * ballistic trajectory.
 */
using Terraria.Enums;
using WELDAZO.Terraria.Entities;
using WELDAZO.Terraria.Helpers;
using WELDAZO.Terraria.Projectiles;
using UnityEngine;

namespace WELDAZO.Terraria.Behaviours.Attack
{
    public class RangedAttackBehaviour : AttackBehaviour
    {
        public override void Attack(ILivingCreature target)
        {
            base.Attack(target);

            Entity.LivingCreatureController.Attack(target, () => Shoot(target));
        }

        private void Shoot(ILivingCreature target)
        {
            var ammo = Entity.Ammo;
            // Nothing is fired without ammo, or when the pool does not return a BaseProjectile.
            if (ammo == null || !(MainInstance.PoolManager.GetEntity(EntityId.Projectile) is BaseProjectile projectile))
            {
                return;
            }

            var velocity = ammo.Properties.Projectile.Velocity;
            if (Entity.ItemInHand != null)
            {
                // The held weapon's velocity adds to the ammo's.
                velocity += Entity.ItemInHand.Properties.Weapon.Velocity;
            }

            var start = Entity.LivingCreatureController.AttackPoint;
            // Non-ballistic trajectories use zero gravity, which makes GetAngle aim along the
            // direct line.
            var gravity = ammo.Properties.Projectile.Trajectory == ProjectileTrajectory.Ballistic
                ? BaseProjectile.GravityAcceleration * ammo.Properties.Projectile.Gravity
                : 0f;

            projectile.Spawn(Entity, ammo.ItemId);
            projectile.Shoot(start, velocity, GetAngle(target.Bounds.center.ToV2() - start, velocity, gravity), true);
        }

        /// <summary>
        /// Returns the launch angle in degrees in [0, 360). With gravity it takes the flatter
        /// solution of tan θ = (v² − √(v⁴ − g(gx² + 2yv²))) / (gx); for example, diff (10, 0), v 10
        /// and g 10 give root 0 and 45°. With no gravity, no horizontal distance or an unreachable
        /// target (negative root), it aims straight: diff (0, −5) gives −90°, which is returned as
        /// 270°.
        /// </summary>
        private static float GetAngle(Vector2 diff, float velocity, float gravity)
        {
            var angle = Mathf.Atan2(diff.y, diff.x);
            var distance = Mathf.Abs(diff.x);
            var v2 = velocity * velocity;
            var root = v2 * v2 - gravity * (gravity * distance * distance + 2 * diff.y * v2);

            if (gravity > 0f && distance > 0f && root >= 0f)
            {
                var elevation = Mathf.Atan((v2 - Mathf.Sqrt(root)) / (gravity * distance));
                // Targets to the left mirror the elevation across the vertical axis.
                angle = diff.x >= 0f ? elevation : Mathf.PI - elevation;
            }

            angle *= Mathf.Rad2Deg;
            return angle < 0f ? angle + 360f : angle;
        }
    }
}
