/*
 * Four buttons that force rain, snow or sand weather, or stop the current weather, through the
 * shared WeatherController; the listeners are added in Start.
 */
using Terraria.Enums;
using WELDAZO.Terraria.ServiceLocator;
using UnityEngine;
using UnityEngine.UI;

namespace WELDAZO.Terraria.Client.GUI
{
    public class DebugWeather : DebugPanel
    {
        [SerializeField] private Button _rainButton;
        [SerializeField] private Button _snowButton;
        [SerializeField] private Button _sandButton;
        [SerializeField] private Button _stopButton;

        private void Start()
        {
            _rainButton.onClick.AddListener(
                () => { Main.Instance.WeatherController.ForceWeather(WeatherType.Rain); });
            _snowButton.onClick.AddListener(
                () => { Main.Instance.WeatherController.ForceWeather(WeatherType.Snow); });
            _sandButton.onClick.AddListener(() => { Main.Instance.WeatherController.ForceWeather(WeatherType.Sand); });
            _stopButton.onClick.AddListener(() => { Main.Instance.WeatherController.StopWeather(); });
        }
    }
}
