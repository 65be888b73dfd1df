/*
 * Random numbers for all threads from one System.Random, with every call under a lock because
 * System.Random must not be used from several threads at once.
 */
using System;

namespace Utilities
{
    public static class RandomManager
    {
        private static readonly Random _random = new Random();

        public static int Next(int maxValue)
        {
            lock (_random)
            {
                return _random.Next(maxValue);
            }
        }

        public static int Next(int minValue, int maxValue)
        {
            lock (_random)
            {
                return _random.Next(minValue, maxValue);
            }
        }

        public static float NextFloat(float minValue = 0f, float maxValue = 1f)
        {
            lock (_random)
            {
                // Scales NextDouble's [0, 1) into the range: min 2, max 4 and a draw of 0.5 give
                // 3.
                return minValue + (float)_random.NextDouble() * (maxValue - minValue);
            }
        }
    }
}
