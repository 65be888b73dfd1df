/*
 * Completes once the player's max health, minus the health bonus from active effects, reaches 300.
 * It checks on every HealthChanged event without using the event's own values, and unsubscribes on
 * success or when SetState turns it off.
 */
using WELDAZO.Terraria.Entities;

namespace WELDAZO.Terraria.Client.Social
{
    public class MaxHealthCapAchievement : Achievement
    {
        private IPlayerClient _playerClient;

        public MaxHealthCapAchievement(string consoleId, IPlayerClient playerClient)
            : base(consoleId)
        {
            _playerClient = playerClient;
            _playerClient.PlayerStatsController.HealthChanged += OnHealthCahnged;
        }

        public override void SetState(bool active)
        {
            base.SetState(active);
            if (!active)
            {
                _playerClient.PlayerStatsController.HealthChanged -= OnHealthCahnged;
            }
        }

        private void OnHealthCahnged(float current, float max)
        {
            // For example, a max of 340 with a bonus of 40 gives 300 and completes.
            if (_playerClient.StatsController.MaxHealth - _playerClient.EffectManager.HealthBonus >= 300f)
            {
                _playerClient.PlayerStatsController.HealthChanged -= OnHealthCahnged;
                RaiseStatusChanged();
            }
        }
    }
}
