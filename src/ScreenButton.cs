using UnityEngine;

/// <summary>
/// A clickable button: a click calls UserClick (after the script's OnClick) while ButtonActive.
/// Its label is the ScreenText below it.
/// </summary>
public class ScreenButton : ScreenObject
{
	public delegate void ButtonClick(ScreenButton button);

	/// <summary>
	/// Called with the button on every click while it is active.
	/// </summary>
	public ButtonClick UserClick;

	/// <summary>
	/// An inactive button ignores clicks.
	/// </summary>
	public bool ButtonActive = true;

	protected ScreenText label;

	protected ScreenText Label
	{
		get
		{
			if (label == null)
			{
				ScreenText[] texts = GetComponentsInChildren<ScreenText>(true);
				if (texts.Length == 0)
				{
					Debug.LogWarning("Button " + FullName + " has no text", this);
					return null;
				}
				label = texts[0];
			}
			return label;
		}
	}

	/// <summary>
	/// The label's text.
	/// </summary>
	public string Text
	{
		get
		{
			return Label != null ? Label.Text : null;
		}
		set
		{
			if (Label != null)
			{
				Label.Text = value;
			}
		}
	}

	/// <summary>
	/// The label shows the text of this ID.
	/// </summary>
	public string LocalizedTextID
	{
		get
		{
			return Label != null ? Label.LocalizedTextID : null;
		}
		set
		{
			if (Label != null)
			{
				Label.LocalizedTextID = value;
			}
		}
	}

	public override void OnMouseClick(Sprite sprite, float x, float y)
	{
		if (!ButtonActive)
		{
			return;
		}
		base.OnMouseClick(sprite, x, y);
		if (UserClick != null)
		{
			UserClick(this);
		}
	}
}
