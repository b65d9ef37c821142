// Stand-in for the Unity engine (UnityEngine.Random): only the members the game's scripts call.
// Seeded with a fixed value, so every run draws the same numbers.
namespace UnityEngine
{
    public static class Random
    {
        static readonly System.Random s_Random = new System.Random(20150401);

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
