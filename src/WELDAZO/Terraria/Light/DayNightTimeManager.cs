/*
 * Drives sky light and day/night events from the game tick. Each tick is reduced to a phase within
 * the day, classed as dawn, day, dusk or night, and turned into a level written to
 * LightController.SkyLight. Crossing into dusk raises NightHasStarted and dropping back below it
 * raises DayHasStarted. On game ejection it unsubscribes and restores full sky light.
 */
using System;
using WELDAZO.Terraria.ServiceLocator;
using Constants = Terraria.Constants;

namespace WELDAZO.Terraria.Light
{
    public class DayNightTimeManager
    {
        private const int DawnEnd = 1000;
        private const int DuskStart = 12000;
        private const int NightStart = 13000;
        private const byte NightSkyLight = 24;

        private readonly IMainInstance _mainInstance;

        /// <summary>
        /// Empty default handlers let the events be invoked without a null check.
        /// </summary>
        public event Action DayHasStarted = () => { };
        public event Action NightHasStarted = () => { };

        public DayNightTimeManager(IMainInstance mainInstance)
        {
            _mainInstance = mainInstance;
            _mainInstance.UnityEvents.OnTick += OnTicked;
            _mainInstance.GameEjected += OnGameEjected;
            // IsNight is set before the first OnTicked, so construction updates the sky light
            // without raising either event.
            IsNight = _mainInstance.UnityEvents.Time % Constants.DAY_DURATION >= DuskStart;
            OnTicked(_mainInstance.UnityEvents.Time);
        }

        public bool IsNight { get; private set; }

        private void OnTicked(long tick)
        {
            long phase = tick % Constants.DAY_DURATION;
            LightController.SkyLight = GetSkyLight(phase);

            // Dusk already counts as night here, so NightHasStarted fires at DuskStart while the
            // light is still fading.
            bool isNight = phase >= DuskStart;
            if (isNight == IsNight)
            {
                return;
            }

            IsNight = isNight;
            if (IsNight)
            {
                NightHasStarted();
            }
            else
            {
                DayHasStarted();
            }
        }

        private static DayNightInterval GetInterval(long phase)
        {
            if (phase < DawnEnd)
            {
                return DayNightInterval.Dawn;
            }

            if (phase < DuskStart)
            {
                return DayNightInterval.Day;
            }

            return phase < NightStart ? DayNightInterval.Dusk : DayNightInterval.Night;
        }

        private static byte GetSkyLight(long phase)
        {
            const int range = LightController.MaxLight - NightSkyLight;
            switch (GetInterval(phase))
            {
                case DayNightInterval.Dawn:
                    // Linear rise from NightSkyLight to MaxLight; range is 103, so phase 500 gives
                    // 24 + 51500 / 1000 = 75.
                    return (byte) (NightSkyLight + range * phase / DawnEnd);
                case DayNightInterval.Day:
                    return LightController.MaxLight;
                case DayNightInterval.Dusk:
                    // Mirror fall over dusk: phase 12500 gives 127 - 51 = 76, and from 13000 Night
                    // holds 24.
                    return (byte) (LightController.MaxLight - range * (phase - DuskStart) / (NightStart - DuskStart));
                default:
                    return NightSkyLight;
            }
        }

        private void OnGameEjected()
        {
            _mainInstance.UnityEvents.OnTick -= OnTicked;
            _mainInstance.GameEjected -= OnGameEjected;
            LightController.SkyLight = LightController.MaxLight;
        }
    }
}
