// Stand-in for UnityEngine.Random
namespace UnityEngine
{
    public static class Random
    {
        static readonly System.Random s_Random = new System.Random();

        /// <summary>0..1, both ends included.</summary>
        public static float value { get => s_Random.Next(0, (1 << 24) + 1) / (float)(1 << 24); }

        public static Color ColorHSV(float hueMin, float hueMax, float saturationMin, float saturationMax, float valueMin, float valueMax)
        {
            return Color.HSVToRGB(Mathf.Lerp(hueMin, hueMax, value), Mathf.Lerp(saturationMin, saturationMax, value), Mathf.Lerp(valueMin, valueMax, value));
        }

        public static float Range(float min, float max) { return min + (max - min) * value; }

        /// <summary>max is excluded; with max below min the result lies in (max, min].</summary>
        public static int Range(int min, int max)
        {
            if (min == max)
                return min;
            return min < max ? s_Random.Next(min, max) : min - s_Random.Next(min - max);
        }
    }
}
