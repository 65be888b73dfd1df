/*
 * Boss that fires a ray at its target, growing the damage while the ray keeps hitting and sweeping
 * the ray toward the target after it misses. UltimateAttack hands off to the controller, whose
 * callback runs Ult to aim the ray and start a short widening phase. After that, OnTicked either
 * widens the ray, damages the target or rotates the ray on each tick. StopRayAttack resets the
 * shared ray state and fires the completion callback, and RemoveRay hides the visuals. The tick,
 * boss-death and target-death paths call both of these in that order, while Dispose calls only
 * StopRayAttack.
 */
using System;
using Terraria.Enums;
using WELDAZO.Terraria;
using WELDAZO.Terraria.Client;
using WELDAZO.Terraria.Client.Particles;
using WELDAZO.Terraria.Entities.Actions;
using WELDAZO.Terraria.Entities.Components;
using WELDAZO.Terraria.Entities.Strategies;
using WELDAZO.Terraria.Helpers;
using WELDAZO.Terraria.Items;
using WELDAZO.Terraria.ServiceLocator;
using WELDAZO.Terraria.WorldDatas;
using WELDAZO.Terraria.WorldDatas.Spawn;
using UnityEngine;
using Utilities;

namespace WELDAZO.Terraria.Entities
{
    public class DarkSpirit : HostileFlyingBoss
    {
        /// <summary>
        /// Damage on the first hit tick. Each hit in a row adds RAY_DAMAGE_INCREASE, so the hits
        /// deal 1, 1.05, 1.1 and so on, and a miss resets the damage to 1.
        /// </summary>
        private const float START_RAY_DAMAGE = 1f;
        private const float RAY_DAMAGE_INCREASE = 0.05f;
        private const int RAY_ATTACK_FADE_DURATION = 2;
        /// <summary>
        /// Sweep rate in radians per second of Time.deltaTime. The 45-degree limit is about 0.785
        /// rad, so it is reached after about 1.57 seconds of accumulated time.
        /// </summary>
        private const float RAY_MOVEMENT_SPEED = 0.5f;
        private const float RAY_TRAVELLING_ANGLE = 45f;
        
        private float _damage;
        private ILivingCreature _target;
        private Ray _ray;
        private bool _ultAttack;
        private long _rayEnhanceFinishingTick;
        private float _rayWidthSpeed;
        private Vector2 _attackPosition;
        private float _rayLength;
        private bool _seekTarget;
        private float _travelledAngle;
        private Vector3 _shiftDirection;
        /// <summary>
        /// Reused box that is placed on the collision cell to find where the ray enters it. Spawn
        /// sets its size to 1.1.
        /// </summary>
        private Bounds _checkBoundBox;
        private ParticleController _collisionParticle;
        private DarkSpiritGO _darkSpiritGO;

        /// <summary>
        /// Completion callback from UltimateAttack. It starts as a no-op and is set to null after
        /// StopRayAttack invokes it.
        /// </summary>
        private Action _rayCallback = () => { };

        public override MiniMapPointType MiniMapPointType => MiniMapPointType.DarkSpirit;
        /// <summary>
        /// Uses the field when it is set and otherwise casts the controller's EntityGO. The cast
        /// gives null if the GO is of another type.
        /// </summary>
        public DarkSpiritGO DarkSpiritGO => _darkSpiritGO ?? LivingCreatureController.EntityGO as DarkSpiritGO;

        protected override void Spawn()
        {
            base.Spawn();

            _rayWidthSpeed = 0.1f;
            _checkBoundBox.size = 1.1f * Vector3.one;
        }

        public override void UltimateAttack(ILivingCreature target, Vector2 attackPosition, Action onComplete)
        {
            // The callback is stored rather than invoked, so the caller is told only when the ray
            // ends, unlike the base versions, which complete at once.
            _rayCallback = onComplete;
            // Ult runs inside the callback passed to the controller, so aiming happens when the
            // controller invokes it.
            LivingCreatureController.Ult(target, () =>
                                                     {
                                                         Ult(target, attackPosition);
                                                     });
        }

