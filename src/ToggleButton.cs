using UnityEngine;

/// <summary>
/// An on/off button: a click flips Toggle, then calls UserClick. CheckSprite, when set, is shown
/// while it is on.
/// </summary>
public class ToggleButton : ScreenObject
{
	public delegate void ToggleClick(ToggleButton button);

	public ToggleClick UserClick;
	public Sprite CheckSprite;

	/// <summary>
	/// The state the scene starts it in.
	/// </summary>
	[SerializeField]
	protected bool isOn;

	public bool Toggle
	{
		get
		{
			return isOn;
		}
		set
		{
			isOn = value;
			if (CheckSprite != null)
			{
				CheckSprite.Hidden = !isOn;
			}
		}
	}

	protected override void Awake()
	{
		base.Awake();
		Toggle = isOn;
	}

	public override void OnMouseClick(Sprite sprite, float x, float y)
	{
		Toggle = !Toggle;
		base.OnMouseClick(sprite, x, y);
		if (UserClick != null)
		{
			UserClick(this);
		}
	}
}
