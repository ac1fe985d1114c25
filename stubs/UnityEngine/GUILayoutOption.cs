// Stand-in for the Unity engine's GUILayoutOption: a layout hint for GUILayout (ignored).
namespace UnityEngine
{
	public class GUILayoutOption
	{
	}
}
