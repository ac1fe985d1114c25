// Stand-in for the Unity engine's Application: the level loading (at the start of the next
// frame), the folders the host set, the platform (LinuxPlayer, not the editor), Quit and OpenURL.
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		/// <summary>Destroys every object not kept with DontDestroyOnLoad and builds the scene, at the start of the next frame.</summary>
		public static void LoadLevel(string name)
		{
			World.pendingScene = name;
		}

		public static string loadedLevelName
		{
			get { return World.levelName; }
		}

		public static RuntimePlatform platform
		{
			get { return RuntimePlatform.LinuxPlayer; }
		}

		public static bool isEditor
		{
			get { return false; }
		}

		public static bool isPlaying
		{
			get { return true; }
		}

		public static string dataPath
		{
			get { return EngineHost.DataPath; }
		}

		public static string streamingAssetsPath
		{
			get { return EngineHost.DataPath + "/StreamingAssets"; }
		}

		/// <summary>The save folder, made if missing.</summary>
		public static string persistentDataPath
		{
			get
			{
				Directory.CreateDirectory(EngineHost.SavePath);
				return EngineHost.SavePath;
			}
		}

		/// <summary>OnApplicationQuit on every component of the active objects, then the run is over (EngineHost.QuitRequested).</summary>
		public static void Quit()
		{
			if (World.quitRequested)
			{
				return;
			}
			World.SendToAllActive("OnApplicationQuit");
			World.quitRequested = true;
		}

		public static void OpenURL(string url)
		{
			Debug.Log("OpenURL: " + url);
		}
	}
}
