// Stand-in for the Unity engine's GUISkin: the styles of the immediate-mode GUI (kept only).
namespace UnityEngine
{
	public class GUISkin : ScriptableObject
	{
		public GUIStyle box = new GUIStyle();
		public GUIStyle label = new GUIStyle();
	}
}
