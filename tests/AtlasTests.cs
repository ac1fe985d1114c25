using UnityEngine;
using Xunit;

/// <summary>
/// Atlas sheets and streamed sprites (J40), in the archive (008_Archive): the ledger and the stamp
/// show textures packed on the archive's atlas sheet, and the reel streams its frames one by one.
/// </summary>
public class AtlasTests
{
	private static readonly Color Red = new Color(1f, 0f, 0f, 1f);
	private static readonly Color Blue = new Color(0f, 0f, 1f, 1f);

	/// <summary>
	/// A new game, then straight to the archive.
	/// </summary>
	private static GameHarness StartInTheArchive()
	{
		GameHarness game = new GameHarness();
		game.Run("wait 1", "click PlayButton", "wait 0.5", "click buttonnormal", "wait 12");
		GameMaster.LoadScene("008_Archive");
		game.Run("wait 1.5");
		Assert.Equal("008_Archive", Application.loadedLevelName);
		return game;
	}

	private static StreamedSprite Reel()
	{
		return HostCommands.FindSprite("Reel").GetComponent<StreamedSprite>();
	}

	/// <summary>
	/// The frame shown after each of the given number of steps, a step being one frame a little
	/// longer than the reel's frame time.
	/// </summary>
	private static string Steps(StreamedSprite reel, int count)
	{
		string frames = string.Empty;
		for (int i = 0; i < count; i++)
		{
			EngineHost.RunFrame(reel.FrameTime + 0.01f);
			frames += reel.CFrame;
		}
		return frames;
	}

	private static PackedTexture NewTexture(string name, int width, int height, Color color)
	{
		PackedTexture tex = ScriptableObject.CreateInstance<PackedTexture>();
		tex.name = name;
		tex.Width = width;
		tex.Height = height;
		tex.sourcePixels = new Color[width * height];
		for (int i = 0; i < tex.sourcePixels.Length; i++)
		{
			tex.sourcePixels[i] = color;
		}
		return tex;
	}

	private static TextureAtlas ArchiveAtlas()
	{
		return (TextureAtlas)Resources.Load("Archive/ArchiveAtlas", typeof(TextureAtlas));
	}

	/// <summary>
	/// A new game, the way to the dock, then the office, the hall and the archive.
	/// </summary>
	[Fact]
	public void ArchiveShowsTexturesPackedOnItsSheetAndTheReelRuns()
	{
		GameHarness game = new GameHarness();
		game.Run("wait 1", "click PlayButton", "wait 0.5", "click buttonnormal", "wait 12",
			"click Guard", "wait 3", "click Guard", "wait 1", "click Key", "wait 1",
			"move 500 30", "wait 1.5", "click Slot0", "click Locker", "wait 1", "click ToDock", "wait 2",
			"click ToOffice", "wait 2", "click ToHall", "wait 2", "click ToArchive", "wait 2");
		Assert.Equal("008_Archive", Application.loadedLevelName);
		PackedTexture ledger = HostCommands.FindSprite("Ledger").spriteTexture;
		string shown = Reel().TargetRenderer.material.mainTexture.name;
		game.Run("wait 0.3");

		Assert.Contains("sprite Ledger [380,190 40x20] Ledger", HostCommands.Look());
		Assert.Contains("sprite Reel [432,460 160x120] " + Reel().TargetRenderer.material.mainTexture.name, HostCommands.Look());
		Assert.Contains(ledger, ledger.Sheet.ContainedTextures);
		Assert.Equal(new Rect(0f, 0f, 40f, 20f), new Rect(ledger.u0 * ledger.Sheet.Width, ledger.v0 * ledger.Sheet.Height,
			(ledger.u1 - ledger.u0) * ledger.Sheet.Width, (ledger.v1 - ledger.v0) * ledger.Sheet.Height));
		Assert.NotEqual(shown, Reel().TargetRenderer.material.mainTexture.name);
	}

	[Fact]
	public void PackingLeavesThePaddingFreeAndApplyCopiesThePixelsAndGivesUVs()
	{
		new GameHarness();
		PackedTexture stored = (PackedTexture)Resources.Load("Archive/Stamp", typeof(PackedTexture));
		AtlasSheet sheet = AtlasSheet.Create(ArchiveAtlas(), 0);
		PackedTexture ledger = NewTexture("Ledger", 40, 20, Red);
		PackedTexture stamp = NewTexture("Stamp", 16, 16, Blue);

		Assert.True(sheet.Pack(ledger));
		Assert.True(sheet.Pack(stamp));
		// Pixels while packing: the stamp goes right of the ledger and its 2 pixels of padding.
		Assert.Equal(42f, stamp.u0);
		sheet.Apply();

		Assert.Equal(new float[] { stored.u0, stored.u1, stored.v0, stored.v1 }, new float[] { stamp.u0, stamp.u1, stamp.v0, stamp.v1 });
		Assert.Equal(Red, sheet.SheetTexture.GetPixel(39, 19));
		Assert.Equal(new Color(0f, 0f, 0f, 0f), sheet.SheetTexture.GetPixel(41, 0));
		Assert.Equal(Blue, sheet.SheetTexture.GetPixel(42, 0));
		Assert.Same(sheet, stamp.Sheet);

		// Packed later and applied again: only the new texture is copied, the others keep their UVs.
		PackedTexture seal = NewTexture("Seal", 8, 8, Red);
		Assert.True(sheet.Pack(seal));
		sheet.Apply();
		Assert.Equal(stored.u0, stamp.u0);
		Assert.Equal(22f / 64f, seal.v0);
		Assert.Equal(Red, sheet.SheetTexture.GetPixel(0, 22));
		Assert.Equal(Blue, sheet.SheetTexture.GetPixel(42, 0));
	}

