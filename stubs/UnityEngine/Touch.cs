// Stand-in for the Unity engine's Touch: one finger on a touch screen (there are none here).
namespace UnityEngine
{
	public struct Touch
	{
		public int fingerId;
		public TouchPhase phase;
		public Vector2 position;
	}
}
