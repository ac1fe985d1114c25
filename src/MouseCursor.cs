/*
 * Drives an in-game cursor built from child objects, one per MouseCursorType, which Awake finds by
 * the member's name and stores in parallel arrays indexed by the enum value. Setting CurrentType
 * activates only the matching child while the custom cursor is on. MouseCursorMessage routes tip
 * text either to that child's own text or to a shared text object. Each Update moves the whole
 * cursor to the mouse position converted through SceneCamera, and shows or hides the held item
 * depending on GameMaster input state. Before Awake, CurrentType changes are dropped and the
 * message is only stored, because the arrays are still null.
 */
using UnityEngine;

/// <summary>
/// This is a class to handle the in game mouse cursor
/// </summary>
public class MouseCursor  : MonoBehaviour
{
	public GUISkin TempGUISkin;

    /// <summary>
    /// Cursor types - this must follow hierarchy order!
    /// </summary>
    public enum MouseCursorType
    {
        /// <summary>
        /// Awake casts each index 0..CursorCount-1 to this enum and looks up a child with that
        /// exact name, so member order and names must match both the child objects and CursorCount.
        /// </summary>
        Normal,
        Look,
        Hand,
        HO,
        Up, Down, Left, Right,
        // Diagonals, order matters
        UpLeft,UpRight,
        DownLeft, DownRight,
        HandPicked,
        ItemInteract, ItemUse
    };


    /// <summary>
    /// Equals the number of MouseCursorType members (15); every per-cursor array is sized by it, so
    /// a new member needs this raised too.
    /// </summary>
    protected const int CursorCount = 15;//15 cursors
    protected static MouseCursor _instance;

    /// <summary>
    /// While randomMove is set, Update counts randomTimer down in seconds and jitters the cursor
    /// instead of following the mouse.
    /// </summary>
    bool randomMove = false;
    float randomTimer = 0f;

    /// <summary>
    /// Mouse cursor instance
    /// </summary>
    public static MouseCursor Instance
    {
        get
        {
			if (_instance == null)
			{
                // The scene search result is cached; it stays null while no MouseCursor is in the
                // scene, and the search repeats on later calls.
                _instance = FindObjectOfType(typeof(MouseCursor)) as MouseCursor;
			}
            return _instance;
        }
    }

    public static MouseCursorType ParseCursor(string cursor)
    {
        // Enum.IsDefined with a string matches member names exactly, case included, so "Look"
        // parses but "look" logs an error and yields Normal.
        if (System.Enum.IsDefined(typeof(MouseCursorType), cursor))
        {
            return (MouseCursorType)System.Enum.Parse(typeof(MouseCursorType), cursor);
        }
        Debug.LogError("Can't parse mouse cursor " + cursor);
        return MouseCursorType.Normal;
    }

    protected string _cursorMessage;
    protected MouseCursorType _current;//current cursor
    /// <summary>
    /// Shows current cursor
    /// </summary>
    public MouseCursorType CurrentType
    {
        get
        {
            return _current;
        }
        set
        {
            // HO is never stored through this property; it becomes Look before SetCurrent runs.
            if (value == MouseCursorType.HO)
            {
                // Move around is the same as regular look when not in HO
                value = MouseCursorType.Look;
            }
            SetCurrent(value);
        }
    }
    protected void SetCurrent(MouseCursorType value)
    {
        // The arrays are null until Awake builds them, so changes made before then are dropped
        // rather than remembered.
        if (AnimatedCursors == null)
        {
            return;
        }
        // While the current cursor's animation is still playing the change is ignored entirely,
        // not queued, so the caller has to set the type again afterwards.
        MouseAnimatedCursor oldAni = AnimatedCursors[(int)_current];
        if (oldAni != null && oldAni.IsPlaying)
        {
            return;
        }

        _current = value;
        if (CustomCursor)
        {
            HideAll((int)value);//hide all other cursors, show the current
        }
        else
        {
            // In system-cursor mode every sprite is hidden, but _current is still updated so
            // switching back to the custom cursor shows the right one.
            HideAll();
        }
    }

    protected bool _customCursor = true;

