/*
 * One clickable location on the map, tied to a transition scene and optional secondary scenes.
 * Awake finds its child sprites by name pattern and enables itself only if GameMaster reports the
 * scene as visited. It then adds generated markers under itself: a current-location icon, a hint
 * marker when any of its scenes has hints, and a lock icon when the location is locked. Marker
 * textures come from the MapGui found in the scene. Clicking a locked location shows a black-bar
 * message instead of loading the scene.
 */
using UnityEngine;

public class MapLocation : ScreenObject {
	private Sprite ActionAvailable;
	private Sprite CurrentLocation;
	private Sprite HoverSprite;

	public string TransitionScene;
	public string[] SecondaryLocations;
	public bool Ready = false;
	public bool Locked = false;
	public bool LogHintStatus;
	protected string cachedName;

	/// <summary>
	/// Matches the primary transition scene first, then each secondary location.
	/// </summary>
	public bool ContainsScene(string scene) {
		if (TransitionScene == scene)
			return true;
		foreach(string second in SecondaryLocations) {
			if (second == scene)
				return true;
		}
		return false;
	}

	public override void OnMouseEnter(Sprite sprite, float x, float y) {
		base.OnMouseEnter(sprite, x, y);
		HoverSprite.Hidden = false;
	}

	public override void OnMouseExit(float x, float y) {
		base.OnMouseExit(x, y);
		HoverSprite.Hidden = true;
	}

	public override void OnMouseClick(Sprite sprite, float x, float y) {
		if (Locked) {
			GameMaster.ShowBlackBar(TextBase.GetText("INGAME_MAP_LOCATION_AVAILABLE"), null);
			return;
		}
		if (string.IsNullOrEmpty(TransitionScene))
			return;
		GameMaster.LoadScene(TransitionScene, true);
	}

	protected override void Awake() {
		base.Awake();
		CursorType = MouseCursor.MouseCursorType.Up;
		ActionAvailable = GetSprite("_AA$", true);
		CurrentLocation = GetSprite("_CL$", true);

		MapGui mapGui = FindObjectOfType(typeof(MapGui)) as MapGui;
		// are we the current location?
		if (ContainsScene(GameMaster.LastLocation)) {
			PackedTexture tex = mapGui.CurrentIcon.spriteTexture;
			// Each generated marker is placed at its anchor sprite's centre with -5 added to z,
			// then recentred and parented to this location.
			Vector3 pos = CurrentLocation.Center + new Vector3(0f, 0f, -5f);
			Sprite cl = Sprite.CreateFromPackedTexture(tex, pos, tex.Width, tex.Height);
			cl.RecenterPivot();
			cl.transform.position = pos;
			cl.transform.parent = transform;
		}

		HoverSprite = GetSprite("_SEL$", true);
		HoverSprite.Hidden = true;

		CreateCollider();

		RecheckSprites();

		if (string.IsNullOrEmpty(TransitionScene)) {
			Debug.LogWarning("No scene set for " + name, this);
		} else {
			// are we active?
			Ready = GameMaster.LocationVisited(TransitionScene);
			IsEnabled = Ready;
		}

		// add a sparkle if we have an action
		bool hasHint = false;
		// Hints are only checked for enabled locations. ReportFoundAction is switched on around
		// these queries only when LogHintStatus is set, and is cleared afterwards.
		if (IsEnabled) {
			Hints.HintManager hm = Hints.HintManager.Instance;
			if (LogHintStatus)
				Hints.HintLocation.ReportFoundAction = true;
			
			hasHint = hm.HasHints(TransitionScene);
			if (LogHintStatus)
				Debug.Log(TransitionScene + " has hint: " + hasHint);
			foreach (string secondary in SecondaryLocations) {
				bool secondaryHas = hm.HasHints(secondary);
				if (LogHintStatus)
					Debug.Log(secondary + " has hint: " + secondaryHas);
				// The hint marker shows if the primary scene or any secondary scene has hints.
				hasHint = hasHint || secondaryHas;
			}
			Hints.HintLocation.ReportFoundAction = false;
		}

		if (hasHint) {
			PackedTexture tex = mapGui.ActionIcon.spriteTexture;
			Vector3 pos = ActionAvailable.Center + new Vector3(0f, 0f, -5f);
			Sprite acts = Sprite.CreateFromPackedTexture(tex, pos, tex.Width, tex.Height);
			acts.RecenterPivot();
			acts.transform.position = pos;
			acts.transform.parent = transform;
		}
		// lock a map location?
		Locked = GameMaster.LocationLocked(TransitionScene);
		if (Locked) {
			PackedTexture tex = mapGui.LockedIcon.spriteTexture;
			Vector3 pos = HoverSprite.Center + new Vector3(0f, 0f, -5f);
			Sprite locked = Sprite.CreateFromPackedTexture(tex, pos, tex.Width, tex.Height);
			locked.RecenterPivot();
			locked.transform.position = pos;
			locked.transform.parent = transform;
		}
	}

	public override string ObjectName {
		get {
			if (!string.IsNullOrEmpty(NameID))
				return base.ObjectName;
			// When NameID is empty, the raw text for DefaultNameID is cached. If that text is
			// missing, "TMP: " plus the scene name is cached instead, so the warning is logged
			// only once.
			if (cachedName == null) {
				cachedName = TextBase.GetRawText(DefaultNameID);
				if (string.IsNullOrEmpty(cachedName)) {
					Debug.LogWarning("Missing text for transition " + FullName, this);
					cachedName = "TMP: " + TransitionScene;
				}
			}
			return cachedName;
		}
	}

	/// <summary>
	/// Builds the text key as "SCENEWALK_" plus the transition scene name.
	/// </summary>
	public override string DefaultNameID { get { return "SCENEWALK_" + TransitionScene; } }

	protected override void Reset() {
		base.Reset();
		// These are the Reset defaults; Awake sets the cursor to Up at runtime.
		CursorType = MouseCursor.MouseCursorType.Look;
		DontShowSparkle = true;
	}
}
