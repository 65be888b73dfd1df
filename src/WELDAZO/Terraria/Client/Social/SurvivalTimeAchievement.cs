/*
 * Completes once a tick event reports a value at or above the given tick. It subscribes to OnTick
 * in the constructor and detaches on success, before raising the status change, or when SetState
 * turns it off.
 */
using Utilities;

namespace WELDAZO.Terraria.Client.Social
{
    public class SurvivalTimeAchievement : Achievement
    {
        private IUnityEvents _unityEvents;
        private long _conditionTick;

        public SurvivalTimeAchievement(string consoleId, IUnityEvents unityEvents, long tick)
            : base(consoleId)
        {
            _unityEvents = unityEvents;
            _conditionTick = tick;
            _unityEvents.OnTick += OnTicked;
        }

        public override void SetState(bool active)
        {
            base.SetState(active);
            if (!active)
            {
                _unityEvents.OnTick -= OnTicked;
            }
        }

        private void OnTicked(long tick)
        {
            // With a target of 24500, tick 24499 keeps waiting and tick 24500 completes.
            if (tick >= _conditionTick)
            {
                _unityEvents.OnTick -= OnTicked;
                RaiseStatusChanged();
            }
        }
    }
}
