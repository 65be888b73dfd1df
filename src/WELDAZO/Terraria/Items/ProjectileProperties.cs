/*
 * Immutable set of projectile settings for an item, fixed in the constructor and read by
 * projectile code for trajectory, gravity, damage, knockback, hit box, pass-through and drop
 * behaviour.
 */
using System;
using Terraria.Enums;
using WELDAZO.Terraria.Client.Particles;

namespace WELDAZO.Terraria.Items
{
    public class ProjectileProperties : ICloneable
    {
        /// <summary>
        /// Every parameter has a default, so callers pass only what differs; numbers default to
        /// zero and the trajectory to Ballistic.
        /// </summary>
        public ProjectileProperties(ProjectileType projectileType = ProjectileType.None,
            ParticleType particleType = ParticleType.None,
            ProjectileTrajectory trajectory = ProjectileTrajectory.Ballistic, float damage = 0, float knockback = 0,
            bool canThrow = false, float velocity = 0, bool drop = false, float gravity = 0, int maxEnemyPass = 0,
            bool ignoreCollision = false, float boundX = 0, float boundY = 0)
        {
            ProjectileType = projectileType;
            ParticleType = particleType;
            Trajectory = trajectory;
            Damage = damage;
            Knockback = knockback;
            CanThrow = canThrow;
            Velocity = velocity;
            Drop = drop;
            Gravity = gravity;
            MaxEnemyPass = maxEnemyPass;
            IgnoreCollision = ignoreCollision;
            BoundX = boundX;
            BoundY = boundY;
        }

        public ProjectileType ProjectileType { get; }

        public ParticleType ParticleType { get; }

        public ProjectileTrajectory Trajectory { get; }

        public float Damage { get; }

        public float Knockback { get; }

        public bool CanThrow { get; }

        public float Velocity { get; }

        public bool Drop { get; }

        public float Gravity { get; }

        /// <summary>
        /// Number of creatures the projectile may hit and keep flying; BaseProjectile finishes once
        /// its hit count exceeds this, so zero stops at the first hit.
        /// </summary>
        public int MaxEnemyPass { get; }

        public bool IgnoreCollision { get; }

        /// <summary>
        /// BoundX and BoundY replace the hit box only when both are positive.
        /// </summary>
        public float BoundX { get; }

        public float BoundY { get; }

        /// <summary>
        /// Passes every property back to the constructor; a new property must be added here too, or
        /// clones get its default.
        /// </summary>
        public object Clone()
        {
            return new ProjectileProperties(ProjectileType, ParticleType, Trajectory, Damage, Knockback, CanThrow,
                Velocity, Drop, Gravity, MaxEnemyPass, IgnoreCollision, BoundX, BoundY);
        }
    }
}
