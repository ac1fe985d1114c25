using UnityEngine;
/// <summary>
/// Generic object / properties for storing, loading and saving game's options.
/// </summary>
public class GameSettings {
	public enum DifficultyType { Casual, Normal, Expert };

	protected static DifficultyType _difficulty = DifficultyType.Casual;
	/// <summary>
	/// Current game difficulty
	/// </summary>
	public static DifficultyType Difficulty {
		// Defaults to Casual until LoadSettings or SwitchDifficulty changes it.
		get { return _difficulty; }
		set {_difficulty = value; }
	}
	/// <summary>
	/// Localized current difficulty
	/// </summary>
	public static string DifficultyLocalizedID {
		get {
			// The Normal setting maps to the "Advanced" text key, so the stored name and the shown
			// name differ.
			switch(_difficulty) {
			case DifficultyType.Casual: 
			default: 
				return "INGAME_Difficulty_Casual";
			case DifficultyType.Expert:
				return "INGAME_Difficulty_Expert";				
			case DifficultyType.Normal:
				return "INGAME_Difficulty_Advanced";				
			}
		}
	}
	/// <summary>
	/// Go up in difficulty
	/// </summary>
	public static void SwitchDifficulty() {
		// Cycles Casual, Normal, Expert, then back to Casual; any unknown value moves to Normal.
		switch(_difficulty) {
		case DifficultyType.Casual: 
		default: 
			Difficulty = DifficultyType.Normal;
			break;
		case DifficultyType.Normal:
			Difficulty = DifficultyType.Expert;
			break;			
		case DifficultyType.Expert:
			Difficulty = DifficultyType.Casual;
			break;			
		}
	}
	/// <summary>
	/// Are subtitles enabled?
	/// </summary>
	public static bool Subtitles {
		get { return FSMoviePlayer.ShowSubtitles; }
		set { FSMoviePlayer.ShowSubtitles = value;}
	}
	/// <summary>
	/// Are custom cursors enabled?
	/// </summary>
	public static bool CustomCursor {
		get { 
			// Mobile platforms always report false here, whatever MouseCursor holds.
			if(Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android) {
				return false;
			}
			return MouseCursor.CustomCursor;
		}
		set { MouseCursor.CustomCursor = value;}
	}
	/// <summary>
	/// Is the game running in full screen?
	/// </summary>
	public static bool FullScreen {
		get { return Screen.fullScreen; }
		set {
			// Going into full screen sets the desktop resolution with it; leaving full screen, or
			// setting the same value again, only toggles the flag.
			if(!Screen.fullScreen && value) {
				Resolution res = Screen.currentResolution;
				Screen.SetResolution(res.width, res.height, true);
			} else {
				Screen.fullScreen = value;
			}
		}
	}
	/// <summary>
	/// Is the tutorial enabled?
	/// </summary>
	public static bool TutorialEnabled {
		get { return TutorialWindow.TutorialEnabled; }
		set { TutorialWindow.TutorialEnabled = value; }
	}
	
