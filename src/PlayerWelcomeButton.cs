using UnityEngine;

/// <summary>
/// Shows the current profile's name on the main menu; a click opens the player selector.
/// </summary>
public class PlayerWelcomeButton : ScreenObject
{
	public MainMenu MenuMaster;
	public ScreenText NameText;

	public void UpdateName()
	{
		NameText.Text = ProfileManager.CurrentProfileName;
	}

	public override void OnMouseClick(Sprite sprite, float x, float y)
	{
		MenuMaster.ShowPlayerSelector();
	}

	protected override void Start()
	{
		base.Start();
		UpdateName();
	}
}
