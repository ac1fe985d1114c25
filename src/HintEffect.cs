using UnityEngine;

/// <summary>
/// Hint highlight: marks one area, or two (an object and what to use on it), for a few seconds.
/// </summary>
public class HintEffect : ScreenObject
{
	private const float showTime = 3f;
	// Small objects get a mark at least this big.
	private const float minSize = 100f;

	protected Sprite FirstMark;
	protected Sprite SecondMark;
	protected float timer;

	protected static HintEffect _instance;

	public static void ShowOnArea(Rect area)
	{
		_instance.Show(area, false, area);
	}

	public static void ShowOnAreas(Rect area1, Rect area2)
	{
		_instance.Show(area1, true, area2);
	}

	protected void Show(Rect area1, bool two, Rect area2)
	{
		IsEnabled = true;
		timer = showTime;
		Place(FirstMark, area1);
		SecondMark.Hidden = !two;
		if (two)
		{
			Place(SecondMark, area2);
		}
	}

	protected void Place(Sprite mark, Rect area)
	{
		float w = Mathf.Max(area.width, minSize);
		float h = Mathf.Max(area.height, minSize);
		mark.Hidden = false;
		mark.ScreenRectangle = new Rect(area.center.x - w * 0.5f, area.center.y - h * 0.5f, w, h);
	}

	protected override void Awake()
	{
		base.Awake();
		_instance = this;
		FirstMark = GetSprite("mark1", false);
		SecondMark = GetSprite("mark2", false);
	}

	protected override void Start()
	{
		base.Start();
		// A hint given before the first frame stays up.
		if (timer <= 0f)
		{
			IsEnabled = false;
		}
	}

	protected override void Update()
	{
		base.Update();
		timer -= Time.deltaTime;
		if (timer < 0f)
		{
			IsEnabled = false;
		}
	}
}
