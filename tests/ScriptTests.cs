/*
 * Drives scripted objects on the ScriptTest scene through a GameHarness and checks their effects
 * on triggers, object states, visibility and the console log. Every test goes through
 * StartScriptTest, which boots the game, points EngineHost at the tests' scene folder, loads the
 * scene and captures console output while it starts. Find then looks up objects on the current
 * main screen by name. The tests read shared static state such as GameMaster triggers, VM and
 * EngineHost, so each one starts its own harness first.
 */
using System;
using System.IO;
using GameCommands;
using UnityEngine;
using Xunit;

/// <summary>
/// J8, scripts on objects, on tests/Scenes/ScriptTest.scene: an object's OnClick and the rules
/// it rests on (blocking commands, conditions, return and queries, bad lines).
/// </summary>
public class ScriptTests
{
	/// <summary>
	/// Starts the game, loads ScriptTest from tests/Scenes, lets it start and runs lines; log gets
	/// what the game printed meanwhile.
	/// </summary>
	private static GameHarness StartScriptTest(out string log, params string[] lines)
	{
		GameHarness game = new GameHarness();
		// Waiting before the console is swapped keeps boot output out of log.
		game.Run("wait 1");
		StringWriter writer = new StringWriter();
		TextWriter stdout = Console.Out;
		// Saved so the finally block can restore the scene folder for later tests even if loading
		// or a line throws.
		string scenes = EngineHost.ScenePath;
		// Capturing starts before the load, so errors printed while the scene's scripts are read
		// end up in log, as BadLinesAreReportedAndTheRestRuns expects.
		Console.SetOut(writer);
		try
		{
			EngineHost.ScenePath = Path.Combine(HostCommands.FindProjectRoot(), "tests", "Scenes");
			EngineHost.LoadScene("ScriptTest");
			game.Run("wait 1");
			game.Run(lines);
		}
		finally
		{
			EngineHost.ScenePath = scenes;
			Console.SetOut(stdout);
		}
		// Read after the writer is detached: lines passed in are included, but later game.Run
		// calls made by a test are not captured.
		log = writer.ToString();
		return game;
	}

	/// <summary>
	/// The scene's object of that name, disabled ones too.
	/// </summary>
	private static ScreenObject Find(string name)
	{
		// The true argument includes inactive children; the first object with a matching name
		// wins, and null comes back when none matches.
		foreach (ScreenObject so in ScreenMaster.GetCurrentMainScreen().GetComponentsInChildren<ScreenObject>(true))
		{
			if (so.name == name)
			{
				return so;
			}
		}
		return null;
	}

	[Fact]
	public void ClickRunsTheObjectsScript()
	{
		string log;
		GameHarness game = StartScriptTest(out log);
		game.Run("click Lamp", "wait 1");

		Assert.Contains("Good evening. The station is closed.", HostCommands.Look());
		Assert.True(GameMaster.EvalTrigger("GuardMet"));
		Assert.Equal("On", Find("Lamp").CurrentState);
		Assert.False(Find("Box").IsEnabled);
	}

	[Fact]
	public void BlockingCommandHoldsTheEventAndTheInput()
	{
		string log;
		GameHarness game = StartScriptTest(out log);
		game.Run("click Bell");
		// Right after the click, the Bell's script is still inside its blocking command.
		Assert.True(VM.PendingBlockingAction);

		// Half a second in, the Bell's later step has not run and the Lamp click has been held
		// back, because the block holds both the event and the input.
		game.Run("click Lamp", "wait 0.5");
		Assert.False(GameMaster.EvalTrigger("LockerOpen"));
		Assert.False(GameMaster.EvalTrigger("GuardMet"));

		// The extra 0.6 seconds, 1.1 in all, ends the block, so the Bell's event finishes and sets
		// LockerOpen.
		game.Run("wait 0.6");
		Assert.True(GameMaster.EvalTrigger("LockerOpen"));
		Assert.False(VM.PendingBlockingAction);
	}

	[Fact]
	public void ConditionPicksItsBranchEachRun()
	{
		string log;
		GameHarness game = StartScriptTest(out log);
		game.Run("click Gate", "wait 0.2");
		Assert.Equal("Shut", Find("Gate").CurrentState);

		// Setting the trigger between the two clicks shows the condition is checked again on each
		// run.
		GameMaster.SetTrigger("LockerOpen", true);
		game.Run("click Gate", "wait 0.2");
		Assert.Equal("Wide", Find("Gate").CurrentState);
	}

	[Fact]
	public void ReturnEndsTheEventAndAnswersTheQuery()
	{
		string log;
		StartScriptTest(out log);
		CodeClass script = Find("Oracle").CustomScript;
		object fromBranch = null;
		object fromEvent = null;

		// FireQuery hands the answer to the callback; as the variable names show, Rope is answered
		// from inside a branch and Coin by the event itself.
		script.FireQuery("Ask", "Rope", delegate(CodeClass code, object val) { fromBranch = val; });
		script.FireQuery("Ask", "Coin", delegate(CodeClass code, object val) { fromEvent = val; });

		Assert.Equal("yes", fromBranch);
		Assert.Equal("no", fromEvent);
		// BoatReady staying false shows the return ended the event early.
		Assert.False(GameMaster.EvalTrigger("BoatReady"));
	}

	[Fact]
	public void BadLinesAreReportedAndTheRestRuns()
	{
		string log;
		GameHarness game = StartScriptTest(out log);
		Assert.Contains("Script of Broken, line 3: if needs at least 2 words", log);
		Assert.Contains("can't find object Nowhere on line 6", log);
		Assert.Contains("Can't locate custom event Open in object script", log);

		// Clicking still runs the lines that were read correctly, so DLGTutorial gets set while
		// GuardMet does not.
		game.Run("click Broken", "wait 0.2");
		Assert.True(GameMaster.EvalTrigger("DLGTutorial"));
		Assert.False(GameMaster.EvalTrigger("GuardMet"));
	}

	[Fact]
	public void AnimationCommandsSwitchAnAnimatorAndTheirWaitEnds()
	{
		string log;
		// The click is passed in so its output lands in log.
		StartScriptTest(out log, "click Engine", "wait 0.2");

		Assert.DoesNotContain("of Engine", log);
		Assert.True(Find("Engine").GetComponent<Animator>().enabled);
		Assert.True(GameMaster.EvalTrigger("BoatReady"));
	}

	[Fact]
	public void NoFadeFormsSwitchAtOnce()
	{
		string log;
		StartScriptTest(out log, "click Switch");

		string look = HostCommands.Look();
		// No wait follows the click, so the Box sprite being gone and Lid being fully opaque show
		// that neither change used a fade.
		Assert.DoesNotContain("sprite Box", look);
		Assert.Equal(1f, Find("Lid").GetComponent<Sprite>().SpriteColor.a);
	}
}
