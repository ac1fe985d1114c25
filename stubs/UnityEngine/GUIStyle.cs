// Stand-in for the Unity engine's GUIStyle: how immediate-mode GUI draws (kept only; nothing is drawn).
namespace UnityEngine
{
	[System.Serializable]
	public class GUIStyle
	{
		public Font font;
		public int fontSize;
		public TextAnchor alignment = TextAnchor.UpperLeft;
		public bool wordWrap;
		public GUIStyleState normal = new GUIStyleState();
	}
}
