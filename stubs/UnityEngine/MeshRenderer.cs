// Stand-in for the Unity engine's MeshRenderer: a Renderer (draws nothing).
namespace UnityEngine
{
	public class MeshRenderer : Renderer
	{
	}
}
