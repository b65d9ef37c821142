// Stand-in for the Unity engine (UnityEngine.Random): only the members the game's scripts call.
// Seeded with a fixed value, and again at each Engine.Reset, so every run draws the same numbers.
namespace UnityEngine
{
    public static class Random
    {
        const int SEED = 20150401;
        static System.Random s_Random = new System.Random(SEED);

        internal static void Reset()
        {
            s_Random = new System.Random(SEED);
        }

        // min inclusive, max exclusive; returns min when max equals min.
        public static int Range(int min, int max)
        {
            if (max > min)
            {
                return s_Random.Next(min, max);
            }
            if (max < min)
            {
                return s_Random.Next(max + 1, min + 1);
            }
            return min;
        }

        // A float between min and max.
        public static float Range(float min, float max)
        {
            return (float)(min + (max - min) * s_Random.NextDouble());
        }
    }
}
