/*
 * Applies a one-off health item. While the target's max health minus the effect manager's health
 * bonus is below 300, it raises max health by 30 and heals 30. For example, max 300 with a bonus
 * of 20 counts as 280, so max becomes 330. Otherwise it only heals 30 when the target is below max
 * health. Success shows green floating text at the target and returns true; false means the item
 * was not used and no target was bound.
 */
using WELDAZO.Terraria.Entities;
using WELDAZO.Terraria.Items;
using WELDAZO.Terraria.ServiceLocator;
using UnityEngine;

namespace WELDAZO.Terraria.Effects
{
    public class CrystalHeart : Consumable
    {
        private const int Health = 30;
        public CrystalHeart(ItemId itemId, ConsumableProperties consumableProperties, int duration) : base(itemId, consumableProperties, duration)
        {
        }

        public override bool Apply(ILivingCreature target, IMainInstance mainInstance)
        {
            if (target.StatsController.MaxHealth - target.EffectManager.HealthBonus < 300)
            {
                base.Apply(target, mainInstance);
                target.StatsController.IncreaseMaxHealth(Health);
                target.StatsController.UpdateHealth(Health);
                mainInstance.FloatingTextManager.ShowFloatingCombatText(
                    Health.ToString(), target.Bounds.center, Color.green);
                return true;
            }

            if (target.StatsController.Health < target.StatsController.MaxHealth)
            {
                base.Apply(target, mainInstance);
                target.StatsController.UpdateHealth(Health);
                mainInstance.FloatingTextManager.ShowFloatingCombatText(
                    Health.ToString(), target.Bounds.center, Color.green);
                return true;
            }

            return false;
        }
    }
}
