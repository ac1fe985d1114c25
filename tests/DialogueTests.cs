/*
 * Each test starts a new game, loads 004_Office and drives the Clerk's dialogue by typed commands.
 * It then checks the shown text through HostCommands.Look, the DialogueManager state, the
 * UsedResponses node in the save file, and the eye and mouth states of the Clerk's face. Every
 * test builds its own GameHarness, whose constructor resets the game's static state, so no test
 * sees another's dialogue, emotions or used questions. The last tests feed LipSyncData directly,
 * without a scene.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Dialogue (J13) and lip sync and faces (J14), with the Clerk of 004_Office; then the rules they
/// rest on.
/// </summary>
public class DialogueTests
{
	/// <summary>
	/// Plays the menu path of a new game and waits 12 s. It then loads 004_Office through the
	/// engine host rather than by walking there, and waits one more second before returning.
	/// </summary>
	protected static GameHarness StartInOffice()
	{
		GameHarness game = new GameHarness();
		game.Run("wait 1", "click PlayButton", "wait 0.5", "click buttonnormal", "wait 12");
		EngineHost.LoadScene("004_Office");
		game.Run("wait 1");
		return game;
	}

	/// <summary>
	/// FindObjectOfType returns one NPC, so this only means the Clerk while 004_Office holds a
	/// single NPC.
	/// </summary>
	protected static NPC Clerk
	{
		get { return Object.FindObjectOfType<NPC>(); }
	}

	/// <summary>
	/// The Clerk's animated dialogue model. The quit test shows it is null once the dialogue ends,
	/// so read it only mid-conversation.
	/// </summary>
	protected static AnimatedCharacter ClerkFace
	{
		get { return Clerk.CharactedAnimation; }
	}

	/// <summary>
	/// Clicks the Clerk, skips the greeting and closes the topics tutorial: the questions are up.
	/// </summary>
	protected static void OpenTopics(GameHarness game)
	{
		// The click at 500 500 skips the greeting. The OK click runs only if the tutorial is up,
		// so the helper works whether or not the topics tutorial appears.
		game.Run("click Clerk", "wait 0.3", "click 500 500", "wait 1");
		if (TutorialWindow.IsActive)
		{
			game.Run("click buttonok", "wait 0.5");
		}
	}

	[Fact]
	public void TalkingToTheClerkFiresTheAnswerAndSavesTheUsedQuestion()
	{
		GameHarness game = StartInOffice();
		game.Run("click Clerk", "wait 0.3");
		Assert.Same(Clerk, DialogueManager.CurrentNPC);
		Assert.Contains("text TextMesh: " + TextBase.GetText("DLG_Clerk_Hello"), HostCommands.Look());

		// The OK click closes the topics tutorial before the first question label is read.
		game.Run("click 500 500", "wait 1", "click buttonok", "wait 0.5");
		Assert.Contains("text LabelMesh: " + TextBase.GetText("DLG_Clerk_Q_Ticket"), HostCommands.Look());

		// Question0 is the Ticket topic. Each click at 500 500 advances one line: the ask line,
		// then the answer, then the boss's line, then back to the topics.
		game.Run("click Question0", "wait 0.3");
		Assert.Contains("text TextMesh: " + TextBase.GetText("DLG_Clerk_Ask_Ticket"), HostCommands.Look());
		game.Run("click 500 500", "wait 0.3");
		Assert.Contains("text TextMesh: " + TextBase.GetText("DLG_Clerk_A_Ticket"), HostCommands.Look());
		game.Run("click 500 500", "wait 0.3");
		Assert.Contains("text TextMesh: " + TextBase.GetText("DLG_Clerk_Boss"), HostCommands.Look());
		game.Run("click 500 500", "wait 1");
		string look = HostCommands.Look();
		// Once asked, a question is no longer offered, and Boat takes its place.
		Assert.DoesNotContain(TextBase.GetText("DLG_Clerk_Q_Ticket"), look);
		Assert.Contains("text LabelMesh: " + TextBase.GetText("DLG_Clerk_Q_Boat"), look);

		game.Run("click QuitButton", "wait 0.5");
		Assert.Null(DialogueManager.CurrentNPC);
		Assert.Contains("text TextMesh: " + TextBase.GetText("DLG_Clerk_Bye"), HostCommands.Look());
		// UpdateSaveGame writes the state to the file that game.Save reads back; without it the
		// node would be stale or absent.
		GameMaster.UpdateSaveGame();
		XMLNode used = game.Save.FindNode("SCENES").FindNode("004_Office").FindNode("Clerk").FindNode("CharacterData").FindNode("UsedResponses");
		Assert.Equal("Ticket", used.FindValue("UsedResponse"));
	}

	[Fact]
	public void TheClerksMouthFollowsTheLipSyncDataAndHisEmotionSetsEyesAndRest()
	{
		GameHarness game = StartInOffice();
		game.Run("click Clerk");
		// SetEmotion Happy, then the greeting: a 0-300 ms, e to 600, o to 900, gap to 1200...
		Assert.Equal(EyeAnimator.EyeState.Emotion, ClerkFace.Eyes.CurrentState);
		// The click at Clerk starts the greeting at 0 s, so the waits sample 0.4 s (inside the e
		// span, 300 to 600 ms), 0.7 s (o, 600 to 900) and 1.0 s (the gap, 900 to 1200).
		game.Run("wait 0.4");
		Assert.Equal(MouthAnimator.MouthState.E, ClerkFace.Mouth.CurrentState);
		Assert.Contains("sprite e [", HostCommands.Look());
		game.Run("wait 0.3");
		Assert.Equal(MouthAnimator.MouthState.O, ClerkFace.Mouth.CurrentState);
		game.Run("wait 0.3");
		Assert.Equal(MouthAnimator.MouthState.Gap, ClerkFace.Mouth.CurrentState);
		// The voice (2 s) ends: the mouth rests as Happy wants it.
		game.Run("wait 1.2");
		Assert.Equal(MouthAnimator.MouthState.Smile, ClerkFace.Mouth.CurrentState);
		Assert.Contains("sprite smile [", HostCommands.Look());
	}

	[Fact]
	public void QuitButtonFirstSkipsTheLineThenEndsTheDialogue()
	{
		GameHarness game = StartInOffice();
		// The first Quit click only clears the black bar's text; the Clerk stays the current NPC.
		game.Run("click Clerk", "wait 0.3", "click QuitButton", "wait 0.1");
		Assert.Null(Blackbar.VisibleText);
		Assert.Same(Clerk, DialogueManager.CurrentNPC);

		game.Run("click QuitButton", "wait 0.5");
		Assert.Null(DialogueManager.CurrentNPC);
		Assert.False(DialogueManager.IsActive);
		// OnDialogueQuit ran, and the scene's figure is back in place of the zoomed model.
		Assert.Equal(TextBase.GetText("DLG_Clerk_Bye"), Blackbar.Text);
		Assert.True(Clerk.SceneModel.activeSelf);
		// Compared with == rather than Assert.Null, so that a destroyed Unity object, which the
		// engine's operator reports as null, also passes.
		Assert.True(Clerk.CharactedAnimation == null);
	}

	[Fact]
	public void QuitResponseEndsTheDialogueAndIsNeverMarkedUsed()
	{
		GameHarness game = StartInOffice();
		OpenTopics(game);
		// Question2 is the quit response: it ends the dialogue at once and is left out of
		// UsedResponses.
		game.Run("click Question2", "wait 0.5");
		Assert.Null(DialogueManager.CurrentNPC);
		Assert.Empty(Clerk.UsedResponses);
	}

	[Fact]
	public void UsedQuestionsComeBackFromTheSaveWhenTheSceneLoadsAgain()
	{
		GameHarness game = StartInOffice();
		OpenTopics(game);
		// Question1 is Boat. The Quit click ends the dialogue, and the save is then written so the
		// reload below can read Boat back.
		game.Run("click Question1", "wait 0.3", "click 500 500", "wait 0.3", "click QuitButton", "wait 0.5");
		GameMaster.UpdateSaveGame();

		EngineHost.LoadScene("004_Office");
		game.Run("wait 1");
		Assert.Equal(new List<string> { "Boat" }, Clerk.UsedResponses);
		OpenTopics(game);
		string look = HostCommands.Look();
		Assert.Contains(TextBase.GetText("DLG_Clerk_Q_Ticket"), look);
		Assert.DoesNotContain(TextBase.GetText("DLG_Clerk_Q_Boat"), look);
	}

	[Fact]
	public void SayOtherShowsTheOtherModelAndSayBringsTheSpeakerBack()
	{
		GameHarness game = StartInOffice();
		OpenTopics(game);
		game.Run("click Question0", "wait 0.3", "click 500 500", "wait 0.3");
		GameObject clerkModel = ClerkFace.gameObject;
		GameObject bossModel = Clerk.CharacterAnimationOther.gameObject;
		Assert.True(clerkModel.activeSelf);
		Assert.False(bossModel.activeSelf);

		// This click moves from the Clerk's answer to DLG_Clerk_Boss, which is spoken by the other
		// model, so the two models swap visibility.
		game.Run("click 500 500", "wait 0.2");
		Assert.False(clerkModel.activeSelf);
		Assert.True(bossModel.activeSelf);
		// The boss's own mouth follows his line's data: a for the first half second.
		Assert.Equal(MouthAnimator.MouthState.A, Clerk.CharacterAnimationOther.Mouth.CurrentState);
	}

	[Fact]
	public void LipSyncDataGivesTheFrameAtAnyTimeInEitherDirection()
	{
		LipSyncData data = LipSyncData.FromResource("Sounds/Voiceover/DLG_Clerk_Hello");
		// Times are in seconds. 2.5 s lies past the 2 s length and -1 s before the start, so both
		// give Rest. Asking for 1.6 s before 0.4 s shows lookups need not move forward in time.
		Assert.Equal(2f, data.Length, 3);
		Assert.Equal(LipSyncData.LipState.A, data.EvalTime(0.1f));
		Assert.Equal(LipSyncData.LipState.MBP, data.EvalTime(1.6f));
		Assert.Equal(LipSyncData.LipState.E, data.EvalTime(0.4f));
		Assert.Equal(LipSyncData.LipState.Rest, data.EvalTime(2.5f));
		Assert.Equal(LipSyncData.LipState.Rest, data.EvalTime(-1f));
	}

	[Fact]
	public void LipSyncDataSkipsDamagedLinesAndRejectsDataWithoutFrames()
	{
		// Worked trace: "0;100;a" is kept. "100;200" has no state, "1x;300;o" has a bad number and
		// "200;300;zz" an unknown state, so all three are skipped. "300;400;o" is kept. Length is
		// 0.4 s, from the last end. 0.25 s falls in a dropped span and gives Rest. Both \r\n and
		// \n end lines.
		LipSyncData data = LipSyncData.FromString("0;100;a\r\n100;200\n1x;300;o\n200;300;zz\n300;400;o\n");
		Assert.Equal(0.4f, data.Length, 3);
		Assert.Equal(LipSyncData.LipState.Rest, data.EvalTime(0.25f));
		Assert.Equal(LipSyncData.LipState.O, data.EvalTime(0.35f));

		// Data without a single valid frame gives null, not an empty object; so do an empty string
		// and a missing resource.
		Assert.Null(LipSyncData.FromString("0;100\n"));
		Assert.Null(LipSyncData.FromString(string.Empty));
		Assert.Null(LipSyncData.FromResource("Sounds/Voiceover/NoSuchLine"));
	}

	[Fact]
	public void EmotionsSetEyesAndMouthAndBadNamesChangeNothing()
	{
		GameHarness game = StartInOffice();
		game.Run("click Clerk", "wait 0.3", "click 500 500", "wait 0.1");
		AnimatedCharacter face = ClerkFace;

		face.SetEmotion("Shocked");
		Assert.Equal(EyeAnimator.EyeState.Emotion, face.Eyes.CurrentState);
		Assert.Equal(MouthAnimator.MouthState.O, face.Mouth.CurrentState);
		// Shocked sets the speech rest position apart from the mouth's current state: O now, Close
		// between words.
		Assert.Equal(MouthAnimator.MouthState.Close, face.Mouth.SpeechRestPosition);

		face.SetEmotion("Angry");
		// Names match case-sensitively, so "happy" is ignored and Angry stays.
		face.SetEmotion("happy");
		Assert.Equal(AnimatedCharacter.EmotionState.Angry, face.Emotion);
		Assert.Equal(EyeAnimator.EyeState.Angry, face.Eyes.CurrentState);

		// While EyesClosed is set, an emotion's eyes wait. Opening them shows Suspicious's Middle,
		// not the earlier Angry.
		face.EyesClosed = true;
		face.SetEmotion("Suspicious");
		Assert.Equal(EyeAnimator.EyeState.Close, face.Eyes.CurrentState);
		face.EyesClosed = false;
		Assert.Equal(EyeAnimator.EyeState.Middle, face.Eyes.CurrentState);
	}

	[Fact]
	public void DelayedEmotionWaitsAndAPlainOneCancelsIt()
	{
		GameHarness game = StartInOffice();
		game.Run("click Clerk", "wait 0.3", "click 500 500", "wait 0.1");
		AnimatedCharacter face = ClerkFace;

		face.SetDelayedEmotion("Angry", 0.5f);
		game.Run("wait 0.3");
		// The Clerk is still Happy from the greeting until the 0.5 s delay runs out.
		Assert.Equal(AnimatedCharacter.EmotionState.Happy, face.Emotion);
		game.Run("wait 0.3");
		Assert.Equal(AnimatedCharacter.EmotionState.Angry, face.Emotion);

		face.SetDelayedEmotion("Happy", 0.2f);
		// Though "Unknown" changes nothing itself, it still cancels the pending delayed Happy.
		face.SetEmotion("Unknown");
		game.Run("wait 0.5");
		Assert.Equal(AnimatedCharacter.EmotionState.Angry, face.Emotion);
	}

	[Fact]
	public void NervousEyesKeepSwitchingBetweenLeftAndRight()
	{
		GameHarness game = StartInOffice();
		game.Run("click Clerk", "wait 0.3", "click 500 500", "wait 0.1");
		AnimatedCharacter face = ClerkFace;
		// With blinking off, the samples show only the emotion's own eye states. The 100 samples,
		// 0.1 s apart, cover 10 s and must see Left and Right and nothing else.
		face.Eyes.BlinkingDisabled = true;

		face.SetEmotion("Nervous");
		HashSet<EyeAnimator.EyeState> seen = new HashSet<EyeAnimator.EyeState>();
		for (int i = 0; i < 100; i++)
		{
			game.Run("wait 0.1");
			seen.Add(face.Eyes.CurrentState);
		}
		Assert.Equal(new HashSet<EyeAnimator.EyeState> { EyeAnimator.EyeState.Left, EyeAnimator.EyeState.Right }, seen);
	}
}
