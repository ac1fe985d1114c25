/*
 * Drives the main menu through a small state machine. Init waits for the animated intro to finish
 * before enabling the buttons. Confirming a difficulty then moves through PreIntro and Intro to
 * Loading a new game, while Menu and Loading share the default branch. Awake wires every button
 * and dialog callback. SubmenuActive is the shared switch that, while a dialog is open, shows the
 * black screen, disables the main buttons and enables camera zoom. Profile handling moves between
 * the name editor and the player selector: a new name creates a profile, and an existing name
 * opens the selector.
 */
using UnityEngine;

public class MainMenu : MonoBehaviour {
	public GameObject ArtData;
	public GameObject GUIData;
	public GameObject ParticleEffect;
	public GameObject Characters;
	public GameObject BlackScreen;
	public CreditsRoller Credits;
	public Animation AnimatedIntro;
	public AudioClip MenuMusic;

	/// <summary>
	/// Static flag read once the menu leaves Init; it is cleared before credits start, so they roll
	/// only once per request.
	/// </summary>
	public static bool ShowCredits = false;

	public ScreenButton CreditsButton;
	public ScreenButton ExitButton;
	public ScreenButton OptionsButton;
	public ScreenButton PlayButton;
	public ScreenObject MainButtons;
	public DifficultyDialogue Difficulty;
	public PlayerWelcomeButton WelcomeButton;
	public PlayerSelector PlayerSelector;
	public ProfileNameEdit PlayerNameEdit;

	private bool optionsActive;

	private enum MainMenuState {
		Init,
		Menu,
		PreIntro,
		Intro,
		Loading
	};

	private MainMenuState state = MainMenuState.Init;

	void ContinueGame() {
		string currentScene = GameMaster.CurrentSceneFromSaveFile();
		// An empty scene name in the save means no game is in progress, so a new game starts
		// through the difficulty dialog. The demo and full-game finish checks run before
		// continuing.
		if (string.IsNullOrEmpty(currentScene))
			ShowDifficulty();
		else if (GameMaster.FinishedDemo && GameMaster.IsDemoVersion) {
			HudMessage.ShowMessage("Finished", "You already finished the demo with this profile.", null, 0, HudMessage.MessageType.OK);
		} else if (GameMaster.FinishedGame) {
			HudMessage.ShowMessage("Finished", "You already finished the game with this profile.", null, 0, HudMessage.MessageType.OK);
		} else {
			GameMaster.ContinueGame();
		}
	}

	void StartCredits() {
		EnableBlackScreen = true;
		MainButtons.IsEnabled = false;
		Credits.StartRolling();
	}

	void Awake() {
        SoundManager.StopAllSounds();
		Credits.OnCreditsEnd += () => CreditsClosed();
		CreditsButton.UserClick = (x) => StartCredits();
		ExitButton.UserClick = (x) => {
			EnableBlackScreen = true;
			// The black screen stays up behind the question and is hidden again on any answer;
			// only OK quits.
			HudMessage.ShowMessage(TextBase.GetText("INGAME_QUIT"), TextBase.GetText("INGAME_QuitQuestion"), (int id, HudMessage.MessageType res) => {
				EnableBlackScreen = false;
				if (res == HudMessage.MessageType.OK)
					Application.Quit();
			}, 1, HudMessage.MessageType.OKCANCEL);
		};
		OptionsButton.UserClick = (x) => {
			SubmenuActive = true;
			optionsActive = true;
			OptionsDialogue.Show();
		};
		PlayButton.UserClick = (x) => ContinueGame();

		// x is true when a difficulty was confirmed; any other close just leaves the submenu.
		Difficulty.OnCloseDialogue = (bool x) => {
			if (x)
				StartIntro();
			else
				SubmenuActive = false;
		};

		WelcomeButton.MenuMaster = this;
		PlayerSelector.MenuMaster = this;
		PlayerNameEdit.OnFinished += (x) => {
			// An empty name is ignored, and the editor stays open.
			if (string.IsNullOrEmpty(PlayerNameEdit.Text))
				return;
			PlayerNameEdit.IsEnabled = false;
			if (ProfileManager.ProfileExists(PlayerNameEdit.Text))
				ShowPlayerSelector();
			else {
				ProfileManager.CreateProfile(PlayerNameEdit.Text);
				ProfileChanged();
			}
		};
		PlayerNameEdit.OnCanceled += (x) => {
			// Cancel does nothing until a valid profile exists, so the editor cannot be dismissed
			// without a profile.
			if (!ProfileManager.HasValidProfile)
				return;
			// createCallbackSelector records whether the editor was opened from the selector, so
			// cancelling returns there instead of to the menu.
			if (createCallbackSelector)
				ShowPlayerSelector();
			else
				SubmenuActive = false;
			PlayerNameEdit.IsEnabled = false;
		};

		PlayerNameEdit.IsEnabled = false;
		MainButtons.IsEnabled = false;
		EnableBlackScreen = false;
		Credits.IsEnabled = false;
	}

