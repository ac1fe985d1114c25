// Stand-in for the Unity engine's TextAsset: the text of a file loaded by Resources.
namespace UnityEngine
{
	public class TextAsset : Object
	{
		private string content;

		internal TextAsset(string text)
		{
			content = text;
		}

		public string text
		{
			get { return content; }
		}
	}
}
