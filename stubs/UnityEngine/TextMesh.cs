// Stand-in for the Unity engine's TextMesh: keeps its text, font, size, colour and anchor, and
// gives its renderer a size that grows with the text (nothing is drawn).
namespace UnityEngine
{
	[RequireComponent(typeof(MeshRenderer))]
	public class TextMesh : Component
	{
		/// <summary>Width of one character as a share of the line height.</summary>
		private const float CharacterWidth = 0.6f;
		/// <summary>A font size of 0 means the font's own size.</summary>
		private const int DefaultFontSize = 13;

		public string text = "";
		public Font font;
		public int fontSize;
		public float characterSize = 1f;
		public Color color = new Color(1f, 1f, 1f, 1f);
		public TextAnchor anchor = TextAnchor.UpperLeft;

		/// <summary>
		/// The box the text covers in the world: one line is fontSize * characterSize / 10 world
		/// units high (at scale 1) and a character 0.6 of that wide; lines are counted by '\n',
		/// width by the longest line without the rich-text tags b and i. The box lies around the
		/// object's world position as the anchor says, scaled by the object's world scale.
		/// </summary>
		internal Bounds TextBounds()
		{
			string shown = text == null ? "" : text.Replace("<b>", "").Replace("</b>", "").Replace("<i>", "").Replace("</i>", "");
			string[] lines = shown.Split('\n');
			int longest = 0;
			for (int i = 0; i < lines.Length; i++)
			{
				if (lines[i].Length > longest)
				{
					longest = lines[i].Length;
				}
			}
			Vector3 scale = transform.WorldScale;
			float lineHeight = (fontSize == 0 ? DefaultFontSize : fontSize) * characterSize * 0.1f;
			float width = longest * lineHeight * CharacterWidth * Mathf.Abs(scale.x);
			float height = lines.Length * lineHeight * Mathf.Abs(scale.y);
			if (shown.Length == 0)
			{
				width = 0f;
				height = 0f;
			}

			Vector3 center = transform.position;
			if (anchor == TextAnchor.UpperLeft || anchor == TextAnchor.MiddleLeft || anchor == TextAnchor.LowerLeft)
			{
				center.x += width * 0.5f;
			}
			else if (anchor == TextAnchor.UpperRight || anchor == TextAnchor.MiddleRight || anchor == TextAnchor.LowerRight)
			{
				center.x -= width * 0.5f;
			}
			if (anchor == TextAnchor.UpperLeft || anchor == TextAnchor.UpperCenter || anchor == TextAnchor.UpperRight)
			{
				center.y -= height * 0.5f;
			}
			else if (anchor == TextAnchor.LowerLeft || anchor == TextAnchor.LowerCenter || anchor == TextAnchor.LowerRight)
			{
				center.y += height * 0.5f;
			}
			return new Bounds(center, new Vector3(width, height, 0f));
		}
	}
}
