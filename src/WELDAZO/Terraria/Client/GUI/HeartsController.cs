/*
 * Turns player health into a row of heart viewers. The heart count is max health divided by one
 * heart's capacity, clamped to a range, and capacity left over after one red pass goes to gold
 * hearts. It subscribes to HealthChanged, spreads current health over the hearts in order and
 * rebuilds them when the reported max exceeds MaxValue.
 */
using System.Collections.Generic;
using WELDAZO.Terraria.ServiceLocator;
using WELDAZO.Terraria.Entities;
using UnityEngine;

namespace WELDAZO.Terraria.Client.GUI
{
    public class HeartsController : MonoBehaviour
    {
        [SerializeField] private HeartViewer _prefab;

        /// <summary>
        /// InitViewers consumes this by subtracting one heart's capacity per configured heart, so
        /// after setup it always ends at zero or below.
        /// </summary>
        protected float MaxValue;

        private List<HeartViewer> _viewers = new List<HeartViewer>();

        protected virtual int MaxFillValue => 30;
        protected virtual int MaxGoldValue => 60;
        protected virtual int MinViewersCount => 4;

        protected virtual int MaxViewersCount => 10;

        public virtual void Init(PlayerStatsController statsController)
        {
            MaxValue = statsController.MaxHealth;
            InitViewers();
            statsController.HealthChanged += OnStatsChanged;
            OnStatsChanged(statsController.Health, statsController.MaxHealth);
        }

        protected void InitViewers()
        {
            // Example: max health 100 gives 100 / 30 = 3, which is clamped up to 4 hearts.
            int count = Mathf.Clamp((int) (MaxValue/ MaxFillValue), MinViewersCount, MaxViewersCount);
            
            while (_viewers.Count < count)
            {
                var viewer = Instantiate(_prefab, transform, false);
                viewer.Init(MaxFillValue, MaxFillValue, MaxGoldValue);
                _viewers.Add(viewer);
            }
            for (int i = _viewers.Count - 1; i >= count; i--)
            {
                Destroy(_viewers[i].gameObject);
                _viewers.RemoveAt(i);
            }

            // In that example one pass sets four red 30-hearts and leaves MaxValue at -20, so
            // setup stops. With 400, ten red hearts bring it to 100. The index then wraps, and
            // hearts 0 to 3 become gold 60-hearts while 30 is still subtracted each time.
            int currentMax = MaxFillValue;
            for (int i = 0; i < _viewers.Count; i++)
            {
                if (MaxValue > 0)
                {
                    _viewers[i].Init(currentMax, MaxFillValue, MaxGoldValue);
                    MaxValue -= MaxFillValue;
                }
                else
                {
                    // Stopping here leaves the remaining hearts at the capacity they already had.
                    return;
                }

                if (i + 1 == _viewers.Count)
                {
                    currentMax = MaxGoldValue;
                    i = -1;
                }
            }
        }

        protected void OnStatsChanged(float current, float max)
        {
            if (MaxValue < max)
            {
                MaxValue = max;
                InitViewers();
            }
            SetValue(current);
        }

        private void SetValue(float current)
        {
            // Fills hearts front to back: with four 30-hearts and 70 health, they get 30, 30, 10
            // and 0.
            for (int i = 0; i < _viewers.Count; i++)
            {
                if (current >= _viewers[i].MaxValue)
                {
                    _viewers[i].SetHealth(_viewers[i].MaxValue);
                    current -= _viewers[i].MaxValue;
                }
                else
                {
                    _viewers[i].SetHealth(current);
                    current = 0;
                }
            }
        }
    }
}