	[Fact]
	public void ThinLeftoversAreDroppedAndATextureNoBinHoldsIsRefused()
	{
		new GameHarness();
		AtlasSheet sheet = AtlasSheet.Create(ArchiveAtlas(), 0);
		// 62 x 62 with padding leaves strips 2 pixels wide: too thin to keep.
		Assert.True(sheet.Pack(NewTexture("Map", 60, 60, Red)));

		Assert.False(sheet.Pack(NewTexture("Pin", 1, 1, Blue)));
		Assert.Single(sheet.ContainedTextures);
	}

	[Fact]
	public void MostlyEmptySheetShrinksToAPowerOfTwoThatHoldsItsTextures()
	{
		new GameHarness();
		AtlasSheet sheet = AtlasSheet.Create(ArchiveAtlas(), 0);
		PackedTexture ledger = NewTexture("Ledger", 40, 20, Red);
		sheet.Pack(ledger);
		sheet.Pack(NewTexture("Stamp", 16, 16, Blue));

		Assert.True(sheet.CheckForOptimization());
		sheet.TryReduceSize();
		sheet.Apply();

		Assert.Equal(64, sheet.Width);
		Assert.Equal(32, sheet.Height);
		Assert.Same(sheet, ledger.Sheet);
		Assert.Equal(20f / 32f, ledger.v1);
		Assert.Equal(Red, sheet.SheetTexture.GetPixel(0, 0));
	}

	[Fact]
	public void LoopWrapsToTheFirstFrameOneFrameAStepWhateverTheDelay()
	{
		StartInTheArchive();
		StreamedSprite reel = Reel();
		reel.Stop();
		reel.Rewind();
		reel.Play();

		Assert.Equal("12301", Steps(reel, 5));
		Assert.Equal("Reel00001", reel.TargetRenderer.material.mainTexture.name);
		EngineHost.RunFrame(reel.FrameTime * 3f);
		Assert.Equal(2, reel.CFrame);
	}

	[Fact]
	public void ReelShowsItsFirstFrameFromTheStart()
	{
		GameHarness game = new GameHarness();
		game.Run("wait 1");
		EngineHost.LoadScene("008_Archive");
		EngineHost.RunFrame(0.01f);

		Assert.Equal("Reel00000", Reel().TargetRenderer.material.mainTexture.name);
	}

	[Fact]
	public void OneShotStopsOnItsLastFrameAndSwitchesItselfOffUnlessToldNotTo()
	{
		StartInTheArchive();
		StreamedSprite reel = Reel();
		reel.Stop();
		reel.SpriteAnimation = StreamedSprite.AnimationType.OneShot;
		reel.DontDisableOnEnd = true;
		reel.Rewind();
		reel.Play();

		Assert.Equal("1233", Steps(reel, 4));
		Assert.False(reel.Playing);
		Assert.True(reel.IsEnabled);
		// Played again from its last frame, it starts over and this time switches itself off.
		reel.DontDisableOnEnd = false;
		reel.Play();
		Assert.Equal(0, reel.CFrame);
		Steps(reel, 4);
		HostCommands.RunFrames(1f);
		Assert.False(reel.gameObject.activeSelf);
	}

	[Fact]
	public void BackwardsAndPingPongTurnAtTheEnds()
	{
		StartInTheArchive();
		StreamedSprite reel = Reel();
		reel.Stop();
		reel.SpriteAnimation = StreamedSprite.AnimationType.OneShotBackwards;
		reel.DontDisableOnEnd = true;
		reel.Rewind();
		reel.Play();
		Assert.Equal("2100", Steps(reel, 4));
		Assert.False(reel.Playing);

		// PingPong shows each end frame twice before it turns.
		reel.SpriteAnimation = StreamedSprite.AnimationType.PingPong;
		reel.Play();
		Assert.Equal("123321001", Steps(reel, 9));
	}

	[Fact]
	public void MissingFrameIsLoggedAndTheNextFrameStillShows()
	{
		new GameHarness();
		GameObject go = new GameObject("LongReel");
		StreamedSprite reel = go.AddComponent<StreamedSprite>();
		reel.TargetRenderer = go.AddComponent<MeshRenderer>();
		reel.StreamedPath = "Archive/Reel";
		reel.FrameCount = 5;
		System.IO.TextWriter stdout = System.Console.Out;
		System.IO.StringWriter log = new System.IO.StringWriter();
		System.Console.SetOut(log);
		try
		{
			EngineHost.RunFrame(0f);
			Assert.Equal("12340", Steps(reel, 5));
		}
		finally
		{
			System.Console.SetOut(stdout);
		}

		Assert.Contains("[Error] Archive/Reel00004 streaming failed", log.ToString());
		Assert.Equal("Reel00000", reel.TargetRenderer.material.mainTexture.name);
	}
}