        protected override ICreatureActionStrategy CreateStrategy()
        {
            // Guard strategy anchored at the spawn position stored in the world data, using the
            // chase action for this boss.
            return new HostileFlyingDungeonGuardStrategy<ChaseDarkSpiritCreatureAction>(MainInstance, this, Settings, MainInstance.World.WorldData.DarkSpiritSpawnPosition);
        }

        private void Ult(ILivingCreature creature, Vector2 attackPosition)
        {
            DarkSpiritGO.EnableRay();
            _damage = START_RAY_DAMAGE;
            _target = creature;
            // The origin is the attack point snapped through ToV2i. The end point below is
            // measured from the unsnapped attack point, so the two can differ slightly.
            Vector2 start = LivingCreatureController.AttackPoint.ToV2i().ToV2();
            _ray = new Ray(start, attackPosition - start);

            // If the ray already crosses the target, it ends on the target's surface. Otherwise it
            // ends at the first world collision found by FindRayCollision.
            if (_target.Bounds.IntersectRay(_ray, out _rayLength))
            {
                _attackPosition = LivingCreatureController.AttackPoint + (attackPosition - LivingCreatureController.AttackPoint).normalized * _rayLength;
            } else {
                _attackPosition = FindRayCollision();
            }

            DarkSpiritGO.SetRayPos(_attackPosition);

            // The widening phase lasts until RAY_ATTACK_FADE_DURATION past the current
            // UnityEvents.Time. OnTicked compares this value with its tick argument.
            _rayEnhanceFinishingTick = MainInstance.UnityEvents.Time + RAY_ATTACK_FADE_DURATION;
            _ultAttack = true;
        }

        public override void OnTicked(long tick)
        {
            base.OnTicked(tick);
            if (!_ultAttack) { return; }
            // Ends the attack when the target is dead or cannot be seen from the attack point
            // within MaxChaseDistance.
            if (!_target.StatsController.IsAlive || !MainInstance.World.CanSeeTarget(LivingCreatureController.AttackPoint.ToV2i(), _target.Bounds.center.ToV2i(), AttackSettings.MaxChaseDistance))
            {
                StopRayAttack();
                RemoveRay();
                return;
            }
            // Widening phase: each tick up to and including the finishing tick adds 0.1 to both
            // ray widths. On the finishing tick itself, the hit particle and laser sound start.
            if (tick <= _rayEnhanceFinishingTick)
            {
                DarkSpiritGO.SetRaySpeed(_rayWidthSpeed);
                if (tick == _rayEnhanceFinishingTick)
                {
                    _collisionParticle = MainInstance.ParticleManager.Show(_attackPosition, ParticleType.RayHit);
                    MainInstance.SoundController.ActivateLaserSound(_attackPosition);
                }
            } else
            {
                float intersectionDistance;
                if (_target.Bounds.IntersectRay(_ray, out intersectionDistance))
                {
                    // While the ray is not sweeping, the end point follows the target's surface
                    // whenever its distance along the fixed ray changes, for example when the
                    // target moves closer.
                    if (!_seekTarget && intersectionDistance != _rayLength)
                    {
                        _rayLength = intersectionDistance;
                        _attackPosition = LivingCreatureController.AttackPoint + (_attackPosition - LivingCreatureController.AttackPoint).normalized * _rayLength;
                        DarkSpiritGO.SetRayPos(_attackPosition);
                        MainInstance.ParticleManager.Move(_attackPosition, _collisionParticle);
                    }
                    _target.ReceiveDamage(this, _target.Bounds.center - Bounds.center, DamageType.Ray, _damage);
                    _damage += RAY_DAMAGE_INCREASE;
                } else
                {
                    // A miss resets the damage. Only the first miss starts a sweep, with a shift
                    // vector from the last end point to the target's centre.
                    _damage = START_RAY_DAMAGE;
                    if (!_seekTarget)
                    {
                        _travelledAngle = 0;
                        _seekTarget = true;
                        _shiftDirection = _target.Bounds.center.ToV2() - _attackPosition;
                    }
                }
                // Once started, sweeping continues on every tick until a stop condition is met,
                // even on ticks that hit the target. RotateTowards turns the direction toward
                // direction plus the shift vector.
                if (_seekTarget)
                {
                    _ray.direction = Vector3.RotateTowards(_ray.direction, _ray.direction + _shiftDirection, RAY_MOVEMENT_SPEED * Time.deltaTime, 0);
                    _travelledAngle += RAY_MOVEMENT_SPEED * Time.deltaTime;

                    _attackPosition = FindRayCollision();
                    DarkSpiritGO.SetRayPos(_attackPosition);
                    MainInstance.ParticleManager.Move(_attackPosition, _collisionParticle);

                    // Stops after 45 degrees of accumulated turn, or when the ray's y component is
                    // above 0.8.
                    if (Mathf.Abs(_travelledAngle * Mathf.Rad2Deg) >= RAY_TRAVELLING_ANGLE || _ray.direction.y > 0.8f)
                    {
                        StopRayAttack();
                        RemoveRay();
                    }
                }
            }
        }

