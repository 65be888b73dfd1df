/*
 * Flying projectile built on Drop. Spawn sets the owner and a copy of the ammo item; Shoot sets
 * velocity and pose and subscribes to frame updates, movement finishing and game ejection. Each
 * frame OnFlight applies gravity, moves and checks for a creature hit; hits deal damage and end
 * flight once MaxEnemyPass is exceeded, while terrain collision ends it through OnCollided. Finish
 * explodes bombs or drops the item, and Dispose runs StopFlight to remove every subscription.
 */
using System;
using System.Collections.Generic;
using Terraria.Enums;
using WELDAZO.Terraria.Entities;
using WELDAZO.Terraria.Helpers;
using WELDAZO.Terraria.Items;
using UnityEngine;

namespace WELDAZO.Terraria.Projectiles
{
    public class BaseProjectile : Drop
    {
        public const float GravityAcceleration = 9.81f;

        /// <summary>
        /// Behaviours a friendly projectile can hit; hostile projectiles target players instead.
        /// </summary>
        private static readonly List<EntityBehavior> TargetBehaviors = new List<EntityBehavior>
        {
            EntityBehavior.Peaceful, EntityBehavior.Hostile, EntityBehavior.Boss
        };

        /// <summary>
        /// Creatures already hit this flight, so a pass-through projectile damages each once.
        /// </summary>
        private readonly List<ILivingCreature> _hitCreatures = new List<ILivingCreature>();
        private Action<Vector2, ILivingCreature> _onHit;
        private bool _hostile;

        protected ILivingCreature Owner;
        protected Vector2 Velocity;

        public bool IsInFlight { get; private set; }

        protected virtual bool IgnoreCollision => Item.Properties.Projectile.IgnoreCollision;

        public void Spawn(ILivingCreature owner, ItemId ammoId)
        {
            Owner = owner;
            Item = ItemSet.GetItemClone(ammoId, 1);
        }

        public void Shoot(Vector2 start, float velocity, float angle, bool hostile = false, Action<Vector2, ILivingCreature> onHit = null)
        {
            _hostile = hostile;
            _onHit = onHit;
            _hitCreatures.Clear();
            // Angle is in degrees from the +x axis: 90 with velocity 10 gives about (0, 10).
            Velocity = new Vector2(Mathf.Cos(angle * Mathf.Deg2Rad), Mathf.Sin(angle * Mathf.Deg2Rad)) * velocity;
            TrRotation = Quaternion.Euler(0, 0, angle);
            // Offsets by half the item size so start becomes the centre.
            TrPosition = start - new Vector2(Settings.Size.X, Settings.Size.Y) / 2f;
            IsInFlight = true;

            ItemController.LoadGO();
            ItemController.Enable();
            ItemController.SurroundingController.UpdateBlocks(TrPosition, true, true);
            ItemController.MovementFinished += OnCollided;
            MainInstance.UnityEvents.OnUpdate += OnFlight;
            MainInstance.GameEjected += Dispose;
        }

        /// <summary>
        /// Left empty, so the base chunk registration does not run for projectiles.
        /// </summary>
        public override void AddToChunk()
        {
        }

        public override void RemoveFromChunk()
        {
        }

        protected virtual void UpdateVelocity(float deltaTime)
        {
            if (Item.Properties.Projectile.Trajectory == ProjectileTrajectory.Ballistic)
            {
                // Gravity 1 over a 0.02 s frame lowers vertical speed by 0.1962.
                Velocity.y -= GravityAcceleration * Item.Properties.Projectile.Gravity * deltaTime;
            }
        }

        protected virtual void Finish(bool drop)
        {
            if (Item.Properties.Projectile.ProjectileType == ProjectileType.Bomb)
            {
                // Bombs explode even when drop is false, and their damage is read before Dispose
                // clears Owner.
                MainInstance.ExplosionManager.ActivateController().Explosion(Bounds.center, explosionDamage: (int)GetDamage(), false);
            }
            else if (drop && Item.Properties.Projectile.Drop)
            {
                MainInstance.DropManager.Drop(Item, Bounds.center);
            }

            Dispose();
        }

