using System;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using UnityEngine;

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
	/// This test process's folder of fresh save folders, removed when the process ends.
	/// </summary>
	protected static readonly string TempRoot = MakeTempRoot();

	public GameHarness() : this(Path.Combine(TempRoot, Guid.NewGuid().ToString("N")))
	{
	}

	protected static string MakeTempRoot()
	{
		string root = Path.Combine(Path.GetTempPath(), "gametest_" + Environment.ProcessId);
		AppDomain.CurrentDomain.ProcessExit += delegate
		{
			if (Directory.Exists(root))
			{
				Directory.Delete(root, true);
			}
		};
		return root;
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
