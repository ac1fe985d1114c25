using UnityEngine;

/// <summary>
/// A clickable object that triggers a scene transition.
/// </summary>
public class Transition : ScreenObject
{
	/// <summary>
	///  If NoSound is false, this sound is played.
	/// </summary>
	public AudioClip	UseSound;
	/// <summary>
	/// If true, no sound is played on transition.
	/// </summary>
	public bool NoSound;
	/// <summary>
	/// The scene to go to.
	/// </summary>
	public string		TransitionScene;
	/// <summary>
	/// Enable zooming as it transitions.
	/// </summary>
	public bool DoZoom;
	protected bool zooming;
	protected float timer;
	protected float zoomTimer = 0.5f;
	protected string cachedName;

	/// <summary>
	/// Takes the mouse click and confirms that no item is held in the HUD. If an item
	///  is held, clears the held item and gracefully exits without actually transitioning.
	/// </summary>
	/// <param name="sprite"></param>
	/// <param name="x"></param>
	/// <param name="y"></param>
	public override void OnMouseClick(Sprite sprite, float x, float y)
	{
		// With an item held, a click only drops the item and never changes the scene.
		if (GameMaster.HeldItemID != null)
		{
			GameMaster.Instance.ClearHeldItem(false);
		}
		else
		{
			if (!NoSound)
			{
				if (UseSound != null)
				{
					SoundManager.PlaySound(UseSound);
				}
				else
				{
					SoundManager.PlaySound(GameMaster.Instance.StepsSound);
				}
			}
			if (DoZoom)
			{
				timer = 0;
				zooming = true;
				zoomTimer = 0.5f;
				// Don't want it following the object any more
				SceneCamera.Instance.DetachFromAni();
			}
			
			if (CustomScript != null)
			{
				CustomScript.FireEvent("OnClick");
			}
			// The scene load starts in the same click as the zoom. The zoom runs only for as long
			// as this object keeps updating.
			GameMaster.LoadScene(TransitionScene, true);
		}
	}

	protected override void Update()
	{
		base.Update();
		if (zooming)
		{
			timer += Time.deltaTime;
			// Caps the timer at zoomTimer. With zoomTimer 0.5, the zoom ratio falls from 1.0 at
			// the start to 0.9 at 0.5 seconds.
			timer = Mathf.Clamp(timer,timer,zoomTimer);
			// 1 - ( timer/zoomtimer)
			SceneCamera.SceneZoomRatio = 0.9f + 0.1f*((zoomTimer-timer)/zoomTimer);
		}
	}
	
	protected override void Reset()
	{
		CursorType = MouseCursor.MouseCursorType.Up;
		base.Reset();
	}
	
	public override string ObjectName
	{
		get
		{
			if (!string.IsNullOrEmpty(NameID))
				return base.ObjectName;
			// The looked-up name is cached after the first call, including the fallback text when
			// none is found.
			if (cachedName==null)
			{
				cachedName = TextBase.GetRawText(DefaultNameID);
				if (string.IsNullOrEmpty(cachedName))
				{
					Debug.LogWarning("Missing text for transition " + FullName,this);
					cachedName = "TMP: " + TransitionScene;
				}
			}
			return cachedName;
		}
	}
	public override string DefaultNameID
	{
		get
		{
			return "SCENEWALK_"+TransitionScene;
		}
	}
	protected override void Start()
	{
		base.Start();
		// Exits whose cursor type is Down get no marker icon.
		if (CursorType != MouseCursor.MouseCursorType.Down && GameMaster.DoTransitionIcons)
			gameObject.AddComponent<TransitionIcon>();
	}
}
