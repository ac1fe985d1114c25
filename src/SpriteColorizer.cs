using UnityEngine;

/// <summary>
/// Colours (alpha too) every sprite and text mesh on its object and below with SpriteColor.
/// </summary>
public class SpriteColorizer : MonoBehaviour
{
	/// <summary>
	/// The colour the scene starts it with.
	/// </summary>
	[SerializeField]
	protected Color spriteColor = Color.white;

	public Color SpriteColor
	{
		get
		{
			return spriteColor;
		}
		set
		{
			spriteColor = value;
			Apply();
		}
	}

	protected void Apply()
	{
		Sprite[] sprites = GetComponentsInChildren<Sprite>(true);
		for (int i = 0; i < sprites.Length; i++)
		{
			sprites[i].SpriteColor = spriteColor;
			sprites[i].UpdateColor();
		}
		TextMesh[] texts = GetComponentsInChildren<TextMesh>(true);
		for (int i = 0; i < texts.Length; i++)
		{
			texts[i].color = spriteColor;
		}
	}

	void Start()
	{
		Apply();
	}
}
