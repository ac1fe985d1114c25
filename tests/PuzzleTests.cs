using UnityEngine;
using Xunit;

/// <summary>
/// The puzzle frame (J22) and the paint, pipes and rotator puzzles (J23 to J25), each in its own
/// location scene, reached from a new game as a travel to it does.
/// </summary>
public class PuzzleTests
{
	protected static GameHarness StartIn(string scene)
	{
		GameHarness game = new GameHarness();
		game.Run("wait 1", "click PlayButton", "wait 0.5", "click buttonnormal", "wait 12");
		GameMaster.LoadScene(scene);
		game.Run("wait 1.5");
		return game;
	}

	protected static XMLNode PuzzleNode(XMLNode save, string scene, string puzzle)
	{
		return save.FindNode("SCENES").FindNode(scene).FindNode(puzzle).FindNode("Puzzle");
	}

	/// <summary>
	/// A click on the dot X:Y of the paint puzzle's grid (60 apart from 392,504, Y downward).
	/// </summary>
	protected static string Dot(int x, int y)
	{
		return "click " + (392 + 60 * x) + " " + (504 - 60 * y);
	}

	/// <summary>
	/// The strokes drawn on the paint puzzle, as the player sees them.
	/// </summary>
	protected static int Strokes()
	{
		int count = 0;
		foreach (string line in HostCommands.Look().Split('\n'))
		{
			if (line.StartsWith("sprite Sprite [") && !line.Contains(" 0x0]"))
			{
				count++;
			}
		}
		return count;
	}

	/// <summary>
	/// How many sprites of that name the player sees.
	/// </summary>
	protected static int Seen(string spriteName)
	{
		return HostCommands.Look().Split(new string[] { "sprite " + spriteName + " [" }, System.StringSplitOptions.None).Length - 1;
	}

	protected static T Puzzle<T>() where T : PuzzleBase
	{
		return Object.FindObjectOfType<T>();
	}

	[Fact]
	public void PuzzleStartsByItselfAndGoesOnAfterSaveAndLoad()
	{
		GameHarness game = StartIn("010_PaintPuzzle");
		Assert.True(GameMaster.PuzzleActive);
		game.Run("move 500 30", "wait 1.5");
		Assert.Contains("HelpTextMesh: Join the dots", HostCommands.Look());

		game.Run(Dot(0, 0), Dot(4, 0), "quit");
		XMLNode puzzle = PuzzleNode(game.Save, "010_PaintPuzzle", "PaintPuzzle");
		Assert.NotNull(puzzle.FindNode("Running"));
		Assert.Equal("0:0;4:0;", puzzle.FindNode("Points").FindValue("Current"));

		game = new GameHarness(game.SaveFolder);
		game.Run("wait 1", "click PlayButton", "wait 2");
		Assert.True(GameMaster.PuzzleActive);
		Assert.Equal(1, Strokes());
		game.Run(Dot(4, 4), Dot(0, 4), "wait 0.1");
		Assert.Contains(TextBase.GetText("PUZZLE_Paint_Done"), HostCommands.Look());
		game.Run("quit");
		Assert.NotNull(PuzzleNode(game.Save, "010_PaintPuzzle", "PaintPuzzle").FindNode("Finished"));
	}

	[Fact]
	public void PaintPuzzleIsWonWhenThePathEqualsTheCorrectPath()
	{
		GameHarness game = StartIn("010_PaintPuzzle");
		game.Run(Dot(0, 0), Dot(4, 0), Dot(4, 4));
		Assert.False(Puzzle<PaintPuzzle>().Finished);

		game.Run(Dot(0, 4), "wait 0.1");
		Assert.True(Puzzle<PaintPuzzle>().Finished);
		Assert.NotNull(HostCommands.FindSprite("FinishedShape"));
		Assert.Contains(TextBase.GetText("PUZZLE_Paint_Done"), HostCommands.Look());
		Assert.False(GameMaster.PuzzleActive);

		game.Run("wait 3");
		Assert.Equal("005_Hall", Application.loadedLevelName);
	}

	[Fact]
	public void PipesPuzzleIsWonWhenEveryPipeIsPlaced()
	{
		GameHarness game = StartIn("011_PipesPuzzle");
		game.Run("click Select_fatlong", "click PipeA", "click PipeB", "click Select_thinshort");
		Assert.Null(HostCommands.FindSprite("OnGauge"));

		game.Run("click PipeC", "wait 0.1");
		Assert.True(Puzzle<PipesPuzzle>().Finished);
		Assert.NotNull(HostCommands.FindSprite("OnGauge"));
		Assert.Contains(TextBase.GetText("PUZZLE_Pipes_Done"), HostCommands.Look());
	}

	[Fact]
	public void RotatorPuzzleIsWonWhenTheRequiredIconsAreInPlace()
	{
		GameHarness game = StartIn("012_RotatorPuzzle");
		Assert.False(GameMaster.PuzzleActive);

		game.Run("click Lid", "wait 0.6");
		Assert.True(GameMaster.PuzzleActive);
		Assert.Equal(0, Seen("LIGHT"));
		// CircleA's start turn brought an icon onto its bottom slot.
		Assert.Contains("sprite Dark [592,264 40x40]", HostCommands.Look());

		game.Run("click 412 450", "wait 0.5");
		Assert.True(Puzzle<PuzzleRotator>().Finished);
		Assert.Equal(2, Seen("LIGHT"));
		Assert.Contains(TextBase.GetText("PUZZLE_Rotator_Done"), HostCommands.Look());
	}

