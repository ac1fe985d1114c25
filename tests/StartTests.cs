/*
 * Plays the main menu from a fresh start through GameHarness command lines (waits, clicks, typing,
 * keys, quit) and checks profiles, settings and save files, both on disk and in static game state.
 * The assembly attribute turns off parallel runs for all test classes, since they share static
 * state such as GameMaster, ProfileManager and EngineHost. Menu finds the live MainMenu each time
 * it is read, and NewGame plays from boot to the first location. A new GameHarness built on an
 * existing SaveFolder acts as a restart that reads what the previous run wrote.
 */
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The jobs of the main menu (J1 to J7), from the example's start.
/// </summary>
public class StartTests
{
	protected static MainMenu Menu
	{
		// Looked up on each read rather than cached, so it always reflects the menu of the harness
		// that is currently running.
		get { return Object.FindObjectOfType<MainMenu>(); }
	}

	protected static void NewGame(GameHarness game)
	{
		// One second for boot, then PlayButton and Normal difficulty, then twelve seconds for the
		// intro and the first location; the intro test below needs 0.5 plus 11 seconds.
		game.Run("wait 1", "click PlayButton", "wait 0.5", "click buttonnormal", "wait 12");
	}

	[Fact]
	public void BootShowsTheMainMenuAndRemembersTheProfile()
	{
		GameHarness game = new GameHarness();
		game.Run("wait 1");

		Assert.Equal(GameMaster.GameScreenType.MainMenu, GameMaster.Instance.CurrentScreenType);
		// A fresh harness starts with the profile Amanda, written to lastprofile.dat as plain
		// text.
		Assert.Equal("Amanda", File.ReadAllText(Path.Combine(game.SaveFolder, "lastprofile.dat")));
		Assert.Contains("text NameTextMesh: Amanda", HostCommands.Look());
		Assert.NotNull(HostCommands.FindSprite("PlayButton"));
	}

	[Fact]
	public void NewPlayerFromTheSelectorBecomesTheCurrentProfile()
	{
		GameHarness game = new GameHarness();
		// WelcomeButton opens the selector, buttonnew opens the name editor, and Return confirms
		// the typed name.
		game.Run("wait 1", "click WelcomeButton", "wait 0.5", "click buttonnew", "wait 0.5", "type Bob", "key Return", "wait 0.5");

		Assert.Equal("Bob", ProfileManager.CurrentProfileName);
		Assert.Contains("text NameTextMesh: Bob", HostCommands.Look());
		Assert.Equal("Bob", File.ReadAllText(Path.Combine(game.SaveFolder, "lastprofile.dat")));
	}

	[Fact]
	public void NameEditorIgnoresAnEmptyNameAndSendsAnExistingOneToTheSelector()
	{
		GameHarness game = new GameHarness();
		// Return with nothing typed leaves the editor open and adds no profile.
		game.Run("wait 1", "click WelcomeButton", "wait 0.5", "click buttonnew", "wait 0.5", "key Return", "wait 0.3");
		Assert.True(Menu.PlayerNameEdit.IsEnabled);
		Assert.Equal(1, ProfileManager.ProfileCount);

		// An existing name goes back to the selector instead of adding a second Amanda, so the
		// count stays at one.
		game.Run("type Amanda", "key Return", "wait 0.5");
		Assert.False(Menu.PlayerNameEdit.IsEnabled);
		Assert.True(Menu.PlayerSelector.IsEnabled);
		Assert.Equal(1, ProfileManager.ProfileCount);
	}

	[Fact]
	public void SelectorSwitchesAndDeletesProfilesAndAsksForANameWhenNoneIsLeft()
	{
		GameHarness game = new GameHarness();
		game.Run("wait 1", "click WelcomeButton", "wait 0.5", "click buttonnew", "wait 0.5", "type Bob", "key Return", "wait 0.5");
		// Player0 is the first listed profile, here Amanda.
		game.Run("click WelcomeButton", "wait 0.5", "click Player0", "click buttonok", "wait 0.5");
		Assert.Equal("Amanda", ProfileManager.CurrentProfileName);

		// Two deletes remove both profiles, and with none left the name editor opens.
		game.Run("click WelcomeButton", "wait 0.5", "click buttondelete", "wait 0.5", "click buttondelete", "wait 0.5");
		Assert.Equal(0, ProfileManager.ProfileCount);
		Assert.True(Menu.PlayerNameEdit.IsEnabled);
	}

	[Fact]
	public void EveryProfileMadeIsListedAfterARestart()
	{
		GameHarness game = new GameHarness();
		// Quit ends this run, so the second harness starts from whatever the first one left in the
		// same folder.
		game.Run("wait 1", "click WelcomeButton", "wait 0.5", "click buttonnew", "wait 0.5", "type Bob", "key Return", "wait 0.5", "quit");

		game = new GameHarness(game.SaveFolder);
		game.Run("wait 1");
		Assert.Contains("Amanda", ProfileManager.GetProfileNames());
		Assert.Contains("Bob", ProfileManager.GetProfileNames());
	}