        private void StopRayAttack()
        {
            // The guard makes repeated calls harmless, so state is reset and the callback fires
            // only once per attack.
            if (!_ultAttack) { return; }
            MainInstance.ParticleManager.Hide(_attackPosition, ParticleType.RayHit);
            _target = null;
            _ultAttack = false;
            _seekTarget = false;
            _rayEnhanceFinishingTick = 0;
            _attackPosition = Vector3.down;
            _rayCallback?.Invoke();
            _rayCallback = null;
            _collisionParticle = null;
        }

        private void RemoveRay()
        {
            // This method has no guard, so it also runs when no attack is active.
            DarkSpiritGO.DisableRay();
            LivingCreatureController.StopUlt();
            MainInstance.SoundController.ActivateLaserSound(_attackPosition, false);
        }

        private Vector2 FindRayCollision()
        {
            // The world reports the cell the ray hits. Intersecting the ray with the 1.1-wide box
            // centred on that cell gives the entry distance, and the point at that distance along
            // the ray is returned.
            var chunkPos = MainInstance.World.FindCollisionPoint(_ray, _target);

            _checkBoundBox.center = chunkPos.ToV2();

            float length;
            _checkBoundBox.IntersectRay(_ray, out length);

            return _ray.origin + _ray.direction * length;
        }
        

        protected override void OnDamageReceived(ILivingCreature attacker, DamageType damageType, bool died)
        {
            if (died)
            {
                StopRayAttack();
                RemoveRay();
                // This flag is set after the ray is torn down, and the base call then removes the
                // boss record.
                MainInstance.World.WorldData.DarkSpiritKilled = true;
            }
            base.OnDamageReceived(attacker, damageType, died);
        }

        protected override void OnTargetDamageReceived(ILivingCreature attacker, DamageType type, bool died)
        {
            if (died)
            {
                StopRayAttack();
                RemoveRay();
            }
            // The base call abandons the dead target after the ray has stopped.
            base.OnTargetDamageReceived(attacker, type, died);
        }

        protected override void AbandonTarget()
        {
            base.AbandonTarget();
            // After the target is released, the minimap point moves back to the centre of the
            // spawn area.
            MainInstance.World.UpdatePoint(MiniMapPointType, BossSpawner.DarkSpiritSpawnArea.center.ToV2i(), true);
        }

        public override void Dispose()
        {
            // Dispose clears the ray state and the callback but does not call RemoveRay.
            StopRayAttack();
            AbandonTarget();
            MainInstance.World.UpdatePoint(MiniMapPointType, BossSpawner.DarkSpiritSpawnArea.center.ToV2i(), true);
            base.Dispose();
        }
    }
}
