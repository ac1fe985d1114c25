using UnityEngine;
using Xunit;

/// <summary>
/// Every location reached by clicks from a new game (J9): the platform, the dock, the office, the
/// hall and the puzzles behind its doors; and the hints' way back through them (J19).
/// </summary>
public class ReachTests
{
	/// <summary>
	/// A new game on Normal, the key from the bench, the locker, then the dock, the office and the hall.
	/// </summary>
	private static GameHarness WalkToTheHall()
	{
		GameHarness game = new GameHarness();
		game.Run("wait 1", "click PlayButton", "wait 0.5", "click buttonnormal", "wait 12",
			"click BenchTrigger", "wait 1", "click Key", "wait 1", "move 500 30", "wait 1.5", "click Slot0", "click Locker", "wait 1",
			"click ToDock", "wait 1.5", "click ToOffice", "wait 1.5", "click ToHall", "wait 1.5");
		Assert.Equal("005_Hall", Application.loadedLevelName);
		return game;
	}

	[Fact]
	public void WalkFromThePlatformThroughTheOfficeAndTheHallToAPuzzleAndBack()
	{
		GameHarness game = WalkToTheHall();
		// Left unsolved, the gate lock keeps its tutorial out of the hall.
		game.Run("click ToGateLock", "wait 1.5", "click ToHall", "wait 1.5");
		Assert.False(TutorialWindow.IsActive);
		game.Run("click ToGateLock", "wait 1.5");
		Assert.Equal("015_GateLockPuzzle", Application.loadedLevelName);
		Assert.True(GameMaster.PuzzleActive);

		// Won, the puzzle no longer offers to be skipped.
		game.Run("click PartLeft", "wait 1", "click PartRight", "wait 1", "click PartRight", "wait 8");
		Assert.True(Object.FindObjectOfType<PuzzleGateLock>().Finished);
		Assert.False(TutorialWindow.IsActive);

		game.Run("click ToHall", "wait 1.5");
		Assert.Equal("005_Hall", Application.loadedLevelName);
	}

	[Fact]
	public void HintInTheHallShowsTheWayThroughTheOfficeToTheDock()
	{
		GameHarness game = WalkToTheHall();
		game.Run("wait 40", "move 500 30", "wait 1.5", "click Hint", "wait 0.6");
		Assert.Equal(HostCommands.FindSprite("ToOffice").ScreenRectangle, HostCommands.FindSprite("mark1").ScreenRectangle);
	}
}