	bool EnableBlackScreen { get { return BlackScreen.activeSelf; } set { BlackScreen.SetActive(value); } }

	void Start() {
		if (MenuMusic != null)
			MusicManager.PlayMusic(MenuMusic);
	}

	void ToggleObject(GameObject go) {
		go.SetActive(!go.activeSelf);
	}

	public void CreditsClosed() {
		EnableBlackScreen = false;
		MainButtons.IsEnabled = true;
	}

	public AnimatedCharacter CharacterAnimation;

	void Update() {
		switch (state) {
			case MainMenuState.Init:
			// While the intro animation plays, the cursor is hidden by scaling it to 0.
			if (AnimatedIntro.isPlaying)
				MouseCursor.Instance.SetScale(0f);
			else {
				bool temp = MouseCursor.CustomCursor;
				MouseCursor.CustomCursor = false;
				MouseCursor.CustomCursor = temp;
				MouseCursor.Instance.SetScale(1f);
				state = MainMenuState.Menu;
				MainButtons.IsEnabled = true;
				
				// With no valid profile, the name editor opens immediately, marked as not coming
				// from the selector.
				if (!ProfileManager.HasValidProfile) {
					CreateNewPlayer(false);
				}
				if (ShowCredits) {
					ShowCredits = false;
					StartCredits();
				}
			}
			break;
			case MainMenuState.PreIntro:
			// The intro video waits until the black bar text from StartIntro is no longer active.
			if (!Blackbar.IsActive)
				PlayIntroVideo();
			break;
			case MainMenuState.Intro:
			// When the video ends, audio volume goes back to 1 and the new game starts loading.
			if (!FSMoviePlayer.IsPlaying) {
				FSMoviePlayer.AudioTrackVolume = 1f;
				GameMaster.StartNewGame();
				state = MainMenuState.Loading;
				SoundManager.StopAllSounds();
				Blackbar.ClearTexts();
			}
			break;
		default:
			// The options dialog closing is detected by polling IsActive each frame while
			// optionsActive is set.
			if (optionsActive && !OptionsDialogue.IsActive) {
				optionsActive = false;
				SubmenuActive = false;
			}
			break;
		}
	}

	void ShowDifficulty() {
		SubmenuActive = true;
		Difficulty.Show();
	}

	bool createCallbackSelector;

	public void CreateNewPlayer(bool fromSelector) {
		createCallbackSelector = fromSelector;
		SubmenuActive = true;
		PlayerNameEdit.Text = string.Empty;
		PlayerNameEdit.Show();
	}

	public void ShowPlayerSelector() {
		SubmenuActive = true;
		PlayerSelector.Show();
	}

	public void ProfileChanged() {
		SubmenuActive = false;
		WelcomeButton.UpdateName();
	}

	bool _submenu = false;
	bool SubmenuActive {
		get { return _submenu; }
		// The setter applies every side effect even when the value is unchanged.
		set {
			EnableBlackScreen = value;
			_submenu = value;
			MainButtons.IsEnabled = !value;
			SceneCamera.ZoomCameraEnabled = value;
		}
	}
	
	void StartIntro() {
		MusicManager.StopMusic();
		// Clearing SubmenuActive hides the black screen, so it is turned back on right after, set
		// to opaque black and moved to the HUD layer to cover the menu during the intro.
		SubmenuActive = false;
		MainButtons.IsEnabled = false;
		BlackScreen.SetActive(true);
		BlackScreen.GetComponent<Sprite>().SpriteColor = new Color(0f, 0f, 0f, 1f);
		BlackScreen.layer = LayerMask.NameToLayer("HUD");
		ArtData.SetActive(false);
		GameMaster.ShowBlackBar(TextBase.GetText("DLG_Intro_01"), "DLG_Intro_01");
		state = MainMenuState.PreIntro;
	}

	void PlayIntroVideo() {
		// Video audio plays at 0.6 during the intro; Update resets it to 1 when the video ends.
		FSMoviePlayer.AudioTrackVolume = 0.6f;
		GameMaster.PlayVideo("REM_V01", "REM_V01_audio", true);
		FSMoviePlayer.ShowSkipText = true;
		state = MainMenuState.Intro;
	}
}
