using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class StartTests
{
	[Fact]
	public void BootShowsTheMainMenuAndRemembersTheProfile()
	{
		GameHarness game = new GameHarness();
		game.Run("wait 1");

		Assert.Equal(GameMaster.GameScreenType.MainMenu, GameMaster.Instance.CurrentScreenType);
		Assert.Equal("Amanda", File.ReadAllText(Path.Combine(game.SaveFolder, "lastprofile.dat")));
		Assert.NotNull(HostCommands.FindSprite("PlayButton"));
	}
}
