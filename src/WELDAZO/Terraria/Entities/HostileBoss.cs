/*
 * Base for bosses. A boss removes its own record from the world data when it dies. The ultimate
 * attack by default records the attack time and completes at once, and CanUltimateAttack always
 * allows it.
 */
using Terraria.Enums;
using WELDAZO.Terraria.Entities.Strategies;
using Utilities;
using Terraria.Entities;
using WELDAZO.Terraria.Entities.Components;
using WELDAZO.Terraria.Helpers;
using WELDAZO.Terraria.Items;
using WELDAZO.Terraria.ServiceLocator;
using UnityEngine;

namespace WELDAZO.Terraria.Entities
{
    public class HostileBoss : HostileEntity
    {
        protected override void OnDamageReceived(ILivingCreature attacker, DamageType damageType, bool died)
        {
            // The boss record is removed before the base handling runs.
            if (died) { MainInstance.World.WorldData.RemoveBoss(Settings.EntityId); }
            base.OnDamageReceived(attacker, damageType, died);
        }

        public virtual void UltimateAttack(ILivingCreature target, System.Action onComplete = null)
        {
            LastAttackTime = MainInstance.UnityEvents.Time;
            // The default invokes the callback right away, while overrides such as DarkSpirit's
            // defer it until the attack ends.
            onComplete?.Invoke();
        }

        public virtual void UltimateAttack(ILivingCreature target, Vector2 attackPosition, System.Action onComplete)
        {
            LastAttackTime = MainInstance.UnityEvents.Time;
            onComplete?.Invoke();
        }

        public virtual bool CanUltimateAttack() => true;
    }
}
