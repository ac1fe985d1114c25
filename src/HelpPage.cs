using UnityEngine;

/// <summary>
/// Help page opened from the pause menu; a click on it or its close button closes it.
/// </summary>
public class HelpPage : ScreenObject
{
	protected static HelpPage _instance;

	public static bool IsActive
	{
		get { return _instance != null ? _instance.IsEnabled : false; }
	}

	public static void Show()
	{
		if (_instance == null)
		{
			return;
		}
		OpenWindow(_instance);
	}

	public static void Close()
	{
		if (_instance == null)
		{
			return;
		}
		CloseWindow(_instance, true);
	}

	public override void OnMouseClick(Sprite sprite, float x, float y)
	{
		Close();
	}

	protected override void Awake()
	{
		base.Awake();
		_instance = this;
	}

	protected override void Start()
	{
		base.Start();
		ScreenButton button = GetSubobject("close_button", false) as ScreenButton;
		button.UserClick = (x) => Close();
		IsEnabled = false;
	}
}
