/*
 * After a successful base apply, removes the first OnFire or Burning effect found on the target.
 * Because of the break, at most one such effect is removed per use. It loops over the snapshot
 * from Effects.
 */
using Terraria.Enums;
using WELDAZO.Terraria.Entities;
using WELDAZO.Terraria.Items;
using WELDAZO.Terraria.ServiceLocator;

namespace WELDAZO.Terraria.Effects
{
	public class ObsidianSkinPotion : Consumable
	{
		public ObsidianSkinPotion(ItemId itemId, ConsumableProperties consumableProperties, int duration) : base(itemId,
			consumableProperties, duration)
		{
		}

		public override bool Apply(ILivingCreature target, IMainInstance mainInstance)
		{
			bool result = base.Apply(target, mainInstance);
			if (result)
			{
				foreach (Consumable effect in target.EffectManager.Effects)
				{
					if (effect.Properties.BuffId == BuffId.OnFire ||
					    effect.Properties.BuffId == BuffId.Burning)
					{
						effect.Remove();
						break;
					}
				}
			}

			return result;
		}
	}
}
