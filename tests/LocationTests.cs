/*
 * Plays 001_Platform and the scenes reached from it through GameHarness scripts. Tests start
 * either with a full new game or with AtPlatform, which loads the platform straight from the menu
 * with no save. Shared helpers act as a player does: holding items from inventory slots and
 * opening the locker. They also reach into the running game: finding live ScreenObjects by name,
 * compiling and firing one script line on the current location, and reading an object's node from
 * the save. Assertions then compare GameMaster state, HostCommands sprites and text, and saved XML
 * values.
 */
using GameCommands;
using UnityEngine;
using Xunit;

/// <summary>
/// J9 to J12 on 001_Platform: walking between locations, zoom views, the inventory and item
/// scenes, from the example's start, then the rules they rest on.
/// </summary>
public class LocationTests
{
	protected static void NewGame(GameHarness game)
	{
		// The 12 second wait lets the new game reach the platform before any click.
		game.Run("wait 1", "click PlayButton", "wait 0.5", "click buttonnormal", "wait 12");
	}

	/// <summary>
	/// Booted to the menu, then straight to the platform (no new game, no save yet).
	/// </summary>
	protected static GameHarness AtPlatform()
	{
		GameHarness game = new GameHarness();
		game.Run("wait 1");
		EngineHost.LoadScene("001_Platform");
		game.Run("wait 1");
		return game;
	}

	/// <summary>
	/// Takes the key from the bench and uses it on the locker, as a player does.
	/// </summary>
	protected static void OpenLocker(GameHarness game)
	{
		game.Run("click BenchTrigger", "wait 1", "click Key", "wait 1");
		PressSlot(game, "Slot0");
		game.Run("click Locker", "wait 1");
	}

	/// <summary>
	/// Brings the inventory bar up and presses a slot.
	/// </summary>
	protected static void PressSlot(GameHarness game, string slot)
	{
		// The hover at y 30 and the 1.5 second wait give the bar time to appear before the slot is
		// clicked.
		game.Run("move 500 30", "wait 1.5", "click " + slot);
	}

	protected static ScreenObject Find(string name)
	{
		// FindObjectsOfType returns only active objects, so an inactive ScreenObject gives null
		// here; with duplicate names the first one found wins.
		foreach (ScreenObject so in Object.FindObjectsOfType<ScreenObject>())
		{
			if (so.name == name)
			{
				return so;
			}
		}
		return null;
	}

	/// <summary>
	/// Runs one script line on the current location, as an object's event would.
	/// </summary>
	protected static void RunScript(string line)
	{
		ScreenMaster screen = ScreenMaster.GetCurrentMainScreen();
		Compiler cc = new Compiler(screen);
		// The line is wrapped in an "event Test" block and compiled against the first ScreenObject
		// under the current main screen.
		CodeClass code = cc.Compile(screen.GetComponentInChildren<ScreenObject>(), "event Test\n" + line + "\nend");
		// Post-compile tasks run before the event is fired.
		cc.RunPostCompileTasks();
		code.FireEvent("Test");
	}

	protected static XMLNode SavedObject(GameHarness game, string scene, string obj)
	{
		return game.Save.FindNode("SCENES").FindNode(scene).FindNode(obj);
	}

	#region J9 Walk between locations

	[Fact]
	public void WalkingToTheDockAndBackKeepsThePlatformAsItWasLeft()
	{
		GameHarness game = new GameHarness();
		NewGame(game);
		Assert.Null(HostCommands.FindSprite("ToDock"));
		OpenLocker(game);
		game.Run("click ToDock", "wait 1.5");

		Assert.Equal("002_Dock", Application.loadedLevelName);
		// While the player is at the dock, the save already holds the platform's Locker as Open,
		// and coming back restores it in the live scene.
		Assert.Equal("Open", SavedObject(game, "001_Platform", "Locker").FindValue("State"));

		game.Run("click ToPlatform", "wait 1.5");
		Assert.Equal("001_Platform", Application.loadedLevelName);
		Assert.Equal("Open", Find("Locker").CurrentState);
		Assert.NotNull(HostCommands.FindSprite("ToDock"));
	}

	[Fact]
	public void ExitClickedWithAHeldItemOnlyDropsTheItem()
	{
		GameHarness game = AtPlatform();
		// The key, given by PickItem and used on the locker, leaves the coin alone in Slot0.
		GameMaster.PickItem("Key");
		game.Run("wait 1");
		PressSlot(game, "Slot0");
		game.Run("click Locker", "wait 1");
		GameMaster.PickItem("Coin");
		game.Run("wait 1");
		PressSlot(game, "Slot0");
		Assert.Equal("Coin", GameMaster.HeldItemID);

		// The exit click with the coin held only drops it; the scene stays 001_Platform.
		game.Run("click ToDock", "wait 1.5");
		Assert.Null(GameMaster.HeldItemID);
		Assert.Equal("001_Platform", Application.loadedLevelName);
	}

