/*
 * Window with a watch button: each click first raises WatchButtonClicked, then asks the
 * advertising controller to show a rewarded video.
 */
using System;
using WELDAZO.Terraria.Client.Advertising;
using UnityEngine;
using UnityEngine.UI;
using Utilities;

namespace WELDAZO.Terraria.Client.GUI
{
    public class RewardedVideoWindow : BaseWindow
    {
        [SerializeField] private Button _watchButton;

        /// <summary>
        /// Starts with an empty delegate so raising it without subscribers does not throw.
        /// </summary>
        public event Action WatchButtonClicked = delegate { };

        protected override void Awake()
        {
            base.Awake();
            _watchButton.onClick.AddListener(() =>
            {
                WatchButtonClicked();
                AdvertisingController.Instance.ShowRewardedVideo();
            });
        }
    }
}
