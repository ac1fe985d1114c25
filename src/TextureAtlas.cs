using UnityEngine;

/// <summary>
/// The settings an atlas gives its sheets: the size of a new sheet and the gap left after each
/// packed texture, in pixels.
/// </summary>
public class TextureAtlas : ScriptableObject
{
	public int MaxSize = 1024;
	public int Padding = 2;
}
