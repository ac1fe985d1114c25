// Stand-in for the Unity engine's Texture: size and wrap mode.
namespace UnityEngine
{
	public class Texture : Object
	{
		protected int textureWidth;
		protected int textureHeight;
		public TextureWrapMode wrapMode = TextureWrapMode.Repeat;

		public int width
		{
			get { return textureWidth; }
		}

		public int height
		{
			get { return textureHeight; }
		}
	}
}
