// Stand-in for the Unity engine's TextureWrapMode: how a texture repeats past its edges (kept only).
namespace UnityEngine
{
	public enum TextureWrapMode
	{
		Repeat,
		Clamp
	}
}
