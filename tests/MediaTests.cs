/*
 * Exercises videos, subtitles, music and sound in 006_Studio, reached by a new game followed by
 * GameMaster.LoadScene. Tests click studio objects and read playback back from FSMoviePlayer,
 * MusicManager's AudioSource, the live AudioSources and ScreenObject states. Subtitle reads the
 * player's private subTitleText field through reflection, and SetVolumes drives the options
 * sliders by clicking pixel positions. Tests that expect logged errors redirect Console.Out to a
 * StringWriter and restore it in finally. Music volume is checked as the music setting times 0.7,
 * and sounds as the sounds setting alone.
 */
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// J32 (videos and subtitles) and J33 (music and sound) in 006_Studio, from the example's start,
/// then the rules they rest on.
/// </summary>
public class MediaTests
{
	protected static void NewGame(GameHarness game)
	{
		game.Run("wait 1", "click PlayButton", "wait 0.5", "click buttonnormal", "wait 12");
	}

	protected static GameHarness AtStudio()
	{
		GameHarness game = new GameHarness();
		NewGame(game);
		GameMaster.LoadScene("006_Studio");
		game.Run("wait 1.5");
		return game;
	}

	protected static ScreenObject Find(string name)
	{
		foreach (ScreenObject so in UnityEngine.Object.FindObjectsOfType<ScreenObject>())
		{
			if (so.name == name)
			{
				return so;
			}
		}
		return null;
	}

	/// <summary>
	/// The source that plays the clip of that name now, or null.
	/// </summary>
	protected static AudioSource Playing(string clip)
	{
		foreach (AudioSource source in UnityEngine.Object.FindObjectsOfType<AudioSource>())
		{
			// isPlaying is checked first so a stopped or finished source holding the same clip
			// does not count; with several matches the first found is returned.
			if (source.isPlaying && source.clip != null && source.clip.name == clip)
			{
				return source;
			}
		}
		return null;
	}

	protected static AudioSource Music
	{
		get { return MusicManager.Instance.GetComponent<AudioSource>(); }
	}

	/// <summary>
	/// The subtitle text the movie player shows now; null without a player.
	/// </summary>
	protected static string Subtitle
	{
		get
		{
			FSMoviePlayer player = UnityEngine.Object.FindObjectOfType<FSMoviePlayer>();
			if (player == null)
			{
				return null;
			}
			// The private instance field needs NonPublic and Instance binding flags.
			FieldInfo shown = typeof(FSMoviePlayer).GetField("subTitleText", BindingFlags.NonPublic | BindingFlags.Instance);
			return (string)shown.GetValue(player);
		}
	}

	/// <summary>
	/// Opens the options from the pause menu and clicks the music and the sounds slider at those
	/// values (the tracks run from x 432 to 672).
	/// </summary>
	protected static void SetVolumes(GameHarness game, float music, float sounds)
	{
		game.Run("key Escape", "wait 0.5", "click buttonoptions", "wait 0.5");
		// The click x is 432 + 240 × value, truncated: 0.5 gives 552 and 0.25 gives 492. The music
		// track is at y 524 and the sounds track at y 474.
		game.Run("click " + (int)(432 + 240 * music) + " 524", "click " + (int)(432 + 240 * sounds) + " 474");
		game.Run("click close_button", "wait 0.5");
	}

	#region J32 Videos and subtitles

