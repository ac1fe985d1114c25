using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// An object of a screen that the player can point at and click: its own sprites (those not under
/// a nested ScreenObject), a hover name and cursor, named states, fades, a script and a save node.
/// While enabled its sprites are registered with GameMaster, so clicks on them reach it.
/// </summary>
public class ScreenObject : MonoBehaviour
{
	protected enum FadeMode
	{
		None,
		In,
		Out
	}

	/// <summary>
	/// Text ID of the hover name.
	/// </summary>
	public string NameID;
	public MouseCursor.MouseCursorType CursorType = MouseCursor.MouseCursorType.Hand;
	/// <summary>
	/// Seconds an enable or disable fades the sprites in or out.
	/// </summary>
	public float TimeToFade = 0.5f;
	/// <summary>
	/// The hint sparkle never picks this object.
	/// </summary>
	public bool DontShowSparkle;
	/// <summary>
	/// Awake adds an invisible click area over the sprites (CreateCollider).
	/// </summary>
	public bool AutoCreateCollider;
	/// <summary>
	/// The hint action ID this object stands for.
	/// </summary>
	public string HintIdentifier;
	/// <summary>
	/// The names of its states, the first being the default. A child object named after a state
	/// is active only in that state.
	/// </summary>
	public string[] States = new string[0];
	/// <summary>
	/// The script's text; its scene's ScreenMaster compiles it into CustomScript.
	/// </summary>
	public string ScriptSource;
	/// <summary>
	/// The compiled script, null when there is none.
	/// </summary>
	public GameCommands.CodeClass CustomScript;

	protected Transform _myTrans;
	protected List<Sprite> _allSprites;
	protected string currentState;
	protected string scriptNameID;
	// Where the last release over it was (an item use without a script event is a click there).
	protected Sprite upSprite;
	protected float upX;
	protected float upY;
	// Registered with GameMaster (between OnEnable and OnDisable).
	protected bool reported;
	// Has had an Update since it was enabled: until then it was never on screen, so hiding it
	// needs no fade.
	protected bool onScreen;

	// The running fade: the share of the sprites' full alpha shown (level), the sprites and their
	// full alphas while the level is below one, and whether a fade-out ends in deactivation.
	protected FadeMode fadeMode = FadeMode.None;
	protected float fadeLevel = 1f;
	protected float fadeDelay;
	protected bool deactivateOnFadeEnd = true;
	protected List<Sprite> fadeSprites;
	protected List<float> fadeAlphas;

	public Transform myTrans
	{
		get
		{
			if (_myTrans == null)
			{
				_myTrans = transform;
			}
			return _myTrans;
		}
	}

	/// <summary>
	/// Shows a dialogue window, with the window sound when it was closed.
	/// </summary>
	protected static void OpenWindow(ScreenObject window)
	{
		if (!window.IsEnabled)
		{
			SoundManager.PlaySound(GameMaster.Instance.WindowOpenSound);
		}
		window.IsEnabled = true;
	}

	/// <summary>
	/// Hides a dialogue window, with the window sound when asked and it was open.
	/// </summary>
	protected static void CloseWindow(ScreenObject window, bool withSound)
	{
		if (window.IsEnabled && withSound)
		{
			SoundManager.PlaySound(GameMaster.Instance.WindowCloseSound);
		}
		window.IsEnabled = false;
	}

	#region Unity messages

	protected virtual void Awake()
	{
		_myTrans = transform;
		if (_allSprites == null)
		{
			_allSprites = FindOwnSprites();
		}
		if (currentState == null && States.Length > 0)
		{
			currentState = States[0];
		}
		if (AutoCreateCollider)
		{
			CreateCollider();
		}
	}

	/// <summary>
	/// Shows the parts of the current state.
	/// </summary>
	protected virtual void Start()
	{
		if (States.Length > 0)
		{
			ApplyState(true);
		}
	}

	/// <summary>
	/// Runs the fade.
	/// </summary>
	protected virtual void Update()
	{
		onScreen = true;
		if (fadeMode == FadeMode.None)
		{
			return;
		}
		if (fadeDelay > 0f)
		{
			fadeDelay -= Time.deltaTime;
			return;
		}
		float step = TimeToFade > 0f ? Time.deltaTime / TimeToFade : 1f;
		if (fadeMode == FadeMode.In)
		{
			fadeLevel += step;
			if (fadeLevel >= 1f)
			{
				StopFade();
				return;
			}
			ApplyFadeLevel();
		}
		else
		{
			fadeLevel -= step;
			if (fadeLevel <= 0f)
			{
				fadeLevel = 0f;
				ApplyFadeLevel();
				EndFadeOut();
				return;
			}
			ApplyFadeLevel();
		}
	}