	[Fact]
	public void ASecondLoadDuringTheFadeIsRefused()
	{
		GameHarness game = AtPlatform();
		GameMaster.LoadScene("002_Dock");
		// The second LoadScene during the first fade is ignored, and input stays off while the
		// fade runs; 1.5 seconds later the dock, not the menu, is loaded.
		GameMaster.LoadScene("MainMenu");
		Assert.False(GameMaster.Instance.InputActive);

		game.Run("wait 1.5");
		Assert.Equal("002_Dock", Application.loadedLevelName);
	}

	[Fact]
	public void GuardLeadsToTheDockAndReturnToPreviousComesBack()
	{
		GameHarness game = AtPlatform();
		// LockerOpen is set directly so the Guard click leads to the dock without playing the
		// locker steps.
		GameMaster.SetTrigger("LockerOpen", true);
		game.Run("click Guard", "wait 1.5");
		Assert.Equal("002_Dock", Application.loadedLevelName);

		// ReturnToPrevious, fired as a script line, goes back to 001_Platform.
		RunScript("ReturnToPrevious");
		game.Run("wait 1.5");
		Assert.Equal("001_Platform", Application.loadedLevelName);
	}

	#endregion

	#region J10 Zoom views

	[Fact]
	public void BenchOpensFromItsTriggerAndClosesWithItsButton()
	{
		GameHarness game = new GameHarness();
		NewGame(game);
		game.Run("click BenchTrigger", "wait 1");
		Assert.Equal("Bench", GameMaster.CurrentZoom.name);
		Assert.Contains(TextBase.GetText("DLG_Bench_Open"), HostCommands.Look());
		Assert.NotNull(HostCommands.FindSprite("Key"));

		// Closing with CloseButton hides the key and leaves BenchTrigger in its Searched state.
		game.Run("click CloseButton", "wait 1");
		Assert.Null(GameMaster.CurrentZoom);
		Assert.Null(HostCommands.FindSprite("Key"));
		Assert.Equal("Searched", Find("BenchTrigger").CurrentState);
	}

	[Fact]
	public void AClickBesideTheViewOrTakingTheKeyClosesIt()
	{
		GameHarness game = AtPlatform();
		// A click at 100 700, outside the bench view, closes it.
		game.Run("click BenchTrigger", "wait 1", "click 100 700", "wait 1");
		Assert.Null(GameMaster.CurrentZoom);

		game.Run("click BenchTrigger", "wait 1", "click Key", "wait 1");
		Assert.Null(GameMaster.CurrentZoom);
		Assert.True(GameMaster.HasItem("Key"));
	}

	[Fact]
	public void GuardOpensTheBenchByScriptOnceMet()
	{
		GameHarness game = AtPlatform();
		// GuardMet is set directly, so the Guard's script opens the bench zoom.
		GameMaster.SetTrigger("GuardMet", true);
		game.Run("click Guard", "wait 1");

		Assert.Equal("Bench", GameMaster.CurrentZoom.name);
	}

	[Fact]
	public void ClicksWaitUntilTheViewHasOpened()
	{
		GameHarness game = AtPlatform();
		// The key is clicked with no wait while the view is still opening; the click is dropped,
		// so the key stays on screen and out of the inventory.
		game.Run("click BenchTrigger", "click Key", "wait 1");

		Assert.False(GameMaster.HasItem("Key"));
		Assert.NotNull(HostCommands.FindSprite("Key"));
	}

	[Fact]
	public void ZoomSavedOpenLoadsClosed()
	{
		GameHarness game = AtPlatform();
		// Quits with the bench view open; continuing with PlayButton from the same SaveFolder
		// brings back the platform without that view.
		game.Run("click BenchTrigger", "wait 1", "quit");

		game = new GameHarness(game.SaveFolder);
		game.Run("wait 1", "click PlayButton", "wait 2", "click Guard", "wait 2");
		Assert.Null(HostCommands.FindSprite("CloseButton"));
		Assert.True(GameMaster.EvalTrigger("GuardMet"));
	}

	[Fact]
	public void EscapeClosesAZoomOfAHiddenObjectScene()
	{
		GameHarness game = new GameHarness();
		game.Run("wait 1");
		// Loads the station directly, without the dock.
		EngineHost.LoadScene("003_HOStation");
		game.Run("wait 1", "click Suitcase", "wait 1");
		Assert.NotNull(GameMaster.CurrentZoom);

		game.Run("key Escape", "wait 0.5");
		Assert.Null(GameMaster.CurrentZoom);
	}

	#endregion

	#region J11 Inventory

	[Fact]
	public void KeyFromTheBenchOpensTheLocker()
	{
		GameHarness game = new GameHarness();
		NewGame(game);
		// Coins are taken before the key, so Coin fills Slot0 and the key is pressed from Slot1.
		game.Run("click BenchTrigger", "wait 1", "click Coins", "wait 1", "click Key", "wait 1");
		PressSlot(game, "Slot1");
		Assert.Equal("Key", GameMaster.HeldItemID);

		game.Run("click Locker", "wait 1");
		Assert.Null(GameMaster.HeldItemID);
		Assert.Equal("Open", Find("Locker").CurrentState);
		// UpdateSaveGame writes the inventory: after the key is used, one Coin node remains with
		// Count 3, the bench's coin pickup.
		GameMaster.UpdateSaveGame();
		XMLNode inventory = game.Save.FindNode("Inventory");
		Assert.Equal(1, inventory.NodeCount);
		Assert.Equal("Coin", inventory.Nodes[0].FindValue("ID"));
		Assert.Equal(3, inventory.Nodes[0].FindIntValue("Count", 0));
	}

