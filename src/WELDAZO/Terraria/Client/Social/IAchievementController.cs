/*
 * Achievements contract: initialize with the player, report readiness, and save or load.
 */
using WELDAZO.Terraria.Entities;

namespace WELDAZO.Terraria.Client.Social
{
    public interface IAchievementController
    {
        bool Initialized { get; }

        void Init(IPlayerClient playerClient);
        void Save();
        void Load();
    }
}
