// Stand-in for the Unity engine's Texture2D: a width x height array of colours, row by row from
// the bottom. Nothing is uploaded; Apply does nothing. The array is made on first pixel access.
namespace UnityEngine
{
	public class Texture2D : Texture
	{
		public TextureFormat format = TextureFormat.ARGB32;
		private Color[] pixels;

		public Texture2D(int width, int height)
		{
			textureWidth = width;
			textureHeight = height;
		}

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			textureWidth = width;
			textureHeight = height;
			this.format = format;
		}

		private Color[] Pixels
		{
			get
			{
				if (pixels == null)
				{
					pixels = new Color[textureWidth * textureHeight];
				}
				return pixels;
			}
		}

		/// <summary>The pixel at (x, y); coordinates outside are clamped or repeated by wrapMode.</summary>
		public Color GetPixel(int x, int y)
		{
			if (textureWidth == 0 || textureHeight == 0)
			{
				return new Color(0f, 0f, 0f, 0f);
			}
			if (wrapMode == TextureWrapMode.Clamp)
			{
				x = Mathf.Clamp(x, 0, textureWidth - 1);
				y = Mathf.Clamp(y, 0, textureHeight - 1);
			}
			else
			{
				x = ((x % textureWidth) + textureWidth) % textureWidth;
				y = ((y % textureHeight) + textureHeight) % textureHeight;
			}
			return Pixels[y * textureWidth + x];
		}

		/// <summary>Sets one pixel; coordinates outside the texture are ignored.</summary>
		public void SetPixel(int x, int y, Color color)
		{
			if (x < 0 || y < 0 || x >= textureWidth || y >= textureHeight)
			{
				return;
			}
			Pixels[y * textureWidth + x] = color;
		}

		/// <summary>Copies a blockWidth x blockHeight block of colours (row by row) to (x, y).</summary>
		public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
		{
			if (x < 0 || y < 0 || x + blockWidth > textureWidth || y + blockHeight > textureHeight)
			{
				throw new System.ArgumentException("Texture rectangle is out of bounds (" + x + " + " + blockWidth + " > " + textureWidth + " or " + y + " + " + blockHeight + " > " + textureHeight + ")");
			}
			if (colors.Length < blockWidth * blockHeight)
			{
				throw new System.ArgumentException("Array size must be at least width*height");
			}
			Color[] target = Pixels;
			for (int row = 0; row < blockHeight; row++)
			{
				System.Array.Copy(colors, row * blockWidth, target, (y + row) * textureWidth + x, blockWidth);
			}
		}

		public void Apply()
		{
		}
	}
}
