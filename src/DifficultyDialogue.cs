using UnityEngine;

/// <summary>
/// Asks for the difficulty of a new game. Choosing one sets GameSettings.Difficulty and closes
/// with true; the close button or Escape closes with false.
/// </summary>
public class DifficultyDialogue : ScreenObject
{
	public delegate void CloseDialogue(bool accepted);

	public CloseDialogue OnCloseDialogue;

	protected bool shown;

	public void Show()
	{
		OpenWindow(this);
		shown = true;
	}

	protected void Choose(GameSettings.DifficultyType difficulty)
	{
		GameSettings.Difficulty = difficulty;
		Close(true);
	}

	protected void Close(bool accepted)
	{
		CloseWindow(this, true);
		if (OnCloseDialogue != null)
		{
			OnCloseDialogue(accepted);
		}
	}

	protected override void Awake()
	{
		base.Awake();

		ScreenButton button = GetSubobject("buttoncasual", false) as ScreenButton;
		button.UserClick = (x) => Choose(GameSettings.DifficultyType.Casual);

		button = GetSubobject("buttonnormal", false) as ScreenButton;
		button.UserClick = (x) => Choose(GameSettings.DifficultyType.Normal);

		button = GetSubobject("buttonexpert", false) as ScreenButton;
		button.UserClick = (x) => Choose(GameSettings.DifficultyType.Expert);

		button = GetSubobject("close_button", false) as ScreenButton;
		button.UserClick = (x) => Close(false);
	}

	protected override void Start()
	{
		base.Start();
		// Shown before the first frame, it stays up.
		if (!shown)
		{
			IsEnabled = false;
		}
	}

	protected override void Update()
	{
		base.Update();
		// Closing fades out: the Escape of a closed dialogue is not its own.
		if (IsEnabled && Input.GetKeyDown(KeyCode.Escape))
		{
			Close(false);
		}
	}
}
