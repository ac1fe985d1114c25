using System;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;
using Xunit.Sdk;

[assembly: TestFramework("GameHarness+Framework", "Tests")]

/// <summary>
/// Starts the game as the example does, in a fresh save folder (or a given one, to start again on
/// the same saves), and runs the example's typed commands on it. Each start forgets the engine's
/// objects and puts the game's static state back to that of a new process.
/// </summary>
public class GameHarness
{
	public readonly string SaveFolder;
	protected HostCommands host = new HostCommands();

	/// <summary>
	/// This test process's folder of fresh save folders, removed when the test run is done.
	/// </summary>
	protected static readonly string TempRoot = MakeTempRoot();

	/// <summary>
	/// xunit's framework, removing TempRoot at the end of the run: the test host is killed about
	/// 0.1 s after the run, too soon for a clean-up at process exit.
	/// </summary>
	public class Framework : XunitTestFramework, IDisposable
	{
		public Framework(IMessageSink messageSink) : base(messageSink)
		{
		}

		public new void Dispose()
		{
			if (Directory.Exists(TempRoot))
			{
				Directory.Delete(TempRoot, true);
			}
			base.Dispose();
		}
	}

	public GameHarness() : this(Path.Combine(TempRoot, Guid.NewGuid().ToString("N")))
	{
	}

	protected static string MakeTempRoot()
	{
		return Path.Combine(Path.GetTempPath(), "gametest_" + Environment.ProcessId);
	}

	public GameHarness(string saveFolder)
	{
		SaveFolder = saveFolder;
		EngineHost.Reset();
		ResetStatics(typeof(GameMaster).Assembly);
		HostCommands.Start(HostCommands.FindProjectRoot(), saveFolder);
	}

	public void Run(params string[] lines)
	{
		foreach (string line in lines)
		{
			host.Run(line);
		}
	}

	/// <summary>
	/// The ICARUSSAVEDGAME node of the current profile's save file.
	/// </summary>
	public XMLNode Save
	{
		get { return TinyXmlReader.ReadDocumentFromFile(GameMaster.SaveFileName).FindNode("ICARUSSAVEDGAME"); }
	}

	public static void ResetStatics(Assembly assembly)
	{
		foreach (Type type in assembly.GetTypes())
		{
			if (type.IsGenericTypeDefinition)
			{
				continue;
			}
			foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (!field.IsLiteral && !field.IsInitOnly)
				{
					field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
				}
			}
			if (type.TypeInitializer != null)
			{
				// Reflection does not run a static constructor twice; a call from IL does.
				DynamicMethod rerun = new DynamicMethod("Rerun", null, Type.EmptyTypes, type.Module, true);
				ILGenerator il = rerun.GetILGenerator();
				il.Emit(OpCodes.Call, type.TypeInitializer);
				il.Emit(OpCodes.Ret);
				rerun.Invoke(null, null);
			}
		}
	}
}
