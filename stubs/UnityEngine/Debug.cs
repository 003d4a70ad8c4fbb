// Stand-in for Unity 4's UnityEngine: Debug.Log to standard output, and Gizmos that draw nothing.
using System;

namespace UnityEngine {
	public static class Debug {
		public static void Log (object message)
		{
			Console.WriteLine (message);
		}
	}

	public static class Gizmos {
		public static Color color { get; set; }

		public static void DrawRay (Vector3 from, Vector3 direction)
		{
		}
	}
}
