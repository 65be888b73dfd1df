/*
 * A MonoBehaviour that survives scene loads and turns Unity's frame loop into events plus a
 * fixed-rate tick counter. Each Update first refreshes UnityTime; then, unless paused, it runs
 * Tick and raises OnUpdate. LateUpdate raises OnLateUpdate under the same pause check. Tick raises
 * at most one OnTick per frame with the incremented Time, aiming for TicksInSecond ticks per
 * second of Unity time. Unpause, which AddTime also calls, moves the tick schedule to the current
 * time.
 */
using System;
using UnityEngine;

namespace Utilities
{
    public class UnityEvents : MonoBehaviour, IUnityEvents
    {
        private const              int TickVal = 20;
        [SerializeField] private   long _time;
        private                    float _nextTickTime;
        private                    float _unityTime;
        public event Action        OnUpdate        = () => { };
        public event Action        OnLateUpdate    = () => { };
        public event Action        OnDestroying    = () => { };
        public event Action        OnStopEvents    = () => { };
        public event Action<float> UnityTimeUpdated = unityTime => { };
        public event Action<long>  OnTick          = a => { };
        /// <summary>
        /// With TickVal at 20, this is 1/20 = 0.05 seconds between ticks.
        /// </summary>
        public float TickInterval { get; } = 1f / (float)TickVal;

        public int TicksInSecond
        {
            get { return TickVal; }
        }

        public bool Paused { get; private set; }

        public float UnityTime
        {
            get { return _unityTime; }
            private set
            {
                // The stored value, and the UnityTimeUpdated event, only change once Unity time is
                // more than 60 seconds past the last stored value, so listeners hear from it about
                // once a minute.
                if (value - _unityTime > 60f)
                {
                    _unityTime = value;
                    UnityTimeUpdated(_unityTime);
                }
            }
        }

        public long Time
        {
            get { return _time; }
            private set { _time = value; }
        }

        public void StopEvents()
        {
        }

        public void SetTime(long tick)
        {
            Time = tick;
        }

        public void Pause()
        {
            Paused = true;
        }

        public void Unpause()
        {
            Paused        = false;
            // Rescheduling to now matters because Tick fires on every frame while _nextTickTime is
            // in the past, so an old value would cause a burst of ticks after a long pause.
            _nextTickTime = UnityEngine.Time.time;
        }

        public long AddTime(long timeSpan)
        {
            // Besides shifting the tick counter, adding time also resumes a paused clock.
            Time   += timeSpan;
            if (Paused) Unpause();

            return Time;
        }

        private void Awake()
        {
            DontDestroyOnLoadManager.DontDestroyOnLoad(gameObject);
        }
        private void Update()
        {
            UnityTime = UnityEngine.Time.time;
            if (Paused) return;
            Tick();
            OnUpdate();
        }
        private void LateUpdate()
        {
            if (Paused) return;
            OnLateUpdate();
        }

        private void OnDestroy()
        {
            OnDestroying();
        }

        private void Tick()
        {
            if (UnityEngine.Time.time < _nextTickTime) return;
            // A slow frame, e.g. deltaTime 0.1 against the 0.05 interval, schedules from now so
            // missed ticks are dropped rather than queued; otherwise adding 0.05 to the previous
            // target keeps a steady 20 ticks per second.
            if (UnityEngine.Time.deltaTime > TickInterval)
            { _nextTickTime = UnityEngine.Time.time + TickInterval; }
            else { _nextTickTime += TickInterval; }

            Time++;
            OnTick(Time);
        }
    }
}