    protected ScreenObject[] CursorSprites;// for each hierarchy type
    protected MouseAnimatedCursor[] AnimatedCursors;
    protected ScreenText[] CursorTexts;
    protected Sprite[] CursorTextBackgrounds;
    protected Sprite ItemCursor;// regular item cursor
    /// <summary>
    /// Holds the texture of an item held by the player
    /// </summary>
    public PackedTexture HeldItem
    {
        set
        {
            // Clearing the held item hides the item sprite and restores full cursor scale; setting
            // one shows its texture and shrinks the cursor sprites to half size.
            if (value == null)
            {
                ItemCursor.Hidden = true;
                ItemCursor.spriteTexture = null;
                SetScale(1f);
				return;
            }

            ItemCursor.Hidden = false;
            ItemCursor.spriteTexture = value;
            ItemCursor.UpdateTexture(false);
            SetScale(.5f);
        }
    }
    /// <summary>
    /// Sets current mouse scale
    /// </summary>
    /// <param name="scale"></param>
    public void SetScale(float scale)
    {
        if (CursorSprites == null)
        {
            return;
        }
        // Only the per-type cursor sprites are scaled, not the item sprite; null slots left by
        // children Awake could not find are skipped.
        for (int i = 0; i < CursorSprites.Length; ++i)
        {
            if (CursorSprites[i] != null)
            {
                CursorSprites[i].transform.localScale = new Vector3( scale, scale, scale );
            }
        }
    }

    /// <summary>
    /// Sending cursor into random movement, only for debugging!
    /// </summary>
    /// <param name="time"></param>
    public void StartRandomMovement(float time)
    { randomMove = true; randomTimer = time; }

    /// <summary>
    /// Displays tips besides mouse cursor.
    /// </summary>
    public string MouseCursorMessage
    {
        get
        {
            return _cursorMessage;
        }
        set
        {
            // The message is stored even before Awake, so a later CustomCursor assignment can
            // re-route it.
            _cursorMessage = value;
            if (MouseText == null)
            {
                return;
            }
            if (CustomCursor)
            {
                // In custom mode the shared text is cleared and hidden, and the tip goes to the
                // active cursor's own text, whose background shows only for a non-empty message.
                MouseText.Text = string.Empty;
                MouseTextSprite.Hidden = true;
                if (_current < 0 || (int)_current >= CursorTexts.Length)
                {
                    Debug.LogError("Wring current cursor " + _current);
                    return;
                }
                CursorTexts[(int)_current].Text = value;
                CursorTextBackgrounds[(int)_current].Hidden = string.IsNullOrEmpty(value);
            }
            else
            {
                MouseText.Text = value;
                MouseTextSprite.Hidden = string.IsNullOrEmpty(value);
            }
        }
    }

    protected Sprite MouseTextSprite;
    protected ScreenText MouseText;

    protected Transform MyTrans;

    /// <summary>
    /// Hides all sub cursors. Used internally.
    /// </summary>
    /// <param name="letShown"></param>
    protected void HideAll(int letShown = -1)
    {
        if (CursorSprites == null)
        {
            return;
        }
        for (int i = 0; i < CursorSprites.Length; ++i)
        {
            bool show = i == letShown;
            if (CursorSprites[i] != null)
            {
                CursorSprites[i].gameObject.SetActive(show);
            }
            if (show)
            {
                CursorTexts[i].Text = _cursorMessage;
            }
        }
    }

    /// <summary>
    /// Use custom cursor if true, system cursor if false.
    /// </summary>
    public static bool CustomCursor
    {
        set
        {
            // The custom cursor is forced off on iOS and Android whatever value is passed.
            if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
            {
                // disable custom cursor on mobile
                value = false;
            }
            Instance._customCursor = value;
            if (value)
            {
                // Re-assigning the stored type runs SetCurrent again, which activates that
                // cursor's sprite now that custom mode is on.
                Instance.CurrentType = Instance._current;
            }
            else
            {
                Instance.HideAll();
            }
            // The system cursor is visible exactly when the custom one is off.
            Screen.showCursor = !value;
            // Self-assignment re-runs the message setter so the tip moves between the shared text
            // and the per-cursor text for the new mode.
            Instance.MouseCursorMessage = Instance.MouseCursorMessage;
        }
        get
        {
            return Instance._customCursor;
        }
    }