	/// <summary>
	/// The editor's reset (subclasses set their defaults around it): the sprites are found again.
	/// </summary>
	protected virtual void Reset()
	{
		RecheckSprites();
	}

	protected virtual void OnEnable()
	{
		onScreen = false;
		reported = GameMaster.ReportScreenObjectActive(this);
	}

	protected virtual void OnDisable()
	{
		// Switched off in the middle of a fade: a fade-out ends as it would have, any other fade
		// leaves the sprites at full alpha.
		if (fadeMode == FadeMode.Out)
		{
			EndFadeOut();
		}
		else
		{
			StopFade();
		}
		if (reported)
		{
			reported = false;
			GameMaster.ReportScreenObjectInactive(this);
		}
	}

	#endregion

	#region Mouse

	/// <summary>
	/// What GameMaster calls on a release over one of its sprites: with an item held it is the
	/// item's use, else a click.
	/// </summary>
	public void OnMouseUp(Sprite sprite, float x, float y)
	{
		upSprite = sprite;
		upX = x;
		upY = y;
		string held = GameMaster.HeldItemID;
		if (held != null)
		{
			OnItemUse(held);
		}
		else
		{
			OnMouseClick(sprite, x, y);
		}
	}

	/// <summary>
	/// Fires the script's OnClick, or with an item held its item-use event (the auto tester clicks
	/// the item's slot, then the object). Also called as (null, 0, 0).
	/// </summary>
	public virtual void OnMouseClick(Sprite sprite, float x, float y)
	{
		if (CustomScript != null)
		{
			if (GameMaster.HeldItemID != null && CustomScript.HasEvent("OnItemUse"))
			{
				CustomScript.FireEvent("OnItemUse", GameMaster.HeldItemID);
			}
			else
			{
				CustomScript.FireEvent("OnClick");
			}
		}
	}

	/// <summary>
	/// The held item used on this object: the script's OnItemUse event gets the item ID; without
	/// one the use is an ordinary click where the button was released (whose handler may look at
	/// the held item).
	/// </summary>
	public virtual void OnItemUse(string itemID)
	{
		if (CustomScript != null && CustomScript.HasEvent("OnItemUse"))
		{
			CustomScript.FireEvent("OnItemUse", itemID);
		}
		else
		{
			OnMouseClick(upSprite, upX, upY);
		}
	}

	// Pointer hooks; nothing by default.
	public virtual void OnMouseDown(Sprite sprite, float x, float y)
	{
	}

	public virtual void OnMouseDrag(Sprite sprite, float x, float y)
	{
	}

	public virtual void OnMouseEnter(Sprite sprite, float x, float y)
	{
	}

	public virtual void OnMouseExit(float x, float y)
	{
	}

	#endregion

	#region Names

	/// <summary>
	/// The hover name: the text of NameID, else of DefaultNameID when the text table has it, else
	/// empty.
	/// </summary>
	public virtual string ObjectName
	{
		get
		{
			if (!string.IsNullOrEmpty(NameID))
			{
				return TextBase.GetText(NameID);
			}
			string text = TextBase.GetRawText(DefaultNameID);
			return text != null ? text : string.Empty;
		}
	}

	/// <summary>
	/// The text ID tried when there is no NameID: the object's name.
	/// </summary>
	public virtual string DefaultNameID
	{
		get
		{
			return name;
		}
	}

	/// <summary>
	/// The hover name ID as a script set it; it is kept in the save.
	/// </summary>
	public string ScriptSetNameID
	{
		get
		{
			return scriptNameID;
		}
		set
		{
			scriptNameID = value;
			NameID = value;
		}
	}

	public string FullName
	{
		get
		{
			return Utils.GetFullName(transform);
		}
	}

	/// <summary>
	/// The name of its node in the scene's save: the object names from below its ScreenMaster
	/// down to it, joined with dots (for example "Desk.Drawer").
	/// </summary>
	public string SaveFileName
	{
		get
		{
			ScreenMaster sm = ScreenMaster;
			string path = name;
			for (Transform t = transform.parent; t != null && (sm == null || t != sm.transform); t = t.parent)
			{
				path = t.name + "." + path;
			}
			return path;
		}
	}

