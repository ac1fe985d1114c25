// Stand-in for the Unity engine's host side (not part of its API): the one class that a program
// or a test calls to drive the engine: where the data lies, the screen size, loading a scene,
// the input of the next frame, and running one frame of a given length.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class EngineHost
	{
		/// <summary>The Assets folder; Resources live in DataPath/Resources, the layer names in DataPath/Layers.txt.</summary>
		public static string DataPath;
		/// <summary>The folder holding the &lt;Name&gt;.scene files.</summary>
		public static string ScenePath;
		/// <summary>Application.persistentDataPath (made if missing).</summary>
		public static string SavePath;

		private static List<string> guiPressed = new List<string>();
		private static List<string> guiLabels = new List<string>();

		public static void SetScreenSize(int width, int height)
		{
			Screen.screenWidth = width;
			Screen.screenHeight = height;
		}

		/// <summary>Like Application.LoadLevel, but at once (between frames).</summary>
		public static void LoadScene(string name)
		{
			World.LoadScene(name);
		}

		/// <summary>For tests: forgets every object (calling nothing on them) and clears the engine's state and input.</summary>
		public static void Reset()
		{
			World.Reset();
			Input.Reset();
			guiPressed.Clear();
			guiLabels.Clear();
		}

		public static void SetMousePosition(float x, float y)
		{
			Input.mouse = new Vector3(x, y, 0f);
		}

		/// <summary>GetMouseButtonDown in the next frame, and held from then on.</summary>
		public static void PressMouseButton(int button)
		{
			Input.down[button] = true;
			Input.held[button] = true;
		}

		/// <summary>GetMouseButtonUp in the next frame, and no longer held.</summary>
		public static void ReleaseMouseButton(int button)
		{
			Input.up[button] = true;
			Input.held[button] = false;
		}

		/// <summary>GetKeyDown (and anyKeyDown) in the next frame.</summary>
		public static void PressKey(KeyCode key)
		{
			Input.keysDown.Add(key);
		}

		/// <summary>Input.inputString in the next frame.</summary>
		public static void TypeText(string text)
		{
			Input.typed += text;
		}

		/// <summary>GUI/GUILayout.Button (Toggle, SelectionGrid) with this label answers in the next frame.</summary>
		public static void PressGuiButton(string label)
		{
			guiPressed.Add(label);
		}

		internal static bool IsGuiButtonPressed(string label)
		{
			return guiPressed.Contains(label);
		}

		/// <summary>The texts GUI/GUILayout.Label drew in the last frame's OnGUI pass, in order.</summary>
		public static List<string> GuiLabels
		{
			get { return guiLabels; }
		}

		internal static void DrawGuiLabel(string text)
		{
			guiLabels.Add(text);
		}

		/// <summary>One frame: a pending level load, engine ticks, Start, Update, coroutines, LateUpdate,
		/// OnGUI, end-of-frame coroutines, then what Destroy marked; then this frame's input is cleared.</summary>
		public static void RunFrame(float deltaTime)
		{
			guiLabels.Clear();
			World.RunFrame(deltaTime);
			Input.EndFrame();
			guiPressed.Clear();
		}

		/// <summary>Set by Application.Quit, after OnApplicationQuit.</summary>
		public static bool QuitRequested
		{
			get { return World.quitRequested; }
		}
	}
}
