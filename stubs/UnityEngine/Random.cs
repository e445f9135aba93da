// Stand-in for UnityEngine.Random (seedable; int Range excludes max, float Range includes it).
namespace UnityEngine
{
    public static class Random
    {
        static System.Random rng = new System.Random();

        /// <summary>
        /// The same seed gives a different sequence here than in Unity, which uses its own
        /// generator.
        /// </summary>
        public static void InitState(int seed) { rng = new System.Random(seed); }

        public static float value => rng.Next(0x1000001) / (float)0x1000000;

        public static int Range(int min, int max) =>
            min < max ? min + rng.Next(max - min) : min > max ? min - rng.Next(min - max) : min;

        public static float Range(float min, float max) => min + (max - min) * value;

        public static Vector3 insideUnitSphere
        {
            get
            {
                while (true)
                {
                    Vector3 p = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                    if (p.sqrMagnitude <= 1f) return p;
                }
            }
        }
    }
}
