// Stand-in for the Unity engine's Resolution: a screen size.
namespace UnityEngine
{
	public struct Resolution
	{
		public int width;
		public int height;
	}
}
