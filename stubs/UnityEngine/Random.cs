// Stand-in for UnityEngine.Random (Unity engine absent): a seedable shared generator.
namespace UnityEngine
{
    public static class Random
    {
        private static System.Random _random = new System.Random();

        public static void InitState(int seed) => _random = new System.Random(seed);

        public static float value => (float)_random.NextDouble();

        public static float Range(float min, float max) => min + (float)_random.NextDouble() * (max - min);

        public static int Range(int min, int max) => max > min ? _random.Next(min, max) : min;
    }
}
