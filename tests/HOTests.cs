/*
 * Drives the 003_HOStation scene with GameHarness scripts of clicks and waits, then checks the
 * outcome through GameMaster, HOScreen.HOMaster, the Blackbar text, HostCommands sprite lookups
 * and the XML save. Most tests start from StartInStation, which loads the station straight after
 * boot, and read saved progress through HOSaves. The end-to-end test walks in from 002_Dock
 * instead. Each test builds its own GameHarness, but settings such as GameSettings.Difficulty are
 * static and are set where a test depends on them. The waits after clicks give pickups, zooms and
 * fades time to finish before the next command or assertion.
 */
using UnityEngine;
using Xunit;

public class HOTests
{
	// Every listed item of 003_HOStation found the way it asks for: the flashlight on the shadow,
	// the suitcase zoom, the lamp used on the map, the gear put into the clock, the two tool marks.
	static readonly string[] FindEverything =
	{
		"click Flashlight", "click Shadow", "wait 1", "click ItemUmbrella", "wait 3",
		"click Suitcase", "wait 0.5", "click ItemWatch", "wait 3",
		"click ItemLamp", "wait 3", "click Lamp", "click ItemMap", "wait 3",
		"click ItemGear", "wait 3", "click Gear", "click Clock", "wait 1", "click ItemMedal", "wait 3",
		"click Fingerprint", "click ItemFingerprint", "wait 3",
		"click Blood", "click ItemBloodstain", "wait 4"
	};

	[Fact]
	public void FindingEveryListedItemFinishesTheSceneAndGoesBackToTheDock()
	{
		// Boots, then loads the dock directly and enters the station through ToHOStation as a
		// player would, so that finishing has a scene to send the player back to.
		GameHarness game = new GameHarness();
		game.Run("wait 1");
		EngineHost.LoadScene("002_Dock");
		game.Run("wait 1", "click ToHOStation", "wait 2");
		Assert.Equal(GameMaster.GameScreenType.HOScreen, GameMaster.Instance.CurrentScreenType);

		game.Run(FindEverything);

		// By the end of the last wait the finished scene has already returned to 002_Dock, put
		// HO_Station_Done in the black bar and written a Finished node under HOSaves.
		Assert.Equal("002_Dock", Application.loadedLevelName);
		Assert.Equal(TextBase.GetText("HO_Station_Done"), Blackbar.Text);
		Assert.NotNull(HOSaves(game).FindNode("Finished"));
		// A finished scene entered again sends the player straight back.
		game.Run("click ToHOStation", "wait 4");
		Assert.Equal("002_Dock", Application.loadedLevelName);
	}

	[Fact]
	public void ToolMarksAnswerOnlyToTheirTool()
	{
		GameHarness game = StartInStation();
		// With nothing held, a click on the shadow leaves it on screen.
		game.Run("click Shadow", "wait 1");
		Assert.NotNull(HostCommands.FindSprite("Shadow"));
		// The flashlight used on empty space at 450,450 gives the HOSCREEN_02_G message but stays
		// held, so the next click on the shadow removes it and leaves the hand at HOState.Empty.
		game.Run("click Flashlight", "click 450 450");
		Assert.Equal(TextBase.GetText("HOSCREEN_02_G"), Blackbar.Text);
		game.Run("click Shadow", "wait 1");
		Assert.Null(HostCommands.FindSprite("Shadow"));
		Assert.Equal(HOScreen.HOState.Empty, HOScreen.HOMaster.State);

		// Clicking Blood and then ItemFingerprint with an empty hand leaves the Print sprite in
		// place; the same click takes it only once the Fingerprint tool is held.
		game.Run("click Blood", "click ItemFingerprint", "wait 3");
		Assert.NotNull(HostCommands.FindSprite("Print"));
		game.Run("click Fingerprint", "click ItemFingerprint", "wait 3");
		Assert.Null(HostCommands.FindSprite("Print"));
		// The fingerprint tool stays in hand for the next mark; a right click puts it down.
		Assert.Equal(HOScreen.HOState.Finger, HOScreen.HOMaster.State);
		game.Run("rclick 450 450");
		Assert.Equal(HOScreen.HOState.Empty, HOScreen.HOMaster.State);
	}

	[Fact]
	public void ToolHeldOverTheFadingMarkInItsSlotTakesItOnce()
	{
		GameHarness game = StartInStation();
		// Print is clicked twice within its fade, 1.8 seconds after the tool touched the slot; the
		// saved Taken list must still hold ItemFingerprint exactly once.
		game.Run("click Fingerprint", "click ItemFingerprint", "wait 1.8", "click Print", "click Print", "wait 2");
		// Leaving through Back writes the scene's progress, which HOSaves then reads.
		game.Run("click Back", "wait 2");
		Assert.Equal("ItemFingerprint;", HOSaves(game).FindValue("Taken"));
	}

