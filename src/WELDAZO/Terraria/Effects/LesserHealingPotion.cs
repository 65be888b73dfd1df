/*
 * Heals the target by a fixed 50 health after the shared consumable apply step and shows the
 * amount as green floating text at the centre of the target's bounds; always reports success.
 */
using WELDAZO.Terraria.Entities;
using WELDAZO.Terraria.Items;
using WELDAZO.Terraria.ServiceLocator;

namespace WELDAZO.Terraria.Effects
{
	public class LesserHealingPotion : Consumable
	{
		private const int HealthValue = 50;

		public LesserHealingPotion(ItemId itemId, ConsumableProperties consumableProperties, int duration) : base(itemId,
			consumableProperties, duration)
		{
		}

		public override bool Apply(ILivingCreature target, IMainInstance mainInstance)
		{
			base.Apply(target, mainInstance);

			target.StatsController.UpdateHealth(HealthValue);
			mainInstance.FloatingTextManager.ShowFloatingCombatText(HealthValue.ToString(), target.Bounds.center,
				UnityEngine.Color.green);
			return true;
		}
	}
}