	[Fact]
	public void ProjectorPlaysTheReelForItsLengthWithItsSubtitlesThenTheScriptGoesOn()
	{
		GameHarness game = AtStudio();
		// One second in, Reel_01 is both the player's subtitle and a label on screen, and the
		// location camera is off during the video.
		game.Run("click Projector", "wait 1");
		Assert.True(FSMoviePlayer.IsPlaying);
		Assert.Equal(TextBase.GetText("STUDIO_Reel_01"), Subtitle);
		Assert.Contains("label " + TextBase.GetText("STUDIO_Reel_01"), HostCommands.Look());
		Assert.False(SceneCamera.Instance.LocationCamera.enabled);

		// At two seconds Reel_02 shows, and the Projector is still Loaded; by 3.1 seconds the
		// video has ended, the script has set Rewound and the camera is back.
		game.Run("wait 1");
		Assert.Equal(TextBase.GetText("STUDIO_Reel_02"), Subtitle);
		Assert.Equal("Loaded", Find("Projector").CurrentState);

		game.Run("wait 1.1");
		Assert.False(FSMoviePlayer.IsPlaying);
		Assert.Equal("Rewound", Find("Projector").CurrentState);
		Assert.True(SceneCamera.Instance.LocationCamera.enabled);

		// Clicked again, the same command plays the reel again.
		game.Run("click Projector", "wait 0.5");
		Assert.True(FSMoviePlayer.IsPlaying);
	}

	[Fact]
	public void OnlyASkippableVideoStopsOnAKeyAndNotInItsFirstHalfSecond()
	{
		GameHarness game = AtStudio();
		// Space at once is ignored, inside the first half second; Space at 0.5 seconds stops the
		// television video.
		game.Run("click Television", "key Space", "wait 0.2");
		Assert.True(FSMoviePlayer.IsPlaying);
		game.Run("wait 0.3", "key Space", "wait 0.1");
		Assert.False(FSMoviePlayer.IsPlaying);

		// The projector reel cannot be skipped.
		game.Run("click Projector", "wait 1", "key Space", "wait 0.1");
		Assert.True(FSMoviePlayer.IsPlaying);
	}

	[Fact]
	public void AVideoStartedWhenASkippedOneStopsKeepsPlaying()
	{
		GameHarness game = AtStudio();
		game.Run("click Television", "wait 0.6");
		// The handler starts STUDIO_Reel while the skipped video stops; the new video must survive
		// that stop.
		FSMoviePlayer.Instance.OnStopVideo += delegate { FSMoviePlayer.PlayVideo("STUDIO_Reel", null, false); };
		game.Run("key Space", "wait 0.1");
		Assert.True(FSMoviePlayer.IsPlaying);
	}

	[Fact]
	public void SubtitlesSwitchedOnMidLineShowFromTheNextLine()
	{
		GameHarness game = AtStudio();
		// Subtitles turned on at 1.0 seconds show nothing at 1.2; by 1.7 the next line, Reel_02,
		// appears.
		GameSettings.Subtitles = false;
		game.Run("click Television", "wait 1");
		Assert.Null(Subtitle);

		GameSettings.Subtitles = true;
		game.Run("wait 0.2");
		Assert.Null(Subtitle);
		game.Run("wait 0.5");
		Assert.Equal(TextBase.GetText("STUDIO_Reel_02"), Subtitle);
	}

	[Fact]
	public void IntroVideoPlaysWithoutItsMissingTrackAndShowsTheSubtitlesOfItsSrt()
	{
		GameHarness game = new GameHarness();
		TextWriter stdout = Console.Out;
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		try
		{
			game.Run("wait 1", "click PlayButton", "wait 0.5", "click buttoncasual");
			// Polls every 0.05 seconds, at most 300 times (15 seconds), until the intro of the
			// casual new game starts.
			for (int i = 0; i < 300 && !FSMoviePlayer.IsPlaying; i++)
			{
				game.Run("wait 0.05");
			}
		}
		finally
		{
			Console.SetOut(stdout);
		}
		// The missing audio track is logged and the player's own AudioSource stays silent, while
		// the video plays on.
		Assert.Contains("[Error] can't find audio file Sounds/Animations/REM_V01_audio", log.ToString());
		Assert.False(UnityEngine.Object.FindObjectOfType<FSMoviePlayer>().GetComponent<AudioSource>().isPlaying);

		game.Run("wait 1");
		// The SRT lines appear one second and three seconds after start, and the intro has ended
		// by five seconds.
		Assert.Equal(TextBase.GetText("DLG_Intro_02"), Subtitle);
		game.Run("wait 2");
		Assert.Equal(TextBase.GetText("DLG_Intro_03"), Subtitle);
		game.Run("wait 2");
		Assert.False(FSMoviePlayer.IsPlaying);
	}

