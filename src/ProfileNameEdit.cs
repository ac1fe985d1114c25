using UnityEngine;

/// <summary>
/// Name entry for a new profile. Typed text is added to Text; Return or the OK button raise
/// OnFinished, Escape or the cancel button raise OnCanceled. The listeners close the editor.
/// </summary>
public class ProfileNameEdit : ScreenObject
{
	public delegate void NameEditEvent(ProfileNameEdit sender);

	public event NameEditEvent OnFinished;
	public event NameEditEvent OnCanceled;

	public ScreenText NameText;

	protected string _text = string.Empty;

	public string Text
	{
		get { return _text; }
		set
		{
			_text = value;
			NameText.Text = _text;
		}
	}

	public void Show()
	{
		IsEnabled = true;
		NameText.Text = _text;
	}

	protected void Finish()
	{
		if (OnFinished != null)
		{
			OnFinished(this);
		}
	}

	protected void Cancel()
	{
		if (OnCanceled != null)
		{
			OnCanceled(this);
		}
	}

	protected override void Awake()
	{
		base.Awake();

		ScreenButton button = GetSubobject("buttonok", false) as ScreenButton;
		button.UserClick = (x) => Finish();

		button = GetSubobject("buttoncancel", false) as ScreenButton;
		button.UserClick = (x) => Cancel();
	}

	protected override void Update()
	{
		base.Update();
		// Closing fades out: no more typing meanwhile.
		if (!IsEnabled)
		{
			return;
		}

		if (Input.GetKeyDown(KeyCode.Return))
		{
			Finish();
			return;
		}
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			Cancel();
			return;
		}

		string typed = _text;
		if (Input.GetKeyDown(KeyCode.Backspace) && typed.Length > 0)
		{
			typed = typed.Substring(0, typed.Length - 1);
		}
		// Control characters (backspace, return) come as keys, not as text.
		foreach (char c in Input.inputString)
		{
			if (!char.IsControl(c))
			{
				typed += c;
			}
		}
		if (typed != _text)
		{
			Text = typed;
		}
	}
}