	[Fact]
	public void MagnifierMarksTheZoomThatClosesOnceEmptied()
	{
		GameHarness game = StartInStation();
		// The magnifier used on empty space adds a ZoomIcon sprite marking the zoom and puts the
		// tool back down.
		game.Run("click Magnifier", "click 450 450");
		Assert.Contains("sprite ZoomIcon", HostCommands.Look());
		Assert.Equal(HOScreen.HOState.Empty, HOScreen.HOMaster.State);

		game.Run("click Suitcase", "wait 0.5");
		Assert.Equal("SuitcaseZoom", GameMaster.CurrentZoom.name);
		// Taking the only item in SuitcaseZoom closes the zoom and removes the Suitcase sprite, so
		// the next magnifier use shows HOSCREEN_02_F instead.
		game.Run("click ItemWatch", "wait 3");
		Assert.Null(GameMaster.CurrentZoom);
		Assert.Null(HostCommands.FindSprite("Suitcase"));
		game.Run("click Magnifier", "click 450 450");
		Assert.Equal(TextBase.GetText("HOSCREEN_02_F"), Blackbar.Text);
	}

	[Fact]
	public void OpeningAZoomPutsDownTheHeldItemAndItsBackCatchesClicksBesideIt()
	{
		GameHarness game = StartInStation();
		// Opening the suitcase zoom while the lamp is held drops the lamp.
		game.Run("click ItemLamp", "wait 3", "click Lamp", "click Suitcase", "wait 0.5");
		Assert.Equal(HOScreen.HOState.Empty, HOScreen.HOMaster.State);
		// With the zoom open, the click on Lamp lands on the zoom's back and closes the zoom
		// instead of taking the lamp, so the following ItemMap click does not take the map.
		game.Run("click Lamp", "click ItemMap", "wait 3");
		Assert.NotNull(HostCommands.FindSprite("ItemMap"));
		Assert.Null(GameMaster.CurrentZoom);
	}

	[Fact]
	public void UsableItemsAreUsedUpOnWhatNeedsThem()
	{
		GameHarness game = StartInStation();
		// The map cannot be taken by a plain click.
		game.Run("click ItemMap", "wait 1");
		Assert.NotNull(HostCommands.FindSprite("ItemMap"));
		// After the lamp is taken, hovering its inventory entry shows the Lamp count text.
		game.Run("click ItemLamp", "wait 3", "move Lamp");
		Assert.Contains("text CountMesh: Lamp", HostCommands.Look());

		// The lamp on the clock gives WRONGITEM and stays held; the next click on ItemMap uses it
		// up, so both the map and the Lamp sprite disappear.
		game.Run("click Lamp", "click Clock");
		Assert.Equal(TextBase.GetText("WRONGITEM"), Blackbar.Text);
		game.Run("click ItemMap", "wait 3");
		Assert.Null(HostCommands.FindSprite("ItemMap"));
		Assert.Null(HostCommands.FindSprite("Lamp"));

		// The gear put into the clock reveals ItemMedal and is used up.
		game.Run("click ItemGear", "wait 3", "click Gear", "click Clock", "wait 1");
		Assert.NotNull(HostCommands.FindSprite("ItemMedal"));
		Assert.Null(HostCommands.FindSprite("Gear"));
	}

	[Fact]
	public void AUsableItemStaysUntilEveryAssemblySlotForItIsFilled()
	{
		GameHarness game = StartInStation();
		// Gives the clock a second assembly slot at run time: a clone of its first slot object,
		// parented to the clock. AssemblyItems now lists the same item twice, so one gear fills
		// only one of the two slots.
		HOItem clock = (HOItem)Utils.GetScreenObject(HostCommands.FindSprite("Clock").transform);
		GameObject secondSlot = (GameObject)Object.Instantiate(clock.AssemblyScreenItems[0].gameObject);
		secondSlot.transform.parent = clock.transform;
		clock.AssemblyItems = new HOItem[] { clock.AssemblyItems[0], clock.AssemblyItems[0] };
		clock.AssemblyScreenItems = new ScreenObject[] { clock.AssemblyScreenItems[0], secondSlot.GetComponent<ScreenObject>() };

		game.Run("click ItemLamp", "wait 3", "click Lamp", "click ItemMap", "wait 3", "click ItemGear", "wait 3", "click Gear", "click Clock", "wait 1");
		// After one use, the gear stays in inventory and no medal appears; the second use fills
		// the last slot, uses the gear up and reveals ItemMedal.
		Assert.NotNull(HostCommands.FindSprite("Gear"));
		Assert.Null(HostCommands.FindSprite("ItemMedal"));
		game.Run("click Gear", "click Clock", "wait 1");
		Assert.Null(HostCommands.FindSprite("Gear"));
		Assert.NotNull(HostCommands.FindSprite("ItemMedal"));
	}

