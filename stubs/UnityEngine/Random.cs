// Stand-in for Unity's Random (UnityEngine): random numbers in a range.
namespace UnityEngine
{
    public static class Random
    {
        private const int Steps = 1 << 24;
        private static readonly System.Random s_Generator = new System.Random();

        // Any value from min to max, both ends included.
        public static float Range(float min, float max)
        {
            float u = s_Generator.Next(0, Steps + 1) / (float)Steps;
            return min + (max - min) * u;
        }
    }
}