    /// <summary>
    /// Gets a copy fo instance of GUI cursor
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public static GameObject GetCursorIconCopy(MouseCursorType type)
    {
        if (Instance == null)
        {
            Debug.Log("Mouse not yet initialized!");
            return null;
        }

        int index = (int)type;

        ScreenObject o = Instance.CursorSprites[index];
        // Only cursors whose ScreenObject also carries a Sprite can be copied; the others log a
        // warning and return null.
        Sprite s = o.GetComponent<Sprite>();
        if (s == null)
        {
            Debug.LogWarning("This mouse cursor doesn't have a simple sprite!");
            return null;
        }

        // The copy is a new sprite object made from the same packed texture at the origin, with
        // its pivot recentered.
        Sprite copy = Sprite.CreateFromPackedTexture(s.spriteTexture, Vector3.zero, 0f, 0f);
        copy.RecenterPivot();
        return copy.gameObject;
    }
    /// <summary>
    /// Direct initialization function, called on level load.
    /// </summary>
    void Awake()
    {
        // Re-parents the cursor to its grandparent, so the object must start with a parent.
        transform.parent = transform.parent.parent;

        CursorSprites = new ScreenObject[CursorCount];
        CursorTexts = new ScreenText[CursorCount];
        AnimatedCursors = new MouseAnimatedCursor[CursorCount];
        CursorTextBackgrounds = new Sprite[CursorCount];

        for (int i = 0; i < CursorCount; i++)
        {
            string name = ((MouseCursorType)i).ToString();
            // A missing child, or one without a ScreenObject, logs an error and leaves that slot
            // null in every array.
            Transform sub = transform.FindChild(name);
            if (sub == null)
            {
                Debug.LogError("Cursor can't find subcursor " + name);
                continue;
            }
            ScreenObject so = sub.GetComponent<ScreenObject>();
            if (so == null)
            {
                Debug.LogError("No sprite on subcursor " + name);
                continue;
            }
            CursorSprites[i] = so;
            
            AnimatedCursors[i] = sub.GetComponent<MouseAnimatedCursor>();// could be null, that's OK

            CursorTexts[i] = so.gameObject.GetComponentInChildren<ScreenText>();
            if (CursorTexts[i] == null)
            {
                Debug.LogWarning("Can't find cursor text for" + name);
            }
            // The text background is the Sprite on the same object as the cursor text.
            CursorTextBackgrounds[i] = CursorTexts[i].gameObject.GetComponent<Sprite>();
        }
        ItemCursor = transform.FindChild("HeldItem").GetComponent<Sprite>();
        MouseTextSprite = transform.FindChild("MouseText").GetComponent<Sprite>();
        MouseText = MouseTextSprite.gameObject.GetComponent<ScreenText>();
        ItemCursor.Hidden = true;
        // Going through the property setters activates the Normal sprite and starts the tip texts
        // empty with their backgrounds hidden.
        CurrentType = MouseCursorType.Normal;
        MouseCursorMessage = string.Empty;

        MyTrans = transform;
    }

    void Update()
    {
        // In custom mode the system cursor is hidden again every frame, so anything that shows it
        // is undone on the next frame.
        if (CustomCursor && Screen.showCursor)
        {
            Screen.showCursor = false;
        }

        if (randomMove)
        {
            // Each axis moves by up to 1000 units per second, e.g. at deltaTime 0.02 the per-frame
            // offset lies in -20..20; the frame the timer drops below zero still jitters, and
            // mouse tracking resumes on the next one.
            randomTimer -= Time.deltaTime;
            if (randomTimer < 0f)
            {
                randomMove = false;
            }
            // move randomly with every frame
            MyTrans.position += new Vector3(Random.Range(-1000f * Time.deltaTime, 1000f* Time.deltaTime), Random.Range(-1000f * Time.deltaTime, 1000f * Time.deltaTime), 0f);
            return;
        }

        //Set position
        float x = Input.mousePosition.x;
        float y = Input.mousePosition.y;
        // Mouse pixels are converted to world coordinates through SceneCamera's GUI camera, so a
        // SceneCamera instance must exist.
        SceneCamera.Instance.FromScreenSpace(ref x, ref y);
        MyTrans.position = new Vector3(x, y, -5f);//set to a little bit forward to be in top of all world objects


        //Set item
        if (GameMaster.Instance.InputActive)
        {
            // While input is active the item sprite reappears only if a texture is held; while
            // inactive it is hidden but its texture is kept, so it returns when input resumes.
            if (ItemCursor.Hidden)
            {
                if (ItemCursor.spriteTexture != null)
                {
                    ItemCursor.Hidden = false;
                }
            }
        }
        else
        {
            if (!ItemCursor.Hidden)
            {
                ItemCursor.Hidden = true;
            }
        }

        if (Debug.isDebugBuild && Input.GetKeyDown(KeyCode.C))
        {
            Screen.showCursor = !Screen.showCursor;
        }
    }
}