	#endregion

	#region Hierarchy

	/// <summary>
	/// The nearest ScreenObject above this one, or null.
	/// </summary>
	public ScreenObject Master
	{
		get
		{
			for (Transform t = transform.parent; t != null; t = t.parent)
			{
				ScreenObject so = t.GetComponent<ScreenObject>();
				if (so != null)
				{
					return so;
				}
			}
			return null;
		}
	}

	/// <summary>
	/// The ScreenMaster of its scene: on its own object or the nearest above.
	/// </summary>
	public ScreenMaster ScreenMaster
	{
		get
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				ScreenMaster sm = t.GetComponent<ScreenMaster>();
				if (sm != null)
				{
					return sm;
				}
			}
			return null;
		}
	}

	/// <summary>
	/// The ZoomView it lies in, or null.
	/// </summary>
	public ZoomView AssignedZoom
	{
		get
		{
			for (Transform t = transform.parent; t != null; t = t.parent)
			{
				ZoomView zoom = t.GetComponent<ZoomView>();
				if (zoom != null)
				{
					return zoom;
				}
			}
			return null;
		}
	}

	/// <summary>
	/// The first ScreenObject below this one (inactive ones too) with that name, or whose name
	/// matches the pattern when regex is set; null when there is none.
	/// </summary>
	public ScreenObject GetSubobject(string objectName, bool regex = false)
	{
		ScreenObject[] all = GetComponentsInChildren<ScreenObject>(true);
		for (int i = 0; i < all.Length; i++)
		{
			if (all[i] != this && NameMatches(all[i].name, objectName, regex))
			{
				return all[i];
			}
		}
		return null;
	}

	protected static bool NameMatches(string objectName, string pattern, bool regex)
	{
		if (regex)
		{
			return Regex.IsMatch(objectName, pattern);
		}
		return objectName == pattern;
	}

	#endregion

	#region Sprites and areas

	/// <summary>
	/// Its own sprites: on its object and below, but not under a nested ScreenObject (inactive ones
	/// too).
	/// </summary>
	public List<Sprite> AllSprites
	{
		get
		{
			if (_allSprites == null)
			{
				_allSprites = FindOwnSprites();
			}
			return _allSprites;
		}
	}

	protected List<Sprite> FindOwnSprites()
	{
		List<Sprite> list = new List<Sprite>();
		CollectSprites(transform, list);
		return list;
	}

	protected void CollectSprites(Transform t, List<Sprite> list)
	{
		list.AddRange(t.GetComponents<Sprite>());
		foreach (Transform child in t)
		{
			if (child.GetComponent<ScreenObject>() == null)
			{
				CollectSprites(child, list);
			}
		}
	}

	/// <summary>
	/// Finds its own sprites again (after sprites were added, moved or removed); GameMaster's map
	/// of sprites to objects follows.
	/// </summary>
	public void RecheckSprites()
	{
		bool wasReported = reported;
		if (wasReported)
		{
			GameMaster.ReportScreenObjectInactive(this);
		}
		_allSprites = FindOwnSprites();
		if (wasReported)
		{
			GameMaster.ReportScreenObjectActive(this);
		}
	}

	/// <summary>
	/// The first own sprite with that name (or matching the pattern when regex), else the first
	/// such sprite under a nested object; null when there is none.
	/// </summary>
	public Sprite GetSprite(string spriteName, bool regex = false)
	{
		List<Sprite> own = AllSprites;
		for (int i = 0; i < own.Count; i++)
		{
			if (own[i] != null && NameMatches(own[i].name, spriteName, regex))
			{
				return own[i];
			}
		}
		Sprite[] all = GetComponentsInChildren<Sprite>(true);
		for (int i = 0; i < all.Length; i++)
		{
			if (NameMatches(all[i].name, spriteName, regex))
			{
				return all[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Every own sprite with that name, or matching the pattern when regex.
	/// </summary>
	public List<Sprite> GetAllSprites(string pattern, bool regex)
	{
		List<Sprite> found = new List<Sprite>();
		List<Sprite> own = AllSprites;
		for (int i = 0; i < own.Count; i++)
		{
			if (own[i] != null && NameMatches(own[i].name, pattern, regex))
			{
				found.Add(own[i]);
			}
		}
		return found;
	}

	/// <summary>
	/// The world rectangle around its sprites: only the clickable ones when clickableOnly (all of
	/// them if none is), hidden ones only when includeHidden, those of nested ScreenObjects only
	/// when includeSubobjects. While the object is active, sprites on inactive objects are left
	/// out. With no sprite it is an empty rectangle at its position.
	/// </summary>
	public Rect GetArea(bool clickableOnly, bool includeHidden = false, bool includeSubobjects = false)
	{
		IList<Sprite> sprites = includeSubobjects ? (IList<Sprite>)GetComponentsInChildren<Sprite>(true) : AllSprites;
		bool active = gameObject.activeInHierarchy;
		bool found = false;
		Rect area = new Rect();
		for (int i = 0; i < sprites.Count; i++)
		{
			Sprite s = sprites[i];
			if (s == null || (clickableOnly && !s.IsClickable) || (!includeHidden && s.Hidden))
			{
				continue;
			}
			if (active && !s.gameObject.activeInHierarchy)
			{
				continue;
			}
			Rect r = s.ScreenRectangle;
			area = found ? Utils.RectangleUnion(area, r) : r;
			found = true;
		}
		if (!found)
		{
			if (clickableOnly)
			{
				return GetArea(false, includeHidden, includeSubobjects);
			}
			Vector3 pos = myTrans.position;
			return new Rect(pos.x, pos.y, 0f, 0f);
		}
		return area;
	}

	/// <summary>
	/// The world centre of its sprites' area; z is its own depth.
	/// </summary>
	public Vector3 Center
	{
		get
		{
			Rect area = GetArea(false);
			return new Vector3(area.x + area.width * 0.5f, area.y + area.height * 0.5f, myTrans.position.z);
		}
	}

	/// <summary>
	/// Adds an invisible, clickable area over its sprites (as near as the nearest of them) as a
	/// child named "Collider", and returns it.
	/// </summary>
	public Sprite CreateCollider()
	{
		Rect area = GetArea(false, true);
		float depth = myTrans.position.z;
		List<Sprite> own = AllSprites;
		for (int i = 0; i < own.Count; i++)
		{
			if (own[i] != null && (i == 0 || own[i].Depth < depth))
			{
				depth = own[i].Depth;
			}
		}
		GameObject go = new GameObject("Collider");
		go.layer = gameObject.layer;
		go.transform.parent = myTrans;
		go.transform.localScale = new Vector3(1f, 1f, 1f);
		go.transform.position = new Vector3(area.x + area.width * 0.5f, area.y + area.height * 0.5f, depth);
		Sprite collider = go.AddComponent<Sprite>();
		collider.IsArea = true;
		collider.IsClickable = true;
		collider.ScreenRectangle = area;
		RecheckSprites();
		return collider;
	}

	/// <summary>
	/// Moves its pivot (its position) to the centre of its sprites' area; the sprites stay where
	/// they are.
	/// </summary>
	public void Recenter()
	{
		Rect area = GetArea(false, true);
		Vector3 pos = myTrans.position;
		Vector3 newPos = new Vector3(area.x + area.width * 0.5f, area.y + area.height * 0.5f, pos.z);
		Vector3 offset = new Vector3(newPos.x - pos.x, newPos.y - pos.y, 0f);
		// A sprite on its own object moves with it, so its pivot takes the move back.
		Sprite[] onSelf = GetComponents<Sprite>();
		for (int i = 0; i < onSelf.Length; i++)
		{
			onSelf[i].ShiftPivot(offset);
		}
		Utils.SetPivot(myTrans, newPos);
	}

	#endregion

	#region States

	public string CurrentState
	{
		get
		{
			return currentState;
		}
		set
		{
			SetState(value, false);
		}
	}

	public bool HasState(string state)
	{
		return Array.IndexOf(States, state) >= 0;
	}

	/// <summary>
	/// Makes the state current: the child objects named after the other states go inactive, the
	/// one named after this state active (fading its sprites in unless instant).
	/// </summary>
	public void SetState(string state, bool instant)
	{
		if (state != null && !HasState(state))
		{
			Debug.LogWarning(name + " has no state " + state, this);
		}
		currentState = state;
		ApplyState(instant);
	}

	/// <summary>
	/// Back to the default (first) state.
	/// </summary>
	public void ResetState(bool instant)
	{
		SetState(States.Length > 0 ? States[0] : null, instant);
	}

	protected void ApplyState(bool instant)
	{
		List<Transform> children = new List<Transform>();
		foreach (Transform child in myTrans)
		{
			children.Add(child);
		}
		for (int i = 0; i < children.Count; i++)
		{
			GameObject part = children[i].gameObject;
			if (!HasState(part.name))
			{
				continue;
			}
			bool show = part.name == currentState;
			if (show == part.activeSelf)
			{
				continue;
			}
			part.SetActive(show);
			if (show && !instant && FadesAllowed && TimeToFade > 0f && part.activeInHierarchy)
			{
				Sprite[] sprites = part.GetComponentsInChildren<Sprite>();
				for (int j = 0; j < sprites.Length; j++)
				{
					AlphaFader fader = sprites[j].GetFader();
					float alpha = fader.IsFading ? fader.targetAlpha : sprites[j].SpriteColor.a;
					fader.SetFade(0f, alpha, TimeToFade);
				}
			}
		}
	}

	#endregion

	#region Enabling and fading

	/// <summary>
	/// False while the Enable and Sprite commands' DisableFade switches are set: everything is
	/// instant then.
	/// </summary>
	protected static bool FadesAllowed
	{
		get
		{
			return !GameCommands.EnableObject.DisableFade && !GameCommands.SpriteControll.DisableFade;
		}
	}

	/// <summary>
	/// Whether the object is on (an object fading out, and what lies in it, is already off).
	/// Setting it switches the object at once, ending any fade (FadeIn and FadeOut fade). Switching
	/// it registers or unregisters its sprites with GameMaster.
	/// </summary>
	public bool IsEnabled
	{
		get
		{
			if (!SelfEnabled)
			{
				return false;
			}
			// Nor is anything in an object that is fading out.
			for (ScreenObject m = Master; m != null; m = m.Master)
			{
				if (m.fadeMode == FadeMode.Out && m.deactivateOnFadeEnd)
				{
					return false;
				}
			}
			return true;
		}
		set
		{
			SetEnabledInstant(value);
		}
	}

	/// <summary>
	/// Its own on state (what the save keeps): active and not fading out to be disabled.
	/// </summary>
	protected bool SelfEnabled
	{
		get
		{
			return gameObject.activeSelf && !(fadeMode == FadeMode.Out && deactivateOnFadeEnd);
		}
	}

	/// <summary>
	/// Switches the object at once, ending any fade.
	/// </summary>
	protected void SetEnabledInstant(bool value)
	{
		StopFade();
		gameObject.SetActive(value);
	}

	/// <summary>
	/// Enables the object and fades its sprites from startAlpha (a share of their alpha) to full
	/// over TimeToFade, after delay seconds. An object already shown stays as it is; one fading
	/// goes on from where it is.
	/// </summary>
	public void FadeIn(float startAlpha = 0f, float delay = 0f)
	{
		if (gameObject.activeSelf && fadeMode == FadeMode.None && fadeSprites == null)
		{
			return;
		}
		if (!FadesAllowed || TimeToFade <= 0f)
		{
			SetEnabledInstant(true);
			return;
		}
		bool resume = fadeSprites != null;
		if (!resume)
		{
			CaptureAlphas();
		}
		gameObject.SetActive(true);
		if (!gameObject.activeInHierarchy)
		{
			StopFade();
			return;
		}
		if (!resume)
		{
			fadeLevel = Mathf.Clamp01(startAlpha);
		}
		fadeMode = FadeMode.In;
		fadeDelay = delay;
		ApplyFadeLevel();
	}

	/// <summary>
	/// Fades its sprites out over TimeToFade, then OnFadeOutEnd: their alpha comes back and the
	/// object is disabled (unless deactivate is false: then it stays on, faded out). At once when
	/// fades are off or it has not been on screen since it was enabled.
	/// </summary>
	public void FadeOut(bool deactivate = true)
	{
		if (!gameObject.activeSelf)
		{
			return;
		}
		deactivateOnFadeEnd = deactivate;
		if (fadeMode == FadeMode.Out)
		{
			return;
		}
		if (!FadesAllowed || TimeToFade <= 0f || !gameObject.activeInHierarchy || !onScreen)
		{
			if (fadeSprites == null)
			{
				CaptureAlphas();
			}
			fadeLevel = 0f;
			ApplyFadeLevel();
			EndFadeOut();
			return;
		}
		if (fadeSprites == null)
		{
			CaptureAlphas();
			fadeLevel = 1f;
		}
		fadeMode = FadeMode.Out;
		fadeDelay = 0f;
	}

	/// <summary>
	/// The end of a fade-out: the sprites get their alpha back and the object goes off, unless the
	/// fade-out was asked to keep it on.
	/// </summary>
	protected virtual void OnFadeOutEnd()
	{
		if (deactivateOnFadeEnd)
		{
			StopFade();
			gameObject.SetActive(false);
		}
	}

	protected void EndFadeOut()
	{
		fadeMode = FadeMode.None;
		OnFadeOutEnd();
	}

	protected void CaptureAlphas()
	{
		fadeSprites = new List<Sprite>(AllSprites);
		fadeAlphas = new List<float>(fadeSprites.Count);
		for (int i = 0; i < fadeSprites.Count; i++)
		{
			fadeAlphas.Add(fadeSprites[i] != null ? fadeSprites[i].SpriteColor.a : 1f);
		}
	}

	protected void ApplyFadeLevel()
	{
		if (fadeSprites == null)
		{
			return;
		}
		for (int i = 0; i < fadeSprites.Count; i++)
		{
			Sprite s = fadeSprites[i];
			if (s == null)
			{
				continue;
			}
			Color c = s.SpriteColor;
			c.a = fadeAlphas[i] * fadeLevel;
			s.SpriteColor = c;
			s.UpdateColor();
		}
	}

	/// <summary>
	/// Ends any fade with the sprites at their full alpha.
	/// </summary>
	protected void StopFade()
	{
		fadeMode = FadeMode.None;
		fadeDelay = 0f;
		if (fadeSprites != null)
		{
			fadeLevel = 1f;
			ApplyFadeLevel();
			fadeSprites = null;
			fadeAlphas = null;
		}
		fadeLevel = 1f;
	}

	#endregion

	#region Save, load, reset

	/// <summary>
	/// Its scene was loaded with no save node for it.
	/// </summary>
	public virtual void OnScreenReset()
	{
		OnCustomScreenReset();
	}

	// What a subclass adds to reset, load and save; nothing by default.
	public virtual void OnCustomScreenReset()
	{
	}

	public virtual void OnCustomLoad(XMLNode objectNode)
	{
	}

	public virtual void OnCustomSave(XMLNode objectNode)
	{
	}

	/// <summary>
	/// Restores what WriteSave wrote (enabled, state, script-set name, cursor), then OnCustomLoad.
	/// </summary>
	public void LoadFromSave(XMLNode objectNode)
	{
		// A zoom view is open only while GameMaster holds it as the current zoom, so one saved
		// open (an autosave or quit while it was up) loads closed.
		SetEnabledInstant(objectNode.FindIntValue("Enabled", 1) != 0 && !(this is ZoomView));
		string state = objectNode.FindValue("State", false);
		if (state != null && States.Length > 0)
		{
			SetState(state, true);
		}
		string nameID = objectNode.FindValue("NameID", false);
		if (nameID != null)
		{
			ScriptSetNameID = nameID;
		}
		string cursor = objectNode.FindValue("CursorType", false);
		if (!string.IsNullOrEmpty(cursor))
		{
			try
			{
				CursorType = (MouseCursor.MouseCursorType)Enum.Parse(typeof(MouseCursor.MouseCursorType), cursor);
			}
			catch (ArgumentException)
			{
				Debug.LogWarning("Unknown cursor type " + cursor + " in the save of " + FullName, this);
			}
		}
		OnCustomLoad(objectNode);
	}

	/// <summary>
	/// Writes its state into its (new, empty) node, then OnCustomSave.
	/// </summary>
	public void WriteSave(XMLNode objectNode)
	{
		objectNode.AddInt("Enabled", SelfEnabled ? 1 : 0);
		if (currentState != null)
		{
			objectNode.AddString("State", currentState);
		}
		if (scriptNameID != null)
		{
			objectNode.AddString("NameID", scriptNameID);
		}
		objectNode.AddString("CursorType", CursorType.ToString());
		OnCustomSave(objectNode);
	}

	#endregion
}
