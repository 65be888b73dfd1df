/*
 * Pooled UI row that shows a consumable effect's buff icon, a remaining-time fill and an m:ss
 * countdown. Init binds it to a consumable and listens to DurationChanged. When the duration
 * reaches zero, the row unbinds and raises EffectFinished. Returning it to the pool also unbinds,
 * so a pooled viewer is not left listening to an old consumable.
 */
using System;
using WELDAZO.Terraria.Effects;
using WELDAZO.Terraria.ServiceLocator;
using UnityEngine;
using UnityEngine.UI;
using Utilities.Pool;

namespace WELDAZO.Terraria.Client.GUI
{
    public class EffectViewer : MonoBehaviour, IPoolable
    {
        [SerializeField]
        private Image _icon;

        [SerializeField]
        private Image _fill;

        [SerializeField]
        private Text _timeText;

        private Consumable _consumable;

        public bool IsCached { get; set; }
        public event Action<EffectViewer> EffectFinished = viewer => { };

        public void Init(Consumable consumable)
        {
            _consumable = consumable;
            _icon.sprite = Main.Instance.ResourceManager.GetBuffIcon(consumable.Properties.BuffId);
            _consumable.DurationChanged += OnDurationChanged;
            // Effects with no total duration show a full bar and no timer.
            if (consumable.Properties.TotalDuration > 0)
            {
                OnDurationChanged(consumable.Duration, consumable.Properties.TotalDuration);
            }
            else
            {
                _fill.fillAmount = 1f;
                _timeText.text = string.Empty;
            }
        }

        private void OnDurationChanged(int duration, int totalDuration)
        {
            if (duration <= 0)
            {
                // Unsubscribing before raising EffectFinished keeps later duration events from
                // reaching this viewer.
                _consumable.DurationChanged -= OnDurationChanged;
                EffectFinished(this);
                return;
            }

            _fill.fillAmount = totalDuration > 0 ? (float) duration / totalDuration : 1f;
            // Durations are in ticks, and rounding up means 150 ticks at 60 per second shows 3
            // seconds, "0:03".
            var seconds = Mathf.CeilToInt((float) duration / Main.Instance.UnityEvents.TicksInSecond);
            _timeText.text = TimeSpan.FromSeconds(seconds).ToString(@"m\:ss");
        }

        public void OnGetFromPool()
        {
            gameObject.SetActive(true);
        }

        public void OnPutToPool()
        {
            if (_consumable != null)
            {
                _consumable.DurationChanged -= OnDurationChanged;
                _consumable = null;
            }
            gameObject.SetActive(false);
        }

        public void OnPoolInitialize()
        {
            // New instances start hidden until they are handed out.
            gameObject.SetActive(false);
        }

        public void Dispose()
        {
            Main.Instance.PoolManager.Put(this);
        }
    }
}
