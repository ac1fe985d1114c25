// Stand-in for the Unity engine's Screen: the size the host set (EngineHost.SetScreenSize), which
// is also the desktop resolution; SetResolution only switches full screen (there is no window).
namespace UnityEngine
{
	public static class Screen
	{
		internal static int screenWidth = 1024;
		internal static int screenHeight = 768;
		private static bool full;
		private static bool cursorShown = true;

		public static int width
		{
			get { return screenWidth; }
		}

		public static int height
		{
			get { return screenHeight; }
		}

		public static bool fullScreen
		{
			get { return full; }
			set { full = value; }
		}

		public static Resolution currentResolution
		{
			get
			{
				Resolution r = new Resolution();
				r.width = screenWidth;
				r.height = screenHeight;
				return r;
			}
		}

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			full = fullscreen;
		}

		public static bool showCursor
		{
			get { return cursorShown; }
			set { cursorShown = value; }
		}
	}
}