        /// <summary>
        /// Returns at once when not flying, so cleanup runs only once.
        /// </summary>
        protected void StopFlight()
        {
            if (!IsInFlight)
            {
                return;
            }

            IsInFlight = false;
            MainInstance.UnityEvents.OnUpdate -= OnFlight;
            MainInstance.GameEjected -= Dispose;
            ItemController.MovementFinished -= OnCollided;
            Owner = null;
            _onHit = null;
            _hitCreatures.Clear();
        }

        private void OnFlight()
        {
            UpdateVelocity(Time.deltaTime);
            // Checked again because an overriding UpdateVelocity may end the flight.
            if (!IsInFlight)
            {
                return;
            }

            var size = MainInstance.World.Size;
            // Leaving the world disposes without Finish, so bombs don't explode and nothing drops.
            if (TrPosition.x < 0 || TrPosition.y < 0 || TrPosition.x >= size.x || TrPosition.y >= size.y)
            {
                Dispose();
                return;
            }

            TrRotation = Quaternion.Euler(0, 0, Mathf.Atan2(Velocity.y, Velocity.x) * Mathf.Rad2Deg);
            ItemController.MovementController.Move(TrPosition, Velocity, true, false, IgnoreCollision, true);

            // Move can raise MovementFinished and end the flight through OnCollided, skipping the
            // hit check.
            if (IsInFlight)
            {
                CheckHit();
            }
        }

        private void CheckHit()
        {
            var chunk = MainInstance.World.GetChunk(Bounds.center.ToV2i());
            if (chunk == null)
            {
                Dispose();
                return;
            }

            var properties = Item.Properties.Projectile;
            var bounds = properties.BoundX > 0 && properties.BoundY > 0
                ? new Bounds(Bounds.center, new Vector3(properties.BoundX, properties.BoundY, 1f))
                : Bounds;
            var targets = _hostile
                ? MainInstance.World.GetNearbyPlayers(chunk)
                : MainInstance.World.GetNearbyEntities(chunk, TargetBehaviors);

            ILivingCreature hit = null;
            // Only the first eligible target is taken, so at most one creature is hit per frame.
            for (int i = 0; i < targets.Count; i++)
            {
                var target = targets[i];
                if (target != Owner && target.StatsController.IsAlive && !_hitCreatures.Contains(target) && target.Bounds.Intersects(bounds))
                {
                    hit = target;
                    break;
                }
            }

            if (hit == null)
            {
                return;
            }

            _hitCreatures.Add(hit);
            // Copying _onHit first keeps the callback even if ReceiveDamage ends the flight and
            // StopFlight clears the field.
            var onHit = _onHit;
            var position = Bounds.center;
            if (properties.ProjectileType != ProjectileType.Bomb)
            {
                hit.ReceiveDamage(Owner, Velocity, DamageType.Projectile, GetDamage(), properties.Knockback);
            }

            onHit?.Invoke(position, hit);

            // Ends flight once hits exceed MaxEnemyPass: with 0 the first hit finishes, with 2 the
            // third; a hit never drops the item.
            if (IsInFlight && (properties.ProjectileType == ProjectileType.Bomb || _hitCreatures.Count > properties.MaxEnemyPass))
            {
                Finish(false);
            }
        }

        private float GetDamage()
        {
            // Item damage plus the owner's attack, or item damage alone without an owner.
            return Item.Properties.Projectile.Damage + (Owner?.StatsController.Attack ?? 0f);
        }

        private void OnCollided(bool destroy)
        {
            // Terrain collision passes a null creature; the item drops only when destroy is false
            // and its Drop flag is set.
            _onHit?.Invoke(Bounds.center, null);

            if (IsInFlight)
            {
                Finish(!destroy);
            }
        }

        public override void Dispose()
        {
            // A repeat call returns early; flight cleanup runs before base disposal.
            if (Disposed)
            {
                return;
            }

            StopFlight();
            base.Dispose();
        }
    }
}