	/// <summary>
	/// Is old HUD locked?
	/// </summary>
	public static bool InventoryLocked {
		// Needs GameMaster.Instance and its AdventureHUD to exist, so defaults and loading can
		// only run after those are set up.
		get { return GameMaster.Instance.AdventureHUD.HudLocked; }
		set { GameMaster.Instance.AdventureHUD.HudLocked = value; }
	}
	/// <summary>
	/// Music volume
	/// </summary>
	public static float MusicVolume {
		get { return MusicManager.MusicVolume; }
		set { MusicManager.MusicVolume = value; }
	}
	/// <summary>
	/// Sound effects volume
	/// </summary>
	public static float SoundsVolume {
		get { return SoundManager.Volume; }
		set { SoundManager.Volume = value; }
	}
	/// <summary>
	/// Sets the options to defaults
	/// </summary>
	public static void SetToDefault() {
		// FullScreen, WideScreen and Difficulty are left unchanged here.
		InventoryLocked = false;
		Subtitles = true;
		if(Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android) {
			CustomCursor = false;
		} else {
			CustomCursor = true;	
		}
		SoundsVolume = 1.0f;
		MusicVolume = 0.6f;
		TutorialEnabled = true;
	}
	/// <summary>
	/// Load the option values from XML
	/// </summary>
	/// <param name="settings">XML node with options</param>
	public static void LoadSettings(XMLNode settings) {
		// Flags are stored as presence of a node, so a missing node reads as false; an older or
		// empty settings node turns every flag off.
		FullScreen = settings.FindNode("Fullscreen") != null;
		InventoryLocked = settings.FindNode("HudLocked")!=null;
		TutorialEnabled = settings.FindNode("TutorialEnabled")!=null;
		WideScreen = settings.FindNode("Widescreen")!=null;
		Subtitles = settings.FindNode("Subtitles") != null;
		CustomCursor = settings.FindNode("CustomCursor") != null;
		// Missing volumes fall back to the same values SetToDefault uses.
		MusicVolume = settings.FindFloatValue("MusicVolume",0.6f);
		SoundsVolume = settings.FindFloatValue("SoundsVolume",1.0f);		
		string dif = settings.FindValue("Difficulty");
		// Any missing or unknown difficulty text loads as Casual.
		switch(dif) {
		case "Normal":
			Difficulty = DifficultyType.Normal;
			break;
		case "Expert":
			Difficulty = DifficultyType.Expert;
			break;
		case "Casual":
		default:
			Difficulty = DifficultyType.Casual;
			break;
		}
	}
	/// <summary>
	/// For the future use, widescreen resulution not yet implemented
	/// </summary>
	public static bool WideScreen { get;set;}
	/// <summary>
	/// Checks difficulty against the current settings
	/// </summary>
	/// <param name="dif">Difficulty to compare</param>
	/// <returns></returns>
	public static bool DifficultyCheck(DifficultyType dif) {
		// Returns true when the current difficulty is below the given one: Normal is true only on
		// Casual, Expert is true on Casual and Normal, and Casual is never true.
		switch(dif) {
		case DifficultyType.Casual: 
			return false;
		case DifficultyType.Normal:
			return Difficulty == DifficultyType.Casual;
		case DifficultyType.Expert:
			return Difficulty != DifficultyType.Expert;
		default:
			return true;
		}
	}
	/// <summary>
	/// Saves the current options to an XML node
	/// </summary>
	/// <param name="holder">Location in the XML hierarchy to store it to</param>
	public static void SaveSettings(XMLNode holder) {
		// The old Settings node is removed first so flags turned off since the last save do not
		// stay behind.
		holder.DeleteNode("Settings",true);
		XMLNode settings = holder.FindOrCreateNode("Settings");
		if(InventoryLocked) {
			settings.AddNode("HudLocked");
		}
		if(WideScreen) {
			settings.AddNode("Widescreen");
		}
		if(FullScreen) {
			settings.AddNode("Fullscreen");
		}
		if(Subtitles) {
			settings.AddNode("Subtitles");
		}
		if(CustomCursor) {
			settings.AddNode("CustomCursor");
		}
		if(TutorialEnabled) {
			settings.AddNode("TutorialEnabled");
		}
		settings.AddFloat("MusicVolume",MusicVolume);
		settings.AddFloat("SoundsVolume",SoundsVolume);
		string dif = null;
		// These names must match the strings LoadSettings accepts, or the difficulty loads back as
		// Casual.
		switch(Difficulty) {
		case DifficultyType.Casual: 
		default: 
			dif = "Casual";
			break;
		case DifficultyType.Expert:
			dif = "Expert";				
			break;
		case DifficultyType.Normal:
			dif = "Normal";				
			break;
		}
		settings.AddString("Difficulty",dif);
		
	}
}
