using UnityEngine;

/// <summary>
/// In-game pause menu: resume, options, help and return to the main menu.
/// </summary>
public class PauseDialogue : ScreenObject
{
	protected static PauseDialogue _instance;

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

	protected override void Awake()
	{
		base.Awake();
		_instance = this;
	}

	protected override void Start()
	{
		base.Start();

		ScreenButton button = GetSubobject("buttonresume", false) as ScreenButton;
		button.UserClick = (x) => Close();

		// Options and help replace the pause menu, so one Escape closes them.
		button = GetSubobject("buttonoptions", false) as ScreenButton;
		button.UserClick = (x) => { Close(); OptionsDialogue.Show(); };

		button = GetSubobject("buttonhelp", false) as ScreenButton;
		button.UserClick = (x) => { Close(); HelpPage.Show(); };

		button = GetSubobject("buttonmenu", false) as ScreenButton;
		button.UserClick = (x) => { Close(); GameMaster.ToMainMenu(); };

		IsEnabled = false;
	}
}
