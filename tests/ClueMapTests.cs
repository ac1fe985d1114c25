/*
 * End-to-end xUnit tests that start a fresh GameHarness, drive it with scripted "wait", "click",
 * "move" and "quit" commands, then check the loaded scene, the screen as HostCommands.Look reports
 * it, GameMaster state and the saved XML. NewGame clicks through the menu into the first location,
 * and GoTo then loads a scene straight through GameMaster. The clue-board tests build on
 * OpenBoardWithTicket, so their clicks assume Chapter1 has started, the Ticket is in the bar and
 * the board is open. Some tests start a new harness on the same SaveFolder to check what survives
 * a restart.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// J15 (clues and the clue board), J20 (the map) and J39 (finishing the game or the demo), from
/// the example's start, on ClueBoard_Chapter1, GameMap and 099_Ending.
/// </summary>
public class ClueMapTests
{
	/// <summary>
	/// The 12-second wait lets the opening finish, so later steps begin in 001_Platform, which is
	/// the scene the map test returns to when it closes.
	/// </summary>
	private static GameHarness NewGame()
	{
		GameHarness game = new GameHarness();
		game.Run("wait 1", "click PlayButton", "wait 0.5", "click buttonnormal", "wait 12");
		return game;
	}

	/// <summary>
	/// Walks to a location as a transition does, and waits for its fade.
	/// </summary>
	private static void GoTo(GameHarness game, string scene)
	{
		// The scene is loaded directly instead of through clicks that lead there. The 1.5-second
		// wait covers the fade before the next command.
		GameMaster.LoadScene(scene);
		game.Run("wait 1.5");
	}

	/// <summary>
	/// At the dock: the notice starts Chapter1 (its message is clicked away), the ticket gives
	/// the Ticket clue, and the clue button opens the chapter's board.
	/// </summary>
	private static GameHarness OpenBoardWithTicket()
	{
		GameHarness game = NewGame();
		GoTo(game, "002_Dock");
		// The notice is clicked first because the clue button only appears within a chapter, and
		// "click background" dismisses its message. Moving the pointer to 500,30 raises the bar so
		// that ClueButton can be clicked.
		game.Run("click Notice", "wait 0.5", "click background", "click Ticket", "wait 1", "move 500 30", "wait 1.5", "click ClueButton", "wait 1.5");
		return game;
	}

	/// <summary>
	/// Slides the bar up and takes the clue in its first slot.
	/// </summary>
	private static void HoldFirstClue(GameHarness game)
	{
		game.Run("move 500 30", "wait 1.5", "click Slot0");
	}

	/// <summary>
	/// Scans FindObjectsOfType in its order and returns the first component with that name, or null
	/// if none has it. With duplicate names, the first one found wins.
	/// </summary>
	private static T Find<T>(string name) where T : Component
	{
		foreach (T c in Object.FindObjectsOfType<T>())
		{
			if (c.name == name)
			{
				return c;
			}
		}
		return null;
	}

	/// <summary>
	/// Found again on each access, so it follows the map scene currently loaded.
	/// </summary>
	private static MapGui Map
	{
		get { return Object.FindObjectOfType<MapGui>(); }
	}

	// J15

	[Fact]
	public void PlacingTheCluesFinishesTheBoard()
	{
		GameHarness game = OpenBoardWithTicket();
		Assert.Equal("ClueBoard_Chapter1", Application.loadedLevelName);

		// The notebook gives the Footprint clue into the bar, as a test below shows.
		game.Run("click Notebook", "wait 1");
		HoldFirstClue(game);
		// 260,520 is where the Ticket is taken, and placing it shows its description.
		game.Run("click 260 520", "wait 0.5");
		Assert.Contains(TextBase.GetText("CLUE_Ticket_Desc"), HostCommands.Look());
		// The clue held now is placed at 764,520, the spot that refuses the Ticket. The link
		// sprite and the Final Motive prove that both clues are in place.
		HoldFirstClue(game);
		game.Run("click 764 520", "wait 0.5");
		Assert.NotNull(HostCommands.FindSprite("TicketFootprintLink"));
		Assert.Equal(ClueBoardItem.ClueItemStatus.Final, Find<ClueBoardItem>("Motive").Status);

		// Five seconds for the solved message, then four more for the move to 099_Ending. After
		// that the save holds three clue nodes, each marked Placed.
		game.Run("wait 5");
		Assert.Contains(TextBase.GetText("CLUEBOARD_Solved"), HostCommands.Look());
		game.Run("wait 4");
		Assert.Equal("099_Ending", Application.loadedLevelName);
		XMLNode clues = game.Save.FindNode("Clues");
		Assert.Equal(3, clues.NodeCount);
		foreach (XMLNode clue in clues.Nodes)
		{
			Assert.Equal("True", clue.FindValue("Placed"));
		}
	}

	[Fact]
	public void WrongPlaceSaysSoAndTheClueStaysHeld()
	{
		GameHarness game = OpenBoardWithTicket();
		HoldFirstClue(game);
		// 764,520 is the wrong place for the Ticket. The short wait keeps the message on screen
		// for Look, and the clue stays held, outlined and unplaced.
		game.Run("click 764 520", "wait 0.3");

		Assert.Contains(TextBase.GetText("CLUEBOARD_Incorrect"), HostCommands.Look());
		Assert.Equal("Ticket", GameMaster.HeldItemID);
		Assert.Equal(ClueBoardItem.ClueItemStatus.Outline, Find<ClueBoardItem>("Ticket").Status);
		Assert.False(GameMaster.CluePlaced("Ticket"));
	}

	[Fact]
	public void ClueGivenOnTheBoardShowsAsOutlineAndInTheBarAtOnce()
	{
		GameHarness game = OpenBoardWithTicket();
		// The Footprint is Empty on the board before the notebook is clicked. Afterwards it is an
		// Outline and already sits in Slot1, next to the Ticket in Slot0.
		Assert.Equal(ClueBoardItem.ClueItemStatus.Empty, Find<ClueBoardItem>("Footprint").Status);

		game.Run("click Notebook", "wait 0.5");
		Assert.Equal(ClueBoardItem.ClueItemStatus.Outline, Find<ClueBoardItem>("Footprint").Status);
		Assert.Equal("Footprint", Find<InventorySlot>("Slot1").CurrentItem.ItemID);
		// While the item is only an outline, its NameID resolves to the hint text.
		Assert.Equal(TextBase.GetText("CLUE_Footprint_Hint"), TextBase.GetText(Find<ClueBoardItem>("Footprint").NameID));
	}

	[Fact]
	public void BoardHintPointsAtTheNotebookFirstThenAtTheHeldCluesPlace()
	{
		GameHarness game = OpenBoardWithTicket();
		ScreenObject first;
		ScreenObject second;
		// Before any clue has been taken, the first hint object is the Notebook. Once a clue is in
		// the bar, the hint pairs its place on the board, TicketPlace, with the slot that holds
		// it, Slot0.
		Assert.True(ClueBoard.Current.GetHint(out first, out second));
		Assert.Equal("Notebook", first.name);

		game.Run("click Notebook", "wait 0.5");
		Assert.True(ClueBoard.Current.GetHint(out first, out second));
		Assert.Equal("TicketPlace", first.name);
		Assert.Equal("Slot0", second.name);
	}

	[Fact]
	public void PlacedClueLeavesTheBarAndStaysPlacedAfterLeavingAndContinuing()
	{
		GameHarness game = OpenBoardWithTicket();
		HoldFirstClue(game);
		game.Run("click 260 520", "wait 0.5");
		// With nothing unassigned, the count badge (a sprite named by the count, "1" in a later
		// test) is gone instead of showing zero.
		Assert.Equal(0, GameMaster.Instance.UnassignedClues);
		Assert.Null(HostCommands.FindSprite("0"));

		// The clue button on the board leads back to the scene it was opened from.
		game.Run("move 500 30", "wait 1.5", "click ClueButton", "wait 1.5");
		Assert.Equal("002_Dock", Application.loadedLevelName);

		// A new harness on the same save folder acts as a restart. Play continues the save, and
		// the board shows the Ticket still Final.
		game = new GameHarness(game.SaveFolder);
		game.Run("wait 1", "click PlayButton", "wait 1.5", "move 500 30", "wait 1.5", "click ClueButton", "wait 1.5");
		Assert.Equal("ClueBoard_Chapter1", Application.loadedLevelName);
		Assert.Equal(ClueBoardItem.ClueItemStatus.Final, Find<ClueBoardItem>("Ticket").Status);
		Assert.Equal(0, GameMaster.Instance.UnassignedClues);
	}

	[Fact]
	public void ClueButtonIsOffOutsideChaptersWithABoardAndUnknownCluesAreRefused()
	{
		GameHarness game = NewGame();
		// Outside any chapter the bar has no clue button.
		game.Run("move 500 30", "wait 1.5");
		Assert.Null(HostCommands.FindSprite("ClueButton"));

		// The unknown ID is refused. Adding Ticket twice still counts as one unassigned clue once
		// Chapter1 is set.
		GameMaster.AddClue("Nope");
		GameMaster.AddClue("Ticket");
		GameMaster.AddClue("Ticket");
		Assert.False(GameMaster.HasClue("Nope"));
		GameMaster.SetChapter("Chapter1");
		Assert.Equal(1, GameMaster.Instance.UnassignedClues);
		// The button and its badge appear within a short wait after the chapter is set.
		game.Run("wait 0.2");
		Assert.NotNull(HostCommands.FindSprite("ClueButton"));
		Assert.NotNull(HostCommands.FindSprite("1"));
	}

	// J20

	[Fact]
	public void MapTakesThePlayerToAVisitedLocation()
	{
		GameHarness game = NewGame();
		GoTo(game, "002_Dock");
		// map1 in the bar opens GameMap. Visited locations and the current-location marker are
		// drawn, while 003_HOStation, never visited, is absent.
		game.Run("move 500 30", "wait 1.5", "click map1", "wait 1.5");
		Assert.Equal("GameMap", Application.loadedLevelName);
		string look = HostCommands.Look();
		Assert.Contains("sprite Loc_001_Platform", look);
		Assert.Contains("sprite CurrentLocation", look);
		Assert.DoesNotContain("Loc_003_HOStation", look);

		game.Run("click Loc_001_Platform", "wait 1.5");
		Assert.Equal("001_Platform", Application.loadedLevelName);
	}

	[Fact]
	public void LockedLocationIsShownButNotEntered()
	{
		GameHarness game = NewGame();
		GoTo(game, "002_Dock");
		// At the ending, a Barrier click locks the dock. The map still lists it, but clicking it
		// keeps GameMap open with a message and a Locked sprite, and the save lists SCENE002_Dock
		// under LockedScenes.
		GoTo(game, "099_Ending");
		game.Run("click Barrier");
		GameMaster.ShowMap();
		game.Run("wait 1.5", "click Loc_002_Dock", "wait 1.5");

		Assert.Equal("GameMap", Application.loadedLevelName);
		Assert.Contains(TextBase.GetText("INGAME_MAP_LOCATION_AVAILABLE"), HostCommands.Look());
		Assert.Contains("sprite Locked", HostCommands.Look());
		Assert.NotNull(game.Save.FindNode("LockedScenes").FindNode("SCENE002_Dock"));

		// A second Barrier click lets the dock be entered again.
		game.Run("click closebutton", "wait 1.5", "click Barrier");
		GameMaster.ShowMap();
		game.Run("wait 1.5", "click Loc_002_Dock", "wait 1.5");
		Assert.Equal("002_Dock", Application.loadedLevelName);
	}

	[Fact]
	public void MapOpensOnThePageOfTheLastLocationAndSkipsLockedPages()
	{
		GameHarness game = NewGame();
		// Opened from 010_PaintPuzzle, the map starts on the Puzzles page, and Next leads on to
		// the Station page.
		GoTo(game, "010_PaintPuzzle");
		GameMaster.ShowMap();
		game.Run("wait 1.5");
		Assert.Contains(TextBase.GetText("MAP_Puzzles"), HostCommands.Look());
		Assert.True(Map.NextButton.ButtonActive);
		game.Run("click Next");
		Assert.Contains(TextBase.GetText("MAP_Station"), HostCommands.Look());

		GoTo(game, "099_Ending");
		// Clicking Signal at the ending locks the Puzzles page. From the puzzle the map then opens
		// on Station with Next inactive, and the save lists Puzzles under LockedMaps.
		game.Run("click Signal");
		GoTo(game, "010_PaintPuzzle");
		GameMaster.ShowMap();
		game.Run("wait 1.5");
		Assert.Contains(TextBase.GetText("MAP_Station"), HostCommands.Look());
		Assert.False(Map.NextButton.ButtonActive);
		Assert.NotNull(game.Save.FindNode("LockedMaps").FindNode("Puzzles"));
	}

	[Fact]
	public void FastTravelLockKeepsTheMapShut()
	{
		GameHarness game = NewGame();
		GoTo(game, "099_Ending");
		// A Timetable click locks fast travel, so map1 leaves the scene unchanged and shows the
		// locked message. After buttonok, a second Timetable click lifts the lock and the map
		// opens.
		game.Run("click Timetable", "move 500 30", "wait 1.5", "click map1", "wait 1.5");
		Assert.Equal("099_Ending", Application.loadedLevelName);
		Assert.Contains(TextBase.GetText("GUI_MapLockedInfo"), HostCommands.Look());

		game.Run("click buttonok", "wait 0.5", "click Timetable", "move 500 30", "wait 1.5", "click map1", "wait 1.5");
		Assert.Equal("GameMap", Application.loadedLevelName);
	}

	[Fact]
	public void FastTravelLockSurvivesAContinueAndANewProfileStartsUnlocked()
	{
		GameHarness game = NewGame();
		GoTo(game, "099_Ending");
		// quit saves the lock, so the continued game still shows it, while a newly created profile
		// starts with fast travel unlocked.
		game.Run("click Timetable", "quit");

		game = new GameHarness(game.SaveFolder);
		game.Run("wait 1", "click PlayButton", "wait 1.5", "move 500 30", "wait 1.5", "click map1", "wait 1.5");
		Assert.Contains(TextBase.GetText("GUI_MapLockedInfo"), HostCommands.Look());

		ProfileManager.CreateProfile("Bob");
		Assert.False(GameMaster.FastTravelLocked);
	}

	[Fact]
	public void MapIsNeverTheSavedLocationAndCloseGoesBack()
	{
		GameHarness game = NewGame();
		// Even with the map open, the save names the platform as the current scene, and Next is
		// inactive on this page.
		GameMaster.ShowMap();
		game.Run("wait 1.5");
		GameMaster.UpdateSaveGame();
		Assert.Equal("SCENE001_Platform", game.Save.FindValue("CurrentScene"));
		Assert.False(Map.NextButton.ButtonActive);

		game.Run("click closebutton", "wait 1.5");
		Assert.Equal("001_Platform", Application.loadedLevelName);
	}

	// J39

	[Fact]
	public void FinishGameGoesToTheMenuWherePlaySaysItIsFinished()
	{
		GameHarness game = NewGame();
		GoTo(game, "099_Ending");
		// Clicking Train finishes the game. After 3.5 seconds the main menu is the screen and
		// GAMEFINISHED is in the save.
		game.Run("click Train", "wait 3.5");
		Assert.Equal(GameMaster.GameScreenType.MainMenu, GameMaster.Instance.CurrentScreenType);
		Assert.NotNull(game.Save.FindNode("GAMEFINISHED"));

		// Play then only shows the finished message and stays on MainMenu.
		game.Run("click PlayButton", "wait 0.5");
		Assert.Contains("You already finished the game", HostCommands.Look());
		Assert.Equal("MainMenu", Application.loadedLevelName);

		// Saved again, the flag stays one node.
		game.Run("quit");
		// Assert.Single with the predicate checks that exactly one top node is named GAMEFINISHED
		// after the second save.
		Assert.Single(game.Save.Nodes, delegate(XMLNode node) { return node.Name == "GAMEFINISHED"; });
	}

	[Fact]
	public void FinishedGameIsRememberedAfterARestart()
	{
		GameHarness game = NewGame();
		GoTo(game, "099_Ending");
		game.Run("click Train", "wait 3.5");

		// After a restart on the same folder, the flag still keeps Play on the menu with the
		// message.
		game = new GameHarness(game.SaveFolder);
		game.Run("wait 1", "click PlayButton", "wait 2");
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.Contains("You already finished the game", HostCommands.Look());
	}

	[Fact]
	public void FinishDemoDoesNothingInTheFullVersion()
	{
		GameHarness game = NewGame();
		GoTo(game, "099_Ending");
		// In the full version the poster changes nothing: no scene change, no HudMessage and no
		// demo flag.
		game.Run("click DemoPoster", "wait 1");

		Assert.Equal("099_Ending", Application.loadedLevelName);
		Assert.False(HudMessage.IsActive);
		Assert.False(GameMaster.FinishedDemo);
	}

	[Fact]
	public void DemoEndsWithAMessageThenQuitsAndPlaySaysTheDemoIsFinished()
	{
		GameHarness game = NewGame();
		// The demo flag is static and is set again on the new harness below before Play.
		GameMaster.IsDemoVersion = true;
		GoTo(game, "099_Ending");
		game.Run("click Train", "wait 2.5");
		Assert.Contains("Thank you for playing the demo", HostCommands.Look());

		// buttonok closes the message and asks the host to quit. Only DEMOFINISHED is saved, not
		// GAMEFINISHED.
		game.Run("click buttonok");
		Assert.True(EngineHost.QuitRequested);
		Assert.NotNull(game.Save.FindNode("DEMOFINISHED"));
		Assert.Null(game.Save.FindNode("GAMEFINISHED"));

		game = new GameHarness(game.SaveFolder);
		GameMaster.IsDemoVersion = true;
		game.Run("wait 1", "click PlayButton", "wait 0.5");
		Assert.Contains("You already finished the demo", HostCommands.Look());
	}
}
