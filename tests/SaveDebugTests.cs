/*
 * Checks saving, the debug overlay and the auto testers by scripting a harness, then reading the
 * save XML through game.Save or the live game state. Developer mode is switched on by setting the
 * overlay's private flag through reflection, after which the overlay menus are driven with "gui"
 * commands and confirmation dialogs are answered with buttonok or buttoncancel. Logged temporarily
 * redirects Console output so that tests can search for the game's log messages.
 */
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Save and autosave (J31), the debug overlay (J37) and the auto tester (J38), from the example's
/// start.
/// </summary>
public class SaveDebugTests
{
	protected static void NewGame(GameHarness game)
	{
		// Starts a new game on Normal and waits 12 s for it to begin.
		game.Run("wait 1", "click PlayButton", "wait 0.5", "click buttonnormal", "wait 12");
	}

	/// <summary>
	/// What "-dev" as the first program argument does: IngameDebug's Awake sets its allowDebug.
	/// A test process's arguments are the test host's, so the test sets that field on the game's
	/// overlay instead.
	/// </summary>
	protected static void DeveloperMode()
	{
		// GetField is given the field's exact name and NonPublic with Instance flags; if the field
		// were renamed, made public or made static, it would return null and SetValue would throw.
		// The field is set on the IngameDebug component attached to GameMaster.Instance, so
		// GameMaster must already exist.
		FieldInfo allow = typeof(IngameDebug).GetField("allowDebug", BindingFlags.NonPublic | BindingFlags.Instance);
		allow.SetValue(GameMaster.Instance.GetComponent<IngameDebug>(), true);
	}

	/// <summary>
	/// From the main menu in developer mode, the overlay's chapter jump to that point, answered OK.
	/// </summary>
	protected static GameHarness JumpTo(string point)
	{
		GameHarness game = new GameHarness();
		// The one-second wait lets the main menu and GameMaster come up before DeveloperMode looks
		// them up, and BackQuote then opens the overlay.
		game.Run("wait 1");
		DeveloperMode();
		game.Run("key BackQuote");
		Jump(game, point);
		return game;
	}

	protected static void Jump(GameHarness game, string point)
	{
		// The 0.3 s wait lets the confirmation dialog appear before OK is clicked, and the 3 s
		// wait covers the load that follows.
		game.Run("gui DBG", "gui Chapter jump", "gui " + point, "wait 0.3", "click buttonok", "wait 3");
	}

	/// <summary>
	/// Runs the lines and gives back what the game logged meanwhile.
	/// </summary>
	protected static string Logged(GameHarness game, params string[] lines)
	{
		// Console.Out is swapped only for the duration of Run. The finally block restores it even
		// if Run throws, so later output is not lost into the temporary writer.
		TextWriter stdout = Console.Out;
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		try
		{
			game.Run(lines);
		}
		finally
		{
			Console.SetOut(stdout);
		}
		return log.ToString();
	}

	protected static string SavedState(XMLNode save, string scene, string obj)
	{
		// Looks up the object's State under SCENES and the scene's name; the key here has no
		// "SCENE" prefix, unlike the CurrentScene value.
		return save.FindNode("SCENES").FindNode(scene).FindNode(obj).FindValue("State");
	}

	// J31: save and autosave

	[Fact]
	public void AutosaveWritesEveryNodeAfterAMinute()
	{
		GameHarness game = new GameHarness();
		NewGame(game);
		game.Run("click Guard", "wait 2", "click Bin", "wait 1");
		// Before the autosave runs, the save has no CurrentScene at all.
		Assert.Null(game.Save.FindNode("CurrentScene"));

		game.Run("wait 50");
		XMLNode save = game.Save;
		Assert.Equal("SCENE001_Platform", save.FindValue("CurrentScene"));
		Assert.Equal("Empty", SavedState(save, "001_Platform", "Bin"));
		Assert.Equal("2", save.FindNode("Inventory").FindNode("Item").FindValue("Count"));
		Assert.NotNull(save.FindNode("Triggers").FindNode("GuardMet"));
		Assert.Equal("Amanda", save.FindNode("Profile").FindValue("Name"));
		Assert.Equal("Prologue", save.FindValue("CurrentChapter"));
		// For these nodes only their presence is checked, not their contents.
		foreach (string node in new string[] { "Clues", "Diary", "Tasks", "Hints", "Settings", "HintTimer" })
		{
			Assert.NotNull(save.FindNode(node));
		}
	}

