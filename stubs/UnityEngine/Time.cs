// Stand-in for Unity 4's UnityEngine: Time, advanced by Engine.Frame.
namespace UnityEngine {
	public static class Time {
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
	}
}
