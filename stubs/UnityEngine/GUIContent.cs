// Stand-in for the Unity engine's GUIContent: the text of a GUI element (kept only).
namespace UnityEngine
{
	public class GUIContent
	{
		public string text;

		public GUIContent(string text)
		{
			this.text = text;
		}
	}
}
