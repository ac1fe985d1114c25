/*
 * Acts as the single persistent hub of a Unity adventure game: it turns mouse input into calls on
 * the screen objects under the cursor, tracks which kind of scene is showing, and holds the
 * inventory, clues, diary, tasks and boolean triggers. Scene changes run in stages: LoadScene
 * saves and starts a fade, Update waits SceneLoadTimer and then sets SceneToLoad, and LateUpdate
 * loads the level, after which each new ScreenMaster calls ReportSceneLoaded to set the screen
 * type and HUD. Progress lives in one XML tree, CurrentSaveData, which LoadData fills from the
 * profile file and UpdateSaveGame writes back, on scene changes and every 60 seconds. Hint and
 * skip meters refill each frame at a rate set by difficulty.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using UnityEngine;

public class GameMaster : MonoBehaviour
{
	/// <summary>
	/// Set by ReportSceneLoaded from the components found on the loaded scene; it drives hint
	/// lookup, inventory contents, Escape handling and which state is saved.
	/// </summary>
	public enum GameScreenType
	{
		NormalLocation,
		Clueboard,
		MainMenu,
		Map,
		HOScreen,
		NotInitialized
	};

	/// <summary>
	/// Seconds used both for the fade when leaving and entering a scene and for how long input
	/// stays blocked after a scene reports itself loaded.
	/// </summary>
	public const float SceneLoadTimer = 0.5f;
	public AudioClip ItemSound;
	public AudioClip ClueSound;
	public AudioClip ClueBoardSound;
	public AudioClip ItemInventorySound;
	public AudioClip ItemReleaseSound;
	public AudioClip WindowCloseSound;
	public AudioClip WindowOpenSound;
	public AudioClip StepsSound;
	public AudioClip HOGlimmerSound;
	public AudioClip HOItemSound;
	public PackedTexture DiaryPickIcon;
	public PackedTexture CluePickIcon;
	public Font DefaultFont;


	public GameScreenType CurrentScreenType
	{
		get { return _currentScreenType; }
		private set
		{
			_currentScreenType = value;
		}
	}
	protected GameScreenType _currentScreenType = GameScreenType.NotInitialized;
	protected string _currentChapter = "Chapter1";

	public static bool IsMobileVersion
	{
		get
		{
			// The Windows editor is treated as mobile as well, so editor runs take the mobile
			// paths, such as transition icons.
			if (Application.platform == RuntimePlatform.WindowsEditor) return true;
			return (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer);
		}
	}

	public static bool DoTransitionIcons { get { return IsMobileVersion; } }

	public static string CurrentChapter { get { return Instance._currentChapter; } }
	public static TextBase Texts { get { return TextBase.Instance; } }

	protected static GameMaster _instance;
	protected static bool isLoading;
	protected static bool isDisabled;

	/// <summary>
	/// Returns the scene's GameMaster if there is one, and otherwise instantiates the "GameMaster"
	/// prefab from Resources. Once OnDisable has set isDisabled, no new copy is made and null can
	/// be returned, which the ReportScene and ReportScreenObject methods check for.
	/// </summary>
	public static GameMaster Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = GameObject.FindObjectOfType(typeof(GameMaster)) as GameMaster;
				if (_instance == null && !isDisabled)
				{
					UnityEngine.Object prefab = Resources.Load("GameMaster");
					GameObject go = Instantiate(prefab) as GameObject;
					if (go == null)
					{
						throw new Exception("Can't load game master!");
					}
					_instance = go.GetComponent<GameMaster>();
				}
			}
			return _instance;
		}
	}

	public static bool CollectorsEdition
	{
		// Fixed to false, so every check on it takes the standard edition branch.
		get { return false; }
	}

	/// <summary>
	/// Global flags keyed by the trigger names in the project settings. LoadData rebuilds it with
	/// every name set to false before applying the saved ones, so it stays null until the first
	/// load.
	/// </summary>
	public Dictionary<string, bool> BoolTriggers;

	/// <summary>
	/// Unknown names are logged and read as false rather than throwing, so a misspelled trigger
	/// behaves as an unset one.
	/// </summary>
	public static bool EvalTrigger(string trigger)
	{
		bool value;
		if (Instance.BoolTriggers.TryGetValue(trigger, out value))
		{
			return value;
		}
		Debug.LogError(trigger + " is not a trigger!");
		return false;
	}

	/// <summary>
	/// Only names already present can be set; an unknown name is logged and ignored, so triggers
	/// can't be added at run time.
	/// </summary>
	public static void SetTrigger(string trigger, bool value)
	{
		if (!Instance.BoolTriggers.ContainsKey(trigger))
		{
			Debug.LogError(trigger + " is not valid global trigger!");
			return;
		}
		Instance.BoolTriggers[trigger] = value;
	}

	public InventoryHUD InventoryHUD;
	public AdventureHUD AdventureHUD;
	public ZoomFrame ZoomFrameHUD;
	protected ActivePlaceSparkle HintSparkle;

	public ClueButton ClueButton;
	public BookButton BookButton;
	protected Vector3 ClueButtonPosition;
	protected Vector3 DiaryButtonPosition;

	// List of active objects...
	public List<ScreenObject> ActiveObjects = new List<ScreenObject>();
	public Dictionary<Sprite, ScreenObject> SpriteDictionary = new Dictionary<Sprite, ScreenObject>();

	/// <summary>
	/// Seconds between automatic saves; Update calls UpdateSaveGame each time autoSaveTimer goes
	/// past this.
	/// </summary>
	protected static float autoSaveTimerValue = 60f;
	public static bool ResetHintTimerOnUse = true;

	protected int frameCount = 0;
	protected float totalTime = 0;
	protected float autoSaveTimer = 0;

	private IngameDebug debugger;

	public float ScreenMouseX = 0;
	public float ScreenMouseY = 0;

	protected int ZoomLayer;
	protected int HUDLayer;

	/// <summary>
	/// Seconds since the last hint was used, outside puzzles; divided by the difficulty limit, it
	/// fills the hint meter. SkipTimer plays the same part for the puzzle skip button.
	/// </summary>
	public float HintTimer = 0f;
	public float SkipTimer = 0f;

	/// <summary>
	/// Set by LoadInventoryItemScene; while it is true, InputActive is false and the new item scene
	/// stays on the invisible layer until delayedItemSceneTimer runs out.
	/// </summary>
	private bool doDelayedItemSceneActivation = false;
	private float delayedItemSceneTimer = 0f;

	private Vector3 itemScenePos = Vector3.zero;

	public bool inAct = false;

	private ScreenMaster currentScreen = null;

	/// <summary>
	/// Two-stage scene load: delayedScene and delayedTimer hold the request during the fade, then
	/// Update moves the name into SceneToLoad, which LateUpdate loads and clears.
	/// </summary>
	protected string SceneToLoad = null;
	protected bool delayedLoading = false;
	protected float delayedTimer = 0;
	protected string delayedScene = null;

	public static bool IsDemoVersion = false;
	public static bool FinishedGame = false;
	public static bool FinishedDemo = false;


	public ItemScene currentItemScene = null;



	public static bool WaitingForHint = false;

	public static bool HintCheat = false;

	public static bool FastTravelLocked;

	#region GLOBAL DATA
	private int defaultScreenWidth = -1;
	private int defaultScreenHeight = -1;

	/// <summary>
	/// The item on the mouse cursor and the inventory slot it came from; both change only through
	/// SelectInventoryItem.
	/// </summary>
	public static InventorySlot.ISlotItem HeldItem { get; private set; }
	public static InventorySlot SlotForHeldItem { get; private set; }
	public static string HeldItemID { get { return HeldItem != null ? HeldItem.ItemID : null; } }


	public int CollectibleCount = 0;



	public InventoryManager Inventory = new InventoryManager();
	public ClueManager Clues = new ClueManager();
	public DiaryManager Diary = new DiaryManager();
	public GameTaskManager Tasks = new GameTaskManager();
	public float FPS { get; private set; }
	protected ZoomView _currentZoom;

	/// <summary>
	/// A zoom waiting to close on a timer; it is dropped if another zoom has become current in the
	/// meantime.
	/// </summary>
	private ZoomView delayedZoomToClose = null;
	private float delayedZoomTimer = 0f;

	/// <summary>
	/// Counts down every frame and blocks input while above zero; ReportSceneLoaded sets it to
	/// SceneLoadTimer, so input resumes 0.5 seconds after a scene loads.
	/// </summary>
	private float inputDisabledTimer = -1f;
	public bool CustomInputBlocker = false;

	/// <summary>
	/// Root node of the save tree, named ICARUSSAVEDGAME. Every save query and the map and location
	/// locks read or change this node, and only UpdateSaveGame writes it to disk.
	/// </summary>
	private XMLNode CurrentSaveData = null;

	private PuzzleBase currentPuzzle = null;


	#endregion



	/// <summary>
	/// Records the desktop resolution for ScreenHandler, keeps this object across level loads and
	/// hooks the input events. ClueButton, BookButton and ZoomFrameHUD must be present by now,
	/// since their members are used here without null checks.
	/// </summary>
	protected void Awake()
	{
		Resolution resol = Screen.currentResolution;
		defaultScreenHeight = resol.height;
		defaultScreenWidth = resol.width;

		DontDestroyOnLoad(gameObject);


		InputManager.Instance.MouseMove += MouseMoveHandler;
		InputManager.Instance.MouseButtonDown += MouseDownHandler;
		InputManager.Instance.MouseButtonUp += MouseUpHandler;

		debugger = GetComponent<IngameDebug>();

		HintSparkle = GameObject.FindObjectOfType(typeof(ActivePlaceSparkle)) as ActivePlaceSparkle;
		ClueButton = GameObject.FindObjectOfType(typeof(ClueButton)) as ClueButton;
		BookButton = GameObject.FindObjectOfType(typeof(BookButton)) as BookButton;

		// Cached once; pickup animations fly toward these points when a clue or diary entry is
		// gained.
		ClueButtonPosition = ClueButton.Center;
		DiaryButtonPosition = BookButton.Center;

		ZoomFrameHUD.Hide();

		HUDLayer = LayerMask.NameToLayer("HUD");
		ZoomLayer = LayerMask.NameToLayer("ZoomLayer");

		ProfileManager.Initialize();


		Instance.AdventureHUD.DetectiveCaseHidden = true;
	}

	/// <summary>
	/// Marks the singleton as gone so that Instance lookups made during shutdown don't build a new
	/// one from the prefab.
	/// </summary>
	void OnDisable()
	{
		GameMaster.isDisabled = true;
	}


	/// <summary>
	/// True while any modal window is open; MouseTranslate then passes a different layer value to
	/// the sprite hit test.
	/// </summary>
	public bool GUIWinActive
	{
		get
		{
			return
				HudMessage.IsActive ||
				PauseDialogue.IsActive ||
				HelpPage.IsActive ||
				OptionsDialogue.IsActive;
		}
	}


	/// <summary>
	/// Converts screen coordinates to scene space in place, records them in ScreenMouseX and
	/// ScreenMouseY, and returns the enabled object under that point. A null result means nothing
	/// was hit, the hit sprite blocks clicks, or its owner is unknown or disabled.
	/// </summary>
	protected ScreenObject MouseTranslate(ref float x, ref float y)
	{

		SceneCamera.Instance.FromScreenSpace(ref x, ref y);
		ScreenMouseX = x;
		ScreenMouseY = y;

		int ignoreLayer = GUIWinActive ? 10 : 0;


		Sprite spr = SpriteManager.Instance.MouseCheck(x, y, ignoreLayer);
		if (spr == null)
		{
			// On touch devices a miss is retried at four points 15 units off diagonally. A probe
			// that hits the sprite touched last wins at once; otherwise the last hit in probe
			// order is kept, so if probes 0 and 2 both hit new sprites, probe 2's sprite is used.
			if (Application.platform == RuntimePlatform.IPhonePlayer ||
			    Application.platform == RuntimePlatform.Android)
			{

				float offsize = 15;
				Sprite[] sprs = new Sprite[4];
				sprs[0] = SpriteManager.Instance.MouseCheck(x - offsize, y - offsize, ignoreLayer);
				sprs[1] = SpriteManager.Instance.MouseCheck(x - offsize, y + offsize, ignoreLayer);
				sprs[2] = SpriteManager.Instance.MouseCheck(x + offsize, y + offsize, ignoreLayer);
				sprs[3] = SpriteManager.Instance.MouseCheck(x + offsize, y - offsize, ignoreLayer);
				for (int i = 0; i < 4; i++)
				{
					Sprite s = sprs[i];
					if (s == null) continue;
					if (s == LastTouchedSprite)
					{
						spr = s;
						break;
					}
					spr = s;
				}
			}
		}

		// Stored even when null, so a later miss clears the hover state and the touch retry no
		// longer favors an old sprite.
		LastTouchedSprite = spr;
		if (LastTouchedSprite == null || LastTouchedSprite.BlocksClicks)
		{
			return null;
		}
		
		return GetScreenObjectBySprite(LastTouchedSprite);
	}

	/// <summary>
	/// Returns null for sprites that belong to no registered object and for objects whose IsEnabled
	/// is false, so disabled objects take no clicks.
	/// </summary>
	private ScreenObject GetScreenObjectBySprite(Sprite sprite)
	{
		if (sprite == null) return null;
		
		ScreenObject ret = null;
	
		if (SpriteDictionary.TryGetValue(sprite, out ret) && ret.IsEnabled)
		{
			return ret;
		}
		return null;
	}

	public ScreenObject LastTouchedObject = null;
	public Sprite LastTouchedSprite = null;
	public Sprite LastClickedSprite = null;

	/// <summary>
	/// Right button (1) only drops the held item. A left release on an object is sent to that
	/// object; a release over nothing drops the held item unless InventoryReturnArea.IgnoreTimer is
	/// still zero or above.
	/// </summary>
	protected void MouseUpHandler(float x, float y, int button)
	{
		if (!InputActive)
		{
			return;
		}
		if (button == 1)
		{
			// Quick drop of quick drag
			ClearHeldItem(true);
			return;
		}

		ScreenObject obj = MouseTranslate(ref x, ref y);
		if (obj != null)
		{
			LastClickedSprite = LastTouchedSprite;
			obj.OnMouseUp(LastTouchedSprite, x, y);
		}
		else
		{
			if (InventoryReturnArea.IgnoreTimer < 0)
			{
				// Rude inventory drop...
				ClearHeldItem(true);
			}
		}
		
		// Runs even when the release hit nothing, so any click moves an open tutorial on.
		if (TutorialWindow.IsActive) TutorialWindow.UserClicked();
	}


	/// <summary>
	/// Unlike the release handler, a press over nothing always drops the held item, with no
	/// IgnoreTimer check.
	/// </summary>
	protected void MouseDownHandler(float x, float y, int button)
	{
		if (!InputActive)
		{
			return;
		}
		if (button == 1)
		{
			// Quick drop of quick drag
			ClearHeldItem(true);
			return;
		}
		ScreenObject obj = MouseTranslate(ref x, ref y);
		if (obj != null)
		{
			LastClickedSprite = LastTouchedSprite;
			obj.OnMouseDown(LastTouchedSprite, x, y);
		}
		else
		{
			// Rude inventory drop...
			ClearHeldItem(true);
		}
	}


	/// <summary>
	/// Runs even while input is blocked, so hover and cursor stay current. Enter and exit fire only
	/// when the object under the cursor changes. With the same object still hovered, the move
	/// counts as a drag unless button is -1, which is treated as no button held.
	/// </summary>
	protected void MouseMoveHandler(float x, float y, int button)
	{
		ScreenObject prev = LastTouchedObject;
		LastTouchedObject = MouseTranslate(ref x, ref y);
		if (prev != LastTouchedObject)
		{
			if (prev != null)
			{
				prev.OnMouseExit(x, y);
			}
			if (LastTouchedObject != null)
			{
				LastTouchedObject.OnMouseEnter(LastTouchedSprite, x, y);
			}
		}
		else
		{
			if (LastTouchedObject != null)
			{
				if (button != -1)
				{
					LastTouchedObject.OnMouseDrag(LastTouchedSprite, x, y);
				}
			}
		}
		if (LastTouchedObject != null)
		{
			if(InputActive)
			{
				// While input is blocked the cursor is forced to Normal even over an object, so it
				// shows no action that would be ignored.
				MouseCursor.Instance.CurrentType = LastTouchedObject.CursorType;
			}
			else
			{
				MouseCursor.Instance.CurrentType = MouseCursor.MouseCursorType.Normal;
			}
		}
		else
		{
			MouseCursor.Instance.CurrentType = MouseCursor.MouseCursorType.Normal;
		}
	}

	// Use this for initialization
	void Start()
	{

	}

	bool handlerInit = false;
	bool oldFS;
	int winWidth, winHeight;

	/// <summary>
	/// The first call only records the window state. When a change to fullscreen comes with a
	/// desktop resolution different from the one recorded, the recorded one is restored. When
	/// leaving fullscreen, a window as large as the desktop shrinks by 150 pixels in height and by
	/// 150 times the aspect ratio in width; at 1920x1080 that gives 1654x930.
	/// </summary>
	protected void ScreenHandler()
	{
		if (!handlerInit)
		{
			handlerInit = true;
			oldFS = Screen.fullScreen;
			winWidth = Screen.width;
			winHeight = Screen.height;
			return;
		}
		if (oldFS != Screen.fullScreen)
		{
			// Screen mode has changed
			if (Screen.fullScreen)
			{
				// Changed to full screen
				Resolution curRes = Screen.currentResolution;
				if (curRes.width != defaultScreenWidth || curRes.height != defaultScreenHeight)
				{
					// We need a resolution change...
					Screen.SetResolution(defaultScreenWidth, defaultScreenHeight, true);
				}
				oldFS = true;
				winWidth = defaultScreenWidth;
				winHeight = defaultScreenHeight;
			}
			else
			{
				// Changed to non full screen
				Resolution curRes = Screen.currentResolution;
				defaultScreenWidth = curRes.width;
				defaultScreenHeight = curRes.height;
				if (Screen.width >= curRes.width || Screen.height >= curRes.height)
				{
					float idealAspect = (float)defaultScreenWidth / (float)defaultScreenHeight;
					int reduct = 150;
					Screen.SetResolution(defaultScreenWidth - (int)(reduct * idealAspect), defaultScreenHeight - reduct, false);
				}

			}
			oldFS = Screen.fullScreen;
			winWidth = Screen.width;
			winHeight = Screen.height;
		}
		// Window resizes that aren't fullscreen changes only update the recorded size, so the next
		// mode switch compares against the current state.
		if (winWidth != Screen.width || winHeight != Screen.height)
		{
			oldFS = Screen.fullScreen;
			winWidth = Screen.width;
			winHeight = Screen.height;
		}
	}

	// Update is called once per frame
	protected void Update()
	{
		ScreenHandler();

		inputDisabledTimer -= Time.deltaTime;

		if (delayedZoomToClose != null)
		{
			if (CurrentZoom != delayedZoomToClose)
			{
				delayedZoomToClose = null;
			}
			else
			{
				delayedZoomTimer -= Time.deltaTime;
				if (delayedZoomTimer < 0f)
				{
					delayedZoomToClose = null;
					CloseZoom();
				}
			}
		}

		if (doDelayedItemSceneActivation)
		{
			delayedItemSceneTimer -= Time.deltaTime;
			if (delayedItemSceneTimer < 0)
			{
				doDelayedItemSceneActivation = false;
				Utils.SetLayerRecursively(currentItemScene.gameObject, LayerMask.NameToLayer("ZoomLayer"), 0);

			}
		}

		// During a puzzle the skip meter fills instead of the hint meter. Its full time is 60, 90
		// or 120 seconds for Casual, Normal or Expert, so 45 seconds on Normal gives 0.5. Any
		// other difficulty value leaves the limit at 1 second.
		if (currentPuzzle != null)
		{
			// Do skip timer counting
			float prevskip = SkipTimer;
			SkipTimer += Time.deltaTime;
			float maxskip = 1;

			switch (GameSettings.Difficulty)
			{
			case GameSettings.DifficultyType.Casual:
				maxskip = 60f;
				break;
			case GameSettings.DifficultyType.Normal:
				maxskip = 60f * 1.5f;
				break;
			case GameSettings.DifficultyType.Expert:
				maxskip = 60f * 2f;
				break;
			}
			
			float val = SkipTimer / maxskip;
			val = Mathf.Clamp01(val);
			prevskip = Mathf.Clamp01(prevskip / maxskip);
			
			// The recharge sound plays only on the frame the meter first reaches full, since the
			// previous value is compared as well; later frames at 1 stay silent.
			if (val == 1f && prevskip < 1f)
			{
				AdventureHUD.Hint.PlayRechargeSound();
			}
			
			AdventureHUD.Hint.HintValue = val;
		}
		else
		{
			// Outside puzzles the hint meter fills in 20, 40 or 60 seconds by difficulty; for
			// example HintTimer 30 on Normal gives 0.75. The recharge sound is skipped on the main
			// menu and while a full-screen movie plays.
			float prevhint = HintTimer;
			HintTimer += Time.deltaTime;
			float maxhint = 1;
			
			switch (GameSettings.Difficulty)
			{
			case GameSettings.DifficultyType.Casual:
				maxhint = 20f;
				break;
			case GameSettings.DifficultyType.Normal:
				maxhint = 20f * 2;
				break;
			case GameSettings.DifficultyType.Expert:
				maxhint = 20f * 3;
				break;
			}
			
			float val = HintTimer / maxhint;
			val = Mathf.Clamp01(val);
			prevhint = Mathf.Clamp01(prevhint / maxhint);
			
			if (val == 1f && prevhint < 1f)
			{
				if(CurrentScreenType != GameScreenType.MainMenu)
				{
					if(!FSMoviePlayer.IsPlaying)
					{
						AdventureHUD.Hint.PlayRechargeSound();
					}
				}
			}
			
			// Ugly hack to refresh Hints!
			if (CurrentScreenType == GameScreenType.HOScreen && HOScreen.HOMaster != null && HOScreen.HOMaster.HUD != null)
			{
				HOScreen.HOMaster.HUD.Hint.HintValue = val;
			}
			else
			{
				AdventureHUD.Hint.HintValue = val;
			}
		}

		frameCount++;
		totalTime += Time.deltaTime;

		// FPS is averaged over windows just over half a second: 31 frames in 0.51 seconds gives
		// about 60.8, after which the counters restart.
		if (totalTime > 0.5f)
		{
			FPS = (float)frameCount / totalTime;
			frameCount = 0;
			totalTime = 0;
		}
		GameCommands.VM.Instance.TimeTick();

		autoSaveTimer += Time.deltaTime;
		if (autoSaveTimer > autoSaveTimerValue)
		{
			autoSaveTimer = 0;
			UpdateSaveGame();
		}

		// An open HUD message takes the keys first: Return or Space confirm it, Escape cancels it,
		// and nothing else handles Escape that frame.
		if (HudMessage.IsActive)
		{
			if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.Space))
			{
				HudMessage.CloseMessage(HudMessage.MessageType.OK);
			}
			else if (Input.GetKeyDown(KeyCode.Escape))
			{
				HudMessage.CloseMessage(HudMessage.MessageType.CANCEL);
			}
		}
		else
		{

			switch (CurrentScreenType)
			{
				case GameScreenType.MainMenu:
				case GameScreenType.Map:
				case GameScreenType.NotInitialized:
					break;
				// In hidden object screens Escape closes any zoom, then the first open dialog in
				// the order pause, help, diary, options, and opens the pause dialog if none was
				// open. Other gameplay screens do the same without closing the zoom and only while
				// the adventure HUD is visible.
				case GameScreenType.HOScreen:
					if (InputActive && Input.GetKeyDown(KeyCode.Escape))
					{
						GameMaster.CloseZoom();
						if (PauseDialogue.IsActive)
						{
							PauseDialogue.Close();
						}
						else if (HelpPage.IsActive)
						{
							HelpPage.Close();
						}
						else if (DiaryPage.IsActive)
						{
							DiaryPage.Close(true);
						}
						else if (OptionsDialogue.IsActive)
						{
							OptionsDialogue.Close(true);
						}
						else
						{
							PauseDialogue.Show();
						}
					}
					break;
				default:
					if (InputActive && AdventureHUD.HudVisible)
					{
						if (Input.GetKeyDown(KeyCode.Escape))
						{
							if (PauseDialogue.IsActive)
							{
								PauseDialogue.Close();
							}
							else if (HelpPage.IsActive)
							{
								HelpPage.Close();
							}
							else if (DiaryPage.IsActive)
							{
								DiaryPage.Close(true);
							}
							else if (OptionsDialogue.IsActive)
							{
								OptionsDialogue.Close(true);
							}
							else
							{
								PauseDialogue.Show();
							}
						}
					}
					break;
			}
		}
		string mouseTooltip = string.Empty;
		if (InputActive && LastTouchedSprite != null && LastTouchedObject != null)
		{
			if (!string.IsNullOrEmpty(mouseTooltip))
			{
				mouseTooltip += " on ";
			}
			mouseTooltip += LastTouchedObject.ObjectName;
		}
		MouseCursor.Instance.MouseCursorMessage = mouseTooltip;

		// When the fade-out timer runs out, looped sounds are stopped and the scene name is passed
		// to SceneToLoad for LateUpdate; the HUD fade alpha is set to fully opaque so the screen
		// stays covered until the next scene's fade starts.
		if (delayedLoading)
		{
			delayedTimer -= Time.deltaTime;
			if (delayedTimer < 0)
			{
				delayedLoading = false;

				SoundManager.StopLoopedSounds();
				Instance.SceneToLoad = delayedScene;
				delayedScene = null;

				// Hackish...
				Instance.AdventureHUD.PostSceneAlpha = 1f;
			}
		}

		inAct = !GameCommands.VM.PendingBlockingAction;
	}

	/// <summary>
	/// Loading in LateUpdate lets every Update of the frame finish first. The command VM is reset
	/// and the cursor scale restored before the level changes, and SceneToLoad is cleared so the
	/// load runs once.
	/// </summary>
	protected void LateUpdate()
	{
		if (SceneToLoad != null)
		{
			GameCommands.VM.Instance.Reset();
			MouseCursor.Instance.SetScale(1f);
			Application.LoadLevel(SceneToLoad);
			SceneToLoad = null;
		}
	}

	/// <summary>
	/// An open item scene overrides the location; menus, the map and the clueboard give null, and a
	/// location screen whose ScreenMaster has gone gives "UnknownScene".
	/// </summary>
	public static string CurrentScreenName
	{
		get
		{
			if (Instance.currentItemScene != null)
			{
				return Instance.currentItemScene.SceneName;
			}
			switch (Instance.CurrentScreenType)
			{
				case GameScreenType.NormalLocation:
				case GameScreenType.HOScreen:
					if (Instance.currentScreen == null)
					{
						return "UnknownScene";
					}
					return Instance.currentScreen.SceneName;
				default:
					return null;
			}
		}
	}


	/// <summary>
	/// Called by each loaded ScreenMaster. Helper scenes, and scenes carrying an AdventureHUD,
	/// AnimatedCharacter or ItemScene, are accepted without changing the current screen. Otherwise
	/// the screen type is picked in the order ClueBoard, MainMenu, MapGui, HOScreen in children,
	/// and NormalLocation if none match.
	/// </summary>
	public static bool ReportSceneLoaded(ScreenMaster scene)
	{
		if (Instance == null)
		{
			return false;
		}


		if (scene.HelperScene)
		{
			return true;
		}

		if(scene.GetComponent<AdventureHUD>() != null)
		{
			return true;
		}

		if(scene.GetComponent<AnimatedCharacter>() != null)
		{
			return true;
		}
		if (scene.GetComponent<ItemScene>() != null)
		{
			return true;
		}

		Instance.currentScreen = scene;

		// Check what sceen...
		ClueBoard cb = scene.gameObject.GetComponent<ClueBoard>();
		if(cb != null)
		{
			Instance.CurrentScreenType = GameScreenType.Clueboard;
			Instance.InventoryHUD.Type = InventoryHUD.HudType.Clue;
			SoundManager.StopAmbient();
		}
		else
		{
			MainMenu menu = scene.gameObject.GetComponent<MainMenu>();
			if (menu != null)
			{
				SoundManager.StopAmbient();
				Instance.CurrentScreenType = GameScreenType.MainMenu;
			}
			else
			{
				MapGui map = scene.gameObject.GetComponent<MapGui>();
				if (map != null)
				{
					SoundManager.StopAmbient();
					Instance.CurrentScreenType = GameScreenType.Map;
				}
				else
				{
					HOScreen ho = scene.gameObject.GetComponentInChildren<HOScreen>();
					if (ho != null)
					{
						SoundManager.StopAmbient();
						Instance.CurrentScreenType = GameScreenType.HOScreen;
					}
					else
					{
						Instance.CurrentScreenType = GameScreenType.NormalLocation;
					}
				}
			}
			Instance.InventoryHUD.Type = InventoryHUD.HudType.Adventure;
		}

		// After the type is known the inventory is refreshed for it, and the HUD is hidden on the
		// main menu, map and hidden object screens. The fade-in and input block both last
		// SceneLoadTimer.
		Instance.InventoryHUD.ClearHidden();
		Instance.UpdateInventory();
		SceneCamera.Instance.SceneLoaded();
		switch (Instance.CurrentScreenType)
		{
			case GameScreenType.MainMenu:
			case GameScreenType.Map:
			case GameScreenType.HOScreen:
				Instance.AdventureHUD.HudVisible = false;
				break;
			default:
				Instance.AdventureHUD.HudVisible = true;
				break;
		}

		Instance.AdventureHUD.SetPostSceneFade(1, 0, SceneLoadTimer);
		
		Instance.inputDisabledTimer = SceneLoadTimer;		
		
		return true;
	}

	/// <summary>
	/// Only clears currentScreen if the destroyed scene is still the current one, so a helper scene
	/// going away doesn't erase the location.
	/// </summary>
	public static void ReportSceneDestroyed(ScreenMaster scene)
	{
		if (Instance == null)
		{
			return;
		}

		if (Instance.currentScreen == scene)
		{
			Instance.currentScreen = null;
		}

	}

	/// <summary>
	/// Adds the object and maps all of its sprites to it. A second report of the same object is
	/// only logged. A sprite already mapped to a different object makes Dictionary.Add throw an
	/// ArgumentException.
	/// </summary>
	public static bool ReportScreenObjectActive(ScreenObject obj)
	{
		if (Instance == null)
		{
			return false;
		}
		
		if (Instance.ActiveObjects.Contains(obj))
		{
			Debug.Log("Screen object " + obj.name + " is already in the list!");
		}
		else
		{
			Instance.ActiveObjects.Add(obj);
			foreach(Sprite s in obj.AllSprites)
			{
				Instance.SpriteDictionary.Add(s,obj);
			}
		}
		return true;
	}

	/// <summary>
	/// Sprite mappings are removed only if the object was in the list, so reporting an unregistered
	/// object does nothing.
	/// </summary>
	public static void ReportScreenObjectInactive(ScreenObject obj)
	{
		if (Instance == null)
		{
			return;
		}
		if (Instance.ActiveObjects.Remove(obj))
		{
			foreach(Sprite s in obj.AllSprites)
			{
				Instance.SpriteDictionary.Remove(s);
			}
		}
	}

	// Wrappers
	public static void PlayVideo(string path, string audioPath, bool allowSkip = true)
	{
		if (FSMoviePlayer.PlayVideo(path, audioPath, allowSkip))
		{
			SceneCamera.Instance.LocationCamera.enabled = false;
			FSMoviePlayer.Instance.OnStopVideo += delegate {
				SceneCamera.Instance.LocationCamera.enabled = true;
			};
		}
	}
	public static void PlaySound(AudioClip clip)
	{
		SoundManager.PlaySound(clip);
	}

	/// <summary>
	/// True from the LoadScene request until LateUpdate starts the level load; InputActive and
	/// LoadScene both check it.
	/// </summary>
	public static bool LoadingScene
	{
		get
		{
		return !string.IsNullOrEmpty(Instance.delayedScene) || !string.IsNullOrEmpty(Instance.SceneToLoad);
		}
	}

	/// <summary>
	/// Rejects a second request while one is pending. Before the fade starts it saves progress if
	/// asked, closes any zoom, puzzle and item scene, drops the held item and starts the
	/// SceneLoadTimer countdown that Update and LateUpdate finish.
	/// </summary>
	public static void LoadScene(string sceneName, bool doSave = true)
	{
		if (LoadingScene)
		{
			Debug.LogError("Already loading scene!!!!");
			return;
		}

		if (Instance == null)
		{
			return;
		}
		Instance.currentItemScene = null;
		if (doSave)
		{
			UpdateSaveGame();
		}
		CloseZoom();
		ClosePuzzle();
		Instance.AdventureHUD.ItemSceneClose.IsEnabled = false;
		Instance.ClearHeldItem();
		Instance.delayedTimer = SceneLoadTimer;
		Instance.delayedLoading = true;
		Instance.delayedScene = sceneName;
		
		Instance.AdventureHUD.SetPostSceneFade(0.01f, 1, SceneLoadTimer);
	}
	
	public static bool HasItem(string itemID, int count = 1)
	{
		return Instance.Inventory.GetItemCount(itemID) >= count;
	}

	/// <summary>
	/// A held copy of the item is released first so the cursor doesn't keep showing an item that
	/// has gone.
	/// </summary>
	public static void RemoveItem(string itemID, int count = 1)
	{
		if (HeldItem != null && itemID == HeldItem.ItemID)
		{
			Instance.ClearHeldItem();
		}
		Instance.Inventory.RemoveItem(itemID, count);
		Instance.UpdateInventory();
	}

	public static void AddCollectible()
	{
		ShowBlackBar(TextBase.GetText("ITEM_COLLECTIBLE_PICKUP"));
		Instance.CollectibleCount++;
	}

	public static void AddAllDiaries()
	{
		GameMaster.Instance.Diary.AddAll();
	}

	/// <summary>
	/// When AddEntry returns null nothing is shown; otherwise the diary jumps to its last page and
	/// the icon flies from the sprite, or from screen center when no sprite is given, to the diary
	/// button.
	/// </summary>
	public static void AddDiaryEntry(string id, Sprite spr = null)
	{
		DiaryEntry entry = GameMaster.Instance.Diary.AddEntry(id);
		if (entry == null)
		{
			return;
		}

		DiaryPage.ToLastPage();
		PickedItemAnimation.Play(2, GameMaster.Instance.DiaryPickIcon, spr != null ? spr.Center : new Vector3(IcarusProjectSettings.Instance.ScreenWidth / 2, IcarusProjectSettings.Instance.ScreenHeight / 2), Instance.DiaryButtonPosition, true, delegate {
			GameMaster.Instance.BookButton.PlayOnce();
		} );
	}

	public static bool HasDiaryEntry(string id)
	{
		return Instance.Diary.HasEntry(id);
	}

	public static Vector3 PickItem(string itemID, Sprite spr = null, int count = 1, AudioClip clip = null, bool customAnimation = false)
	{
		return Instance.PickItemInternal(itemID, spr, count, clip, customAnimation);
	}

	public static void PickItemQuiet(string itemID, int count = 1)
	{
		InventoryItem itemData = IcarusProjectSettings.GetInventoryData(itemID);
		if (itemData == null)
		{
			Debug.LogError(itemID + " is not valid inventory item type!");
		}
		Instance.Inventory.AddItem(itemData, count);
		Instance.UpdateInventory();
	}
	
	/// <summary>
	/// Public way to unhide an item's slot; PickItemInternal leaves this to the caller when
	/// customAnimation is set.
	/// </summary>
	public void ReportItemPickingAniFinished(string itemID)
	{
		InventoryHUD.UnHideItem(itemID);
	} 

	/// <summary>
	/// Adds the item, refreshes the HUD at once, plays the given clip or ItemSound, and returns the
	/// slot position the icon travels to, or Vector3.zero if the item type, the add or the slot
	/// lookup fails. Whether the item was already owned is checked before adding, because
	/// afterwards it would always be true.
	/// </summary>
	protected Vector3 PickItemInternal(string itemID, Sprite spr = null, int count = 1, AudioClip clip = null, bool customAnimation = false)
	{
		InventoryItem itemData = IcarusProjectSettings.GetInventoryData(itemID);
		if (itemData == null)
		{
			Debug.LogError(itemID + " is not valid inventory item type!");
			return Vector3.zero;
		}
		bool dontDuplicate = HasItem(itemData.ID);
		int idx = Inventory.AddItem(itemData, count);
		if (idx == -1)
		{
			Debug.LogError("Item picking failed");
			return Vector3.zero;
		}
		UpdateInventory(true);
		if (clip != null)
		{
			PlaySound(clip);
		}
		else
		{
			PlaySound(ItemSound);
		}
		InventorySlot slot = InventoryHUD.GetSlotForItem(idx, true);
		if (slot == null)
		{
			Debug.LogError("Can't take slot for the item!!!");
			return Vector3.zero;
		}
		PickedItemAnimation anim = null;

		Vector3 endPos = slot.Position;
		
		if(!customAnimation)
		{

		anim = PickedItemAnimation.Play(2, itemData.InventoryIcon,
		                                spr != null ? spr.Center : new Vector3(IcarusProjectSettings.Instance.ScreenWidth / 2, IcarusProjectSettings.Instance.ScreenHeight / 2),
		                                endPos, false , delegate (PickedItemAnimation x) {
			if (hiddenSlots.ContainsKey(x))
			{
				InventoryHUD.UnHideItem(hiddenSlots[x]);
				hiddenSlots.Remove(x);
			}
		});
		
		}

		// For a newly owned item the slot is hidden at once so the icon doesn't show in the bar
		// before the animation lands; the animation callback, through hiddenSlots, unhides it.
		// Items already owned stay visible, since their slot was already showing.
		if (!dontDuplicate)
		{
			// Hide immediately to prevent duplicates appearing
			if (anim != null || customAnimation)
			{
				InventoryHUD.HideItem(itemID);
				if(!customAnimation)
				{
				hiddenSlots.Add(anim, itemID);
				}
			}
		}
		return endPos;
	}

	/// <summary>
	/// Maps each running pickup animation to the item whose slot it hid; entries are removed when
	/// the animation reports it has finished.
	/// </summary>
	protected Dictionary<PickedItemAnimation, string> hiddenSlots = new Dictionary<PickedItemAnimation, string>();


	/// <summary>
	/// The game is saved on quit in builds but not in the editor. Demo builds also open the address
	/// read from surveyURL.txt in the data folder; a missing file is only logged.
	/// </summary>
	protected void OnApplicationQuit()
	{
		if (!Application.isEditor)
		{
			UpdateSaveGame();
		}
		if (IsDemoVersion && !Application.isEditor)
		{
			try
			{
				string surveyurl = File.ReadAllText(Application.dataPath + "/" + "surveyURL.txt");
				Application.OpenURL(surveyurl);
			}
			catch(Exception e)
			{
				Debug.LogError("Survey URL not found! " + e.Message);
			}
		}
	}

	public static void FinishDemo()
	{
		if (!IsDemoVersion)
		{
			return;
		}
		HudMessage.ShowMessage("THE END", "Thank you for playing the demo version. Please buy full version!",
			                       delegate (int callback, HudMessage.MessageType res) {
				FinishedDemo = true;
				Application.Quit();
			}, 0, HudMessage.MessageType.OK);
	}

	/// <summary>
	/// In a demo this goes to the demo ending instead. FinishedGame is saved as a GAMEFINISHED node
	/// by the save made when loading the main menu.
	/// </summary>
	public static void FinishGame()
	{
		if (IsDemoVersion)
		{
			FinishDemo();
			return;
		}
		FinishedGame = true;
		ToMainMenu();
	}

	/// <summary>
	/// Chapter names not accepted by the project settings are logged and ignored. Prologue and
	/// Epilogue disable the clue button; other chapters enable it and refresh its count, and a
	/// message ID also shows a banner with a fanfare.
	/// </summary>
	public static void SetChapter(string chapterID, string messageID = null)
	{
		if (IcarusProjectSettings.IsValidChapter(chapterID))
		{
			Instance._currentChapter = chapterID;

			if (chapterID == "Prologue" || chapterID == "Epilogue")
			{
				Instance.ClueButton.IsEnabled = false;
			}
			else
			{
				Instance.ClueButton.IsEnabled = true;
				Instance.ClueButton.RecheckNumber();
			}
			if (!string.IsNullOrEmpty(messageID))
			{
				Instance.AdventureHUD.ChapterText.Show(TextBase.GetText(messageID));
				SoundManager.PlaySound("GUI/Fanfare");
			}
			UpdateClueButton();
		}
		else
		{
			Debug.LogError("Attempt to set unknown chapter " + chapterID);
		}
	}


	/// <summary>
	/// instant asks the HUD to update the inventory now instead of through its normal update call;
	/// pickups use it so the target slot exists before its position is read.
	/// </summary>
	public void UpdateInventory(bool instant = false)
	{
		if (instant)
		{
			InventoryHUD.PerformUpdateInventory();
		}
		else
		{
			InventoryHUD.UpdateInventory();
		}
	}


	/// <summary>
	/// Inventory size depends on the screen: items in locations, unplaced clues of the current
	/// chapter on the clueboard, and 0 elsewhere. GetInventoryItem indexes the same two sources, so
	/// both must follow the same screen type.
	/// </summary>
	public int InventoryCount
	{
		get
		{
			switch (CurrentScreenType)
			{
				case GameScreenType.NormalLocation:
					return Inventory.Count;
				case GameScreenType.Clueboard:
					return UnassignedClues;
				default:
					return 0;
			}
		}
	}

	public int UnassignedClues
	{
		get
		{
			return Clues.GetUnassignedClueCount(_currentChapter);
		}
	}

	public InventorySlot.ISlotItem GetInventoryItem(int idx)
	{
		switch (CurrentScreenType)
		{
			case GameScreenType.NormalLocation:
				return Inventory.Items[idx];
			case GameScreenType.Clueboard:
				return Clues.GetClueByIndex(idx, _currentChapter);
			default:
				return null;
		}
	}




	/// <summary>
	/// Does nothing when no item is held, so it can be called freely; playSound adds the release
	/// sound.
	/// </summary>
	public void ClearHeldItem(bool playSound = false)
	{
		if (HeldItem != null)
		{

			if (playSound)
			{
				SoundManager.PlaySound(ItemReleaseSound);
			}
			SelectInventoryItem(null, null);
		}
	}

	/// <summary>
	/// Reopening the scene already shown does nothing. Another open item scene is saved and
	/// destroyed first. The new copy is put on the invisible layer, and Update moves it to the zoom
	/// layer 0.2 seconds later, with input blocked until then.
	/// </summary>
	protected void LoadInventoryItemScene(ItemScene scene)
	{
		Debug.Log("Loading item scene");
		if (currentItemScene != null)
		{
			if (currentItemScene.name == scene.name)
			{
				Debug.Log("Item scene already loaded");
				return;
			}
			CloseZoom();
			Debug.Log("Closing previous item scene " + currentItemScene.name);
			SceneCamera.ZoomCameraEnabled = false;

			UpdateSaveGame();
			Destroy(Instance.currentItemScene.gameObject);
			currentItemScene = null;
		}
		CloseZoom();

		Debug.Log("Instantiating");
		currentItemScene = Instantiate(scene) as ItemScene;
		currentItemScene.name = scene.name;
		Utils.SetLayerRecursively(currentItemScene.gameObject, LayerMask.NameToLayer("ZoomLayer"), 0);
		SceneCamera.ZoomCameraEnabled = true;
		Instance.AdventureHUD.ItemSceneClose.IsEnabled = true;
		Utils.SetLayerRecursively(currentItemScene.gameObject, LayerMask.NameToLayer("InvisibleLayer"), 0);
		doDelayedItemSceneActivation = true;
		delayedItemSceneTimer = .2f;
		Debug.Log("Item scene was loaded");
	}

	/// <summary>
	/// Items with an object scene open that scene instead of being held. Any other item goes on the
	/// cursor and its slot is marked selected, so slot must not be null in that case. Passing null
	/// releases the item, deselecting the slot only if it still contains the held item.
	/// </summary>
	public void SelectInventoryItem(InventorySlot.ISlotItem item, InventorySlot slot)
	{
		if (item != null)
		{
			InventoryItemInstance instance = item as InventoryItemInstance;
			if (instance != null && instance.Data.ObjectScene != null)
			{
				LoadInventoryItemScene(instance.Data.ObjectScene);
			}
			else
			{
				PlaySound(ItemInventorySound);
				HeldItem = item;
				MouseCursor.Instance.HeldItem = item.ItemTexture;
				
				// Ugly internal data set
				slot.IsSelected = true;
				SlotForHeldItem = slot;
			}
		}
		else
		{
			// Release from inventory.
			if (SlotForHeldItem != null && 
			    HeldItem != null && 
			    SlotForHeldItem.CurrentItem == HeldItem)
			{
				SlotForHeldItem.IsSelected = false;
			}
			SlotForHeldItem = null;
			HeldItem = null;
			MouseCursor.Instance.HeldItem = null;
		
		}
	}

	public static bool GetRandomHint(out ScreenObject hintOb1, out ScreenObject hintOb2)
	{
		return GameMaster.GetHint(out hintOb1, out hintOb2, true);
	}
	
	/// <summary>
	/// Returns up to two objects to highlight. Hints are refused during puzzles, and each screen
	/// type has its own source. A success resets the hint meter unless HintCheat is on; for the
	/// clueboard and hidden object screens the source is asked first, and a clueboard with no hint
	/// points at the clue button and still reports success.
	/// </summary>
	public static bool GetHint(out ScreenObject hintOb1, out ScreenObject hintOb2, bool totalrandom = false, bool locationRandom = false)
	{
		// Cleared here so that ShowHint can tell whether a hint source set it during this lookup.
		WaitingForHint = false;
		hintOb1 = null;
		hintOb2 = null;
		if (Instance.currentPuzzle != null)
		{
			Debug.Log("No hints for active puzzle!");
			return false;
		}
		switch (Instance.CurrentScreenType)
		{
			case GameScreenType.Clueboard:
				if (ClueBoard.Current.GetHint(out hintOb1, out hintOb2))
				{

					
					if (!HintCheat)
					{
						Instance.HintTimer = 0;
					}
					return true;
				}
				hintOb1 = Instance.ClueButton;
				return true;
			case GameScreenType.NormalLocation:
				
				// Set to true before each lookup, so the meter reset below is skipped only if the
				// flag is changed during the call.
				ResetHintTimerOnUse = true;
			
				if(totalrandom)
				{
					if (Hints.HintManager.Instance.GetRandomHint(out hintOb1, out hintOb2))
					{
						if (!HintCheat && ResetHintTimerOnUse)
						{
							Instance.HintTimer = 0;
						}
						return true;
					}
				
					return false;
				}
				
				
				if (Hints.HintManager.Instance.GetHint(out hintOb1, out hintOb2, locationRandom))
				{
					if (!HintCheat && ResetHintTimerOnUse)
					{
						Instance.HintTimer = 0;
					}
					return true;
				}
				return false;
			case GameScreenType.HOScreen:
				ResetHintTimerOnUse = true;
				if (HOScreen.HOMaster.GetHint(out hintOb1, out hintOb2))
				{
					if (!HintCheat && ResetHintTimerOnUse)
					{
						Instance.HintTimer = 0;
					}
					return true;
				}
				return false;
			case GameScreenType.MainMenu:
			case GameScreenType.Map:
				Debug.Log("No hints for main menu or map!");
				return false;
			default:
				Debug.LogError("Unknown screen type!");
				return false;
		}
	}

	/// <summary>
	/// When no hint is found the player gets a message, unless the lookup set WaitingForHint, in
	/// which case only a log line is written.
	/// </summary>
	public static bool ShowHint()
	{
		ScreenObject obj1;
		ScreenObject obj2;

		if (GameMaster.GetHint(out obj1, out obj2))
		{
			ShowHintOnObjects (obj1, obj2);
			return true;
		}
		else
		{
			if (!WaitingForHint)
			{
				Debug.LogError("No hints found!");
				HudMessage.ShowMessage("Info", "No hints are available at the moment. Check the map.",
					                   null, 0, HudMessage.MessageType.OK);
			}
			else
			{
				Debug.Log("Waiting for HO hint");
			}
		}
		return false;
	}


	/// <summary>
	/// Both searches go through the current ScreenMaster, so they need a location screen to be
	/// loaded; a missing trigger is logged and returns null.
	/// </summary>
	public static ScreenObject GetZoomTrigger(string zoomID)
	{
		ScreenObject zoom = Instance.currentScreen.FindZoomTrigger(zoomID, true);
		if (zoom == null)
		{
			Debug.LogError("Error, zoom object " + zoomID + " not found!");
			return null;
		}
		return zoom;
	}

	public static ScreenObject GetTransitionTrigger(string location, bool reportError = true)
	{
		ScreenObject trans = Instance.currentScreen.FindTransitionTrigger(location, true);
		
		if (trans == null)
		{
			if(reportError)
			{
			Debug.LogError("Error, transition object " + location + " not found!");
			}
			return null;
		}
		return trans;
	}

	/// <summary>
	/// Nothing is shown when the first object is null; a second object switches to the two-area
	/// effect, which links both areas.
	/// </summary>
	public static void ShowHintOnObjects(ScreenObject obj1, ScreenObject obj2)
	{
			if (obj1 == null)
			{
				return;
			}
			if (obj2 == null)
			{
				Debug.Log("Showing on " + obj1.name, obj1);
				Rect area = obj1.GetArea(true, false, false);
				HintEffect.ShowOnArea(area);
			}
			else
			{
				Rect area1 = obj1.GetArea(true, false, false);
				Rect area2 = obj2.GetArea(true, false, false);
				HintEffect.ShowOnAreas(area1, area2);
			}
	}


	/// <summary>
	/// Finds the slot for an item, or for a clue when on the clueboard, so a hint can point into
	/// the inventory bar; it returns null and logs if the item is not held or its slot can't be
	/// found.
	/// </summary>
	public static ScreenObject GetInventoryHint(string inventoryItem)
	{
		int idx = -1;
		if (GameMaster.Instance.CurrentScreenType == GameScreenType.Clueboard)
		{
			idx = _instance.Clues.GetClueIndex(inventoryItem, Instance._currentChapter);
		}
		else
		{
			idx = _instance.Inventory.GetItemIndex(inventoryItem);
		}
		if (idx == -1)
		{
			Debug.LogError("item " + inventoryItem + " is not in the inventory!");
			return null;
		}
		InventorySlot slot = _instance.InventoryHUD.GetSlotForItem(idx, true);
		if (slot == null)
		{
			Debug.LogError("Inventory slot lookup failed!");
			return null;
		}
		return slot;
	}







	public static void ShowMap()
	{
		if (FastTravelLocked)
		{
			HudMessage.ShowMessage(TextBase.GetText("GUI_MapLocked"), TextBase.GetText("GUI_MapLockedInfo"));
			return;
		}
		GameMaster.LoadScene("GameMap");
	}

	/// <summary>
	/// Toggles the clueboard: on the board it returns to the saved location, and in a location it
	/// loads the chapter's board. An empty scene name or the value "none" only shows a message.
	/// </summary>
	public static void ShowClueInventory()
	{
		switch (Instance.CurrentScreenType)
		{
			case GameScreenType.Clueboard:
				ReturnToPreviousLocation();
				break;
			case GameScreenType.NormalLocation:
				PlaySound(Instance.ClueBoardSound);
				string cscene = IcarusProjectSettings.GetChapterClueboardScene(Instance._currentChapter);
				if (string.IsNullOrEmpty(cscene))
				{
					HudMessage.ShowMessage("Error", "Debug: This chapter has no clueboard yet!");
					return;
				}
				if (cscene == "none")
				{
					HudMessage.ShowMessage("Error", "Debug: This chapter doesn't have clueboard - clueboard should be disabled!");
					return;
				}
				LoadScene(cscene);
				break;
		}
	}

	/// <summary>
	/// Closes an open item scene and saves first, so changes made inside it are kept; the location
	/// itself is not reloaded.
	/// </summary>
	public static void ReturnFromItemScene()
	{
		Instance.AdventureHUD.ItemSceneClose.IsEnabled = false;
		if (Instance.currentItemScene != null)
		{
			SceneCamera.ZoomCameraEnabled = false;
			
			UpdateSaveGame();
			Destroy(Instance.currentItemScene.gameObject);
			Instance.currentItemScene = null;
			return;
		}
	}

	/// <summary>
	/// Closes the puzzle, zoom and any item scene. If an item scene was open, that is all;
	/// otherwise the location stored in the save is loaded again.
	/// </summary>
	public static void ReturnToPreviousLocation()
	{
		ClosePuzzle();
		CloseZoom();
		Instance.AdventureHUD.ItemSceneClose.IsEnabled = false;
		if (Instance.currentItemScene != null)
		{
			SceneCamera.ZoomCameraEnabled = false;
			
			UpdateSaveGame();
			Destroy(Instance.currentItemScene.gameObject);
			Instance.currentItemScene = null;
		}
		else
		{
			string prevScene = LastLocation;
			if (prevScene != null)
			{
				LoadScene(prevScene);
			}
		}
	}

	/// <summary>
	/// Reads CurrentScene from the in-memory save and strips the five-letter "SCENE" prefix that
	/// UpdateSaveGame adds, so "SCENE001_Platform" gives "001_Platform". A missing entry shows a
	/// corrupted-save message and returns null.
	/// </summary>
	public static string LastLocation
	{
		get
		{
			XMLNode save = Instance.CurrentSaveData;
			if (save == null)
			{
				Debug.LogError("Unknown last location");
				return null;
			}
			string cur = save.FindValue("CurrentScene", false);
			if (cur == null)
			{
				HudMessage.ShowMessage("Error", "Save file is corrupted!");
			}
			else
			{
				return cur.Substring(5);
			}
			return null;
		}
	}

	/// <summary>
	/// A location is locked when LockedScenes has a child named "SCENE" plus the name; with no save
	/// loaded nothing is locked.
	/// </summary>
	public static bool LocationLocked(string scene)
	{
		XMLNode save = Instance.CurrentSaveData;
		if (save == null)
		{
			return false;
		}
		XMLNode locList = save.FindNode("LockedScenes");
		if (locList != null)
		{
			if (locList.FindNode("SCENE" + scene) != null)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Visited means some child of SCENES has a SceneID value equal to the name.
	/// LocationNameByLevelID searches the same way and returns that child's node name.
	/// </summary>
	public static bool LocationVisited(string scene)
	{
		XMLNode save = Instance.CurrentSaveData;
		if (save == null)
		{
			return false;
		}
		XMLNode scenes = save.FindNode("SCENES", false);
		if (scenes == null)
		{
			return false;
		}
		for (int i = 0; i < scenes.NodeCount; i++)
		{
			if (scenes.Nodes[i].FindValue("SceneID") == scene)
			{
				return true;
			}
		}
		return false;
	}


	public static string LocationNameByLevelID(string sceneID)
	{
		XMLNode save = Instance.CurrentSaveData;
		if (save == null)
		{
			return null;
		}
		XMLNode scenes = save.FindNode("SCENES", false);
		if (scenes == null)
		{
			return null;
		}
		for (int i = 0; i < scenes.NodeCount; i++)
		{
			if (scenes.Nodes[i].FindValue("SceneID") == sceneID)
			{
				return scenes.Nodes[i].Name;
			}
		}
		return null;
	}

	public static bool HasClue(string clueID)
	{
		return Instance.Clues.HasClue(clueID);
	}

	public static bool CluePlaced(string clueID)
	{
		return Instance.Clues.CluePlaced(clueID);
	}

	/// <summary>
	/// Placing a clue drops it from the cursor and refreshes both the inventory and the clue button
	/// count.
	/// </summary>
	public static void PlaceClue(string clueID)
	{
		Instance.Clues.PlaceClue(clueID);
		Clue clue = Instance.Clues.GetClue(clueID);
		Instance.ClearHeldItem();
		Instance.UpdateInventory();
		UpdateClueButton();
	}

	protected static void UpdateClueButton()
	{
		Instance.ClueButton.UpdateNumber(Instance.Clues.GetUnassignedClueCount(Instance._currentChapter));
	}

	/// <summary>
	/// Returns the clue button position even when adding fails. Pickup sound and animation happen
	/// only when report is set and the clue was added; dialogue responses and the clue count are
	/// refreshed either way after a success, and the board is redrawn if it is open.
	/// </summary>
	public static Vector3 AddClue(string clueID, bool report = false, Sprite spr = null, AudioClip clip = null, bool customAnimation = false)
	{
		if (!IcarusProjectSettings.IsValidClue(clueID))
		{
			Debug.LogError(clueID + " is not valid clue!");
			return Vector3.zero;
		}
		if (Instance.Clues.AddClue(clueID, false))
		{
			if (report)
			{
				// Play pick sound:

				if (clip != null)
				{
					PlaySound(clip);
				}
				else
				{
					PlaySound(Instance.ClueSound);
				}

				if (!customAnimation)
				{


				PickedItemAnimation.Play(3, Instance.CluePickIcon, spr != null ? spr.Center : new Vector3(IcarusProjectSettings.Instance.ScreenWidth / 2, IcarusProjectSettings.Instance.ScreenHeight / 2), Instance.ClueButtonPosition, false,
					                         delegate (PickedItemAnimation x) {
						Instance.ClueButton.PlayOnce();
					});
				}
			}
			DialogueManager.RefreshResponses();
			UpdateClueButton();
			if (Instance.CurrentScreenType == GameScreenType.Clueboard)
			{
				GameObject.FindObjectOfType<ClueBoard>().Refresh();
				Instance.UpdateInventory();
			}
		}
		else
		{
			Debug.Log("Clue adding failed");
		}
		return Instance.ClueButtonPosition;
	}

	public static void RemoveClue(string clueID)
	{
		Instance.Clues.RemoveClue(clueID);
	}

	public static List<ClueInstance> GetClues(string chapterID)
	{
		return Instance.Clues.GetAllByChapter(chapterID);
	}

	/// <summary>
	/// Unknown task IDs are ignored; otherwise the task is removed and the HUD plays its
	/// completion.
	/// </summary>
	public static void FinishTask(string id)
	{
		GameTask task = Instance.Tasks.GetTask(id);

		if (task == null)
		{
			return;
		}
		Instance.Tasks.RemoveTask(id);
		TasksHUD.FinishTask(task);
	}

	public static void AddTask(string id)
	{
		GameTask task = Instance.Tasks.AddTask(id);
		if (task != null)
		{
			TasksHUD.ShowNewTask(task);
		}
	}

	public static string GetCurrentTasks()
	{
		return Instance.Tasks.GetAllDescriptions();
	}

	public static bool HasTask(string id)
	{
		return Instance.Tasks.HasTask(id);
	}

	public static ZoomView CurrentZoom
	{
		get
		{
			return Instance._currentZoom;
		}
	}

	/// <summary>
	/// Zooms with DontShowFrame open without the frame but still become current and turn on the
	/// zoom camera.
	/// </summary>
	public static void ZoomOpened(ZoomView zoom)
	{
		if (!zoom.DontShowFrame)
		{
			Instance.ZoomFrameHUD.Show(zoom, zoom.VerticalFrame);
		}
		Instance._currentZoom = zoom;
		SceneCamera.ZoomCameraEnabled = true;
	}

	/// <summary>
	/// Closes the current zoom after 1.7 seconds; Update drops the request if a different zoom has
	/// become current by then.
	/// </summary>
	public static void DelayedCloseZoom()
	{
		if (CurrentZoom != null)
		{
			Instance.delayedZoomToClose = CurrentZoom;
			Instance.delayedZoomTimer = 1.7f;
		}
	}

	/// <summary>
	/// Safe to call with no zoom open; it still hides the frame and turns off the zoom camera,
	/// which LoadScene and the puzzle and item scene paths depend on.
	/// </summary>
	public static void CloseZoom()
	{
		if (CurrentZoom != null)
		{
			CurrentZoom.Close();
		}
		Instance._currentZoom = null;
		Instance.ZoomFrameHUD.Hide();

		SceneCamera.ZoomCameraEnabled = false;
	}

	/// <summary>
	/// Input is blocked while a scene load is pending, by CustomInputBlocker, for SceneLoadTimer
	/// after a load, during a zoom animation, while the debugger or a blocking VM action holds it,
	/// and during item scene activation.
	/// </summary>
	public bool InputActive
	{
		get
		{
			if(LoadingScene)
			{
				return false;
			}
			if (CustomInputBlocker)
			{
				return false;
			}
			if (inputDisabledTimer > 0)
			{
				return false;
			}
			return (CurrentZoom == null || !CurrentZoom.IsZooming) && 
				(!Instance.delayedLoading && !debugger.blockInput && !GameCommands.VM.PendingBlockingAction) 
					&& !doDelayedItemSceneActivation;
		}
	}

	public static void ShowBlackBar(string messagestring, string speechID = null)
	{
		Blackbar.SetText(messagestring, Color.white, 0.0f, speechID);
	}
	public static void ShowDelayedBlackBar(string messagestring, string speechID = null)
	{
		Blackbar.AddDelayedText(messagestring, Color.white, 0.0f, speechID);
	}


	#region SAVE_LOAD
	public static string SaveFileName
	{
		get
		{
			return ProfileManager.CurrentProfileSaveFile;
		}
	}

	/// <summary>
	/// A new save holds only the root node and the game settings; scene, inventory and trigger data
	/// are added by the next UpdateSaveGame.
	/// </summary>
	protected void CreateNewSave()
	{
		CurrentSaveData = new XMLNode();
		CurrentSaveData.Name = "ICARUSSAVEDGAME";
		GameSettings.SaveSettings(CurrentSaveData);
	}
	
	/// <summary>
	/// Reads the file from disk instead of CurrentSaveData, so it reflects the last save written.
	/// The result has the "SCENE" prefix removed, and it is null when there is no file or no scene
	/// entry.
	/// </summary>
	public static string CurrentSceneFromSaveFile()
	{
		if (string.IsNullOrEmpty(SaveFileName))
		{
			return null;
		}
		if (!File.Exists(SaveFileName))
		{
			return null;
		}
		XMLNode save = TinyXmlReader.ReadDocumentFromFile(SaveFileName);
		if (save != null)
		{
			save = save.FindNode("ICARUSSAVEDGAME");
			if (save == null)
			{
				HudMessage.ShowMessage(TextBase.GetText("INGAME_ERROR"), TextBase.GetText("INGAME_FILECORRUPTED"));
				return null;
			}
			string cur = save.FindValue("CurrentScene", false);

			if (cur != null)
			{
				return cur.Substring(5);
			}
		}
		return null;
	}

	public static void ContinueGame()
	{
		string scene = CurrentSceneFromSaveFile();
		if (string.IsNullOrEmpty(scene))
		{
			StartNewGame();
		}
		else
		{
			LoadScene(scene);
		}
	}

	/// <summary>
	/// Saves the current state, then loads the first level without saving again, since LoadScene
	/// would otherwise save a second time.
	/// </summary>
	public static void StartNewGame()
	{
		UpdateSaveGame();
		LoadScene("001_Platform", false);
	}

	/// <summary>
	/// Every value is reset first, with the chapter set to Prologue and all triggers false, so
	/// anything missing from the save keeps these defaults. forcedData replaces the profile file.
	/// Without either, settings go to defaults and nothing else is read.
	/// </summary>
	protected void LoadData(XMLNode forcedData = null)
	{
		FinishedGame = false;
		FinishedDemo = false;
		FastTravelLocked = false;
		Instance.Inventory.Clear();
		Instance.Clues.Clear();
		Instance.Diary.Clear();
		AdventureHUD.DetectiveCaseHidden = true;
		SkipTimer = 0;
		HintTimer = 0;

		SetChapter("Prologue", null);

		Instance.Tasks.Clear();

		Hints.HintManager.Instance.Reset();
		BoolTriggers = new Dictionary<string, bool>(IcarusProjectSettings.Instance.Triggers.Count);
		foreach (string str in IcarusProjectSettings.Instance.Triggers)
		{
			BoolTriggers.Add(str, false);
		}
		if (forcedData == null)
		{
			if (string.IsNullOrEmpty(SaveFileName) || !File.Exists(SaveFileName))
			{
				Debug.Log("Loading data, no save file");
				GameSettings.SetToDefault();
				return;
			}
		}
		if (forcedData != null)
		{
			Debug.Log("loading forced data!");
			CurrentSaveData = forcedData;
		}
		else
		{
			CurrentSaveData = TinyXmlReader.ReadDocumentFromFile(SaveFileName);
			if (CurrentSaveData == null)
			{
				return;
			}
		}
		// Whatever the source, the data is then narrowed to its ICARUSSAVEDGAME child; if that is
		// absent loading stops there, leaving the defaults in place.
		CurrentSaveData = CurrentSaveData.FindNode("ICARUSSAVEDGAME");
		if (CurrentSaveData == null)
		{
			return;
		}

		SkipTimer = CurrentSaveData.FindFloatValue("SkipTimer", 0);
		HintTimer = CurrentSaveData.FindFloatValue("HintTimer", 0);


		
		XMLNode triggers = CurrentSaveData.FindNode("Triggers");
		if (triggers != null)
		{
			// Only names of triggers that were true are stored, so presence of a node means true;
			// names not in the project list are logged and skipped.
			foreach(XMLNode trigger in triggers.Nodes)
			{
				if(BoolTriggers.ContainsKey(trigger.Name))
				{
					BoolTriggers[trigger.Name] = true;
				}
				else
				{
					Debug.LogWarning("Unknown trigger + " + trigger.Name + " in the save file!");
				}
			}
		}

		XMLNode settings = CurrentSaveData.FindNode("Settings");
		if (settings != null)
		{
			GameSettings.LoadSettings(settings);
		}
		XMLNode inv = CurrentSaveData.FindNode("Inventory");
		if (inv != null)
		{
			Inventory.LoadFromXML(inv);
			UpdateInventory();
		}
		XMLNode clues = CurrentSaveData.FindNode("Clues");
		if (clues != null)
		{
			Clues.LoadFromXML(clues);
		}
		XMLNode dia = CurrentSaveData.FindNode("Diary");
		if (dia != null)
		{
			Diary.LoadFromXML(dia);
		}
		XMLNode tasks = CurrentSaveData.FindNode("Tasks");
		if (tasks != null)
		{
			Tasks.LoadFromXML(tasks);
		}
		// The saved chapter is applied after the clues, so the clue button count computed by
		// SetChapter uses the loaded clues.
		XMLNode chapter = CurrentSaveData.FindNode("CurrentChapter");
		if (chapter != null)
		{
			SetChapter(chapter.Content, null);
		}
		
		XMLNode hints = CurrentSaveData.FindNode("Hints");
		if (hints != null)
		{
			Hints.HintManager.Instance.Load(hints);
		}
		else
		{
			Hints.HintManager.Instance.Reset();
		}
		UpdateClueButton();
		
		XMLNode caseNode = CurrentSaveData.FindNode("CaseGained");
		
		AdventureHUD.DetectiveCaseHidden = caseNode == null;
		FastTravelLocked = CurrentSaveData.FindNode("FastTravelLocked") != null;
		
		FinishedGame = !(CurrentSaveData.FindNode("GAMEFINISHED") == null);
		FinishedDemo = !(CurrentSaveData.FindNode("DEMOFINISHED") == null);
		
	}


	public static void StrategyGuide()
	{
		HudMessage.ShowMessage("Demo", "Not available in the demo.");
	}

	public static void ToMainMenu()
	{
		SoundManager.StopAmbient();
		SoundManager.StopAllSounds();
		Blackbar.ClearTexts();
		LoadScene("MainMenu");
	}

	/// <summary>
	/// Writes the whole save tree to the profile file; without a file name nothing is saved. Menus
	/// and the map never write scene or inventory data, and saveCurrent also needs a current
	/// screen. Settings, HintTimer and the flag nodes are updated every time.
	/// </summary>
	public static void UpdateSaveGame(bool saveCurrent = true)
	{
		Debug.Log("Updating save game");
		if(string.IsNullOrEmpty(SaveFileName))
		{
			Debug.LogError("Null save file name, not saving!");
			return;
		}

		

		if (Instance.CurrentSaveData == null)
		{
			Instance.CreateNewSave();
		}
		XMLNode data = Instance.CurrentSaveData;


		ProfileManager.UpdateSaveFile(data);





		switch (Instance.CurrentScreenType)
		{
			case GameScreenType.NormalLocation:
			case GameScreenType.HOScreen:
				// Only locations and hidden object screens update the resume point, so saving from
				// a menu or the clueboard keeps the last playable location.
				data.FindOrCreateNode("CurrentScene").Content = "SCENE" + Application.loadedLevelName;
				break;
			case GameScreenType.MainMenu:
			case GameScreenType.Map:
				saveCurrent = false;
				break;
		}

		data.FindOrCreateNode("CurrentChapter").Content = Instance._currentChapter;
		if (Instance.currentScreen == null)
		{
			Debug.LogWarning("No current screen!!!");
		}
		if (saveCurrent && Instance.currentScreen != null)
		{
			// The item scene's ScreenMaster writes its state before the location's, so both are in
			// the save.
			if (Instance.currentItemScene != null)
			{
				Instance.currentItemScene.GetComponent<ScreenMaster>().UpdateSave(data);
			}
			Instance.currentScreen.UpdateSave(data);

			Instance.Inventory.SaveToXML(data);

			Instance.Clues.SaveToXML(data);

			Instance.Diary.SaveToXML(data);

			Instance.Tasks.SaveToXML(data);

			// The Triggers node is rebuilt from scratch each time, so a trigger set back to false
			// loses its node.
			data.DeleteNode("Triggers", true);
			XMLNode trigs = data.FindOrCreateNode("Triggers");
			foreach (KeyValuePair<string, bool> kvp in Instance.BoolTriggers)
			{
				if (kvp.Value)
				{
					trigs.AddNode(kvp.Key);
				}
			}
			Hints.HintManager.Instance.Save(data);

		}

		GameSettings.SaveSettings(data);

		data.DeleteNode("HintTimer", true);
		data.AddFloat("HintTimer", Instance.HintTimer);

		if (Instance.AdventureHUD.DetectiveCaseHidden)
		{
			data.DeleteNode("CaseGained", true);
		}
		else
		{
			data.FindOrCreateNode("CaseGained");
		}
		if (FastTravelLocked)
		{
			data.FindOrCreateNode("FastTravelLocked");
		}
		else
		{
			data.DeleteNode("FastTravelLocked", true);
		}
		// A set flag is kept as one node, however often this runs; loading only checks that the
		// node is present.
		if (FinishedDemo) 
		{ 
			data.FindOrCreateNode("DEMOFINISHED"); 
		} 
		else 
		{ 
			data.DeleteNode("DEMOFINISHED", true); 
		}
		if (FinishedGame) 
		{ 
			data.FindOrCreateNode("GAMEFINISHED");
		} 
		else 
		{
			data.DeleteNode("GAMEFINISHED", true);
		}

		data.SaveToFile(SaveFileName);
	}


	public static void SaveSettings()
	{
		if (Instance.CurrentSaveData == null)
		{
			Instance.CreateNewSave();
		}
		GameSettings.SaveSettings(Instance.CurrentSaveData);
	}

	/// <summary>
	/// Looks up an object's saved node by path SCENES, then its ScreenMaster's SceneName, then the
	/// object's SaveFileName, and returns null if any step is missing.
	/// </summary>
	public static XMLNode GetSaveNodeForObject(ScreenObject so)
	{
		XMLNode save = Instance.CurrentSaveData;
		if (save == null)
		{
			return null;
		}
		XMLNode scenes = save.FindNode("SCENES", false);
		if (scenes == null)
		{
			return null;
		}
		ScreenMaster sm = so.ScreenMaster;
		if (sm == null)
		{
			return null;
		}
		string screenName = sm.SceneName;

		XMLNode scene = scenes.FindNode(screenName, false);
		if (scene == null)
		{
			return null;
		} 
		return scene.FindNode(so.SaveFileName, false);

	}

	#endregion

	/// <summary>
	/// Deletes the profile file, writes a fresh one without scene data, then clears inventory,
	/// clues, diary, tasks and hints and resets every trigger to false.
	/// </summary>
	public static void ResetSave()
	{
		if (!string.IsNullOrEmpty(SaveFileName))
		{
			File.Delete(SaveFileName);
		}
		Instance.CreateNewSave();

		UpdateSaveGame(false);
		Instance.Inventory.Clear();
		Instance.Clues.Clear();
		Instance.Diary.Clear();
		Instance.BoolTriggers.Clear();
		Instance.Tasks.Clear();
		foreach (string str in IcarusProjectSettings.Instance.Triggers)
		{
			Instance.BoolTriggers.Add(str, false);
		}
		Hints.HintManager.Instance.Reset();
	}

	#region PUZZLE_SUPPORT
	public static bool PuzzleActive
	{
		get { return Instance.currentPuzzle != null; }
	}

	public static void PuzzleUndo()
	{
		if (Instance.currentPuzzle != null)
		{
			Instance.currentPuzzle.PerformUndo();
		}
	}

	public static void PuzzleReset()
	{
		if (Instance.currentPuzzle != null)
		{
			Instance.currentPuzzle.ResetPuzzle();
		}
	}
	
	/// <summary>
	/// Resets the skip meter before skipping so the button needs a full refill for the next puzzle.
	/// </summary>
	public static void PuzzleSkip()
	{
		if (Instance.currentPuzzle != null)
		{
			Instance.SkipTimer = 0;
			Instance.currentPuzzle.SkipPuzzle();
		}
	}
	
	/// <summary>
	/// HintCheat starts the skip meter at 1000 seconds, which fills it at once on every difficulty.
	/// The HUD switches to puzzle buttons and the puzzle inventory; ClosePuzzle switches both back.
	/// </summary>
	public static void StartPuzzle(PuzzleBase puzzle)
	{
		Instance.currentPuzzle = puzzle;
		Instance.SkipTimer = 0;
		if (HintCheat)
		{
			Instance.SkipTimer = 1000;
		}
		Instance.AdventureHUD.PuzzleReset.IsEnabled = true;
		Instance.AdventureHUD.PuzzleUndo.IsEnabled = puzzle.HasUndoButton;
		Instance.AdventureHUD.Hint.PuzzleMode = true;
		Instance.InventoryHUD.Type = InventoryHUD.HudType.Puzzle;
	}

	public static void ClosePuzzle()
	{
		Instance.currentPuzzle = null;
		Instance.AdventureHUD.PuzzleReset.IsEnabled = false;
		Instance.AdventureHUD.PuzzleUndo.IsEnabled = false;
		Instance.AdventureHUD.Hint.PuzzleMode = false;
		Instance.InventoryHUD.Type = InventoryHUD.HudType.Adventure;
	}
	#endregion

	/// <summary>
	/// Map locks live under LockedMaps, location locks under LockedScenes with the "SCENE" prefix.
	/// All of them change only the in-memory save and reach the file with the next UpdateSaveGame;
	/// a save must already be loaded, since CurrentSaveData is used without a null check.
	/// </summary>
	public static bool MapBlockLocked(string block)
	{
		XMLNode locks = Instance.CurrentSaveData.FindOrCreateNode("LockedMaps");
		if (locks != null)
		{
			return locks.FindNode(block) != null;
		}
		return false;
	}
	
	public static void LockMapBlock(string block)
	{
		if(string.IsNullOrEmpty(block))
		{
			Debug.LogError("Can't lock null scene!");
			return;
		}
		XMLNode locList = Instance.CurrentSaveData.FindOrCreateNode("LockedMaps");
		locList.FindOrCreateNode(block);
	}
	
	public static void UnLockMapBlock(string block)
	{
		if(string.IsNullOrEmpty(block))
		{
			Debug.LogError("Can't lock null scene!");
			return;
		}
		XMLNode locList = Instance.CurrentSaveData.FindOrCreateNode("LockedMaps");
		locList.DeleteNode(block, true);
	}
	
	public static void LockMapLocation(string loc)
	{
		if(string.IsNullOrEmpty(loc))
		{
			Debug.LogError("Can't lock null scene!");
			return;
		}
		XMLNode locList = Instance.CurrentSaveData.FindOrCreateNode("LockedScenes");
		locList.FindOrCreateNode("SCENE" + loc);
	}
	
	public static void UnLockMapLocation(string loc)
	{
		if(string.IsNullOrEmpty(loc))
		{
			Debug.LogError("Can't lock null scene!");
			return;
		}
		XMLNode locList = Instance.CurrentSaveData.FindOrCreateNode("LockedScenes");
		locList.DeleteNode("SCENE" + loc, true);
	}
	
	/// <summary>
	/// Drops the cached save and reloads from the new profile's file; if that profile has no file
	/// yet, one is written without scene data.
	/// </summary>
	public static void ProfileChangedCallback()
	{
		Instance.CurrentSaveData = null;
		Instance.LoadData();
		if (!File.Exists(SaveFileName))
		{
			UpdateSaveGame(false);
		}
	}
	

	#region DEBUG

	/// <summary>
	/// Removes the current scene's saved node and its hint state, then saves and reloads the same
	/// level so it starts fresh.
	/// </summary>
	public void DBG_ResetLocation()
	{
		XMLNode save = Instance.CurrentSaveData;
		if (save == null)
		{
			CreateNewSave();
			save = Instance.CurrentSaveData;
		}
		XMLNode scenes = save.FindNode("SCENES", false);
		if (scenes != null)
		{
			XMLNode cur = scenes.FindNode(CurrentScreenName, false);
			if (cur != null)
			{
				scenes.DeleteNode(cur);
			}
		}
		
		Hints.HintManager.Instance.ResetLocation(CurrentScreenName);
		UpdateSaveGame(false);
		LoadScene(Application.loadedLevelName, false);
	}
	
	public void DBG_ResetGame()
	{
		ResetSave();
		LoadScene(Application.loadedLevelName, false);
	}
	
	/// <summary>
	/// Resets everything, then loads a debug save from Resources, uses it as forced data for
	/// LoadData and opens the level it names, with the "SCENE" prefix stripped.
	/// </summary>
	public void DBG_ChapterLoad(int idx)
	{
		ResetSave();
		XMLNode data = TinyXmlReader.ReadDocumentFromResource("DBGData/DBGSave" + idx.ToString());
		if (data == null)
		{
			Debug.LogError("DBG data " + idx + " loading failed!");
			return;
		}
		
		string lvlID = null;
		
		XMLNode save = data.FindNode("ICARUSSAVEDGAME");
		if (save == null)
		{
			Debug.LogError("DBG save data " + idx + " is corrupted!");
			return;
		}
		lvlID = save.FindValue("CurrentScene", false);
		if (lvlID != null)
		{
			lvlID = lvlID.Substring(5);
		}
		else
		{
			Debug.LogError("DBG save data " + idx + " is corrupted - no CurrentScene!");
			return;
		}
		LoadData(data);
		LoadScene(lvlID, false);
		
	}
	#endregion

}
