// Stand-in for the Unity engine's Debug: each log call writes one line to standard output,
// warnings prefixed "[Warning] " and errors "[Error] ". Not a debug build.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		public static bool isDebugBuild
		{
			get { return false; }
		}

		public static void Log(object message)
		{
			Console.WriteLine(message);
		}

		public static void Log(object message, Object context)
		{
			Log(message);
		}

		public static void LogWarning(object message)
		{
			Console.WriteLine("[Warning] " + message);
		}

		public static void LogWarning(object message, Object context)
		{
			LogWarning(message);
		}

		public static void LogError(object message)
		{
			Console.WriteLine("[Error] " + message);
		}

		public static void LogError(object message, Object context)
		{
			LogError(message);
		}
	}
}
