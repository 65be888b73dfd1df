/*
 * Reports an achievement when the player's tutorial controller signals completion, and never
 * subscribes when the player client has no tutorial controller.
 */
using WELDAZO.Terraria.Entities;

namespace WELDAZO.Terraria.Client.Social
{
    public class CompleteTutorialAchievement : Achievement
    {
        private IPlayerClient _playerClient;
        
        public CompleteTutorialAchievement(string id, IPlayerClient playerClient) : base(id)
        {
            _playerClient = playerClient;
            if (playerClient.TutorialController != null)
            {
                playerClient.TutorialController.TutorialCompleted += OnTutorialCompleted;
            }
        }
        
        public override void SetState(bool active)
        {
            base.SetState(active);
            // On deactivation the tutorial handler is detached, with a null check because the
            // controller may be absent.
            if (!active)
            {
                if (_playerClient.TutorialController != null)
                {
                    _playerClient.TutorialController.TutorialCompleted -= OnTutorialCompleted;
                }
            }
        }

        private void OnTutorialCompleted()
        {
            // Unsubscribes before raising, so any later completion events are ignored.
            if (_playerClient.TutorialController != null)
            {
                _playerClient.TutorialController.TutorialCompleted -= OnTutorialCompleted;
            }

            RaiseStatusChanged();
        }
    }
}
