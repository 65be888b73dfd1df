// Stand-in for the advertising service (no ad network here): no banner, no interstitial; a rewarded video is ready only after a test's own call.
using System;
using UnityEngine;

namespace WELDAZO.Terraria.Client.Advertising
{
    public class AdvertisingController
    {
        public static AdvertisingController Instance { get; } = new AdvertisingController();

        public event Action OnRewardVideoLoad = () => { };
        public event Action OnRewardVideoShown = () => { };
        public event Action OnRewardVideoWatch = () => { };
        public event Action<bool> OnRewardVideoFinished = finished => { };
        public event Action OnRewardVideoClosed = () => { };
        public event Action OnInterstitialClose = () => { };
        public event Action OnBannerAppearingChanged = () => { };

        public bool IsRewardedVideoReady { get; private set; }
        public bool IsAppPausedByAds { get; private set; }
        public bool IsBannerShown => false;
        public float BannerSize => 0f;
        public int RewardCost => 100;

        public void Init(bool banner, bool interstitial, bool rewardedVideo, bool personalized)
        {
            Debug.Log("[Advertising] stand-in: no ads are shown");
        }

        public void ShowWithTimeCheckInterstitial(bool ignoreTime)
        {
        }

        public void ResetPauseFlag()
        {
            IsAppPausedByAds = false;
        }

        public void ShowRewardedVideo()
        {
            if (!IsRewardedVideoReady)
            {
                return;
            }

            IsRewardedVideoReady = false;
            OnRewardVideoShown();
            OnRewardVideoFinished(true);
            OnRewardVideoWatch();
            OnRewardVideoClosed();
        }

        public void SetRewardedVideoReady(bool ready)
        {
            IsRewardedVideoReady = ready;
            if (ready)
            {
                OnRewardVideoLoad();
            }
        }
    }
}
