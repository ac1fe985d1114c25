using System;
using System.IO;
using UnityEngine;

/// <summary>
/// The start: does the engine's part of starting the game. It points the engine stand-in at the
/// game's data and scenes, sets the screen and the save folder, loads the main menu and then runs
/// the typed commands (see HostCommands) from standard input, one a line, until quit.
/// </summary>
public class Program
{
	public static int Main(string[] args)
	{
		string root = HostCommands.FindProjectRoot();
		HostCommands.Start(root, Path.Combine(root, "example", "Saves"));

		HostCommands host = new HostCommands();
		string line;
		while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
		{
			host.Run(line);
		}
		// End of input closes the game as the window's close would.
		if (!EngineHost.QuitRequested)
		{
			host.Run("quit");
		}
		return 0;
	}
}
