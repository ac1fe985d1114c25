/*
 * Merges mouse and touch input into one cursor position, per-frame button flags and three
 * mouse-style events. Instance returns the scene's InputManager or creates one on a new
 * GameObject. Update runs each frame: it clears Touch and DoubleTouch, then either runs
 * TouchUpdate when any finger is down or polls the mouse. The touch path tracks one primary finger
 * by fingerId and reports it as button 0. After either path, the shared timeFromTouch counter
 * decides DoubleClick.
 */
using UnityEngine;

public class InputManager : MonoBehaviour 
{
	
	/// <summary>
	/// Button 0 is left or a touch and 1 is right; mouse-driven MouseMove passes -1 when no button
	/// is held.
	/// </summary>
	public delegate void MouseEventHandler(float x, float y, int button);
	
	public event MouseEventHandler MouseMove;
	public event MouseEventHandler MouseButtonDown;
	public event MouseEventHandler MouseButtonUp;
	
	/// <summary>
	/// Cached singleton behind Instance.
	/// </summary>
	protected static InputManager _instance;
	
	/// <summary>
	/// Screen position in pixels as reported by Input.mousePosition or the primary touch, with
	/// origin at the bottom-left.
	/// </summary>
	public float MouseX {get;private set;}
	public float MouseY {get;private set;}
	protected float _oldMouseX;
	protected float _oldMouseY;
	
	public bool LeftButton {get;private set;}
	public bool RightButton {get;private set;}	
	
	/// <summary>
	/// True only in frames where at least one finger is on the screen; Update clears it every
	/// frame.
	/// </summary>
	public bool Touch {get;private set;}

	public bool LeftButtonPressed {get;private set;}
	public bool RightButtonPressed {get;private set;}
	
	public bool DoubleClick {get;private set;}
	
	/// <summary>
	/// True in a frame where one finger lifts while another stays down.
	/// </summary>
	public bool DoubleTouch {get;private set;}
	
	public bool AnyButton
	{
		get
		{
			return LeftButton || RightButton || Touch;
		}
	}
	
	/// <summary>
	/// Finds an InputManager already in the scene, and creates a "Input Manager" GameObject only if
	/// there is none.
	/// </summary>
	public static InputManager Instance 
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType(typeof(InputManager)) as InputManager;
			
