// Stand-in for the Unity engine's AnimationClip: a named clip of a given length (no curves).
// Listed on an Animation in the file form as <clips name="..." length="..."/>.
namespace UnityEngine
{
	[System.Serializable]
	public class AnimationClip
	{
		public string name;
		/// <summary>Length in seconds.</summary>
		public float length;
	}
}
