// Stand-in for the Unity engine: random numbers, seeded with InitState for repeatable runs.
namespace UnityEngine
{
    public static class Random
    {
        private static System.Random generator = new System.Random();

        // Stand-in only: restarts the sequence from a seed.
        public static void InitState(int seed)
        {
            generator = new System.Random(seed);
        }

        // 0..1, both ends included.
        public static float value => (float)(generator.Next() / (double)(int.MaxValue - 1));

        // min included, max excluded; min when the range is empty.
        public static int Range(int min, int max)
        {
            return max > min ? generator.Next(min, max) : min;
        }

        // min and max both included.
        public static float Range(float min, float max)
        {
            return min + (max - min) * value;
        }
    }
}
