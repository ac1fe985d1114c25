// Stand-in for the Unity engine's GUIStyleState: the text colour of a GUI style's state (kept only).
namespace UnityEngine
{
	[System.Serializable]
	public class GUIStyleState
	{
		public Color textColor = new Color(0f, 0f, 0f, 1f);
	}
}
