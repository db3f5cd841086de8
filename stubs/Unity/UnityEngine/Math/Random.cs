// Stand-in for UnityEngine.Random (Unity engine): pseudo-random numbers.
using System;

namespace UnityEngine
{
    public static class Random
    {
        private static System.Random s_Random = new System.Random();

        // Float range is inclusive of both ends.
        public static float Range(float minInclusive, float maxInclusive)
        {
            // NextDouble stays below 1, so this stub never returns maxInclusive itself, while
            // Unity's float Range can.
            return minInclusive + (float)s_Random.NextDouble() * (maxInclusive - minInclusive);
        }

        // Int range excludes the max (returns min when max <= min).
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (maxExclusive <= minInclusive) return minInclusive;
            return s_Random.Next(minInclusive, maxExclusive);
        }
    }
}
