// Stand-in for Unity 4's UnityEngine: Input, the mouse (left button only) and typed text that the host gives each frame.
using System.Collections.Generic;

namespace UnityEngine {
	public static class Input {
		static Vector3 mouse;
		static bool pressed;
		static bool pressedBefore;
		static bool nextPressed;
		static string typed = "";
		static string nextTyped = "";

		public static Vector3 mousePosition { get { return mouse; } }
		public static string inputString { get { return typed; } }

		public static bool GetMouseButtonDown (int button)
		{
			// Only button 0 is tracked here, whereas Unity also reports buttons 1 and 2.
			return button == 0 && pressed && !pressedBefore;
		}

		public static bool GetMouseButtonUp (int button)
		{
			return button == 0 && !pressed && pressedBefore;
		}

		internal static void SetMouse (float x, float y, bool leftButton)
		{
			mouse = new Vector3 (x, y, 0f);
			nextPressed = leftButton;
		}

		internal static void Type (string text)
		{
			nextTyped += text;
		}

		internal static void BeginFrame ()
		{
			pressedBefore = pressed;
			pressed = nextPressed;
			typed = nextTyped;
			nextTyped = "";
		}

		internal static void Reset ()
		{
			mouse = Vector3.zero;
			pressed = pressedBefore = nextPressed = false;
			typed = nextTyped = "";
		}
	}
}
