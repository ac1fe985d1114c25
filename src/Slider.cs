using UnityEngine;

/// <summary>
/// A horizontal slider from 0 to 1 over the width of its sprites (the Knob left out): a click or a
/// drag sets the value under the pointer. The Knob, when set, sits at the value.
/// </summary>
public class Slider : ScreenObject
{
	public delegate void ValueChange(float value);

	/// <summary>
	/// Told every change of Value, with the new value.
	/// </summary>
	public event ValueChange OnChange;

	public Sprite Knob;

	/// <summary>
	/// The value (0..1); the scene may set where it starts.
	/// </summary>
	[SerializeField]
	protected float currentValue;

	public float Value
	{
		get
		{
			return currentValue;
		}
		set
		{
			float v = Mathf.Clamp01(value);
			if (v == currentValue)
			{
				return;
			}
			currentValue = v;
			PlaceKnob();
			if (OnChange != null)
			{
				OnChange(v);
			}
		}
	}

	/// <summary>
	/// The world rectangle the value runs along.
	/// </summary>
	protected Rect Track
	{
		get
		{
			bool found = false;
			Rect area = new Rect();
			foreach (Sprite s in AllSprites)
			{
				if (s == null || s == Knob || s.Hidden)
				{
					continue;
				}
				area = found ? Utils.RectangleUnion(area, s.ScreenRectangle) : s.ScreenRectangle;
				found = true;
			}
			return found ? area : GetArea(false);
		}
	}

	protected void PlaceKnob()
	{
		if (Knob == null)
		{
			return;
		}
		Rect track = Track;
		Vector3 pos = Knob.myTransform.position;
		pos.x = Mathf.Lerp(track.xMin, track.xMax, currentValue);
		Knob.myTransform.position = pos;
	}

	protected void SetFromPointer(float x)
	{
		Rect track = Track;
		if (track.width > 0f)
		{
			Value = (x - track.xMin) / track.width;
		}
	}

	protected override void Start()
	{
		base.Start();
		PlaceKnob();
	}

	public override void OnMouseDown(Sprite sprite, float x, float y)
	{
		SetFromPointer(x);
	}

	public override void OnMouseDrag(Sprite sprite, float x, float y)
	{
		SetFromPointer(x);
	}

	public override void OnMouseClick(Sprite sprite, float x, float y)
	{
		SetFromPointer(x);
		base.OnMouseClick(sprite, x, y);
	}
}
