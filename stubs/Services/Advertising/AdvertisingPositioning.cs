// Stand-in for the ad banner layout (no ad network here): shifts its container by the banner height, which stays 0.
using System;
using UnityEngine;

namespace WELDAZO.Terraria.Client.Advertising
{
    public class AdvertisingPositioning : MonoBehaviour
    {
        public event Action<float> ContainerShifted = shift => { };

        private void Awake()
        {
            AdvertisingController.Instance.OnBannerAppearingChanged += OnBannerAppearingChanged;
        }

        private void OnDestroy()
        {
            AdvertisingController.Instance.OnBannerAppearingChanged -= OnBannerAppearingChanged;
        }

        private void OnBannerAppearingChanged()
        {
            var height = AdvertisingController.Instance.IsBannerShown ? AdvertisingController.Instance.BannerSize : 0f;
            var rect = this.rectTransform();
            rect.sizeDelta = new Vector2(rect.sizeDelta.x, height);
            ContainerShifted(-height);
        }
    }
}