	[Fact]
	public void HintsPointAtTheToolOrTheZoomTheNextItemNeeds()
	{
		GameHarness game = StartInStation();
		ScreenObject first;
		ScreenObject second;
		// GetHint returns true with two objects: at the start, the Shadow and the Flashlight it
		// needs.
		Assert.True(HOScreen.HOMaster.GetHint(out first, out second));
		Assert.Equal("Shadow", first.name);
		Assert.Equal("Flashlight", second.name);

		game.Run("click Flashlight", "click Shadow", "wait 1", "click ItemUmbrella", "wait 3");
		// Once the umbrella is found, the next item lies in the suitcase zoom, so the hint names
		// Suitcase and no second object.
		Assert.True(HOScreen.HOMaster.GetHint(out first, out second));
		Assert.Equal("Suitcase", first.name);
		Assert.Null(second);
	}

	[Fact]
	public void RapidMisclicksBlockInputForTheLengthOfTheMisclickSound()
	{
		GameHarness game = StartInStation();
		// Difficulty is fixed at Normal so the misclick counts below are measured under a single
		// setting.
		GameSettings.Difficulty = GameSettings.DifficultyType.Normal;
		// Twelve misclicks one second apart leave CustomInputBlocker off.
		for (int i = 0; i < 12; i++)
		{
			game.Run("click 450 450", "wait 1");
		}
		Assert.False(GameMaster.Instance.CustomInputBlocker);
		// Eleven quick misclicks in a row still leave it off.
		for (int i = 0; i < 11; i++)
		{
			game.Run("click 450 450");
		}
		Assert.False(GameMaster.Instance.CustomInputBlocker);

		// The twelfth quick misclick turns on the HUD black effect, and the suitcase click during
		// it opens no zoom; 1.1 seconds later the effect is gone and the same click opens the
		// zoom.
		game.Run("click 450 450", "click Suitcase");
		Assert.True(HOScreen.HOMaster.HUD.BlackEffectEnabled);
		Assert.Null(GameMaster.CurrentZoom);
		game.Run("wait 1.1", "click Suitcase");
		Assert.False(HOScreen.HOMaster.HUD.BlackEffectEnabled);
		Assert.NotNull(GameMaster.CurrentZoom);
	}

	[Fact]
	public void LeavingMidwaySavesWhatWasFoundAndComingBackRestoresIt()
	{
		GameHarness game = StartInStation();
		game.Run("click ItemLamp", "wait 3", "click Lamp", "click ItemMap", "wait 3", "click ItemGear", "wait 3");
		game.Run("click Back", "wait 2");
		Assert.Equal("002_Dock", Application.loadedLevelName);
		XMLNode saves = HOSaves(game);
		// Taken lists each ID followed by a semicolon in pickup order (lamp, map, gear); Used
		// holds only the lamp, which was spent on the map.
		Assert.Equal("ItemLamp;ItemMap;ItemGear;", saves.FindValue("Taken"));
		Assert.Equal("ItemLamp;", saves.FindValue("Used"));

		// On return the gear is back in inventory with its count text, while the used lamp and the
		// taken map stay gone.
		game.Run("click ToHOStation", "wait 2", "move Gear");
		Assert.Contains("text CountMesh: Gear", HostCommands.Look());
		Assert.Null(HostCommands.FindSprite("Lamp"));
		Assert.Null(HostCommands.FindSprite("ItemMap"));
	}

	/// <summary>
	/// Skips the dock: boots for a second, loads 003_HOStation directly and waits one more second
	/// for it to settle.
	/// </summary>
	static GameHarness StartInStation()
	{
		GameHarness game = new GameHarness();
		game.Run("wait 1");
		EngineHost.LoadScene("003_HOStation");
		game.Run("wait 1");
		return game;
	}

	static XMLNode HOSaves(GameHarness game)
	{
		return game.Save.FindNode("SCENES").FindNode("003_HOStation").FindNode("Screen").FindNode("HOSaves");
	}
}
