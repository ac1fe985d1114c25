/*
 * Plays each case from StartAtTheDock, which runs a new game through the platform to the dock,
 * then asserts on HUD state through HostCommands.Look text, the screen rectangles returned by
 * Area, GameMaster queries and the XML save. Most save checks come after "quit", which writes
 * game.Save; the continue test reopens the same SaveFolder in a new GameHarness and presses
 * PlayButton. Several assertions rest on fixed wait lengths, such as the hint button's charge
 * time, the delay before a task notice's turn and the caption's ten seconds.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The diary, tasks, chapters and hints (J16 to J19), played at the dock (002_Dock) after a new
/// game and the walk there from the platform.
/// </summary>
public class HudTests
{
	/// <summary>
	/// A new game on Normal, the key from the bench, the locker, then the dock (the guard not met:
	/// the platform keeps a hint).
	/// </summary>
	private static GameHarness StartAtTheDock()
	{
		GameHarness game = new GameHarness();
		// The move to 500 30 and the 1.5 second wait bring up the inventory bar so the key in
		// Slot0 can be held before clicking the Locker.
		game.Run("wait 1", "click PlayButton", "wait 0.5", "click buttonnormal", "wait 12",
			"click BenchTrigger", "wait 1", "click Key", "wait 1",
			"move 500 30", "wait 1.5", "click Slot0", "click Locker", "wait 1", "click ToDock", "wait 2");
		Assert.Equal("002_Dock", Application.loadedLevelName);
		return game;
	}

	/// <summary>
	/// Takes the ticket and the rope and ties the boat with the rope.
	/// </summary>
	private static void TieTheBoat(GameHarness game)
	{
		game.Run("click Ticket", "click Rope", "wait 0.5", "move 500 30", "wait 1.5", "click Slot0", "click Boat", "wait 0.5");
	}

	private static Rect Area(string name)
	{
		// A hint mark is checked against its target by comparing screen rectangles, or only their
		// centers where the mark's size differs.
		return HostCommands.FindSprite(name).ScreenRectangle;
	}

	[Fact]
	public void NoticeGoesIntoTheDiaryThatTheBookShows()
	{
		GameHarness game = StartAtTheDock();
		game.Run("click Notice", "move 500 30", "wait 1.5", "click BookButton", "wait 1");

		// A 20 character prefix of DIARY_Notice is enough to find the entry among the book's text.
		Assert.Contains(TextBase.GetText("DIARY_Notice").Substring(0, 20), HostCommands.Look());
		game.Run("quit");
		// FindNode("Entry") reads the Diary node's Entry child, whose ID is Diary_Notice.
		Assert.Equal("Diary_Notice", game.Save.FindNode("Diary").FindNode("Entry").FindValue("ID"));
	}

	[Fact]
	public void TicketGivesATaskThatTheNoticeShows()
	{
		GameHarness game = StartAtTheDock();
		game.Run("click Ticket", "wait 1");

		// Taking the ticket adds TieBoat, shown in TaskTextMesh and saved under Tasks as TASK.
		Assert.Contains("text TaskTextMesh: " + TextBase.GetText("TASK_TieBoat"), HostCommands.Look());
		game.Run("quit");
		Assert.Equal("TieBoat", game.Save.FindNode("Tasks").FindValue("TASK"));
	}

	[Fact]
	public void NoticeStartsChapterOneWithItsCaption()
	{
		GameHarness game = StartAtTheDock();
		game.Run("click Notice", "wait 1");

		Assert.Contains("text TextMesh: " + TextBase.GetText("CHAPTER_Chapter1_Start"), HostCommands.Look());
		game.Run("quit");
		Assert.Equal("Chapter1", game.Save.FindValue("CurrentChapter"));
	}

	[Fact]
	public void ChargedHintButtonMarksTheBoatAndTheRopeToUseOnIt()
	{
		GameHarness game = StartAtTheDock();
		// With notice, ticket and rope done, the hint sets mark1 exactly over the Boat and centers
		// mark2 on Slot0, where the rope sits.
		game.Run("click Notice", "click Ticket", "click Rope", "wait 20", "move 500 30", "wait 1.5", "click Hint", "wait 0.6");

		Assert.Equal(Area("Boat"), Area("mark1"));
		Assert.Equal(Area("Slot0").center, Area("mark2").center);
		game.Run("quit");
		// Picks the Hints child whose ID is 002_Dock; its Used value lists the three done steps in
		// the order they happened.
		XMLNode used = game.Save.FindNode("Hints").Nodes.Find(delegate(XMLNode loc) { return loc.FindValue("ID") == "002_Dock"; });
		Assert.Equal("ReadNotice;TakeTicket;TakeRope;", used.FindValue("Used"));
	}

	[Fact]
	public void BookOpensOnTheNewestEntryPagesBackAndEscapeClosesIt()
	{
		GameHarness game = StartAtTheDock();
		game.Run("move 500 30", "wait 1.5", "click BookButton", "wait 1");
		// With an empty diary the book opens without a page number.
		Assert.True(DiaryPage.IsActive);
		Assert.DoesNotContain("PageNumberMesh", HostCommands.Look());

		// Notice, Boat, Notice leaves two entries, and the book opens on the newest, 2/2, with no
		// next button.
		game.Run("click close_button", "click Notice", "click Boat", "click Notice", "wait 1", "move 500 30", "wait 1.5", "click BookButton", "wait 1");
		Assert.Equal(2, GameMaster.Instance.Diary.Count);
		Assert.Contains("text PageNumberMesh: 2/2", HostCommands.Look());
		Assert.Null(HostCommands.FindSprite("buttonnext"));

		game.Run("click buttonprev", "wait 0.5");
		Assert.Contains("text PageNumberMesh: 1/2", HostCommands.Look());
		Assert.Null(HostCommands.FindSprite("buttonprev"));

		// Escape closes only the book; the pause dialogue, which Escape opens in normal play,
		// stays closed.
		game.Run("key Escape", "wait 0.5");
		Assert.False(DiaryPage.IsActive);
		Assert.False(PauseDialogue.IsActive);
	}

	[Fact]
	public void TaskNoticesWaitTheirTurnAndAClickClosesOne()
	{
		GameHarness game = StartAtTheDock();
		TieTheBoat(game);
		// Just after tying, the new-task notice shows while the finished-task notice waits its
		// turn.
		Assert.NotNull(HostCommands.FindSprite("newtask"));
		Assert.Null(HostCommands.FindSprite("finishedtask"));

		// Two seconds later the finished notice is up and TieBoat is no longer a task; the click
		// at 512 660 closes the notice and its text.
		game.Run("wait 2");
		Assert.NotNull(HostCommands.FindSprite("finishedtask"));
		Assert.False(GameMaster.HasTask("TieBoat"));

		game.Run("click 512 660", "wait 1");
		Assert.DoesNotContain("TaskTextMesh", HostCommands.Look());
	}

	[Fact]
	public void UntyingTheBoatGivesItsTaskAndItsHintBack()
	{
		GameHarness game = StartAtTheDock();
		game.Run("click Notice");
		TieTheBoat(game);
		// Clicking the tied boat five seconds later unties it: TieBoat returns, BoatReady is
		// false, and after a further charge the hint marks the Boat again.
		game.Run("wait 5", "click Boat", "wait 5");

		Assert.True(GameMaster.HasTask("TieBoat"));
		Assert.False(GameMaster.EvalTrigger("BoatReady"));
		game.Run("wait 10", "move 500 30", "wait 1.5", "click Hint", "wait 0.6");
		Assert.Equal(Area("Boat"), Area("mark1"));
	}

	[Fact]
	public void CaptionGoesAfterTenSecondsOrOnAClickAndTheClueButtonFollowsTheChapter()
	{
		GameHarness game = StartAtTheDock();
		// Before the notice, no chapter has started and the clue button is off.
		Assert.False(GameMaster.Instance.ClueButton.IsEnabled);

		// Nine seconds after Chapter1 starts, the caption still shows; at 10.5 seconds it is gone.
		game.Run("click Notice", "wait 9");
		Assert.True(GameMaster.Instance.ClueButton.IsEnabled);
		Assert.True(GameMaster.Instance.AdventureHUD.ChapterText.IsEnabled);
		game.Run("wait 1.5");
		Assert.False(GameMaster.Instance.AdventureHUD.ChapterText.IsEnabled);

		// The Epilogue caption is closed by a click at 512 560 one second in, and the clue button
		// goes off with that chapter.
		GameMaster.SetChapter("Epilogue", "CHAPTER_Epilogue");
		game.Run("wait 1", "click 512 560", "wait 1");
		Assert.False(GameMaster.Instance.AdventureHUD.ChapterText.IsEnabled);
		Assert.False(GameMaster.Instance.ClueButton.IsEnabled);
	}

	[Fact]
	public void UnknownChapterIsRefusedAndKeepsTheCurrentOne()
	{
		GameHarness game = StartAtTheDock();
		// Eleven seconds lets the Chapter1 caption end first, so a disabled caption afterwards
		// shows that Chapter9 put none up.
		game.Run("click Notice", "wait 11");

		GameMaster.SetChapter("Chapter9", "CHAPTER_Epilogue");
		game.Run("wait 1");
		Assert.Equal("Chapter1", GameMaster.CurrentChapter);
		Assert.False(GameMaster.Instance.AdventureHUD.ChapterText.IsEnabled);
	}

	[Fact]
	public void HintButtonChargesInFortySecondsOnNormalAndEmptiesOnUse()
	{
		GameHarness game = StartAtTheDock();
		// The first hint marks the Notice.
		game.Run("wait 20", "move 500 30", "wait 1.5", "click Hint", "wait 0.6");
		Assert.Equal(Area("Notice"), Area("mark1"));

		// Counting the 0.6 second wait, the click comes 38.6 seconds after the last use and shows
		// no mark; the next one, at 40.7 seconds, does.
		game.Run("wait 38", "click Hint", "wait 0.6");
		Assert.Null(HostCommands.FindSprite("mark1"));
		game.Run("wait 1.5", "click Hint", "wait 0.6");
		Assert.NotNull(HostCommands.FindSprite("mark1"));
	}

	[Fact]
	public void WithNothingLeftHereTheHintShowsTheClueButtonThenTheWayToALocationWithAHint()
	{
		GameHarness game = StartAtTheDock();
		game.Run("click Notice");
		TieTheBoat(game);
		// With the notice read and the boat tied, nothing is left to hint at the dock, so the mark
		// centers on ClueButton.
		game.Run("wait 40", "move 500 30", "wait 1.5", "click Hint", "wait 0.6");
		Assert.Equal(Area("ClueButton").center, Area("mark1").center);

		// The clues placed (as on the clue board): the platform still has the guard to talk to.
		GameMaster.PlaceClue("Ticket");
		GameMaster.PlaceClue("Footprint");
		game.Run("wait 4", "click Hint", "wait 0.6");
		// The next hint marks the ToPlatform exit leading there.
		Assert.Equal(Area("ToPlatform"), Area("mark1"));
	}

	[Fact]
	public void DiaryTasksChapterAndUsedHintsComeBackOnContinue()
	{
		GameHarness game = StartAtTheDock();
		game.Run("click Notice", "click Ticket", "click Rope", "wait 1", "quit");

		// A new GameHarness on the same SaveFolder, then PlayButton with no difficulty choice,
		// continues the saved game.
		game = new GameHarness(game.SaveFolder);
		game.Run("wait 1", "click PlayButton", "wait 2");
		Assert.True(GameMaster.HasDiaryEntry("Diary_Notice"));
		Assert.True(GameMaster.HasTask("TieBoat"));
		Assert.Equal("Chapter1", GameMaster.CurrentChapter);
		// The Boat hint after the charge shows that the three used hint steps came back too.
		game.Run("wait 40", "move 500 30", "wait 1.5", "click Hint", "wait 0.6");
		Assert.Equal(Area("Boat"), Area("mark1"));
	}
}