	[Fact]
	public void OptionsClosedInALocationSaveItsProgress()
	{
		GameHarness game = new GameHarness();
		NewGame(game);
		// Escape opens the menu, and closing its options with OK writes the save without waiting
		// for the autosave.
		game.Run("click Bin", "wait 1", "key Escape", "wait 0.5", "click buttonoptions", "wait 0.5", "click buttonok", "wait 0.5");

		XMLNode save = game.Save;
		Assert.Equal("SCENE001_Platform", save.FindValue("CurrentScene"));
		Assert.Equal("Empty", SavedState(save, "001_Platform", "Bin"));
	}

	[Fact]
	public void EachSaveRewritesTriggersTimerAndCaseFromTheGameState()
	{
		GameHarness game = JumpTo("Chap1 start");
		// The case node follows the live DetectiveCaseHidden flag: it is written when the flag is
		// false and left out when it is true.
		GameMaster.Instance.AdventureHUD.DetectiveCaseHidden = false;
		game.Run("gui DBG", "gui Force Save");
		XMLNode save = game.Save;
		Assert.NotNull(save.FindNode("Triggers").FindNode("GuardMet"));
		Assert.NotNull(save.FindNode("CaseGained"));

		GameMaster.Instance.AdventureHUD.DetectiveCaseHidden = true;
		// Clicking GuardMet(ON) turns that trigger off before the second save, so a save that kept
		// the earlier nodes would still contain it.
		game.Run("gui Trigger", "gui GuardMet(ON)", "gui Back", "gui Force Save");
		save = game.Save;
		Assert.Null(save.FindNode("Triggers").FindNode("GuardMet"));
		Assert.NotNull(save.FindNode("Triggers").FindNode("LockerOpen"));
		Assert.Null(save.FindNode("CaseGained"));
		// Counts HintTimer nodes at the top level: exactly one after two saves, so a save does not
		// append a second one.
		int timers = 0;
		foreach (XMLNode node in save.Nodes)
		{
			if (node.Name == "HintTimer")
			{
				timers++;
			}
		}
		Assert.Equal(1, timers);
	}

	[Fact]
	public void WithNoProfileNothingIsSaved()
	{
		GameHarness game = new GameHarness();
		// Deleting the welcome screen's profile leaves no profile, and the 60 s wait covers an
		// autosave attempt, which only logs the error and writes no save_*.xml file.
		game.Run("wait 1", "click WelcomeButton", "wait 0.5", "click buttondelete", "wait 0.5");
		Assert.Equal(0, ProfileManager.ProfileCount);

		string log = Logged(game, "wait 60");
		Assert.Contains("[Error] Null save file name, not saving!", log);
		Assert.Empty(Directory.GetFiles(game.SaveFolder, "save_*.xml"));
	}

	// J37: debug overlay

	[Fact]
	public void DebugOverlayAddsTheChosenItem()
	{
		GameHarness game = new GameHarness();
		NewGame(game);
		DeveloperMode();
		game.Run("key BackQuote", "gui DBG", "gui Add item", "gui Rope", "wait 0.5");

		Assert.True(GameMaster.HasItem("Rope"));
	}

	[Fact]
	public void OverlayOpensOnlyInDeveloperModeAndBlocksTheGameWhileItsMenuIsOpen()
	{
		GameHarness game = new GameHarness();
		NewGame(game);
		// Without DeveloperMode the same keys and menu clicks add no item.
		game.Run("key BackQuote", "gui DBG", "gui Add item", "gui Rope");
		Assert.False(GameMaster.HasItem("Rope"));

		DeveloperMode();
		// While the overlay's menu is open, the click on Bin leaves it Full; after Close debug,
		// the same click empties it.
		game.Run("key BackQuote", "gui DBG", "click Bin", "wait 0.5");
		Assert.Equal("Full", Find("Bin").CurrentState);
		game.Run("gui Close debug", "click Bin", "wait 0.5");
		Assert.Equal("Empty", Find("Bin").CurrentState);

		// After Close debug, repeating the key and menu sequence still adds no Rope.
		game.Run("key BackQuote", "gui DBG", "gui Add item", "gui Rope");
		Assert.False(GameMaster.HasItem("Rope"));
	}

	[Fact]
	public void HidingTheOverlayWithBackQuoteGivesTheInputBack()
	{
		GameHarness game = new GameHarness();
		NewGame(game);
		DeveloperMode();
		// A second BackQuote hides the overlay, and the Bin click that follows reaches the game.
		game.Run("key BackQuote", "gui DBG", "wait 0.2", "key BackQuote", "click Bin", "wait 0.5");
		Assert.Equal("Empty", Find("Bin").CurrentState);
	}

