// Stand-in for the Unity engine's immediate-mode GUI: draws nothing; Label keeps its text for the
// host (EngineHost.GuiLabels); Button answers true for the label the host pressed this frame
// (EngineHost.PressGuiButton).
namespace UnityEngine
{
	public static class GUI
	{
		private static GUISkin currentSkin;

		/// <summary>The skin in use; setting null goes back to the default skin.</summary>
		public static GUISkin skin
		{
			get
			{
				if (currentSkin == null)
				{
					currentSkin = ScriptableObject.CreateInstance<GUISkin>();
				}
				return currentSkin;
			}
			set { currentSkin = value; }
		}

		public static bool Button(Rect position, string text)
		{
			return EngineHost.IsGuiButtonPressed(text);
		}

		public static void Label(Rect position, string text)
		{
			EngineHost.DrawGuiLabel(text);
		}

		public static void Label(Rect position, string text, GUIStyle style)
		{
			EngineHost.DrawGuiLabel(text);
		}
	}
}
