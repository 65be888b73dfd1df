/*
 * Window shown after a rewarded video. Show pauses game events, displays the current gold and the
 * reward, and starts a timer that collects automatically after _delay seconds. Collecting, by
 * button or by timer, cancels coroutines, adds the coins to the first player's backpack and
 * releases 20 pooled flying coins. Each arriving coin raises the displayed gold and returns to the
 * pool. When the last one lands while the window is open, Hide runs a second later and unpauses.
 */
using WELDAZO.Terraria.ServiceLocator;
using WELDAZO.Terraria.Entities;
using WELDAZO.Terraria.Entities.Inventory;
using WELDAZO.Terraria.Items;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Linq;

namespace WELDAZO.Terraria.Client.GUI
{
    public class FinishingRewardedVideoWindow : global::Utilities.BaseWindow
    {
        [SerializeField] private Button _collectButton;
        [SerializeField] private Text _text;
        [SerializeField] private Text _rewardText;
        [SerializeField] private RectTransform _startingPoint;
        [SerializeField] private RectTransform _finishingPoint;
        
        private Vector2 _shift;
        private Coroutine _movementRoutine;

        private const int FLYING_COINS_AMOUNT = 20;
        /// <summary>
        /// Number of flying coins still in motion; the window closes only when this reaches zero.
        /// </summary>
        private int _coinsCount = 0;
        private int _goldCount;
        private int _endGoldCount;
        private int _rewardAmount;
        /// <summary>
        /// Seconds before the reward is collected automatically.
        /// </summary>
        private float _delay = 5;

        private void Start()
        {
            _collectButton.onClick.AddListener(CollectReward);
        }

        private void OnDestroy()
        {
            _collectButton.onClick.RemoveAllListeners();
        }
        
        public void Show(IPlayerClient playerClient, int rewardAmount)
        {
            Show();
            // The timer reads _rewardAmount only when it fires, so setting that value after
            // starting the timer still works.
            AutoHideWithReward();
            _rewardAmount = rewardAmount;
            _rewardText.text =  _rewardAmount.ToString();
            // With a null client the gold counters keep the values from the previous showing.
            if (playerClient != null)
            {
                _goldCount = playerClient.Backpack.GetItemCount(ItemId.GoldenCoin);
                _endGoldCount = _goldCount + rewardAmount;
                _text.text = _goldCount.ToString();
            }
            // Paired with the Unpause in Hide.
            Main.Instance.UnityEvents.Pause();
            _collectButton.interactable = true;
        }

        public override void Hide()
        {
            base.Hide();
            Main.Instance.UnityEvents.Unpause();
            // Cancels the pending auto-collect or delayed hide so neither fires after the window
            // is closed.
            StopAllCoroutines();
        }

        private void CollectReward()
        {
            // Stops the auto-collect timer so a manual click doesn't collect a second time.
            StopAllCoroutines();
            IPlayer player = Main.Instance.World.Players.FirstOrDefault();
            if (player != null)
            {
                player.Backpack.AddItem(ItemSet.GetItemClone(ItemId.GoldenCoin), _rewardAmount, OriginOfItem.Shop);
                _collectButton.interactable = false;
            }
            // Coins fly even when no player was found, and the window closes once they all land.
            ReleaseTheCoins();
        }

        public void AutoHideWithReward()
        {
            StartCoroutine(DelayedHide(_delay));
        }
        
        /// <summary>
        /// Ends in Hide, while DelayedHide ends in CollectReward.
        /// </summary>
        private IEnumerator Delay(float delay)
        {
            yield return new WaitForSeconds(delay);
            Hide();
        }
        private IEnumerator DelayedHide(float delay)
        {
            yield return new WaitForSeconds(delay);
            CollectReward();
        }

        private void ReleaseTheCoins()
        {
            for (int i = 0; i < FLYING_COINS_AMOUNT; i++)
            {
                _coinsCount++;
                CoinView coinView = Main.Instance.PoolManager.GetFlyingCoin();
                coinView.MovementCompleted += OnMovementCompleted;
                coinView.MoveTo(transform.parent, _startingPoint, _finishingPoint);
            }
        }

        private void OnMovementCompleted(CoinView coinView)
        {
            // Each coin adds an integer share of the reward: a reward of 100 adds 5 per coin, so
            // 20 coins raise the display by 100.
            _goldCount += _rewardAmount / FLYING_COINS_AMOUNT;
            _text.text = _goldCount.ToString();
            coinView.MovementCompleted -= OnMovementCompleted;
            Main.Instance.PoolManager.Put(coinView);
            _coinsCount--;
            // Skipped if the window was already hidden, so Hide is not run twice.
            if (IsOpen && (_coinsCount == 0))
            {
                StartCoroutine(Delay(1));
            } 
        }
    }
}
