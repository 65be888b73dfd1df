/*
 * Each tick, ends the on-fire debuff if the target is dead, skipping the base tick, or if it is in
 * water or has ObsidianSkin, in which case the base tick still runs.
 */
using Terraria.Enums;
using WELDAZO.Terraria.Entities;
using WELDAZO.Terraria.Items;

namespace WELDAZO.Terraria.Effects
{
	public class OnFireDebuff : Consumable
	{
		public OnFireDebuff(ItemId itemId, ConsumableProperties consumableProperties, int duration) : base(itemId,
			consumableProperties, duration)
		{
		}

		public override void Tick(long tick)
		{
			if (Target.StatsController.IsAlive == false)
			{
				Remove();
				return;
			}

			if (Target.LivingCreatureController.SurroundingController.IsInWater ||
			    Target.EffectManager.HasEffect(BuffId.ObsidianSkin))
			{
				Remove();
			}

			base.Tick(tick);
		}
	}
}
