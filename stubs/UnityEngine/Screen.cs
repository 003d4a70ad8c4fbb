// Stand-in for Unity 4's UnityEngine: Screen, a window of 1024x768 pixels until SetResolution changes it.
namespace UnityEngine {
	public static class Screen {
		public static int width { get; private set; } = 1024;
		public static int height { get; private set; } = 768;

		public static void SetResolution (int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
		}

		internal static void Reset ()
		{
			SetResolution (1024, 768, false);
		}
	}
}