		    	if (_instance == null)
		    	{
		    		GameObject obj = new GameObject("Input Manager"); 
		    		_instance = obj.AddComponent<InputManager>();
		    	}
			}
			
			return _instance;
		}
	}

	
	
	private void Awake()
	{
		// Seeds the stored positions from the current pointer so the first frame does not report a
		// jump from zero.
		_oldMouseX = Input.mousePosition.x;
		_oldMouseY = Input.mousePosition.y;
		
		MouseX = _oldMouseX;
		MouseY = _oldMouseY;
	}
	
	
	
	
	private void Start () 
	{
		
	}
	
	/// <summary>
	/// The fingerId of the finger that drives the cursor, or -1 when no finger is primary. An array
	/// index would move when a finger before it lifts.
	/// </summary>
	private int primaryTouch = -1;
	
	/// <summary>
	/// Counts fingers still down and fingers that ended this frame, and forwards only the primary
	/// finger as cursor moves and button-0 events.
	/// </summary>
	private void TouchUpdate()
	{			
		int fingers = 0;
		int endings = 0;
		
		for (int i = 0; i < Input.touchCount; i++)
		{
			Touch touch = Input.touches[i];
			
			switch (touch.phase)
			{
			case TouchPhase.Began:
				// A new finger claims the primary role only when no finger holds it; other fingers
				// are just counted.
				if (primaryTouch == -1 || touch.fingerId == primaryTouch)
				{
					primaryTouch = touch.fingerId;
					MouseX = touch.position.x;
		 			MouseY = touch.position.y;	
					
					if (MouseButtonDown != null)
					{
						MouseButtonDown(touch.position.x,touch.position.y,0);
					}
				}
				Touch = true;
				fingers++;
				break;
			case TouchPhase.Moved:
				if (primaryTouch == -1 || touch.fingerId == primaryTouch)
				{
					primaryTouch = touch.fingerId;
					MouseX = touch.position.x;
					MouseY = touch.position.y;
				
					if (MouseMove != null)
					{
						MouseMove(touch.position.x,touch.position.y,0);				
					}
				}				
				Touch = true;
				fingers++;
				break;				
			case TouchPhase.Stationary:
				Touch = true;
				fingers++;
				break;
			case TouchPhase.Ended:
			case TouchPhase.Canceled:
				endings++;
				
				// When the primary finger lifts, the first other finger still on screen takes over
				// and the whole pass reruns with it; no MouseButtonUp is sent on this handover.
				if (touch.fingerId == primaryTouch)
				{
					int newPrimary = -1;
					for (int j = 0; j < Input.touchCount; j++)
					{
						if (j == i)
						{
							continue;
						}
						
						Touch t = Input.touches[j];
						if (t.phase == TouchPhase.Began ||
							t.phase == TouchPhase.Moved ||
							t.phase == TouchPhase.Stationary)
						{
							newPrimary = j;
							break;
						}
					}
					
					if (newPrimary != -1)
					{
						primaryTouch = Input.touches[newPrimary].fingerId;
						TouchUpdate();
						
						// Returns so the counts of this interrupted pass do not overwrite those of
						// the rerun.
						return;
					}
					else
					{
						// No finger is left, so the next one to touch down becomes primary.
						primaryTouch = -1;
						if (MouseButtonUp != null)
						{
							MouseButtonUp(touch.position.x,touch.position.y,0);
						}
					}
				}
				break;
			
			}			
		}
		
		// Two fingers down with one lifting gives fingers 1 and endings 1, so DoubleTouch is true.
		DoubleTouch = false;
		if (fingers > 0 && endings > 0)
		{
			DoubleTouch = true;
		}
	}
	
	/// <summary>
	/// Seconds since the last frame with any button or touch down; starting at 100 keeps the first
	/// press from counting as a double click.
	/// </summary>
	public float timeFromTouch = 100f;
	
	private void Update()
	{
		// Cleared here because only the touch path sets them again.
		Touch = false;
		DoubleTouch = false;
		
		if (Input.touchCount > 0)
		{
			TouchUpdate();			
		}
		else
		{		
		 	Vector3 mousePos = Input.mousePosition;
		 	MouseX = mousePos.x;
		 	MouseY = mousePos.y;
		 	
		 	LeftButton = Input.GetMouseButton(0);
			RightButton = Input.GetMouseButton(1);
			
			// GetMouseButton reports a held button, while GetMouseButtonDown is true only in the
			// frame the press starts.
			LeftButtonPressed = Input.GetMouseButtonDown(0);
			RightButtonPressed = Input.GetMouseButtonDown(1);
			
			if (MouseMove!=null)
		 	{	
		 		MouseMove(MouseX,MouseY,( (LeftButton || RightButton) ?0:-1) );
		 	}
		 	
		 	_oldMouseX = MouseX;
		 	_oldMouseY = MouseY;
			
			if (Input.GetMouseButtonDown(0) && MouseButtonDown != null)
			{		 
		 		MouseButtonDown (MouseX,MouseY,0);		 	
			}
			
			if (Input.GetMouseButtonDown(1) && MouseButtonDown != null)
			{		 
		 		MouseButtonDown (MouseX,MouseY,1);		 	
			}

			if (Input.GetMouseButtonUp(0) && MouseButtonUp != null)
			{		 
		 		MouseButtonUp (MouseX,MouseY,0);		 	
			}
			
			if (Input.GetMouseButtonUp(1) && MouseButtonUp != null)
			{		 
		 		MouseButtonUp (MouseX,MouseY,1);		 	
			}
		}

		DoubleClick = false;
		
		if (AnyButton)
		{
			// A press after 0.15 s released gives a double click; while a button is held the
			// counter is 0 each frame, and the > 0 test keeps a hold from counting.
			if (timeFromTouch < 0.2f && timeFromTouch > 0)
			{
				DoubleClick = true;
			}
			
			timeFromTouch = 0;
		}
		else
		{
			timeFromTouch += Time.deltaTime;
		}
	}
	
}
