// Stand-in for Unity 4's UnityEngine: Random over one shared generator (float ranges inclusive, int ranges exclude the maximum).
namespace UnityEngine {
	public static class Random {
		static readonly System.Random generator = new System.Random ();

		public static float value {
			get { return generator.Next (0x1000001) / (float)0x1000000; }
		}

		public static float Range (float min, float max)
		{
			return min + (max - min) * value;
		}

		public static int Range (int min, int max)
		{
			if (min < max)
				return generator.Next (min, max);
			if (min > max)
				return min - generator.Next (min - max);
			return min;
		}
	}
}
