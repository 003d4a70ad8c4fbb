// Stand-in for Unity 4's UnityEngine: Mathf, single-precision helpers with Unity's clamping and rounding.
using System;

namespace UnityEngine {
	public static class Mathf {
		public const float PI = 3.14159274f;
		public const float Infinity = float.PositiveInfinity;
		public const float Deg2Rad = 0.0174532924f;
		public const float Rad2Deg = 57.29578f;

		public static float Sin (float f) { return (float)Math.Sin (f); }
		public static float Cos (float f) { return (float)Math.Cos (f); }
		public static float Tan (float f) { return (float)Math.Tan (f); }
		public static float Sqrt (float f) { return (float)Math.Sqrt (f); }
		public static float Exp (float power) { return (float)Math.Exp (power); }
		public static float Abs (float f) { return Math.Abs (f); }
		public static float Floor (float f) { return (float)Math.Floor (f); }
		public static int FloorToInt (float f) { return (int)Math.Floor (f); }
		// Unity rounds halves to the even neighbour, as Math.Round does.
		public static int RoundToInt (float f) { return (int)Math.Round (f); }
		public static float Max (float a, float b) { return a > b ? a : b; }
		public static float Min (float a, float b) { return a < b ? a : b; }
		public static int Max (int a, int b) { return a > b ? a : b; }
		public static int Min (int a, int b) { return a < b ? a : b; }

		public static float Clamp01 (float value)
		{
			if (value < 0f)
				return 0f;
			if (value > 1f)
				return 1f;
			return value;
		}

		public static float Lerp (float from, float to, float t)
		{
			return from + (to - from) * Clamp01 (t);
		}

		public static float SmoothStep (float from, float to, float t)
		{
			t = Clamp01 (t);
			t = -2f * t * t * t + 3f * t * t;
			return to * t + from * (1f - t);
		}
	}
}
