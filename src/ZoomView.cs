using UnityEngine;

/// <summary>
/// A view that pops up larger in the center of the screen and usually displays some
/// text/ view the hidden parts of the scene.
/// </summary>
public class ZoomView : ScreenObject
{
 	
	/// <summary>
	/// Set this to true to have the border not scale with the window.
	/// 
	/// The border then does not need to be a child of this object.
	/// </summary>
	public bool DontShowFrame;
	/// <summary>
	/// If VerticalFrame is true, the frame is scaled along the Y axis instead of the X axis.
	/// </summary>
	public bool VerticalFrame;
	
	protected bool isOpening;
	/// <summary>
	/// Used to scale the window and border during opening/ closing.
	/// </summary>
	protected float timer;
	/// <summary>
	/// The border for this view.  Set by ZoomFrame when it awakes.
	/// </summary>
	public ZoomFrame Frame;
	
	/// <summary>
	/// Begin opening the view.
	/// 
	/// Is an animation.  If not visible (child of disabled object), Open will 
	/// enable the object while it animates open.
	/// </summary>
	public void Open()
	{
		// Stop it disabling itself after its opened
		GameCommands.EnableObject.DisableFade = true;
		GameCommands.SpriteControll.DisableFade = true;
		// Must enable it first since if it is turned off it wont scale
		IsEnabled = true;
		GameCommands.EnableObject.DisableFade = false;
		GameCommands.SpriteControll.DisableFade = false;
		// Start it opening
		isOpening = true;
		// Start it small and expand in update
		timer = TimeToFade;
		myTrans.localScale = new Vector3(timer,timer,timer);
		GameMaster.ZoomOpened(this);
		if (HOScreen.HOMaster != null)
			HOScreen.HOMaster.ReportZoomOpened();
		// Fire the script event
		if (CustomScript != null)
			CustomScript.FireEvent("OnZoomOpen");
		
		SoundManager.PlaySound(GameMaster.Instance.WindowOpenSound);
	}

	/// <summary>
	/// Close the view and frame.
	/// </summary>
	public void Close()
	{
		if (CustomScript != null)
			CustomScript.FireEvent("OnZoomClose");
		// Closing hides the view at once, with no shrinking animation.
		IsEnabled = false;
		SoundManager.PlaySound(GameMaster.Instance.WindowCloseSound);
	}

	/// <summary>
	/// Find a ZoomView by GameObject name.
	/// </summary>
	/// <param name="name">
	/// The GameObject name of the desired view.
	/// </param>
	/// <returns>The named ZoomView, or null if missing.
	/// </returns>
	public static ZoomView FindByName(string name)
	{
		ScreenMaster master = ScreenMaster.GetCurrentMainScreen();
		// Only direct children of the current main screen are searched, and the first name match
		// is returned.
		foreach (Transform child in master.transform)
		{
			ZoomView zoom = child.GetComponent<ZoomView>();
			if (zoom!=null && zoom.name == name)
				return zoom;
		}
		return null;
	}
	
	public override void OnScreenReset ()
	{
		base.OnScreenReset ();
		IsEnabled = false;

	}
	protected override void Awake()
	{
		base.Awake ();
		// Set the layer so it can draw over the background.

		int zoomlayer = LayerMask.NameToLayer("ZoomLayer");
		// The view is moved to the zoom layer so it draws over the background. Objects on the HUD
		// layer appear to be left as they are.
		Utils.SetLayerRecursively(gameObject, zoomlayer, LayerMask.NameToLayer("HUD"));
	}

	protected override void Start ()
	{
		base.Start();

		
	}
	
	protected override void Update()
	{
		if (isOpening)
		{
			timer += Time.deltaTime * 3f;
			// Stop at end
			if (timer > 1)
			{
				timer = 1;
				isOpening = false;
			}
			myTrans.localScale = new Vector3(timer,timer,timer);
			if ( Frame != null )
			{
				if (VerticalFrame)
				{
					// A vertical frame is flipped on Y while it scales. It is moved to the view's
					// lower-left corner each frame so it follows the growing window.
					Frame.myTrans.localScale = new Vector3(timer,-timer,timer);
					Rect pRect = GetArea(false);
					Vector2 pos = new Vector2( pRect.xMin, pRect.yMin );
					Frame.Move(pos);
				}
				else
				{
					Frame.myTrans.localScale = new Vector3(timer,timer,timer);
					Rect pRect = GetArea(false);
					Vector2 pos = new Vector2( pRect.xMin, pRect.yMin );
					Frame.Move(pos);
				}
			}
		}

		base.Update();
	}
	
	/// <summary>
	/// Gets a value indicating whether this instance is zooming.
	/// </summary>
	/// <value>
	/// <c>true</c> if this instance is zooming; otherwise, <c>false</c>.
	/// </value>
	public bool IsZooming
	{
		get
		{
			return isOpening;
		}   
	}
}
