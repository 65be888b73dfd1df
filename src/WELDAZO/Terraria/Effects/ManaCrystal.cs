/*
 * Player-only mana crystal: it raises max mana by 20 and refills 20 while max mana without
 * accessory bonuses is under 200. Past that, it only restores mana when not full.
 */
using WELDAZO.Terraria.Entities;
using WELDAZO.Terraria.Items;
using WELDAZO.Terraria.ServiceLocator;

namespace WELDAZO.Terraria.Effects
{
	public class ManaCrystal : Consumable
	{
		private const int Mana = 20;

		public ManaCrystal(ItemId itemId, ConsumableProperties consumableProperties, int duration) : base(itemId,
			consumableProperties, duration)
		{
		}

		public override bool Apply(ILivingCreature target, IMainInstance mainInstance)
		{
			if (target is IPlayer player)
			{
				// Accessory mana is left out of the cap check. For example, max 220 with a 40
				// bonus counts as 180, which is under 200, so the max still grows.
				if (player.PlayerStatsController.MaxMana - target.EffectManager.ManaBonus < 200f)
				{
					base.Apply(target, mainInstance);

					player.PlayerStatsController.IncreaseMaxMana(Mana);
					player.PlayerStatsController.UpdateMana(Mana);
					mainInstance.FloatingTextManager.ShowFloatingCombatText(Mana.ToString(),
						target.Bounds.center, UnityEngine.Color.blue);
					return true;
				}
				// At the cap, the crystal acts as a 20-mana restore that is refused when mana is
				// already full.
				if (player.PlayerStatsController.Mana < player.PlayerStatsController.MaxMana)
				{
					base.Apply(target, mainInstance);
					player.PlayerStatsController.UpdateMana(Mana);
					mainInstance.FloatingTextManager.ShowFloatingCombatText(Mana.ToString(),
						target.Bounds.center, UnityEngine.Color.blue);
					return true;
				}
			}

			// Non-player targets and full-mana players at the cap get false.
			return false;
		}
	}
}
