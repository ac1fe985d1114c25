// Stand-in for the Unity engine's Font: a name and the material its glyphs are drawn with.
namespace UnityEngine
{
	public class Font : Object
	{
		public Material material;
	}
}
