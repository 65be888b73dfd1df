/*
 * Keeps one weather window as a pair of ticks in the world data, StartWeatherEvent and
 * StopWeatherEvent, and raises WeatherStatusChanged when the tick counter enters or leaves it. The
 * constructor hooks the tick and game-ejected events and passes the saved pair through
 * GenerateNextEvent, which keeps non-zero values and draws random ones for zeros. OnTicked turns
 * weather on inside the window and, once the stop tick is reached, turns it off and schedules the
 * next window. ForceWeather and StopWeather overwrite the schedule from the current time.
 */
using System;
using WELDAZO.Terraria.ServiceLocator;
using WELDAZO.Terraria.WorldDatas;
using Terraria.Enums;
using Utilities;

namespace WELDAZO.Terraria.Client.Weather
{
    public class WeatherController
    {
        private IMainInstance _mainInstance;

        public event Action<bool, WeatherType> WeatherStatusChanged = (active, type) => { };

        public bool WeatherActive { get; private set; }

        /// <summary>
        /// Bounds for a generated window length, in tick units, since they are added to a tick
        /// value.
        /// </summary>
        private const int MinWeatherDuration = 2400;
        private const int MaxWeatherDuration = 4800;
        /// <summary>
        /// Lowest gap between the scheduling tick and the start of the next window.
        /// </summary>
        private const int MinWeatherDelay    = 6000;

        public WeatherController(IMainInstance mainInstance)
        {
            _mainInstance                         =  mainInstance;
            _mainInstance.UnityEvents.OnTick      += OnTicked;
            _mainInstance.GameEjected             += OnGameEjected;
            GenerateNextEvent(_mainInstance.UnityEvents.Time, _mainInstance.World.WorldData.StartWeatherEvent,
                              _mainInstance.World.WorldData.StopWeatherEvent);
        }

        public void ForceWeather(WeatherType type)
        {
            // Start is set to now and end to 0, so only the length is drawn; WeatherActive is
            // already true, so OnTicked does not raise the start event again and just ends the
            // window at the new stop tick.
            GenerateNextEvent(_mainInstance.UnityEvents.Time, _mainInstance.UnityEvents.Time, 0);
            WeatherActive = true;
            WeatherStatusChanged.Invoke(WeatherActive, type);
        }

        public void StopWeather()
        {
            WeatherActive = false;
            // Both zero: at time 1000 with a delay draw of 6000 the window starts at 7000 and ends
            // 2400 to 4800 ticks later.
            GenerateNextEvent(_mainInstance.UnityEvents.Time, 0, 0);
            WeatherStatusChanged.Invoke(WeatherActive, WeatherType.None);
        }

        private void OnGameEjected()
        {
            _mainInstance.UnityEvents.OnTick -= OnTicked;
            _mainInstance.GameEjected        -= OnGameEjected;
        }

        private void OnTicked(long tick)
        {
            // The !WeatherActive test makes the start notification fire once per window, not on
            // every tick inside it.
            if (tick >= _mainInstance.World.WorldData.StartWeatherEvent &&
                tick <= _mainInstance.World.WorldData.StopWeatherEvent && !WeatherActive)
            {
                WeatherActive = true;
                WeatherStatusChanged.Invoke(WeatherActive, WeatherType.None);
            }

            // Runs after the start check, so the window that just ended is replaced by one
            // measured from this tick.
            if (WeatherActive && tick >= _mainInstance.World.WorldData.StopWeatherEvent)
            {
                WeatherActive = false;
                WeatherStatusChanged.Invoke(WeatherActive, WeatherType.None);
                GenerateNextEvent(tick, 0, 0);
            }
        }

        /// <summary>
        /// Zero acts as "not set" for start and end, so an end of 0 is always regenerated from the
        /// final start.
        /// </summary>
        private void GenerateNextEvent(long tick, long start, long end)
        {
            if (start == 0)
            {
                start = tick + RandomManager.Next(MinWeatherDelay, 24000);
            }

            if (end == 0)
            {
                end = start + (RandomManager.Next(MinWeatherDuration, MaxWeatherDuration));
            }

            _mainInstance.World.WorldData.StartWeatherEvent = start;
            _mainInstance.World.WorldData.StopWeatherEvent  = end;
        }
    }
}
