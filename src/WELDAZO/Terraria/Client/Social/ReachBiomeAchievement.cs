/*
 * Completes the first time the player's biome changes to the given biome. The handler is attached
 * in the constructor and removed when that biome is reached, before the status change is raised,
 * or when SetState turns the achievement off. Changes to any other biome are ignored.
 */
using WELDAZO.Terraria.Biomes;
using WELDAZO.Terraria.Entities;

namespace WELDAZO.Terraria.Client.Social
{
    public class ReachBiomeAchievement : Achievement
    {
        private IPlayerClient _playerClient;
        private BiomeId _conditionBiome;

        public ReachBiomeAchievement(string consoleId, IPlayerClient playerClient, BiomeId biomeId)
            : base(consoleId)
        {
            _playerClient = playerClient;
            _conditionBiome = biomeId;
            _playerClient.BiomeChanged += OnBiomeChanged;
        }

        public override void SetState(bool active)
        {
            base.SetState(active);
            if (!active)
            {
                _playerClient.BiomeChanged -= OnBiomeChanged;
            }
        }

        private void OnBiomeChanged(BiomeId biomeId)
        {
            if (_conditionBiome == biomeId)
            {
                _playerClient.BiomeChanged -= OnBiomeChanged;
                RaiseStatusChanged();
            }
        }
    }
}
