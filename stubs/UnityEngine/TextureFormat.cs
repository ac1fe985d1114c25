// Stand-in for the Unity engine's TextureFormat: the pixel format of a texture (kept only).
namespace UnityEngine
{
	public enum TextureFormat
	{
		ARGB32 = 5
	}
}
