/*
 * Consumable whose Tick has an empty body, so no per-tick work of the base class runs for it.
 */
using WELDAZO.Terraria.Entities;
using WELDAZO.Terraria.Items;

namespace WELDAZO.Terraria.Effects
{
	public class ManaRegenerationBuff : Consumable
	{
		public ManaRegenerationBuff(ItemId itemId, ConsumableProperties consumableProperties, int duration) : base(
			itemId, consumableProperties, duration)
		{
		}

		public override void Tick(long tick)
		{
		}
	}
}