	[Fact]
	public void EveryChapterJumpAsksFirstThenLoadsItsSaveOverAFreshOne()
	{
		GameHarness game = new GameHarness();
		game.Run("wait 1");
		DeveloperMode();
		// Turns DLGTutorial off through the trigger list, then cancels the jump's confirmation,
		// which leaves the game at the main menu.
		game.Run("key BackQuote", "gui DBG", "gui Trigger", "gui DLGTutorial(OFF)", "gui Back");
		game.Run("gui Chapter jump", "gui Chap1 finish", "wait 0.3", "click buttoncancel", "wait 1");
		Assert.Equal("MainMenu", Application.loadedLevelName);

		Jump(game, "Chap1 finish");
		Assert.Equal("002_Dock", Application.loadedLevelName);
		Assert.Equal("Tied", Find("Boat").CurrentState);
		Assert.True(GameMaster.EvalTrigger("BoatReady"));
		Assert.False(GameMaster.EvalTrigger("DLGTutorial"));
		Assert.True(GameMaster.HasClue("Ticket"));

		string[] points = { "Chap1 start", "Chap1 finish", "Chap2 start", "Chap2 end", "Chap3 start", "Chap3 end" };
		for (int i = 0; i < points.Length; i++)
		{
			// Resource DBGSave i belongs to points[i], so the two lists must stay in the same
			// order. The expected level is CurrentScene with its first five characters dropped, so
			// "SCENE002_Dock" gives "002_Dock".
			XMLNode data = TinyXmlReader.ReadDocumentFromResource("DBGData/DBGSave" + i).FindNode("ICARUSSAVEDGAME");
			string log = Logged(game, "gui DBG", "gui Chapter jump", "gui " + points[i], "wait 0.3", "click buttonok", "wait 3");
			Assert.DoesNotContain("[Error]", log);
			Assert.Equal(data.FindValue("CurrentScene").Substring(5), Application.loadedLevelName);
			Assert.Equal(data.FindValue("CurrentChapter"), GameMaster.CurrentChapter);
		}
	}

	[Fact]
	public void ResetLocationPutsBackTheSceneAndResetGameEverything()
	{
		GameHarness game = JumpTo("Chap1 start");
		// After Ticket and Rope are taken, Reset location restores their sprites and marks the
		// TakeTicket hint unused, but the inventory and clue are kept.
		game.Run("gui Close debug", "click Ticket", "click Rope", "wait 1");
		game.Run("gui DBG", "gui Reset location", "wait 0.3", "click buttonok", "wait 3");

		Assert.NotNull(HostCommands.FindSprite("Ticket"));
		Assert.NotNull(HostCommands.FindSprite("Rope"));
		Assert.False(Hints.HintManager.Instance.GetLocation("002_Dock").GetByID("TakeTicket").WasUsed);
		Assert.True(GameMaster.HasItem("Rope"));
		Assert.True(GameMaster.HasClue("Ticket"));

		// Reset game stays on the dock but clears items, clues and triggers, and removes the
		// SCENES node from the save.
		game.Run("gui DBG", "gui Reset game", "wait 0.3", "click buttonok", "wait 3");
		Assert.Equal("002_Dock", Application.loadedLevelName);
		Assert.False(GameMaster.HasItem("Rope"));
		Assert.False(GameMaster.HasClue("Ticket"));
		Assert.False(GameMaster.EvalTrigger("GuardMet"));
		Assert.Null(game.Save.FindNode("SCENES"));
	}

	[Fact]
	public void ListsSetTriggersCluesChapterDiariesItemsAndLocation()
	{
		GameHarness game = JumpTo("Chap1 start");
		// Each trigger entry's label shows its current value, and a click flips it: BoatReady(OFF)
		// becomes on and LockerOpen(ON) becomes off.
		game.Run("gui DBG", "gui Trigger", "gui BoatReady(OFF)", "gui LockerOpen(ON)", "gui Back");
		Assert.True(GameMaster.EvalTrigger("BoatReady"));
		Assert.False(GameMaster.EvalTrigger("LockerOpen"));

		// Clicking a clue's entry toggles it, so the second click removes the clue again.
		game.Run("gui Clues", "gui Footprint", "gui Back");
		Assert.True(GameMaster.HasClue("Footprint"));
		game.Run("gui Clues", "gui Footprint", "gui Back");
		Assert.False(GameMaster.HasClue("Footprint"));

		game.Run("gui Chapters", "gui Epilogue", "gui Back", "gui All diaries");
		Assert.Equal("Epilogue", GameMaster.CurrentChapter);
		Assert.True(GameMaster.HasDiaryEntry("Diary_Arrival"));
		Assert.True(GameMaster.HasDiaryEntry("Diary_Dock"));

		// Removing Coin through its entry leaves HasItem false while the Key just added stays.
		game.Run("gui Add item", "gui Key", "gui DBG", "gui Remove Item", "gui Coin(2/5)", "wait 0.5");
		Assert.False(GameMaster.HasItem("Coin"));
		Assert.True(GameMaster.HasItem("Key"));
		game.Run("gui DBG", "gui Clear Inventory", "wait 0.3", "click buttonok", "wait 0.5");
		Assert.False(GameMaster.HasItem("Key"));

		// Teleporting writes the dock's scene node into the save and loads the platform, where the
		// Locker shows Open.
		game.Run("gui DBG", "gui Teleport", "gui 001_Platform", "wait 3");
		Assert.Equal("001_Platform", Application.loadedLevelName);
		Assert.Equal("Open", Find("Locker").CurrentState);
		Assert.NotNull(game.Save.FindNode("SCENES").FindNode("002_Dock"));
	}

