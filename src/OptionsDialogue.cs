/*
 * Options window kept as a single static instance. It is opened and closed through the static Show
 * and Close, and its open state is polled through IsActive. Start finds the sliders and toggles by
 * child name and wires them to the music volume, sound volume and game settings. It then closes
 * the window silently and marks it initialized. After that, each enable copies the current
 * settings into the controls, and each Close saves the game.
 */
using UnityEngine;

public class OptionsDialogue : ScreenObject {
	protected Slider MusicSlider;
	protected Slider SoundsSlider;
	
	protected ScreenButton DifficultyButton;

	protected ToggleButton SubToggle;
	protected ToggleButton CurToggle;
	protected ToggleButton FullToggle;
	protected ToggleButton WideToggle;


	/// <summary>
	/// Assigned in Start, so before Start runs, Show and Close do nothing and IsActive reports
	/// false.
	/// </summary>
	protected static OptionsDialogue _instance;
	public static bool IsActive { get { return _instance != null ? _instance.IsEnabled : false; } }
	public static void Show() { if (_instance != null) {
			if (!_instance.IsEnabled)
				SoundManager.PlaySound(GameMaster.Instance.WindowOpenSound);
			_instance.IsEnabled = true; } }
	public static void Close(bool withSound = true) { if (_instance != null) {
			if (_instance.IsEnabled && withSound)
				SoundManager.PlaySound(GameMaster.Instance.WindowCloseSound);
			_instance.IsEnabled = false;
			// The Close(false) at the end of Start runs before initialized is set, so that first
			// close does not save.
			if (_instance.initialized)
				GameMaster.UpdateSaveGame(true);
		} }

	protected override void OnEnable() {
		base.OnEnable();
		// Skipped before Start has looked up the controls, since they are still null then.
		if (initialized) {
			MusicSlider.Value = MusicManager.MusicVolume;
			SoundsSlider.Value = SoundManager.Volume;
			UpdateDiffButton();
			SubToggle.Toggle = GameSettings.Subtitles;
			CurToggle.Toggle = GameSettings.CustomCursor;
			FullToggle.Toggle = GameSettings.FullScreen;
		}
	}

	protected void UpdateDiffButton() {
		DifficultyButton.LocalizedTextID = GameSettings.DifficultyLocalizedID;
	}

	protected bool initialized = false;

	protected override void Awake() {
		// Reparents to the grandparent before the base Awake runs.
		transform.parent = transform.parent.parent;
		base.Awake();
	}

	protected override void Start() {
		base.Start();

		_instance = this;

		ScreenButton button = GetSubobject("close_button", false) as ScreenButton;
		button.UserClick = (x) => Close(true);

		button = GetSubobject("buttonok", false) as ScreenButton;
		button.UserClick = (x) => Close(true);

		MusicSlider = GetSubobject("slider", false) as Slider;
		SoundsSlider = GetSubobject("slider2", false) as Slider;

		// Slider changes only reach the managers once Start has finished.
		MusicSlider.OnChange += (val) => { if (initialized) MusicManager.MusicVolume = val; };
		SoundsSlider.OnChange += (val) => { if (initialized) SoundManager.Volume = val; };

		DifficultyButton = GetSubobject("buttondifficulty", false) as ScreenButton;
		// Each press switches the difficulty and then refreshes the button label to the new
		// setting.
		DifficultyButton.UserClick += (x) => { GameSettings.SwitchDifficulty(); UpdateDiffButton(); };

		SubToggle = GetSubobject("toggle1", false) as ToggleButton;
		SubToggle.UserClick += (x) => GameSettings.Subtitles = x.Toggle;

		CurToggle = GetSubobject("toggle2", false) as ToggleButton;
		CurToggle.UserClick += (x) => GameSettings.CustomCursor = x.Toggle;
		// The custom cursor toggle is disabled on iPhone and Android builds.
		if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
			CurToggle.IsEnabled = false;

		FullToggle = GetSubobject("toggle3", false) as ToggleButton;
		FullToggle.UserClick += (x) => GameSettings.FullScreen = x.Toggle;

		// Starts hidden without playing the close sound.
		Close(false);
		initialized = true;
	}
}
