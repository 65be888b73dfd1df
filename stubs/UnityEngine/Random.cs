// Stand-in for UnityEngine.Random (Unity engine absent): a shared generator.
namespace UnityEngine
{
    public static class Random
    {
        private static readonly System.Random _random = new System.Random();

        public static float value => (float)_random.NextDouble();

        public static float Range(float min, float max) => min + (float)_random.NextDouble() * (max - min);

        public static int Range(int min, int max) => max > min ? _random.Next(min, max) : min;
    }
}
