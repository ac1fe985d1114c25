/*
 * Drives the adventure HUD: it wires the HUD buttons to game actions and slides the HUD holder
 * down out of view when the mouse leaves it. Update runs a five-state machine, Shown,
 * WaitingToHide, Hiding, Hidden, Showing, with one timer serving as both the delay and the slide
 * clock; the mouse returning or the lock toggle being on sends it back toward Shown. Properties
 * expose the post-scene fade, the lock, visibility and the detective case sprite.
 */
using UnityEngine;

public class AdventureHUD : MonoBehaviour
{
    private enum HudState
    {
        Shown,
        WaitingToHide,
        Hiding,
        Hidden,
        Showing
    }
    
    private void Awake()
    {
        // Done in Awake so the puzzle and item-scene buttons start disabled before any Start runs.
        PuzzleReset.IsEnabled = false;
        PuzzleUndo.IsEnabled = false;
        ItemSceneClose.IsEnabled = false;
    }
    
	/// <summary>
	/// Puts the HUD back at full height at once and sets the delay used the next time it waits to
	/// hide, 5 seconds by default; Update uses it once and then puts hideTimer back.
	/// </summary>
	public void ForceShowHidingBlock(float time = 5)
	{
		state = HudState.Shown;
		Vector3 newPos = holderTrans.position;
		newPos.y = defaultHeight;
		holderTrans.position = newPos;
		toHideTimer = time;
	}
	
    private void Start()
    {
		holderTrans = HUDHolder.transform;
		// Slide offsets are measured from this height, so the holder must be in its shown position
		// when Start runs.
		defaultHeight = holderTrans.position.y;
        
        MenuButton.UserClick = x => PauseDialogue.Show();
        GuideButton.UserClick = x => GameMaster.StrategyGuide();
		GuideButton.IsEnabled = GameMaster.CollectorsEdition;		
		PostSceneBlack.SetFade(0f, 0f, 0f);
		// Clicking the lock saves settings; the lock state itself is read through
		// HudLocker.Toggle.
		HudLocker.UserClick = x=>GameMaster.SaveSettings();
        
        PuzzleReset.UserClick = x => GameMaster.PuzzleReset();
        PuzzleUndo.UserClick = x => GameMaster.PuzzleUndo();
        ItemSceneClose.UserClick = x => GameMaster.ReturnToPreviousLocation();
    }
    
    /// <summary>
    /// Starts at 0, so the first hide begins with no delay unless ForceShowHidingBlock set it;
    /// after each use it becomes hideTimer, 1 second.
    /// </summary>
    protected float toHideTimer;
    private float hideTimer = 1f;
    /// <summary>
    /// hideSpeed is the slide duration in seconds and hideHeight the distance moved.
    /// </summary>
    private float hideSpeed = 0.5f;
    private float hideHeight = -100f;
	
	public void SetPostSceneFade(float from, float to, float time)
	{
		PostSceneBlack.SetFade(from, to, time);
	}

	public float PostSceneAlpha
	{
		get { return PostSceneBlack.CurrentAlpha; }
		set
		{   
			PostSceneBlack.Stop();
			PostSceneBlack.CurrentAlpha = value;
		}
	}

	public bool HudLocked
	{
		get { return HudLocker.Toggle; }
		set { HudLocker.Toggle = value; }
	}

	protected bool _isVisible = true;
	public bool HudVisible
	{
		get { return _isVisible; }
		set
		{
			_isVisible = value;
			// Deactivating the GameObject also stops this component's Update.
			gameObject.SetActive(value);
		}
	}
	
	public bool DetectiveCaseHidden
	{
		get { return DetectiveCase.Hidden; }
		set { DetectiveCase.Hidden = value; }
	}
	
    private bool MouseOnHud
    {
        get { return (HudDetector.PointAreaTest(InputManager.Instance.MouseX, InputManager.Instance.MouseY)); }
    }

    private bool Locked
    {
        get { return HudLocker.Toggle; }
    }
    
    private float timer;
    private Transform holderTrans;
    private float defaultHeight;
    
    private void Update()
    {
        switch (state)
        {
            case HudState.Shown:
                // While locked the HUD stays shown.
                if (Locked) return;
                
                if (!MouseOnHud)
                {
                    state = HudState.WaitingToHide;
                    // The pending delay is used now and replaced by the standard one for later
                    // hides.
                    timer = toHideTimer;
                    toHideTimer = hideTimer;
                }
                break;
            case HudState.WaitingToHide:
                timer -= Time.deltaTime;
                if (timer < 0f)
                {
                    timer = hideSpeed;
                    state = HudState.Hiding;
                }
                // Checked after the timer, so a returning mouse cancels even a switch to Hiding
                // made this frame.
                if (MouseOnHud || Locked) state = HudState.Shown;
                break;
            case HudState.Hiding:
                timer -= Time.deltaTime;
                if (timer < 0f)
                {
                    timer = 0f;
                    state = HudState.Hidden;
                }
                
                Vector3 newPos = holderTrans.position;
                // y moves linearly from defaultHeight when timer equals hideSpeed to 100 below it
                // when timer is 0; at timer 0.25 it is 50 below.
                newPos.y = defaultHeight + hideHeight * (hideSpeed - timer) / hideSpeed;
                holderTrans.position = newPos;
                
                // When the slide reverses partway, showing goes on from the height reached: the
                // time hidden so far becomes the time left to show.
                if (MouseOnHud || Locked)
                {
                    state = HudState.Showing;
                    timer = hideSpeed - timer;
                }
                break;
            case HudState.Hidden:
                if (MouseOnHud || Locked) 
                {
                    state = HudState.Showing;
                    timer = hideSpeed;
                }
                break;
            case HudState.Showing:
                timer -= Time.deltaTime;
                if (timer < 0f)
                {
                    timer = 0f;
                    state = HudState.Shown;
                }
                
                newPos = holderTrans.position;
                // Mirror of the hiding formula: timer equal to hideSpeed gives 100 below, timer 0
                // gives defaultHeight.
                newPos.y = defaultHeight + hideHeight * (1f - (hideSpeed - timer) / hideSpeed);
                holderTrans.position = newPos;
                break;
        }
    }

    public ToggleButton HudLocker;
    public GameObject HUDHolder;
    /// <summary>
    /// Defaults to Shown, the first enum value.
    /// </summary>
    private HudState state;
    public Sprite HudDetector;
    public ScreenButton MenuButton;
    public ScreenButton GuideButton;
    public ScreenButton PuzzleReset;
    public ScreenButton PuzzleUndo;
    public ScreenButton ItemSceneClose;
    public AlphaFader PostSceneBlack;
    public HintButton Hint;
    public ChapterText ChapterText;
    public Sprite DetectiveCase;
}
