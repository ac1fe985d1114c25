using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Task notice: shows a new or finished task's description for a few seconds. Notices that come
/// while one is shown follow in turn.
/// </summary>
public class TasksHUD : ScreenObject
{
	private const float showTime = 4f;

	public ScreenText TaskText;

	protected Sprite NewTaskHeader;
	protected Sprite FinishedTaskHeader;

	protected float timer;
	protected Queue<GameTask> waitingTasks = new Queue<GameTask>();
	protected Queue<bool> waitingFinished = new Queue<bool>();

	protected static TasksHUD _instance;

	public static void ShowNewTask(GameTask task)
	{
		_instance.Add(task, false);
	}

	public static void FinishTask(GameTask task)
	{
		_instance.Add(task, true);
	}

	protected void Add(GameTask task, bool finished)
	{
		if (timer > 0f)
		{
			waitingTasks.Enqueue(task);
			waitingFinished.Enqueue(finished);
			return;
		}
		Open(task, finished);
	}

	protected void Open(GameTask task, bool finished)
	{
		IsEnabled = true;
		timer = showTime;
		TaskText.Text = task.Description;
		NewTaskHeader.Hidden = finished;
		FinishedTaskHeader.Hidden = !finished;
	}

	public override void OnMouseClick(Sprite sprite, float x, float y)
	{
		timer = 0f;
	}

	protected override void Awake()
	{
		base.Awake();
		_instance = this;
		NewTaskHeader = GetSprite("newtask", false);
		FinishedTaskHeader = GetSprite("finishedtask", false);
	}

	protected override void Start()
	{
		base.Start();
		// A notice given before the first frame stays up.
		if (timer <= 0f)
		{
			IsEnabled = false;
		}
	}

	protected override void Update()
	{
		base.Update();
		timer -= Time.deltaTime;
		if (timer > 0f)
		{
			return;
		}
		if (waitingTasks.Count > 0)
		{
			Open(waitingTasks.Dequeue(), waitingFinished.Dequeue());
		}
		else
		{
			IsEnabled = false;
		}
	}
}
