// Stand-in for the Unity engine's AudioClip: a named sound of a given length (no samples).
namespace UnityEngine
{
	public class AudioClip : Object
	{
		private float clipLength;

		/// <summary>Made by the Resources loader, with the length read from the file's header.</summary>
		internal AudioClip(string name, float length)
		{
			this.name = name;
			clipLength = length;
		}

		/// <summary>Length in seconds.</summary>
		public float length
		{
			get { return clipLength; }
		}
	}
}