	[Fact]
	public void HintButtonSkipsOnlyWithAFullSkipMeterWhichKeepsItsTimeAcrossAVisit()
	{
		GameHarness game = StartIn("010_PaintPuzzle");
		game.Run("move 500 30", "wait 60", "click Hint", "wait 0.1");
		Assert.False(Puzzle<PaintPuzzle>().Finished);

		game.Run("click ToHall", "wait 2");
		GameMaster.LoadScene("010_PaintPuzzle");
		game.Run("wait 1.5", "move 500 30", "wait 30", "click Hint", "wait 0.1");
		Assert.True(Puzzle<PaintPuzzle>().Finished);
		Assert.NotNull(HostCommands.FindSprite("FinishedShape"));

		game.Run("wait 3");
		GameMaster.LoadScene("010_PaintPuzzle");
		game.Run("wait 1.5", Dot(0, 0), Dot(4, 0));
		Assert.NotNull(HostCommands.FindSprite("FinishedShape"));
		Assert.False(GameMaster.PuzzleActive);
		Assert.Equal(0, Strokes());
	}

	[Fact]
	public void UndoTakesBackTheLastStrokeAndResetClearsThemAll()
	{
		GameHarness game = StartIn("010_PaintPuzzle");
		game.Run(Dot(0, 0), Dot(4, 0), Dot(4, 4), "move 500 30", "wait 1.5", "click PuzzleUndo");
		Assert.Equal(1, Strokes());

		// Undoing the first stroke takes its lone start dot too: either start dot may begin again.
		game.Run("rclick 500 300");
		Assert.Equal(0, Strokes());
		game.Run(Dot(0, 4), Dot(4, 4), Dot(4, 0));
		Assert.Equal(2, Strokes());

		game.Run("move 500 30", "wait 1.5", "click PuzzleReset");
		Assert.Equal(0, Strokes());
		Assert.True(GameMaster.PuzzleActive);
	}

	[Fact]
	public void PaintTakesStraightMovesFromAStartDotMergesALineAndWinsDrawnBackwards()
	{
		GameHarness game = StartIn("010_PaintPuzzle");
		// A point off the grid less than half a dot left of and above 0:0, then a dot; not a start
		// dot; then a start dot; then a move neither straight nor diagonal.
		game.Run("click 356 540", Dot(4, 0), Dot(2, 2), Dot(0, 4), Dot(1, 2));
		Assert.Equal(0, Strokes());

		game.Run(Dot(2, 4), Dot(4, 4));
		Assert.Equal(1, Strokes());

		game.Run(Dot(4, 0), Dot(0, 0), "wait 0.1");
		Assert.True(Puzzle<PaintPuzzle>().Finished);
	}

	[Fact]
	public void PipesTakeOnlyTheirTypeAndStayPlacedAcrossAVisit()
	{
		GameHarness game = StartIn("011_PipesPuzzle");
		Assert.NotNull(HostCommands.FindSprite("PuzzleReset"));
		Assert.Null(HostCommands.FindSprite("PuzzleUndo"));
		// PipeD is in place from the start, its leak covered.
		Assert.Equal(0, Seen("Leak"));

		game.Run("click Select_fatshort", "click PipeA");
		Assert.Equal(0, Seen("Placed"));
		game.Run("click Select_fatlong", "click PipeA");
		Assert.Equal(1, Seen("Placed"));

		game.Run("click ToHall", "wait 2");
		Assert.Equal("PipeA;", PuzzleNode(game.Save, "011_PipesPuzzle", "PipesPuzzle").FindValue("PlacedPipes"));
		GameMaster.LoadScene("011_PipesPuzzle");
		game.Run("wait 1.5");
		Assert.Equal(1, Seen("Placed"));
		// One fatlong pipe is left in stock, beside the one of each other type.
		Assert.Equal(6, Seen("Stock0"));

		game.Run("click Select_fatlong", "click PipeB", "click Select_thinshort", "click PipeC", "wait 0.1");
		Assert.True(Puzzle<PipesPuzzle>().Finished);
	}

	[Fact]
	public void RotatorIgnoresAClickWhileACircleTurnsAndKeepsItsTurnsAcrossAVisit()
	{
		GameHarness game = StartIn("012_RotatorPuzzle");
		game.Run("click Lid", "wait 0.6", "click 612 450", "click 412 450", "wait 0.5");

		game.Run("click ToHall", "wait 2");
		GameMaster.LoadScene("012_RotatorPuzzle");
		game.Run("wait 1.5");
		Assert.True(GameMaster.PuzzleActive);

		// Three more turns of A bring it back to the start; then B's turn solves it.
		game.Run("click 612 450", "wait 0.5", "click 612 450", "wait 0.5", "click 612 450", "wait 0.5");
		Assert.False(Puzzle<PuzzleRotator>().Finished);
		game.Run("click 412 450", "wait 0.5");
		Assert.True(Puzzle<PuzzleRotator>().Finished);
	}
}
