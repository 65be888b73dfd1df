/*
 * Contract for a loading screen that is shown with a count and a screen type, given progress
 * updates for that type, and hidden after an optional delay.
 */
using Terraria.Enums;
using Utilities;

namespace Terraria.Client.GUI
{
    public interface ILoadingScreen
    {
        void Show(int count, LoadingScreenType screenType, string text = "", bool removeSame = false);
        void Hide(int delay = 0);
        void UpdateProgress(LoadingScreenType screenType, Vector2i worldPos, string text = "");
        void UpdateProgress(LoadingScreenType screenType, string   text = "");
    }
}