	#endregion

	#region J33 Music and sound

	[Fact]
	public void StudioObjectsPlayMusicAndSoundsAtTheVolumesSetInTheOptions()
	{
		GameHarness game = AtStudio();
		game.Run("click Gramophone", "click Clock", "click Window", "click Bell", "wait 0.2");
		// At first the music plays at 0.6 × 0.7 = 0.42 and the bell at full volume.
		Assert.Same(Music, Playing("StudioTheme"));
		Assert.Equal(0.6f * 0.7f, Music.volume, 3);
		Assert.Equal(1f, Playing("Bell").volume);

		// After settings of 0.5 and 0.25, music drops to 0.35, and the already looping tick and
		// wind, as well as a newly rung bell, play at 0.25.
		SetVolumes(game, 0.5f, 0.25f);
		Assert.Equal(0.5f * 0.7f, Playing("StudioTheme").volume, 2);
		Assert.Equal(0.25f, Playing("Tick").volume, 2);
		Assert.Equal(0.25f, Playing("Wind").volume, 2);
		game.Run("click Bell", "wait 0.1");
		Assert.Equal(0.25f, Playing("Bell").volume, 2);
	}

	[Fact]
	public void MusicPausesResumesWhereItWasAndStops()
	{
		GameHarness game = AtStudio();
		// The second Gramophone click pauses, and the third resumes within 0.2 seconds of the
		// paused position.
		game.Run("click Gramophone", "wait 1", "click Gramophone", "wait 1");
		Assert.False(Music.isPlaying);
		float position = Music.time;

		game.Run("click Gramophone", "wait 0.1");
		Assert.True(Music.isPlaying);
		Assert.InRange(Music.time, position, position + 0.2f);
		Assert.Equal("Playing", Find("Gramophone").CurrentState);

		// The plug stops the music and clears its clip.
		game.Run("click Plug", "wait 0.1");
		Assert.False(Music.isPlaying);
		Assert.Null(Music.clip);
	}

	[Fact]
	public void FadeInKeepsTheMusicSilentThenRampsItUpToTheMusicVolume()
	{
		GameHarness game = AtStudio();
		// The fader keeps the music silent for at least 0.8 seconds; at two seconds it is rising
		// between 0.042 and 0.378, and by 3.5 seconds it is at 0.42.
		game.Run("click Gramophone", "click Fader", "wait 0.8");
		Assert.False(Music.isPlaying);

		game.Run("wait 1.2");
		Assert.True(Music.isPlaying);
		Assert.InRange(Music.volume, 0.1f * 0.42f, 0.9f * 0.42f);
		game.Run("wait 1.5");
		Assert.Equal(0.42f, Music.volume, 3);
	}

	[Fact]
	public void LoopedSoundPlaysUntilStoppedAndASoundForItsLength()
	{
		GameHarness game = AtStudio();
		// The bell has ended within 1.2 seconds while the tick loops on; a second Clock click
		// stops it and sets the Clock to Still.
		game.Run("click Clock", "click Bell", "wait 1.2");
		Assert.Null(Playing("Bell"));
		Assert.NotNull(Playing("Tick"));

		game.Run("click Clock", "wait 0.1");
		Assert.Null(Playing("Tick"));
		Assert.Equal("Still", Find("Clock").CurrentState);
	}

