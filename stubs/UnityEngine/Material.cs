// Stand-in for the Unity engine's Material: keeps its main texture.
namespace UnityEngine
{
	public class Material : Object
	{
		public Texture mainTexture;
	}
}
