/*
 * Each test reaches 007_Gallery by playing a new game through the platform, dock, office and hall,
 * then drives the gallery by typed commands. It checks the location camera's position and
 * orthographic size, the sepia, noise and blur effects, the tutorial windows and black bar texts,
 * and the mouse cursor's type, name and sprites. The helpers below assert on the camera and cursor
 * singletons and read the open tutorial's text. Each test builds its own GameHarness, so states
 * such as a shown tutorial or a changed cursor do not carry over between tests.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// Camera effects, tutorials and messages, and the cursor (J34 to J36) in the gallery
/// (007_Gallery), reached from a new game by the platform, the dock, the office and the hall.
/// </summary>
public class GalleryTests
{
	/// <summary>
	/// The route picks up the Key and uses it on the Locker. As the held-item test shows, moving to
	/// 500 30 and clicking Slot0 takes the first item in hand. The scene assert makes a broken
	/// route fail here rather than inside a test.
	/// </summary>
	private static GameHarness InTheGallery()
	{
		GameHarness game = new GameHarness();
		game.Run("wait 1", "click PlayButton", "wait 0.5", "click buttonnormal", "wait 12",
			"click Guard", "wait 3", "click Guard", "wait 1", "click Key", "wait 1",
			"move 500 30", "wait 1.5", "click Slot0", "click Locker", "wait 1", "click ToDock", "wait 2",
			"click ToOffice", "wait 2", "click ToHall", "wait 2", "click ToGallery", "wait 2");
		Assert.Equal("007_Gallery", Application.loadedLevelName);
		return game;
	}

	private static Camera LocationCamera
	{
		get { return SceneCamera.Instance.LocationCamera; }
	}

	/// <summary>
	/// z is always -1000. orthographicSize is half the visible height, so 384 is the full 768-high
	/// view centred at 512,384, and 192 is a twofold zoom.
	/// </summary>
	private static void AssertCameraAt(float x, float y, float size)
	{
		Assert.Equal(new Vector3(x, y, -1000f), LocationCamera.transform.position);
		Assert.Equal(size, LocationCamera.orthographicSize);
	}

	private static void AssertCursor(MouseCursor.MouseCursorType type, string name)
	{
		Assert.Equal(type, MouseCursor.Instance.CurrentType);
		Assert.Equal(name, MouseCursor.Instance.MouseCursorMessage);
	}

	private static string TutorialText
	{
		// Null when no tutorial window is open, so tests can assert that no tutorial is open and
		// which text is shown in one comparison.
		get { return TutorialWindow.IsActive ? UnityEngine.Object.FindObjectOfType<TutorialWindow>().MessageText.Text : null; }
	}

	#region J34 Camera effects

	[Fact]
	public void PaintingDrawsTheCameraCloseInSepiaAndBack()
	{
		GameHarness game = InTheGallery();
		// After 0.5 s the painting's animation holds the camera at 700,480 with size 192, and Look
		// lists the effects first.
		game.Run("click Painting", "wait 0.5");

		AssertCameraAt(700f, 480f, 192f);
		Assert.True(SceneCamera.Instance.sepiaEffect.enabled);
		Assert.True(SceneCamera.Instance.noiseEffect.enabled);
		Assert.StartsWith("effects sepia noise", HostCommands.Look());
		Assert.Contains("sprite Painting [292,224 440x320]", HostCommands.Look());

		// By 2.5 s the animation is over: the full view is back, sepia is off and the painting's
		// line is shown.
		game.Run("wait 2");
		AssertCameraAt(512f, 384f, 384f);
		Assert.False(SceneCamera.Instance.sepiaEffect.enabled);
		Assert.Contains("text TextMesh: " + TextBase.GetText("DLG_Gallery_Painting"), HostCommands.Look());
	}

	[Fact]
	public void CameraFollowsItsAnimationAsItMovesAndZooms()
	{
		GameHarness game = InTheGallery();
		game.Run("click Painting", "wait 0.5");
		Transform view = UnityEngine.Object.FindObjectOfType<CameraAni>().transform;
		// The camera copies the CameraAni transform: position 600,400, and scale 0.75 gives size
		// 0.75 × 384 = 288.
		view.position = new Vector3(600f, 400f, 0f);
		view.localScale = new Vector3(0.75f, 0.75f, 1f);
		game.Run("wait 0.1");

		AssertCameraAt(600f, 400f, 288f);
	}

	[Fact]
	public void CameraAnimationLetsTheCameraGoWhenItsClipEndsOrCannotPlay()
	{
		GameHarness game = InTheGallery();
		CameraAni view = UnityEngine.Object.FindObjectOfType<CameraAni>();
		int ended = 0;
		// The callback fires once, when the "look" clip ends between 1 s and 2.2 s, and the camera
		// returns to the full view.
		view.PlayAnimation("look", delegate(CameraAni ani) { ended++; });
		game.Run("wait 1");
		AssertCameraAt(700f, 480f, 192f);
		Assert.Equal(0, ended);

		game.Run("wait 1.2");
		AssertCameraAt(512f, 384f, 384f);
		Assert.Equal(1, ended);

		// A clip that cannot play calls the callback within 0.1 s and leaves the camera as it was.
		view.PlayAnimation("missing", delegate(CameraAni ani) { ended++; });
		game.Run("wait 0.1");
		AssertCameraAt(512f, 384f, 384f);
		Assert.Equal(2, ended);
	}

	[Fact]
	public void ZoomViewTurnsOnTheZoomCameraAndBlurUntilItCloses()
	{
		GameHarness game = InTheGallery();
		game.Run("click ShowcaseTrigger", "wait 1");
		Assert.True(SceneCamera.Instance.ZoomCamera.enabled);
		Assert.True(SceneCamera.Instance.blurEffect.enabled);
		Assert.Contains("sprite ZoomBackground", HostCommands.Look());

		// The wait lets the delayed zoom tutorial appear so buttonok can close it; CloseButton
		// then ends the zoom view.
		game.Run("wait 4", "click buttonok", "click CloseButton", "wait 1");
		Assert.False(SceneCamera.Instance.ZoomCamera.enabled);
		Assert.False(SceneCamera.Instance.blurEffect.enabled);
	}

	[Fact]
	public void LeavingMidAnimationPutsTheCameraAndEffectsBackForTheNextScene()
	{
		GameHarness game = InTheGallery();
		game.Run("click Painting", "wait 0.5");
		// Leaving while the painting's animation still runs must reset the camera and effects for
		// 005_Hall.
		GameMaster.LoadScene("005_Hall");
		game.Run("wait 2");

		Assert.Equal("005_Hall", Application.loadedLevelName);
		AssertCameraAt(512f, 384f, 384f);
		Assert.False(SceneCamera.Instance.sepiaEffect.enabled);
		Assert.False(SceneCamera.Instance.noiseEffect.enabled);
	}

	[Fact]
	public void OldZoomOnATargetNearTheCentreMagnifiesEvenWithNoTransitionTime()
	{
		GameHarness game = InTheGallery();
#pragma warning disable 612
		SceneCamera.Instance.SceneZoomOn(HostCommands.FindSprite("Statue"), 0f);
#pragma warning restore 612
		game.Run("wait 0.1");

		// The closest zoom: nine tenths of the full view's height, on the statue's centre.
		AssertCameraAt(480f, 420f, 0.9f * 768f / 2f);
	}

	#endregion

	#region J35 Tutorials and messages

	[Fact]
	public void PlaqueTutorialPointsAtThePaintingOnlyOnce()
	{
		GameHarness game = InTheGallery();
		game.Run("click Plaque", "wait 0.5");
		Assert.Equal(TextBase.GetText("TUTORIAL_Gallery_Plaque"), TutorialText);
		Assert.Equal(HostCommands.FindSprite("Painting").Center.x, HostCommands.FindSprite("arrow").Center.x);

		// The click at 100 700 closes the tutorial; the second Plaque click must not open it
		// again.
		game.Run("click 100 700", "wait 0.5", "click Plaque", "wait 0.5");
		Assert.False(TutorialWindow.IsActive);
	}

	[Fact]
	public void StartWindowWaitsForAnAnswerAndNoLeavesOnlyForcedTutorials()
	{
		GameHarness game = InTheGallery();
		game.Run("click Guestbook", "wait 0.5", "click 100 700", "wait 0.5");
		// The start window offers yes and no but no OK button, and it holds back the Guestbook's
		// text until answered.
		Assert.True(TutorialWindow.TutorialStartWindow);
		Assert.Null(HostCommands.FindSprite("buttonok"));
		Assert.DoesNotContain(TextBase.GetText("GALLERY_Welcome"), HostCommands.Look());

		game.Run("click buttonno", "wait 0.5");
		Assert.False(TutorialWindow.IsActive);
		Assert.Contains("text TextMesh: " + TextBase.GetText("GALLERY_Welcome"), HostCommands.Look());

		// After no, the Plaque's tutorial stays closed but the Statue's still opens, as the test
		// name calls it forced.
		game.Run("click Plaque", "wait 0.5");
		Assert.False(TutorialWindow.IsActive);
		game.Run("click Statue", "wait 0.5");
		Assert.Equal(TextBase.GetText("TUTORIAL_Gallery_Statue"), TutorialText);

		game.Run("quit");
		// The test expects no TutorialEnabled node under Settings in the save after quitting.
		Assert.Null(game.Save.FindNode("Settings").FindNode("TutorialEnabled"));
	}

	[Fact]
	public void StartWindowKeepsTheClickFromTheSceneUntilAnswered()
	{
		GameHarness game = InTheGallery();
		// While the start window waits, the click on ToHall does not leave the gallery.
		game.Run("click Guestbook", "wait 0.5", "click ToHall", "wait 2");
		Assert.Equal("007_Gallery", Application.loadedLevelName);

		game.Run("click buttonyes", "wait 0.5");
		Assert.Contains("text TextMesh: " + TextBase.GetText("GALLERY_Welcome"), HostCommands.Look());
	}

	[Fact]
	public void TutorialOpenedOverAnotherWaitsForTheClickThatClosesIt()
	{
		GameHarness game = InTheGallery();
		// The click that closes the Plaque tutorial also reaches the scene and opens the Statue's
		// tutorial; the Plaque's arrow is gone.
		game.Run("click Plaque", "wait 0.5", "click 480 315", "wait 0.5");

		Assert.Equal(TextBase.GetText("TUTORIAL_Gallery_Statue"), TutorialText);
		Assert.Null(HostCommands.FindSprite("arrow"));
	}

	[Fact]
	public void DelayedTutorialWaitsUntilTheBlackBarIsDone()
	{
		GameHarness game = InTheGallery();
		// At 2 s the showcase line is still on the black bar, so the zoom tutorial has not opened
		// yet.
		game.Run("click ShowcaseTrigger", "wait 2");
		Assert.Contains("text TextMesh: " + TextBase.GetText("DLG_Gallery_Showcase"), HostCommands.Look());
		Assert.False(TutorialWindow.IsActive);

		game.Run("wait 2");
		Assert.False(Blackbar.IsActive);
		Assert.Equal(TextBase.GetText("TUTORIAL_Gallery_Zoom"), TutorialText);
	}

	[Fact]
	public void BlackbarWithSeveralTextsShowsOneOfThem()
	{
		GameHarness game = InTheGallery();
		game.Run("click DonationBox", "wait 0.5");
		// Either of the two texts may be picked, so the test accepts both.
		Assert.Contains(Blackbar.Text, new string[] { TextBase.GetText("GALLERY_Donate_A"), TextBase.GetText("GALLERY_Donate_B") });
	}

	[Fact]
	public void ShownTutorialTextTakesBoldItalicsUnwrappingAndAMatchingShadow()
	{
		GameHarness game = InTheGallery();
		game.Run("click Plaque", "wait 0.5");
		ScreenText text = UnityEngine.Object.FindObjectOfType<TutorialWindow>().MessageText;
		string wrapped = text.MainTextMesh.text;
		text.Bold = true;
		// Bold wraps the shown text in b tags; Italics nests inside as b then i.
		Assert.Equal("<b>" + wrapped + "</b>", text.MainTextMesh.text);
		text.Italics = true;
		Assert.Equal("<b><i>" + wrapped + "</i></b>", text.MainTextMesh.text);

		text.Wrapped = false;
		text.ShadowedText = true;
		// With Wrapped off the unwrapped source text is shown, still styled. The shadow mesh then
		// carries the same string.
		Assert.Equal("<b><i>" + TextBase.GetText("TUTORIAL_Gallery_Plaque") + "</i></b>", text.MainTextMesh.text);
		Assert.Equal(text.MainTextMesh.text, text.ShadowTextMesh.text);
	}

	#endregion

	#region J36 Cursor

	[Fact]
	public void HoverShowsEachObjectsCursorAndName()
	{
		GameHarness game = InTheGallery();
		game.Run("move 480 420", "wait 0.2");
		// The hover name appears both as the cursor message and as a scene text.
		AssertCursor(MouseCursor.MouseCursorType.Hand, "Statue");
		Assert.Contains("text TextMesh: Statue", HostCommands.Look());

		game.Run("move 700 480", "wait 0.2");
		AssertCursor(MouseCursor.MouseCursorType.Look, "Painting");
		game.Run("move 60 400", "wait 0.2");
		// An exit shows the Left cursor and the name of the scene it leads to.
		AssertCursor(MouseCursor.MouseCursorType.Left, TextBase.GetText("SCENEWALK_005_Hall"));
		game.Run("move 900 600", "wait 0.2");
		// Over empty space the cursor is Normal and its message empty, not null.
		AssertCursor(MouseCursor.MouseCursorType.Normal, string.Empty);
	}

	[Fact]
	public void CursorIsPlainAndNamelessWhileAScriptHoldsTheInput()
	{
		GameHarness game = InTheGallery();
		// The painting's script runs for about 2.5 s. While it holds the input, hovering over the
		// statue gives no cursor or name.
		game.Run("click Painting", "move 480 420", "wait 0.5");
		AssertCursor(MouseCursor.MouseCursorType.Normal, string.Empty);

		game.Run("wait 2");
		AssertCursor(MouseCursor.MouseCursorType.Hand, "Statue");
	}

	[Fact]
	public void CursorAndNameSetByTheScriptStayAfterLeaving()
	{
		GameHarness game = InTheGallery();
		// Clicking the Statue lets its script set the Up cursor and a new name, and both are still
		// set after going to the hall and back.
		game.Run("click Statue", "wait 0.5", "click buttonok", "click ToHall", "wait 2", "click ToGallery", "wait 2",
			"move 480 420", "wait 0.2");
		AssertCursor(MouseCursor.MouseCursorType.Up, TextBase.GetText("OBJ_Statue_Roped"));
	}

	[Fact]
	public void HeldItemShowsItsIconWithAHalfSizeCursorUntilUsed()
	{
		GameHarness game = InTheGallery();
		// The project's items have no icon art: the coin gets a blank one.
		PackedTexture icon = ScriptableObject.CreateInstance<PackedTexture>();
		// A 64 × 64 texture gives a known sprite size to assert on.
		icon.Width = 64;
		icon.Height = 64;
		IcarusProjectSettings.GetInventoryData("Coin").InventoryIcon = icon;
		// The buttonok click closes the zoom tutorial, ShowcaseCoin puts the coin in the
		// inventory, and Slot0 then takes it in hand.
		game.Run("click ShowcaseTrigger", "wait 4", "click buttonok", "click ShowcaseCoin", "wait 2", "click CloseButton", "wait 1",
			"move 500 30", "wait 1.5", "click Slot0", "move 880 220", "wait 0.2");
		// Both sprites are centred on the pointer at 880,220: 880 - 32 = 848 for the 64-wide icon
		// and 880 - 8 = 872 for the 16-wide half-size cursor.
		Assert.Contains("sprite HeldItem [848,188 64x64]", HostCommands.Look());
		Assert.Contains("sprite Hand [872,212 16x16]", HostCommands.Look());

		game.Run("click DonationBox", "wait 0.5");
		Assert.DoesNotContain("sprite HeldItem", HostCommands.Look());
		// Once the coin is used, the cursor returns to 32 × 32, again centred: 880 - 16 = 864.
		Assert.Contains("sprite Hand [864,204 32x32]", HostCommands.Look());
		Assert.Equal("TMP:Thank you! ", Blackbar.Text);
	}

	[Fact]
	public void CustomCursorOffShowsTheNameBesideTheSystemCursorAndIsKept()
	{
		GameHarness game = InTheGallery();
		// Escape opens the menu, and toggle2 in the options turns the custom cursor off.
		game.Run("key Escape", "wait 0.5", "click buttonoptions", "wait 0.5", "click toggle2", "click buttonok", "wait 0.5",
			"move 480 420", "wait 0.2");
		Assert.True(Screen.showCursor);
		Assert.Equal(MouseCursor.MouseCursorType.Hand, MouseCursor.Instance.CurrentType);
		// The cursor type is still tracked, but no Hand sprite is drawn; the name moves to
		// MouseTextMesh beside the system cursor.
		Assert.Null(HostCommands.FindSprite("Hand"));
		Assert.Contains("text MouseTextMesh: Statue", HostCommands.Look());
		game.Run("quit");
		Assert.Null(game.Save.FindNode("Settings").FindNode("CustomCursor"));

		// A second harness on the same SaveFolder starts again on those saves and must still have
		// the custom cursor off.
		GameHarness again = new GameHarness(game.SaveFolder);
		again.Run("wait 1", "click PlayButton", "wait 5", "move 480 420", "wait 0.2");
		Assert.False(MouseCursor.CustomCursor);
		Assert.Contains("text MouseTextMesh: Statue", HostCommands.Look());
	}

	#endregion

	[Fact]
	public void BookButtonClosesTheDiaryItOpened()
	{
		GameHarness game = InTheGallery();
		// Moving to 500 30 shows the bar that holds BookButton, and the same button both opens and
		// closes the diary.
		game.Run("move 500 30", "wait 1.5", "click BookButton", "wait 0.5");
		Assert.True(DiaryPage.IsActive);

		game.Run("click BookButton", "wait 0.5");
		Assert.False(DiaryPage.IsActive);
	}
}