	[Fact]
	public void HintCheatKeepsTheHintMeterFull()
	{
		GameHarness game = JumpTo("Chap1 start");
		// After 21 s the hint points at Ticket (the marker's centre equals Ticket's), and the
		// timer is still above 20 afterwards.
		game.Run("gui DBG", "gui Hint cheat", "gui Close debug", "wait 21", "move 500 30", "wait 1.5", "click Hint", "wait 0.6");

		Assert.True(GameMaster.HintCheat);
		Assert.Equal(HostCommands.FindSprite("Ticket").ScreenRectangle.center, HostCommands.FindSprite("mark1").ScreenRectangle.center);
		Assert.True(GameMaster.Instance.HintTimer > 20f);
	}

	// J38: auto tester

	[Fact]
	public void HintTesterClicksTheHintTargetsUntilAKeyIsPressed()
	{
		GameHarness game = JumpTo("Chap1 start");
		string log = Logged(game, "gui DBG", "gui Autotesters", "gui Hint tester", "wait 3");
		Assert.Contains("Tester:Clicking Ticket", log);
		Assert.Contains("Tester:Clicking Rope", log);
		Assert.Contains("Tester:Secondary item Slot1", log);
		Assert.True(GameMaster.HasClue("Ticket"));
		Assert.Equal("Tied", Find("Boat").CurrentState);

		// After Space, the log captured over the next two seconds has the deactivation message and
		// no further "Tester:" lines.
		log = Logged(game, "key Space", "wait 2");
		Assert.Contains("Deactivating tester...", log);
		Assert.DoesNotContain("Tester:", log);
	}

	[Fact]
	public void RandomHintTesterClicksTheLocationsHintsInAnyOrder()
	{
		GameHarness game = JumpTo("Chap1 start");
		// The random tester runs for 3 s before Space stops it, which is enough for it to gain the
		// clue and set BoatReady.
		game.Run("gui DBG", "gui Autotesters", "gui Random hint tester", "wait 3", "key Space");
		Assert.True(GameMaster.HasClue("Ticket"));
		Assert.True(GameMaster.EvalTrigger("BoatReady"));
	}

	[Fact]
	public void TesterStopsAtTheMainMenuAndSkipsAPuzzle()
	{
		GameHarness game = new GameHarness();
		game.Run("wait 1");
		DeveloperMode();
		// Started from the main menu, the tester only logs a failure.
		string log = Logged(game, "key BackQuote", "gui DBG", "gui Autotesters", "gui Hint tester", "wait 2");
		Assert.Contains("[Error] TESTER FAILURE! Can't test main menu!", log);

		Jump(game, "Chap1 start");
		GameMaster.LoadScene("010_PaintPuzzle");
		game.Run("wait 1.5");
		Assert.True(GameMaster.PuzzleActive);
		// Inside an active puzzle the tester logs the skip and the puzzle mode ends.
		log = Logged(game, "gui DBG", "gui Autotesters", "gui Hint tester", "wait 1", "key Space");
		Assert.Contains("Tester:Puzzle active - skipping", log);
		Assert.False(GameMaster.PuzzleActive);
	}

	/// <summary>
	/// Returns the first ScreenObject with that exact name, or null if none matches.
	/// </summary>
	protected static ScreenObject Find(string name)
	{
		foreach (ScreenObject so in UnityEngine.Object.FindObjectsOfType<ScreenObject>())
		{
			if (so.name == name)
			{
				return so;
			}
		}
		return null;
	}
}
