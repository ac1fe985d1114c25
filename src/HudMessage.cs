using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Message box with a title, a text and OK or OK/Cancel buttons; the answer goes to the caller's
/// callback. A message shown while another is open waits until that one closes.
/// </summary>
public class HudMessage : ScreenObject
{
	public enum MessageType
	{
		OK,
		CANCEL,
		OKCANCEL,
		// The debug overlay asks with OKCANCEL and tests for YES, so YES is the OK answer.
		YES = OK,
	}

	public delegate void MessageCallback(int id, MessageType result);

	protected class Message
	{
		public string Title;
		public string Text;
		public MessageCallback Callback;
		public int ID;
		public MessageType Type;
	}

	public ScreenText TitleText;
	public ScreenText MessageText;

	protected ScreenButton OkButton;
	protected ScreenButton CancelButton;

	protected Message current;
	protected Queue<Message> waiting = new Queue<Message>();

	protected static HudMessage _instance;

	public static bool IsActive
	{
		get { return _instance != null && _instance.current != null; }
	}

	public static void ShowMessage(string title, string text, MessageCallback callback = null, int id = 0, MessageType type = MessageType.OK)
	{
		if (_instance == null)
		{
			Debug.LogError("No message box for " + title + ": " + text);
			return;
		}
		Message mes = new Message();
		mes.Title = title;
		mes.Text = text;
		mes.Callback = callback;
		mes.ID = id;
		mes.Type = type;
		if (_instance.current != null)
		{
			_instance.waiting.Enqueue(mes);
			return;
		}
		_instance.Open(mes);
	}

	/// <summary>
	/// Closes the open message with the given answer. An OK-only message always answers OK.
	/// </summary>
	public static void CloseMessage(MessageType result)
	{
		if (!IsActive)
		{
			return;
		}
		Message mes = _instance.current;
		_instance.current = null;
		if (mes.Type == MessageType.OK)
		{
			result = MessageType.OK;
		}
		if (mes.Callback != null)
		{
			mes.Callback(mes.ID, result);
		}
		// The callback may have shown a new message already.
		if (_instance.current != null)
		{
			return;
		}
		if (_instance.waiting.Count > 0)
		{
			_instance.Open(_instance.waiting.Dequeue());
		}
		else
		{
			SoundManager.PlaySound(GameMaster.Instance.WindowCloseSound);
			_instance.IsEnabled = false;
		}
	}

	protected void Open(Message mes)
	{
		if (!IsEnabled)
		{
			SoundManager.PlaySound(GameMaster.Instance.WindowOpenSound);
		}
		current = mes;
		IsEnabled = true;
		TitleText.Text = mes.Title;
		MessageText.Text = mes.Text;
		CancelButton.IsEnabled = mes.Type == MessageType.OKCANCEL;
	}

	protected override void Awake()
	{
		base.Awake();
		_instance = this;

		OkButton = GetSubobject("buttonok", false) as ScreenButton;
		OkButton.UserClick = (x) => CloseMessage(MessageType.OK);

		CancelButton = GetSubobject("buttoncancel", false) as ScreenButton;
		CancelButton.UserClick = (x) => CloseMessage(MessageType.CANCEL);
	}

	protected override void Start()
	{
		base.Start();
		// A message shown before the first frame stays up.
		if (current == null)
		{
			IsEnabled = false;
		}
	}
}
