using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

/// <summary>
/// The host's typed commands: mouse, keys, typed text, GUI presses, waiting, looking and quitting.
/// Each runs the frames it needs at a fixed step. It holds no game logic.
/// </summary>
public class HostCommands
{
	public const float FrameStep = 1f / 30f;

	/// <summary>
	/// The folder that holds Assets/ and example/, found upward from the program's folder.
	/// </summary>
	public static string FindProjectRoot()
	{
		DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory);
		while (dir != null && !Directory.Exists(Path.Combine(dir.FullName, "Assets")))
		{
			dir = dir.Parent;
		}
		return dir != null ? dir.FullName : Directory.GetCurrentDirectory();
	}

	/// <summary>
	/// Points the engine at the data, the scenes and the save folder, sets the screen to the
	/// project settings' size and loads the first scene.
	/// </summary>
	public static void Start(string root, string saveFolder)
	{
		EngineHost.DataPath = Path.Combine(root, "Assets");
		EngineHost.ScenePath = Path.Combine(root, "example", "Scenes");
		EngineHost.SavePath = saveFolder;
		Directory.CreateDirectory(saveFolder);
		EngineHost.SetScreenSize(IcarusProjectSettings.Instance.ScreenWidth, IcarusProjectSettings.Instance.ScreenHeight);
		EngineHost.LoadScene("MainMenu");
		RunFrames(FrameStep);
	}

	public static void RunFrames(float seconds)
	{
		float time = 0f;
		do
		{
			EngineHost.RunFrame(FrameStep);
			time += FrameStep;
		}
		while (time < seconds - 0.0001f && !EngineHost.QuitRequested);
	}

	public void Run(string line)
	{
		line = line.Trim();
		if (line.Length == 0 || line.StartsWith("#"))
		{
			return;
		}
		Console.WriteLine("> " + line);
		string[] words = line.Split(new char[] { ' ' }, 2);
		string verb = words[0];
		string rest = words.Length > 1 ? words[1].Trim() : string.Empty;
		Vector3 point;
		switch (verb)
		{
			case "click":
			case "rclick":
				if (FindPoint(rest, out point))
				{
					int button = verb == "click" ? 0 : 1;
					EngineHost.SetMousePosition(point.x, point.y);
					EngineHost.PressMouseButton(button);
					EngineHost.RunFrame(FrameStep);
					EngineHost.ReleaseMouseButton(button);
					EngineHost.RunFrame(FrameStep);
				}
				break;
			case "down":
			case "up":
			case "move":
				if (FindPoint(rest, out point))
				{
					EngineHost.SetMousePosition(point.x, point.y);
					if (verb == "down")
					{
						EngineHost.PressMouseButton(0);
					}
					else if (verb == "up")
					{
						EngineHost.ReleaseMouseButton(0);
					}
					EngineHost.RunFrame(FrameStep);
				}
				break;
			case "key":
				EngineHost.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), rest, true));
				EngineHost.RunFrame(FrameStep);
				break;
			case "type":
				EngineHost.TypeText(rest);
				EngineHost.RunFrame(FrameStep);
				break;
			case "gui":
				EngineHost.PressGuiButton(rest);
				EngineHost.RunFrame(FrameStep);
				break;
			case "wait":
				RunFrames(float.Parse(rest, CultureInfo.InvariantCulture));
				break;
			case "look":
				Console.Write(Look());
				break;
			case "quit":
				Application.Quit();
				break;
			default:
				Console.WriteLine("unknown command: " + verb);
				break;
		}
	}

	/// <summary>
	/// A screen point given as "X Y", or the screen centre of the named object's visible sprite.
	/// </summary>
	protected bool FindPoint(string target, out Vector3 point)
	{
		string[] xy = target.Split(' ');
		float x, y;
		if (xy.Length == 2 && float.TryParse(xy[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x) &&
			float.TryParse(xy[1], NumberStyles.Float, CultureInfo.InvariantCulture, out y))
		{
			point = new Vector3(x, y, 0f);
			return true;
		}
		Sprite sprite = FindSprite(target);
		if (sprite == null)
		{
			Console.WriteLine("nothing visible is called " + target);
			point = Vector3.zero;
			return false;
		}
		point = SceneCamera.Instance.ToScreenSpace(sprite.Center);
		return true;
	}

	/// <summary>
	/// The nearest visible sprite on the object of that name or under it.
	/// </summary>
	public static Sprite FindSprite(string name)
	{
		Sprite found = null;
		foreach (Sprite sprite in VisibleSprites())
		{
			Transform t = sprite.transform;
			while (t != null && t.name != name)
			{
				t = t.parent;
			}
			if (t != null && (found == null || sprite.Depth < found.Depth))
			{
				found = sprite;
			}
		}
		return found;
	}

	public static List<Sprite> VisibleSprites()
	{
		List<Sprite> list = new List<Sprite>();
		// The zoom layer is drawn only by the zoom camera.
		int zoomLayer = LayerMask.NameToLayer("ZoomLayer");
		bool zoomDrawn = SceneCamera.Instance.ZoomCamera.enabled;
		foreach (Sprite sprite in UnityEngine.Object.FindObjectsOfType<Sprite>())
		{
			if (sprite.IsVisible && (zoomDrawn || sprite.gameObject.layer != zoomLayer))
			{
				list.Add(sprite);
			}
		}
		list.Sort(delegate(Sprite a, Sprite b) { return a.Depth.CompareTo(b.Depth); });
		return list;
	}

	/// <summary>
	/// The camera that draws the object's layer: the GUI camera the HUD, the zoom camera the zoom
	/// layer, the location camera the rest.
	/// </summary>
	protected static Camera DrawingCamera(GameObject go)
	{
		if (go.layer == LayerMask.NameToLayer("HUD"))
		{
			return SceneCamera.Instance.GUICamera;
		}
		if (go.layer == LayerMask.NameToLayer("ZoomLayer"))
		{
			return SceneCamera.Instance.ZoomCamera;
		}
		return SceneCamera.Instance.LocationCamera;
	}

	/// <summary>
	/// What a player would see: the image effects that are on, each visible sprite with its
	/// object's name, screen rectangle (through the camera that draws it) and texture, nearest
	/// first, each visible text and each label of the last GUI pass.
	/// </summary>
	public static string Look()
	{
		System.Text.StringBuilder sb = new System.Text.StringBuilder();
		SceneCamera cameras = SceneCamera.Instance;
		string effects = (cameras.blurEffect.enabled ? " blur" : "") + (cameras.sepiaEffect.enabled ? " sepia" : "") +
			(cameras.noiseEffect.enabled ? " noise" : "");
		if (effects.Length > 0)
		{
			sb.AppendLine("effects" + effects);
		}
		foreach (Sprite sprite in VisibleSprites())
		{
			Rect r = sprite.ScreenRectangle;
			Camera camera = DrawingCamera(sprite.gameObject);
			Vector3 min = camera.WorldToScreenPoint(new Vector3(r.xMin, r.yMin, 0f));
			Vector3 max = camera.WorldToScreenPoint(new Vector3(r.xMax, r.yMax, 0f));
			if (sprite.IsArea || sprite.SpriteColor.a <= 0f || !OnScreen(min, max))
			{
				continue;
			}
			sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "sprite {0} [{1:0},{2:0} {3:0}x{4:0}]{5}",
				sprite.name, min.x, min.y, max.x - min.x, max.y - min.y, TextureName(sprite)));
		}
		foreach (TextMesh text in UnityEngine.Object.FindObjectsOfType<TextMesh>())
		{
			Bounds b = text.GetComponent<Renderer>().bounds;
			Camera camera = DrawingCamera(text.gameObject);
			if (!string.IsNullOrEmpty(text.text) && text.color.a > 0f &&
				OnScreen(camera.WorldToScreenPoint(b.min), camera.WorldToScreenPoint(b.max)))
			{
				sb.AppendLine("text " + text.name + ": " + text.text.Trim().Replace("\n", " / "));
			}
		}
		foreach (string label in EngineHost.GuiLabels)
		{
			sb.AppendLine("label " + label.Trim().Replace("\n", " / "));
		}
		return sb.ToString();
	}

	/// <summary>
	/// " " and the name of the texture the sprite draws: the one on its renderer (a streamed
	/// sprite's frame), else its texture region or whole texture; empty for none.
	/// </summary>
	protected static string TextureName(Sprite sprite)
	{
		Renderer renderer = sprite.GetComponent<Renderer>();
		if (renderer != null && renderer.material.mainTexture != null)
		{
			return " " + renderer.material.mainTexture.name;
		}
		if (sprite.spriteTexture != null)
		{
			return " " + sprite.spriteTexture.name;
		}
		return sprite.FullTexture != null ? " " + sprite.FullTexture.name : "";
	}

	protected static bool OnScreen(Vector3 min, Vector3 max)
	{
		return max.x > 0f && max.y > 0f && min.x < Screen.width && min.y < Screen.height;
	}
}
