// Stand-in for the Unity engine's automatic-layout immediate-mode GUI: draws nothing; Label keeps
// its text for the host (EngineHost.GuiLabels). Button, Toggle and SelectionGrid answer for the
// label the host pressed this frame (EngineHost.PressGuiButton), matched exactly.
namespace UnityEngine
{
	public static class GUILayout
	{
		public static bool Button(string text, params GUILayoutOption[] options)
		{
			return EngineHost.IsGuiButtonPressed(text);
		}

		/// <summary>The value flipped if the toggle's label was pressed, else the value.</summary>
		public static bool Toggle(bool value, string text, params GUILayoutOption[] options)
		{
			if (EngineHost.IsGuiButtonPressed(text))
			{
				return !value;
			}
			return value;
		}

		/// <summary>The index of the pressed label, else the given selection (-1 for none).</summary>
		public static int SelectionGrid(int selected, string[] texts, int xCount, params GUILayoutOption[] options)
		{
			for (int i = 0; i < texts.Length; i++)
			{
				if (EngineHost.IsGuiButtonPressed(texts[i]))
				{
					return i;
				}
			}
			return selected;
		}

		public static void Label(string text, params GUILayoutOption[] options)
		{
			EngineHost.DrawGuiLabel(text);
		}

		public static void Label(string text, GUIStyle style, params GUILayoutOption[] options)
		{
			EngineHost.DrawGuiLabel(text);
		}

		public static void BeginArea(Rect screenRect)
		{
		}

		public static void BeginArea(Rect screenRect, GUIStyle style)
		{
		}

		public static void EndArea()
		{
		}

		public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options)
		{
			return scrollPosition;
		}

		public static void EndScrollView()
		{
		}

		public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options)
		{
		}

		public static void EndVertical()
		{
		}

		public static void FlexibleSpace()
		{
		}

		public static GUILayoutOption ExpandHeight(bool expand)
		{
			return new GUILayoutOption();
		}
	}
}
