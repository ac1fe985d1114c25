/*
 * Profile picker window. Awake binds the six row buttons and the OK, close, delete and new
 * buttons, and Show opens the window with the current profile marked. Refresh is the one place the
 * view follows ProfileManager: rows past the profile count are disabled, the selection sprite sits
 * on the marked row, delete needs a mark and new needs a free row. Every way out closes the window
 * and hands control back to MenuMaster through ProfileChanged or CreateNewPlayer.
 */
using UnityEngine;

/// <summary>
/// Lists the profiles on the buttons Player0 to Player5. A name click marks it; OK switches to the
/// marked profile, delete removes it, new opens the name editor.
/// </summary>
public class PlayerSelector : ScreenObject
{
	private const int rowCount = 6;

	public MainMenu MenuMaster;

	protected ScreenButton[] Rows;
	protected ScreenButton NewButton;
	protected ScreenButton DeleteButton;
	protected Sprite Selection;
	protected int selected;
	protected bool shown;

	public void Show()
	{
		OpenWindow(this);
		shown = true;
		selected = ProfileManager.CurrentProfileIndex;
		Refresh();
	}

	protected void Refresh()
	{
		int count = ProfileManager.ProfileCount;
		// When the count shrank the mark moves to the last profile, so selected 4 with 3 profiles
		// becomes 2; with no profiles it becomes -1, which hides the selection and disables
		// delete.
		if (selected >= count)
		{
			selected = count - 1;
		}
		for (int i = 0; i < rowCount; i++)
		{
			Rows[i].IsEnabled = i < count;
			if (i < count)
			{
				Rows[i].Text = ProfileManager.ProfileName(i);
			}
		}
		Selection.Hidden = selected < 0 || selected >= rowCount;
		if (!Selection.Hidden)
		{
			Vector3 pos = Rows[selected].Center;
			pos.z = Selection.myTransform.position.z;
			Selection.myTransform.position = pos;
		}
		DeleteButton.IsEnabled = selected >= 0;
		NewButton.IsEnabled = count < rowCount;
	}

	protected void RowClicked(ScreenButton button)
	{
		// A button that is not one of the rows leaves the mark as it was.
		for (int i = 0; i < rowCount; i++)
		{
			if (Rows[i] == button)
			{
				selected = i;
			}
		}
		Refresh();
	}

	protected void Accept()
	{
		Close();
		// The profile is switched only on a real change, but the menu is told either way.
		if (selected >= 0 && selected != ProfileManager.CurrentProfileIndex)
		{
			ProfileManager.CurrentProfileIndex = selected;
		}
		MenuMaster.ProfileChanged();
	}

	protected void Delete()
	{
		ProfileManager.DeleteProfile(selected);
		// With no profile left a new one must be made.
		if (!ProfileManager.HasValidProfile)
		{
			Close();
			MenuMaster.CreateNewPlayer(true);
			return;
		}
		// After a deletion the mark follows whatever ProfileManager now holds as current.
		selected = ProfileManager.CurrentProfileIndex;
		Refresh();
	}

	protected void NewPlayer()
	{
		Close();
		MenuMaster.CreateNewPlayer(true);
	}

	protected void Close()
	{
		CloseWindow(this, true);
	}

	protected override void Awake()
	{
		base.Awake();

		Rows = new ScreenButton[rowCount];
		for (int i = 0; i < rowCount; i++)
		{
			Rows[i] = GetSubobject("Player" + i, false) as ScreenButton;
			Rows[i].UserClick = RowClicked;
		}
		Selection = GetSprite("selection", false);

		ScreenButton button = GetSubobject("buttonok", false) as ScreenButton;
		button.UserClick = (x) => Accept();

		// Closing without a change still brings the menu back.
		button = GetSubobject("close_button", false) as ScreenButton;
		button.UserClick = (x) => { Close(); MenuMaster.ProfileChanged(); };

		DeleteButton = GetSubobject("buttondelete", false) as ScreenButton;
		DeleteButton.UserClick = (x) => Delete();

		NewButton = GetSubobject("buttonnew", false) as ScreenButton;
		NewButton.UserClick = (x) => NewPlayer();
	}

	protected override void Start()
	{
		base.Start();
		// Show can come before the first Start, since OpenWindow activates the object; the flag
		// keeps Start from hiding a window that was just opened.
		if (!shown)
		{
			IsEnabled = false;
		}
	}
}
