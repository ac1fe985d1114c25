// Stand-in for the Unity engine's CameraClearFlags: what a camera clears before drawing (kept only).
namespace UnityEngine
{
	public enum CameraClearFlags
	{
		Skybox = 1,
		Depth = 3
	}
}
