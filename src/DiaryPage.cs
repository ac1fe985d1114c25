/*
 * Shows one diary entry per page. The page index is static, so it lasts between openings, and
 * Awake records the single instance that the static Show, Close and ToLastPage act on. Start wires
 * the buttons and hides the window, and ShowPage redraws the text, page number, icon and button
 * states from GameMaster.Diary.
 */
using UnityEngine;

/// <summary>
/// The diary: one entry of GameMaster.Diary a page, paged with the previous and next buttons.
/// </summary>
public class DiaryPage : ScreenObject
{
	public ScreenText EntryText;
	public ScreenText PageNumber;

	protected Sprite EntryIcon;
	protected ScreenButton PrevButton;
	protected ScreenButton NextButton;

	protected static DiaryPage _instance;
	protected static int currentPage;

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
		_instance.ShowPage();
	}

	public static void Close(bool withSound)
	{
		if (_instance == null)
		{
			return;
		}
		CloseWindow(_instance, withSound);
	}

	/// <summary>
	/// The next opening shows the newest entry.
	/// </summary>
	public static void ToLastPage()
	{
		// An empty diary gives -1 here, which ShowPage clamps to 0.
		currentPage = GameMaster.Instance.Diary.Count - 1;
		if (IsActive)
		{
			_instance.ShowPage();
		}
	}

	protected void TurnPage(int step)
	{
		currentPage += step;
		ShowPage();
	}

	protected void ShowPage()
	{
		DiaryManager diary = GameMaster.Instance.Diary;
		// The upper bound is at least 0, so an empty diary still asks for page 0, and a null entry
		// blanks the page. With 3 entries, a page of 5 becomes 2.
		currentPage = Mathf.Clamp(currentPage, 0, Mathf.Max(diary.Count - 1, 0));
		DiaryEntry entry = diary[currentPage];
		if (entry == null)
		{
			EntryText.Text = string.Empty;
			PageNumber.Text = string.Empty;
			EntryIcon.Hidden = true;
		}
		else
		{
			EntryText.Text = entry.Description;
			// The count starts from 1 for the reader, so index 2 of 3 entries reads "3/3".
			PageNumber.Text = (currentPage + 1).ToString() + "/" + diary.Count.ToString();
			EntryIcon.Hidden = entry.InventoryIcon == null;
			if (entry.InventoryIcon != null)
			{
				EntryIcon.spriteTexture = entry.InventoryIcon;
				EntryIcon.UpdateTexture(false);
			}
		}
		// At either end that button turns off. With an empty diary both are off, since 0 > 0 and 0
		// < -1 are false.
		PrevButton.IsEnabled = currentPage > 0;
		NextButton.IsEnabled = currentPage < diary.Count - 1;
	}

	protected override void Awake()
	{
		base.Awake();
		_instance = this;
		EntryIcon = GetSprite("icon", false);
	}

	protected override void Start()
	{
		base.Start();

		ScreenButton button = GetSubobject("close_button", false) as ScreenButton;
		button.UserClick = (x) => Close(true);

		PrevButton = GetSubobject("buttonprev", false) as ScreenButton;
		PrevButton.UserClick = (x) => TurnPage(-1);

		NextButton = GetSubobject("buttonnext", false) as ScreenButton;
		NextButton.UserClick = (x) => TurnPage(1);

		// Hidden until Show opens it.
		IsEnabled = false;
	}
}