	[Fact]
	public void CoinsStackUpToTheirMostAndGivingTheHeldOneReleasesIt()
	{
		GameHarness game = AtPlatform();
		game.Run("click Bin", "wait 0.5");
		Assert.NotNull(HostCommands.FindSprite("Slot0"));

		// The coins picked as 3 and then 2 stack into one entry of 5.
		GameMaster.PickItem("Coin", null, 3);
		GameMaster.PickItemQuiet("Coin", 2);
		game.Run("wait 1");
		Assert.Equal(5, GameMaster.Instance.Inventory.GetItemCount("Coin"));
		Assert.Equal(1, GameMaster.Instance.Inventory.Count);

		PressSlot(game, "Slot0");
		// Giving the held coin to the Guard releases it, so 4 coins are saved. The key picked
		// twice adds a single node with no Count.
		game.Run("click Guard", "wait 0.5");
		Assert.Null(GameMaster.HeldItemID);
		GameMaster.PickItem("Key");
		GameMaster.PickItem("Key");
		GameMaster.UpdateSaveGame();
		XMLNode inventory = game.Save.FindNode("Inventory");
		Assert.Equal(2, inventory.NodeCount);
		Assert.Equal(4, inventory.Nodes[0].FindIntValue("Count", 0));
		Assert.Null(inventory.Nodes[1].FindNode("Count"));
	}

	[Fact]
	public void WrongItemKeepsItHeldAndRightClickOrEmptySpaceDropsIt()
	{
		GameHarness game = AtPlatform();
		GameMaster.PickItem("Coin");
		game.Run("wait 1");
		PressSlot(game, "Slot0");
		// The coin on the Locker gives WRONGITEM and stays held; a right click drops it.
		game.Run("click Locker", "wait 0.5");
		Assert.Contains(TextBase.GetText("WRONGITEM"), HostCommands.Look());
		Assert.Equal("Coin", GameMaster.HeldItemID);

		game.Run("rclick Locker");
		Assert.Null(GameMaster.HeldItemID);

		PressSlot(game, "Slot0");
		// Held again, a click on empty space at 500 600 drops it and leaves the Locker Closed.
		game.Run("wait 0.6", "click 500 600");
		Assert.Null(GameMaster.HeldItemID);
		Assert.Equal("Closed", Find("Locker").CurrentState);
	}

	#endregion

	#region J12 Item scenes

	[Fact]
	public void LetterOpensInItsSceneAndIsSavedWhenClosed()
	{
		GameHarness game = new GameHarness();
		NewGame(game);
		OpenLocker(game);
		// The letter, taken from the open locker, sits in Slot0; pressing it opens its item scene,
		// where Paper is not yet shown.
		game.Run("click Letter", "wait 1.5");
		PressSlot(game, "Slot0");
		Assert.NotNull(GameMaster.Instance.currentItemScene);
		Assert.Null(HostCommands.FindSprite("Paper"));

		// After half a second, clicking Paper unfolds it and shows DLG_Letter_Read without
		// anything being held.
		game.Run("wait 0.5", "click Paper", "wait 0.5");
		Assert.Null(GameMaster.HeldItemID);
		Assert.Contains(TextBase.GetText("DLG_Letter_Read"), HostCommands.Look());

		game.Run("click ItemSceneClose", "wait 0.5");
		Assert.Null(GameMaster.Instance.currentItemScene);
		Assert.Null(HostCommands.FindSprite("Paper"));
		// Closing the item scene saves Paper as Unfolded under the Item_Letter scene node.
		Assert.Equal("Unfolded", SavedObject(game, "Item_Letter", "Paper").FindValue("State"));
	}

	[Fact]
	public void ReopenedLetterKeepsItsStateAndFoldsAwayWhenClickedAgain()
	{
		GameHarness game = AtPlatform();
		GameMaster.PickItem("Letter");
		game.Run("wait 1");
		PressSlot(game, "Slot0");
		// Unfolded and closed once, then reopened; Paper keeps the Unfolded state.
		game.Run("wait 0.5", "click Paper", "click ItemSceneClose", "wait 0.5");
		PressSlot(game, "Slot0");
		game.Run("wait 0.5");
		Assert.Equal("Unfolded", Find("Paper").CurrentState);

		// Clicking it again folds it away and closes the item scene without a scene load, leaving
		// the player on the platform.
		game.Run("click Paper", "wait 0.5");
		Assert.Null(GameMaster.Instance.currentItemScene);
		Assert.False(GameMaster.LoadingScene);
		Assert.Equal("001_Platform", Application.loadedLevelName);
	}

	#endregion
}
