/*
 * A ranged walking boss whose ultimate fires a fan of projectiles toward the target, one per step;
 * two of them explode when they strike no creature. Its ordinary attack also waits out a cooldown
 * after LastAttackTime, and spawning registers it as a boss in the world data.
 */
using System.Collections;
using WELDAZO.Terraria.Behaviours.Attack;
using WELDAZO.Terraria.Client;
using WELDAZO.Terraria.Explosion;
using WELDAZO.Terraria.Helpers;
using WELDAZO.Terraria.Items;
using WELDAZO.Terraria.Projectiles;
using UnityEngine;
using Utilities;
using Enums = Terraria.Enums;

namespace WELDAZO.Terraria.Entities
{
    public class MegaSkeleton : HostileRangedWalkingBoss
    {
        private const int BASE_ATTACK_AND_ULT_COOL_DOWN = 45;

        public override MiniMapPointType MiniMapPointType => MiniMapPointType.MegaArcher;

        public override void Spawn(Vector2i worldPos, bool serialize)
        {
            base.Spawn(worldPos, serialize);

            MainInstance.World.WorldData.AddBoss(Settings.EntityId);
        }

        /// <summary>
        /// True once more than 45 units of UnityEvents.Time have passed since LastAttackTime;
        /// CanAttack needs this on top of the base check.
        /// </summary>
        public bool IsBetweenUltiAndAttackCooldown => MainInstance.UnityEvents.Time - LastAttackTime > BASE_ATTACK_AND_ULT_COOL_DOWN;

        public override void Create(ServiceLocator.IMainInstance mainInstance, Enums.EntityId entityId)
        {
            AttackBehaviour = new RangedAttackBehaviour();
            base.Create(mainInstance, entityId);
        }

        public override void UltimateAttack(ILivingCreature target, System.Action onComplete)
        {
            base.UltimateAttack(target, onComplete);

            // The controller's ult calls Ulta, which stops the ult and starts the volley toward
            // the target's position at that moment.
            LivingCreatureController.Ult(target, () =>
            {
                Ulta(target);
            });
        }

        public override bool CanUltimateAttack() => true;

        private void Ulta(ILivingCreature target)
        {
            LivingCreatureController.StopUlt();

            new Task(UltaRoutine(target.TrPosition, Ammo));
        }

        private IEnumerator UltaRoutine(Vector2 worldPos, Item ammo)
        {
            var diff = worldPos - Helper.ToV2(Bounds.center);

            var xDiff = Mathf.Abs(diff.x);

            var koef = xDiff / 48;

            if (koef > 1f)
                koef = 1f;

            // The fan centres on acos(cos 70° · koef), with koef = |dx| / 48 capped at 1: a target
            // 48 or more away gives 70°, one straight above gives 90°, and dx = 24 gives about
            // 80.2°. Shots sweep 2° per step from 10° past the centre to 10° short of it, mirrored
            // as 180 minus the angle for targets on the left; for dx = 24 that is 90.2°, 88.2° …
            // 72.2°, ten shots.
            var midAngle = Mathf.Acos(Mathf.Cos(70 * Mathf.Deg2Rad) * koef) * Mathf.Rad2Deg;
            var minAngle = diff.x >= 0 ? midAngle + 10 : 180 - (midAngle + 10);
            var maxAngle = diff.x >= 0 ? midAngle - 10 : 180 - (midAngle - 10);
            var deltaAngle = diff.x >= 0 ? -2 : 2;

            var angle = minAngle;

            var index = 0;

            while (Mathf.Abs(angle - maxAngle) > Mathf.Abs(deltaAngle * 0.9f))
            {
                BaseProjectile projectile = MainInstance.PoolManager.GetEntity(Enums.EntityId.Projectile) as BaseProjectile;

                projectile.Spawn(this, ammo.ItemId);

                var velocity = GetVelocity(ItemInHand, ammo) / 2;

                // Only the fourth and fifth shots carry the OnHit callback.
                if (index == 3 || index == 4)
                {
                    projectile?.Shoot(Bounds.center, velocity, angle, true, OnHit);
                }
                else
                {
                    projectile?.Shoot(Bounds.center, velocity, angle, true);
                }

                index++;


                // Each shot waits one yield, spreading the volley over steps.
                yield return null;

                angle += deltaAngle;
            }
        }

        /// <summary>
        /// Explodes at the hit position only when no creature was struck.
        /// </summary>
        private void OnHit(Vector2 position, ILivingCreature entity)
        {
            if (entity != null)
                return;

            var controller = MainInstance.ExplosionManager.ActivateController();

            controller.Explosion(position, explosionDamage: 1, false);
        }

        /// <summary>
        /// Ammo projectile velocity plus the weapon's velocity when a weapon is held; the ultimate
        /// halves the result.
        /// </summary>
        private float GetVelocity(Item weapon, Item ammo)
        {
            var velocity = ammo.Properties.Projectile.Velocity;

            if (weapon != null)
            {
                velocity += weapon.Properties.Weapon.Velocity;
            }

            return velocity;
        }

        public override bool CanAttack()
        {
            return base.CanAttack() && IsBetweenUltiAndAttackCooldown;
        }
    }
}
