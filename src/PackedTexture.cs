using UnityEngine;

/// <summary>
/// One texture placed in an atlas sheet: its pixel size, its rectangle on the sheet (in pixels
/// while packing, in 0..1 UVs once the sheet is applied) and, until then, its own pixels.
/// </summary>
public class PackedTexture : ScriptableObject
{
	public int Width;
	public int Height;
	public float u0;
	public float u1;
	public float v0;
	public float v1;
	public AtlasSheet Sheet;
	public Color[] sourcePixels;

	/// <summary>
	/// Takes over the other texture's size, place on its sheet and pixels (not its name).
	/// </summary>
	public void CloneDataFrom(PackedTexture other)
	{
		Width = other.Width;
		Height = other.Height;
		u0 = other.u0;
		u1 = other.u1;
		v0 = other.v0;
		v1 = other.v1;
		Sheet = other.Sheet;
		sourcePixels = other.sourcePixels;
	}
}
