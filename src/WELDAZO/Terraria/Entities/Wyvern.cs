/*
 * A flying boss guarding a fixed position: its strategy is anchored at the world's
 * WyvernSpawnPosition, its ultimate fires one projectile at the target, and its death is recorded
 * in the world data. When it abandons a target or is disposed, its minimap point is set back at
 * the centre of the boss spawn area.
 */
using Terraria.Enums;
using WELDAZO.Terraria.Client;
using Enums = Terraria.Enums;
using WELDAZO.Terraria.Entities.Actions;
using WELDAZO.Terraria.Entities.Strategies;
using WELDAZO.Terraria.Helpers;
using WELDAZO.Terraria.WorldDatas.Spawn;
using UnityEngine;
using Utilities;

namespace WELDAZO.Terraria.Entities
{
    public class Wyvern : HostileFlyingBoss
    {
        public override MiniMapPointType MiniMapPointType => MiniMapPointType.Wyvern;

        /// <summary>
        /// onComplete is invoked right after the shot inside the controller callback, so it must
        /// not be null.
        /// </summary>
        public override void UltimateAttack(ILivingCreature target, System.Action onComplete)
        {
            LivingCreatureController.Ult(target, () =>
            {
                Ult(target);
                onComplete();
            });
        }

        protected override void OnDamageReceived(ILivingCreature attacker, DamageType damageType, bool died)
        {
            base.OnDamageReceived(attacker, damageType, died);

            if (died)
            {
                MainInstance.World.WorldData.WyvernKilled = true;
            }
        }

        protected override void AbandonTarget()
        {
            base.AbandonTarget();

            var p2 = BossSpawner.WyvernSpawnArea.center.ToV2i();

            MainInstance.World.UpdatePoint(MiniMapPointType, p2, true);
        }

        /// <summary>
        /// On death this runs inside the base death handling, which afterwards updates the point at
        /// the death position with false.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            var p2 = BossSpawner.WyvernSpawnArea.center.ToV2i();

            MainInstance.World.UpdatePoint(MiniMapPointType, p2, true);
        }

        protected override ICreatureActionStrategy CreateStrategy()
        {
            return new HostileFlyingDungeonGuardStrategy<ChaseWyvernCreatureAction>(MainInstance, this, Settings, MainInstance.World.WorldData.WyvernSpawnPosition);
        }

        private void Ult(ILivingCreature target)
        {
            LivingCreatureController.StopUlt();

            // Vector2.Angle gives 0 to 180, so the sign comes from whether the attack point is
            // above the target, and negative angles are wrapped: a target 45° below and to the
            // right gives −45, stored as 315.
            var diff = target.Bounds.center.ToV2() - LivingCreatureController.AttackPoint;

            var sign = (LivingCreatureController.AttackPoint.y > target.Bounds.center.y) ? -1 : 1;

            var ang = Vector2.Angle(Vector2.right, diff) * sign;

            if (ang < 0)
            {
                ang = 360 + ang;
            }

            if (MainInstance.PoolManager.GetEntity(Enums.EntityId.Projectile) is Projectiles.BaseProjectile projectile)
            {
                projectile.Spawn(this, Ammo.ItemId);
                projectile.Shoot(LivingCreatureController.AttackPoint, Ammo.Properties.Projectile.Velocity, ang, true);
            }
        }
    }
}
