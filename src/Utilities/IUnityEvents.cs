/*
 * Exposes frame events, a tick event that carries a long count, and a tick-based clock that
 * callers can set, advance, pause and resume. UnityTime is a separate float time with its own
 * event, and TicksInSecond and TickInterval describe the tick rate as an int and a float.
 */
using System;

namespace Utilities
{
    public interface IUnityEvents
    {
        event Action OnUpdate;
        event Action OnLateUpdate;
        event Action OnDestroying;
        event Action OnStopEvents;
        event Action<float> UnityTimeUpdated;
        event Action<long> OnTick;
        int TicksInSecond { get; }
        float TickInterval { get; }
        bool   Paused { get; }
        long   Time { get; }
        float UnityTime { get; }
        void   StopEvents();
        void   SetTime(long tick);
        void   Pause();
        void   Unpause();
        long   AddTime(long   timeSpan);
    }
}