	[Fact]
	public void StopAllSoundsAndLeavingTheLocationSpareTheAmbientSound()
	{
		GameHarness game = AtStudio();
		// The FuseBox stops the tick and the bell but spares the wind, as does leaving for
		// 005_Hall.
		game.Run("click Clock", "click Window", "click Bell", "click FuseBox", "wait 0.1");
		Assert.Null(Playing("Bell"));
		Assert.Null(Playing("Tick"));
		Assert.NotNull(Playing("Wind"));

		game.Run("click Clock", "click ToHall", "wait 1.5");
		Assert.Equal("005_Hall", Application.loadedLevelName);
		Assert.Null(Playing("Tick"));
		Assert.NotNull(Playing("Wind"));
	}

	[Fact]
	public void VideoTrackPlaysAtTheTrackVolumeTimesTheSoundsVolume()
	{
		GameHarness game = AtStudio();
		// The track at 0.8, times the sounds volume of 0.5, gives 0.4.
		SetVolumes(game, 0.5f, 0.5f);
		FSMoviePlayer.AudioTrackVolume = 0.8f;
		game.Run("click Projector", "wait 0.5");
		Assert.Equal(0.4f, Playing("STUDIO_Reel").volume, 2);
	}

	[Fact]
	public void MissingMusicAndSoundsAreLoggedAndPlayNothing()
	{
		GameHarness game = AtStudio();
		ScreenMaster screen = ScreenMaster.GetCurrentMainScreen();
		TextWriter stdout = Console.Out;
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		try
		{
			GameCommands.Compiler cc = new GameCommands.Compiler(screen);
			// Compiles and fires PlayMusic and PlaySound with names that have no asset; both are
			// logged and no AudioSource plays.
			GameCommands.CodeClass code = cc.Compile(screen.GetComponentInChildren<ScreenObject>(), "event Test\nPlayMusic NoTune\nPlaySound NoClip\nend");
			cc.RunPostCompileTasks();
			code.FireEvent("Test");
			game.Run("wait 0.1");
		}
		finally
		{
			Console.SetOut(stdout);
		}
		Assert.Contains("[Error] Can't find music NoTune", log.ToString());
		Assert.Contains("[Error] Can't find audio file Sounds/Objects/NoClip", log.ToString());
		Assert.False(Music.isPlaying);
		foreach (AudioSource source in UnityEngine.Object.FindObjectsOfType<AudioSource>())
		{
			Assert.False(source.isPlaying);
		}
	}

	[Fact]
	public void FractionsInScriptsReadTheSameUnderACommaLocale()
	{
		GameHarness game = AtStudio();
		ScreenMaster screen = ScreenMaster.GetCurrentMainScreen();
		GameCommands.Compiler cc = new GameCommands.Compiler(screen);
		GameCommands.CodeClass code;
		CultureInfo culture = CultureInfo.CurrentCulture;
		// de-DE writes 0.5 as 0,5. Only Compile and RunPostCompileTasks run under it, and the
		// culture is restored in finally before the event fires.
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		try
		{
			code = cc.Compile(screen.GetComponentInChildren<ScreenObject>(), "event Test\nSetVideoVolume 0.5\nPlayMusic StudioTheme\nPauseMusic\nFadeInMusic 0.5 1.5\nWaitRotation Television 22.5 0.25\nSetAlpha Television 0.5\nend");
			cc.RunPostCompileTasks();
		}
		finally
		{
			CultureInfo.CurrentCulture = culture;
		}
		code.FireEvent("Test");
		game.Run("wait 1");
		// Every fraction must come through: video volume 0.5, rotation 22.5, alpha 0.5, and the
		// fade-in reaching 0.42 by 2.5 seconds.
		Assert.Equal(0.5f, FSMoviePlayer.AudioTrackVolume);
		Assert.True(Music.isPlaying);
		Sprite television = HostCommands.FindSprite("Television");
		Assert.Equal(22.5f, television.transform.localEulerAngles.z, 2);
		Assert.Equal(0.5f, television.GetComponent<AlphaFader>().CurrentAlpha, 2);
		game.Run("wait 1.5");
		Assert.Equal(0.42f, Music.volume, 3);
	}

	#endregion
}
