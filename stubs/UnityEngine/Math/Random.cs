// Stand-in for the Unity engine (plain): UnityEngine.Random over a System.Random.
namespace UnityEngine
{
    public static class Random
    {
        private static System.Random generator = new System.Random();

        public static void InitState(int seed)
        {
            generator = new System.Random(seed);
        }

        // Integer range: max exclusive; min when both are equal; (max, min] when reversed, as Unity does.
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (maxExclusive < minInclusive)
            {
                return generator.Next(maxExclusive + 1, minInclusive + 1);
            }
            return minInclusive == maxExclusive ? minInclusive : generator.Next(minInclusive, maxExclusive);
        }

        // Float range: both ends inclusive.
        public static float Range(float minInclusive, float maxInclusive)
        {
            float t = (float)(generator.Next() / (double)(int.MaxValue - 1));
            return minInclusive + (maxInclusive - minInclusive) * t;
        }
    }
}
