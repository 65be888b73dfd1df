/*
 * Shows the player's mana by reusing the heart display with mana-specific limits and hooking it to
 * the mana values and mana change event of the stats controller.
 */
using WELDAZO.Terraria.Entities;
using Terraria.Enums;

namespace WELDAZO.Terraria.Client.GUI
{
	public class ManaController : HeartsController
	{
		protected override int MaxFillValue
		{
			get
			{
				return 20;
			}
		}

		protected override int MaxGoldValue
		{
			get
			{
				return 40;
			}
		}

		protected override int MinViewersCount
		{
			get
			{
				return 1;
			}
		}

		protected override int MaxViewersCount
		{
			get
			{
				return 5;
			}
		}

		public override void Init(PlayerStatsController statsController)
		{
			// MaxValue is set before InitViewers, then the current mana is pushed once so the
			// display is correct before the first change event.
			MaxValue = statsController.MaxMana;
			InitViewers();

			statsController.ManaChanged += OnStatsChanged;
			OnStatsChanged(statsController.Mana, statsController.MaxMana);
		}
	}
}