	[Fact]
	public void NewGameAsksDifficultyShowsTheIntroAndLoadsTheFirstLocation()
	{
		GameHarness game = new GameHarness();
		game.Run("wait 1", "click PlayButton", "wait 0.5", "click buttonnormal", "wait 0.5");
		Assert.Contains(TextBase.GetText("DLG_Intro_01"), HostCommands.Look());

		// Together with the earlier 0.5 seconds, 11.5 seconds covers the intro and the load of
		// 001_Platform.
		game.Run("wait 11");
		Assert.Equal("001_Platform", Application.loadedLevelName);
		Assert.Equal(GameMaster.GameScreenType.NormalLocation, GameMaster.Instance.CurrentScreenType);
		Assert.Equal("Normal", game.Save.FindValue("Difficulty"));
	}

	[Fact]
	public void AnyKeySkipsTheIntroVideo()
	{
		GameHarness game = new GameHarness();
		game.Run("wait 1", "click PlayButton", "wait 0.5", "click buttoncasual");
		// Polls in 0.05-second steps, at most 300 of them (15 seconds), until the video starts, so
		// the test does not depend on its exact start time.
		for (int i = 0; i < 300 && !FSMoviePlayer.IsPlaying; i++)
		{
			game.Run("wait 0.05");
		}
		// After 0.6 seconds of playback, pressing Space has to stop the video within 0.1 seconds.
		game.Run("wait 0.6", "key Space", "wait 0.1");

		Assert.False(FSMoviePlayer.IsPlaying);
	}

	[Fact]
	public void ContinueLoadsTheSavedLocationWithItsObjectStates()
	{
		GameHarness game = new GameHarness();
		NewGame(game);
		// Picking up Key changes both the inventory and the Key object, and quit ends the run
		// before the restart below.
		game.Run("click BenchTrigger", "wait 1", "click Key", "wait 1", "quit");

		game = new GameHarness(game.SaveFolder);
		game.Run("wait 1", "click PlayButton", "wait 2");

		Assert.Equal("001_Platform", Application.loadedLevelName);
		Assert.True(GameMaster.HasItem("Key"));
		// The Key sprite is still absent after the restart, so the object's saved state came back
		// with the location.
		Assert.Null(HostCommands.FindSprite("Key"));
	}

	[Fact]
	public void OptionsWriteTheSettingsWhenClosed()
	{
		GameHarness game = new GameHarness();
		// The click at 480 524 targets a screen point, not a named object; the asserts expect
		// Normal difficulty, no Subtitles node and music volume 0.2 once the window is closed.
		game.Run("wait 1", "click OptionsButton", "wait 0.7", "click buttondifficulty", "click toggle1", "click 480 524", "click close_button", "wait 0.7");

		XMLNode settings = game.Save.FindNode("Settings");
		Assert.Equal("Normal", settings.FindValue("Difficulty"));
		Assert.Null(settings.FindNode("Subtitles"));
		// Compared to two decimal places.
		Assert.Equal(0.2f, settings.FindFloatValue("MusicVolume", 0f), 2);
		Assert.True(Menu.MainButtons.IsEnabled);
	}

	[Fact]
	public void CreditsRollAndTheMenuComesBack()
	{
		GameHarness game = new GameHarness();
		game.Run("wait 1", "click CreditsButton", "wait 1");
		Assert.Contains("Design", HostCommands.Look());
		Assert.False(Menu.MainButtons.IsEnabled);
		int ends = 0;
		// Subscribed after the roll has started, so the count covers only the end of this roll.
		Menu.Credits.OnCreditsEnd += () => ends++;

		// Twenty seconds lets the credits finish; the end event must fire exactly once and the
		// menu buttons must come back.
		game.Run("wait 20");
		Assert.True(Menu.MainButtons.IsEnabled);
		Assert.Equal(1, ends);
		Assert.DoesNotContain("Thanks", HostCommands.Look());

		// A second click shows the credits can roll again.
		game.Run("click CreditsButton", "wait 1");
		Assert.Contains("Design", HostCommands.Look());
	}

	[Fact]
	public void ExitAsksFirstThenSavesAndEndsTheRun()
	{
		GameHarness game = new GameHarness();
		// Cancelling the confirm box keeps the game running and gives the buttons back.
		game.Run("wait 1", "click ExitButton", "wait 0.5", "click buttoncancel", "wait 0.5");
		Assert.False(EngineHost.QuitRequested);
		Assert.True(Menu.MainButtons.IsEnabled);

		// Confirming requests the quit and writes the current profile's save as save_Amanda.xml.
		game.Run("click ExitButton", "wait 0.5", "click buttonok");
		Assert.True(EngineHost.QuitRequested);
		Assert.True(File.Exists(Path.Combine(game.SaveFolder, "save_Amanda.xml")));
	}
}
