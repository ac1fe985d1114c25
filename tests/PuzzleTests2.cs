/*
 * Reaches each puzzle scene by running a new game and then loading the scene directly, drives it
 * with scripted harness commands, and asserts on the puzzle components and on what the harness's
 * Look reports. Persistence tests go through QuitAndContinue, which quits and then builds a fresh
 * harness on the same save folder, so every check made after it reads state restored from the
 * save. The IQ helpers pick a choice by whether its text appears in the fixed answer list, so they
 * never depend on the order in which choices are laid out.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>
/// The assembler, cypher, gate-lock, pairs and IQ-test puzzles (J26 to J30), each in its own
/// location scene, started after a new game.
/// </summary>
public class PuzzleTests2
{
	// The right answers of the IQ test scene: no wrong choice there is one of them.
	protected static readonly string[] IQAnswers = { "4", "8", "D", "20", "W", "12" };

	/// <summary>
	/// Loads the scene only after the menu sequence of a new game has run, so the puzzle is entered
	/// from a started game rather than from the main menu; the final one-second wait gives the
	/// loaded scene time to come up before any assertion.
	/// </summary>
	protected static GameHarness StartIn(string scene)
	{
		GameHarness game = new GameHarness();
		game.Run("wait 1", "click PlayButton", "wait 0.5", "click buttonnormal", "wait 12");
		EngineHost.LoadScene(scene);
		game.Run("wait 1");
		return game;
	}

	/// <summary>
	/// Quits (which saves) and starts again on the same saves with Continue.
	/// </summary>
	protected static GameHarness QuitAndContinue(GameHarness game)
	{
		game.Run("quit");
		// The new harness reuses the old one's save folder, so Play continues from the save that
		// the quit just wrote; callers must assign the returned harness, as every test here does.
		game = new GameHarness(game.SaveFolder);
		game.Run("wait 1", "click PlayButton", "wait 3");
		return game;
	}

	/// <summary>
	/// Does a linear search over the objects of type T that Unity returns, matching on the exact
	/// name and returning the first hit. It returns null when nothing matches, so a misspelled name
	/// makes the caller's member access throw instead of producing an assertion failure.
	/// </summary>
	protected static T Find<T>(string name) where T : Component
	{
		foreach (T found in UnityEngine.Object.FindObjectsOfType<T>())
		{
			if (found.name == name)
			{
				return found;
			}
		}
		return null;
	}

	/// <summary>
	/// The IQ test's choice showing the right answer (or a wrong one).
	/// </summary>
	protected static string IQChoice(bool right)
	{
		// Uses the first IQTest found and returns the first selection whose text's membership in
		// IQAnswers equals the requested flag. For example, with choice texts "4" and "7", true
		// gives the "4" choice's name and false gives the "7" one. If nothing qualifies it returns
		// null, and the click command then names no object.
		foreach (IQSelection sel in UnityEngine.Object.FindObjectOfType<IQTest>().Selections)
		{
			if ((Array.IndexOf(IQAnswers, sel.Text) >= 0) == right)
			{
				return sel.name;
			}
		}
		return null;
	}

	[Fact]
	public void AssemblerWinsWhenEveryPieceIsOnItsSpot()
	{
		GameHarness game = StartIn("013_AssemblerPuzzle");
		// The 0.6 s waits let the piece be picked up before the drop click. PieceB needs the right
		// click at its spot to turn it before the drop, and the final wait lets the placing finish
		// before Finished is read.
		game.Run("click PieceA", "wait 0.6", "click 450 450", "click PieceB", "wait 0.6", "rclick 570 450", "click 570 450", "wait 1");

		Assert.True(UnityEngine.Object.FindObjectOfType<PuzzleAssembler>().Finished);
		Assert.False(GameMaster.PuzzleActive);
		Assert.Contains("text TextMesh: The pieces fit together.", HostCommands.Look());
	}

	[Fact]
	public void AssemblerPieceTurnedWrongOrOffItsSpotStaysLooseAndResetPutsItBack()
	{
		GameHarness game = StartIn("013_AssemblerPuzzle");
		// PieceB lies a quarter turn off: dropped on its spot unturned it is not placed.
		game.Run("click PieceB", "wait 0.6", "click 570 450", "click PieceA", "wait 0.6", "click 520 450", "wait 0.5");
		PuzzleAssembler puzzle = UnityEngine.Object.FindObjectOfType<PuzzleAssembler>();
		Assert.Equal(0, puzzle.PlacedCount);
		Assert.False(Find<PuzzleAssemblerPiece>("PieceB").IsPlaced);
		// A loose piece stays where it was dropped, keeping its z of 20, rather than snapping
		// back.
		Assert.Equal(new Vector3(570, 450, 20), Find<PuzzleAssemblerPiece>("PieceB").transform.position);
		Assert.False(Find<PuzzleAssemblerPiece>("PieceA").IsPlaced);

		// Reset puts PieceA back at its starting position and PieceB back at its starting
		// 90-degree turn, and the puzzle stays active afterwards.
		game.Run("click PuzzleReset", "wait 0.5");
		Assert.Equal(new Vector3(200, 150, 20), Find<PuzzleAssemblerPiece>("PieceA").transform.position);
		Assert.Equal(90f, Find<PuzzleAssemblerPiece>("PieceB").transform.eulerAngles.z);
		Assert.True(GameMaster.PuzzleActive);
	}

	[Fact]
	public void AssemblerKeepsPlacedPiecesAfterContinue()
	{
		GameHarness game = StartIn("013_AssemblerPuzzle");
		// Only PieceA is placed before quitting, so the save holds a partly solved puzzle.
		game.Run("click PieceA", "wait 0.6", "click 450 450", "wait 0.5");
		game = QuitAndContinue(game);

		Assert.True(Find<PuzzleAssemblerPiece>("PieceA").IsPlaced);
		Assert.False(Find<PuzzleAssemblerPiece>("PieceB").IsPlaced);
		Assert.True(GameMaster.PuzzleActive);
		game.Run("click PieceB", "wait 0.6", "rclick 570 450", "click 570 450", "wait 1");
		Assert.True(UnityEngine.Object.FindObjectOfType<PuzzleAssembler>().Finished);
	}

	[Fact]
	public void CypherWinsWhenTheArrowReachesItsEndRotation()
	{
		GameHarness game = StartIn("014_CypherPuzzle");
		PuzzleCypher puzzle = UnityEngine.Object.FindObjectOfType<PuzzleCypher>();
		// One click of Dial is not enough to finish; the second click, followed by a one-second
		// wait, brings the cipher to 180 degrees.
		game.Run("click Dial", "wait 0.3");
		Assert.False(puzzle.Finished);

		game.Run("click Dial", "wait 1");
		Assert.True(puzzle.Finished);
		Assert.Equal(180f, puzzle.Cipher.transform.eulerAngles.z);
		Assert.Contains("text TextMesh: The arrow points the way.", HostCommands.Look());
	}

	[Fact]
	public void SolvedCypherStaysSolvedAfterContinueAndSendsClicksToItsScript()
	{
		GameHarness game = StartIn("014_CypherPuzzle");
		game.Run("click Dial", "click Dial", "wait 1");
		game = QuitAndContinue(game);
		PuzzleCypher puzzle = UnityEngine.Object.FindObjectOfType<PuzzleCypher>();
		// After Continue the puzzle reports IsPlaced and no longer holds the game in puzzle mode.
		Assert.True(puzzle.IsPlaced);
		Assert.False(GameMaster.PuzzleActive);

		// A click on the solved dial leaves the cipher at 180 degrees and shows a different line
		// of text instead.
		game.Run("click Dial", "wait 1");
		Assert.Equal(180f, puzzle.Cipher.transform.eulerAngles.z);
		Assert.Contains("text TextMesh: The arrow points east now.", HostCommands.Look());
	}

	[Fact]
	public void GateLockOpensWhenAllLightsAreOn()
	{
		GameHarness game = StartIn("015_GateLockPuzzle");
		// The winning order is Left once and then Right twice, with each click given one second to
		// finish its turn.
		game.Run("click PartLeft", "wait 1", "click PartRight", "wait 1", "click PartRight", "wait 1");

		Assert.True(UnityEngine.Object.FindObjectOfType<PuzzleGateLock>().Finished);
		string look = HostCommands.Look();
		Assert.Contains("sprite Unlocked", look);
		Assert.DoesNotContain("sprite Locked", look);
		Assert.Contains("text TextMesh: The gate lock opens.", look);

		// Opened, its parts no longer turn.
		game.Run("wait 3", "click PartLeft", "wait 1");
		Assert.Contains("sprite Unlocked", HostCommands.Look());
		Assert.DoesNotContain("sprite Locked", HostCommands.Look());
	}

	[Fact]
	public void GateLockPartIgnoresClicksWhileTurningAndResetTurnsPartsBack()
	{
		GameHarness game = StartIn("015_GateLockPuzzle");
		// The second click comes while the part still turns: one turn only.
		game.Run("click PartRight", "click PartRight", "wait 1", "click PartLeft", "wait 1");
		Assert.True(Find<PuzzleGateLockLight>("LightTop").Activated);
		Assert.False(Find<PuzzleGateLockLight>("LightBottom").Activated);
		Assert.False(UnityEngine.Object.FindObjectOfType<PuzzleGateLock>().Finished);
		Assert.Contains("sprite Locked", HostCommands.Look());

		game.Run("click PuzzleReset", "wait 0.5");
		Assert.False(Find<PuzzleGateLockLight>("LightTop").Activated);
		// Reset brings the part's local z rotation back to 0.
		Assert.Equal(0f, Find<PuzzleGateLockPart>("PartRight").transform.localEulerAngles.z);
	}

	[Fact]
	public void GateLockKeepsTurnedPartsAfterContinue()
	{
		GameHarness game = StartIn("015_GateLockPuzzle");
		game.Run("click PartLeft", "wait 1", "click PartRight", "wait 1");
		game = QuitAndContinue(game);

		Assert.True(Find<PuzzleGateLockLight>("LightTop").Activated);
		Assert.Contains("sprite Light ", HostCommands.Look());
		// After Continue, a single further PartRight click completes the Left, Right, Right
		// sequence and wins.
		game.Run("click PartRight", "wait 1");
		Assert.True(UnityEngine.Object.FindObjectOfType<PuzzleGateLock>().Finished);
	}

	[Fact]
	public void PairsPuzzleWinsWhenAllPairsAreFound()
	{
		GameHarness game = StartIn("016_PairsPuzzle");
		Assert.DoesNotContain("sprite Medal", HostCommands.Look());
		// Each pair is clicked in a different order, CupA then CupB and StarB then StarA, so
		// matching does not depend on which half comes first.
		game.Run("click CupA", "click CupB", "click StarB", "click StarA", "wait 1");

		Assert.True(UnityEngine.Object.FindObjectOfType<PuzzlePairs>().Finished);
		string look = HostCommands.Look();
		Assert.Contains("sprite Medal", look);
		Assert.Contains("text TextMesh: Every pair is found.", look);
	}

	[Fact]
	public void PairsWrongPairsAndRepeatedClicksFindNothing()
	{
		GameHarness game = StartIn("016_PairsPuzzle");
		game.Run("click CupA", "click StarB", "wait 0.2");
		Assert.Contains("text TextMesh: Those two don't match.", HostCommands.Look());
		// The last two clicks are both on CupA, and the repeat does not pair CupA with itself. The
		// CupB click that follows, with CupA last clicked, then finds the pair.
		game.Run("click Decoy", "click CupB", "click CupA", "click CupA", "wait 0.2");
		Assert.False(Find<PuzzlePairsItem>("CupA").Found);
		Assert.False(Find<PuzzlePairsItem>("StarB").Found);

		game.Run("click CupB", "wait 0.2");
		Assert.True(Find<PuzzlePairsItem>("CupA").Found);
		Assert.True(Find<PuzzlePairsItem>("CupB").Found);
		Assert.Contains("text TextMesh: A pair!", HostCommands.Look());
	}

	[Fact]
	public void PairsKeepFoundPairsAfterContinue()
	{
		GameHarness game = StartIn("016_PairsPuzzle");
		game.Run("click CupB", "click CupA", "wait 0.5");
		game = QuitAndContinue(game);

		Assert.True(Find<PuzzlePairsItem>("CupA").Found);
		Assert.False(Find<PuzzlePairsItem>("StarA").Found);
		game.Run("click StarA", "click StarB", "wait 1");
		Assert.True(UnityEngine.Object.FindObjectOfType<PuzzlePairs>().Finished);
	}

	[Fact]
	public void IQTestWinsAfterFiveRightAnswers()
	{
		GameHarness game = StartIn("017_IQTest");
		IQTest test = UnityEngine.Object.FindObjectOfType<IQTest>();
		// Waits 1.5 s after each answer so the next question is up before the next click. Finished
		// stays false until the fifth answer.
		for (int i = 0; i < 5; i++)
		{
			Assert.False(test.Finished);
			game.Run("click " + IQChoice(true), "wait 1.5");
		}

		Assert.True(test.Finished);
		Assert.Equal(5, test.TotalCount);
		Assert.Contains("text TextMesh: Five right answers: the test is passed.", HostCommands.Look());
	}

	[Fact]
	public void IQWrongAnswerCountsNothingAndAsksAnotherQuestion()
	{
		GameHarness game = StartIn("017_IQTest");
		IQTest test = UnityEngine.Object.FindObjectOfType<IQTest>();
		// Icon0's text identifies the current question, so a changed text shows a new question was
		// asked.
		string question = Find<IQIcon>("Icon0").Text;
		game.Run("click " + IQChoice(false), "click " + IQChoice(true), "wait 0.3");
		// Only the first click answers: the choices are off until the next question.
		Assert.Equal(0, test.TotalCount);
		Assert.Contains("sprite Blood", HostCommands.Look());

		game.Run("wait 1.5");
		Assert.NotEqual(question, Find<IQIcon>("Icon0").Text);
		game.Run("click " + IQChoice(true), "wait 1.5");
		Assert.Equal(1, test.TotalCount);
	}

	[Fact]
	public void IQKeepsRightAnswersAfterContinueAndAsksANewQuestion()
	{
		GameHarness game = StartIn("017_IQTest");
		string answered = string.Empty;
		for (int i = 0; i < 4; i++)
		{
			// Collects each answered question's first value followed by a semicolon, for example
			// "4;8;", and the checks below search for the value plus that separator.
			answered += Find<IQIcon>("Icon0").Text + ";";
			game.Run("click " + IQChoice(true), "wait 1.5");
		}
		// Each question's first value differs from the others'. With four of the six answered, a
		// question picked as if none were would be an old one two times in three.
		for (int i = 0; i < 3; i++)
		{
			game = QuitAndContinue(game);
			Assert.DoesNotContain(Find<IQIcon>("Icon0").Text + ";", answered);
		}

		IQTest test = UnityEngine.Object.FindObjectOfType<IQTest>();
		Assert.Equal(4, test.TotalCount);
		// Four right answers leave the engineer sprite at 0.4 alpha, compared to three decimal
		// places.
		Assert.Equal(0.4f, test.EngineerAlpha.SpriteColor.a, 3);
		Assert.True(GameMaster.PuzzleActive);
	}

	[Fact]
	public void IQAnswersSavedWhileTheIconsFlyCountAfterContinue()
	{
		GameHarness game = StartIn("017_IQTest");
		// Quitting 0.3 s after the click saves while the icons are still flying.
		game.Run("click " + IQChoice(true), "wait 0.3");
		game = QuitAndContinue(game);
		// The choices, saved off while the icons flew, are on again.
		game.Run("click " + IQChoice(true), "wait 1.5");
		Assert.Equal(2, UnityEngine.Object.FindObjectOfType<IQTest>().TotalCount);

		for (int i = 0; i < 3; i++)
		{
			// The first two of these answers get the full 1.5 s. The third quits after 0.3 s,
			// mid-flight, bringing the total to 1 + 1 + 3 = 5, and that count is finished after
			// Continue.
			game.Run("click " + IQChoice(true), i < 2 ? "wait 1.5" : "wait 0.3");
		}
		game = QuitAndContinue(game);
		Assert.True(UnityEngine.Object.FindObjectOfType<IQTest>().Finished);
	}

	[Fact]
	public void IQValueFindsTheBlankAndTheRightChoice()
	{
		// The part before ';' is split on spaces into values, and the one starting with '?' is the
		// blank at index 2 whose answer is C. The part after ';' lists the choices E, C and F,
		// where C sits at index 1.
		IQTest.IQValue value = new IQTest.IQValue("A B ?C D;E C F");
		Assert.Equal(2, value.unknown);
		Assert.Equal("?", value.TextValues[2]);
		Assert.Equal(1, value.correctChoice);

		// Without a '?' value the blank is -1, and when the answer is missing from the choices the
		// correct choice is -1.
		Assert.Equal(-1, new IQTest.IQValue("A B C D;E C").unknown);
		Assert.Equal(-1, new IQTest.IQValue("A B ?C D;E F").correctChoice);
	}
}
