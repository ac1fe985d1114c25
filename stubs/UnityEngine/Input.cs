// Stand-in for the Unity engine's Input: what the host set for this frame (EngineHost): the mouse
// position, the buttons pressed, held and released, the keys pressed and the typed text. No touches.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		internal static Vector3 mouse;
		internal static bool[] held = new bool[3];
		internal static bool[] down = new bool[3];
		internal static bool[] up = new bool[3];
		internal static List<KeyCode> keysDown = new List<KeyCode>();
		internal static string typed = "";

		public static Vector3 mousePosition
		{
			get { return mouse; }
		}

		public static bool GetMouseButton(int button)
		{
			return held[button];
		}

		public static bool GetMouseButtonDown(int button)
		{
			return down[button];
		}

		public static bool GetMouseButtonUp(int button)
		{
			return up[button];
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return keysDown.Contains(key);
		}

		/// <summary>A key or a mouse button went down this frame.</summary>
		public static bool anyKeyDown
		{
			get { return keysDown.Count > 0 || down[0] || down[1] || down[2]; }
		}

		public static string inputString
		{
			get { return typed; }
		}

		public static int touchCount
		{
			get { return 0; }
		}

		public static Touch[] touches
		{
			get { return new Touch[0]; }
		}

		/// <summary>Clears what lasts one frame; the mouse position and held buttons stay.</summary>
		internal static void EndFrame()
		{
			for (int i = 0; i < 3; i++)
			{
				down[i] = false;
				up[i] = false;
			}
			keysDown.Clear();
			typed = "";
		}

		internal static void Reset()
		{
			EndFrame();
			for (int i = 0; i < 3; i++)
			{
				held[i] = false;
			}
			mouse = Vector3.zero;
		}
	}
}
