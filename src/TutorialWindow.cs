using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tutorial pop-up. Each text shows once a session, and only while tutorials are on unless forced.
/// A click anywhere closes it. The start window asks whether tutorials are wanted at all.
/// </summary>
public class TutorialWindow : ScreenObject
{
	public ScreenText MessageText;

	protected ScreenButton OkButton;
	protected ScreenButton YesButton;
	protected ScreenButton NoButton;
	protected Sprite Arrow;

	protected float openedAt;
	protected bool opened;
	protected Queue<string> waitingTexts = new Queue<string>();
	protected Queue<string> waitingTargets = new Queue<string>();

	protected static TutorialWindow _instance;
	protected static HashSet<string> shownTexts = new HashSet<string>();

	public static bool TutorialEnabled = true;
	public static bool TutorialStartWindow { get; private set; }

	public static bool IsActive
	{
		get { return _instance != null ? _instance.IsEnabled : false; }
	}

	/// <summary>
	/// Shows a tutorial text, pointing at the object named target when there is one. A delayed one
	/// waits until the black bar is done and the game takes input again.
	/// </summary>
	public static void Show(string text, string target = null, bool delayed = false, bool forced = false)
	{
		if (_instance == null || string.IsNullOrEmpty(text))
		{
			return;
		}
		if (!TutorialEnabled && !forced)
		{
			return;
		}
		if (shownTexts.Contains(text))
		{
			return;
		}
		shownTexts.Add(text);
		if (delayed)
		{
			GameMaster.Instance.StartCoroutine(_instance.ShowWhenIdle(text, target));
		}
		else
		{
			_instance.Open(text, target);
		}
	}

	/// <summary>
	/// Asks whether to play with tutorials; TutorialStartWindow stays true until answered.
	/// </summary>
	public static void StartTutorial(string text)
	{
		if (_instance == null)
		{
			return;
		}
		TutorialStartWindow = true;
		_instance.Open(text, null);
	}

	public static void Close(bool withSound)
	{
		if (_instance == null || !_instance.IsEnabled)
		{
			return;
		}
		if (withSound)
		{
			SoundManager.PlaySound(GameMaster.Instance.WindowCloseSound);
		}
		_instance.IsEnabled = false;
		TutorialStartWindow = false;
		if (_instance.waitingTexts.Count > 0)
		{
			_instance.Open(_instance.waitingTexts.Dequeue(), _instance.waitingTargets.Dequeue());
		}
	}

	/// <summary>
	/// A click anywhere closes a tutorial, except the click that opened it and the start window,
	/// which needs an answer.
	/// </summary>
	public static void UserClicked()
	{
		if (!IsActive || TutorialStartWindow)
		{
			return;
		}
		if (Time.time > _instance.openedAt)
		{
			Close(true);
		}
	}

	protected IEnumerator ShowWhenIdle(string text, string target)
	{
		while (Blackbar.IsActive || !GameMaster.Instance.InputActive)
		{
			yield return null;
		}
		Open(text, target);
	}

	protected void Open(string text, string target)
	{
		if (IsEnabled)
		{
			waitingTexts.Enqueue(text);
			waitingTargets.Enqueue(target);
			return;
		}
		SoundManager.PlaySound(GameMaster.Instance.WindowOpenSound);
		IsEnabled = true;
		opened = true;
		openedAt = Time.time;
		MessageText.Text = text;
		OkButton.IsEnabled = !TutorialStartWindow;
		YesButton.IsEnabled = TutorialStartWindow;
		NoButton.IsEnabled = TutorialStartWindow;

		ScreenObject targetObject = null;
		if (!string.IsNullOrEmpty(target))
		{
			targetObject = Utils.FindInScene<ScreenObject>(target);
			if (targetObject == null)
			{
				Debug.LogWarning("Tutorial target " + target + " not found");
			}
		}
		Arrow.Hidden = targetObject == null;
		if (targetObject != null)
		{
			Vector3 pos = targetObject.Center;
			pos.z = Arrow.myTransform.position.z;
			Arrow.myTransform.position = pos;
		}
	}

	protected void Answer(bool enable)
	{
		TutorialEnabled = enable;
		GameMaster.SaveSettings();
		Close(true);
	}

	protected override void Awake()
	{
		base.Awake();
		_instance = this;
		Arrow = GetSprite("arrow", false);

		OkButton = GetSubobject("buttonok", false) as ScreenButton;
		OkButton.UserClick = (x) => Close(true);

		YesButton = GetSubobject("buttonyes", false) as ScreenButton;
		YesButton.UserClick = (x) => Answer(true);

		NoButton = GetSubobject("buttonno", false) as ScreenButton;
		NoButton.UserClick = (x) => Answer(false);
	}

	protected override void Start()
	{
		base.Start();
		// A tutorial opened before the first frame stays up.
		if (!opened)
		{
			IsEnabled = false;
		}
	}
}
