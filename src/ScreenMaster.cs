using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The root of a scene (a location, the menu, the map, an item scene, the HUD...). When it starts
/// it reports the scene to GameMaster and compiles the scripts of its ScreenObjects; after every
/// Start of the scene (its first LateUpdate) each object loads its save node, or resets when it
/// has none. UpdateSave writes the scene's node SCENES/SceneName.
/// </summary>
public class ScreenMaster : MonoBehaviour
{
	/// <summary>
	/// The scene's name in the save; the object's own name when empty.
	/// </summary>
	public string SceneName;
	/// <summary>
	/// A scene that helps another (loaded beside it): it never becomes the current screen.
	/// </summary>
	public bool HelperScene;

	protected static List<ScreenMaster> liveMasters = new List<ScreenMaster>();
	protected bool loadPending;

	void Awake()
	{
		liveMasters.Add(this);
	}

	void Start()
	{
		// Named here, not in Awake: an instantiated item scene gets its name after its Awake.
		NameScene();
		GameMaster.ReportSceneLoaded(this);
		CompileScripts();
		loadPending = true;
	}

	void LateUpdate()
	{
		if (loadPending)
		{
			loadPending = false;
			LoadObjects();
		}
	}

	void OnDestroy()
	{
		liveMasters.Remove(this);
		GameMaster.ReportSceneDestroyed(this);
	}

	protected void NameScene()
	{
		if (string.IsNullOrEmpty(SceneName))
		{
			SceneName = name;
		}
	}

	/// <summary>
	/// Its ScreenObjects (inactive ones too), not those of a ScreenMaster nested under it.
	/// </summary>
	protected List<ScreenObject> OwnObjects()
	{
		List<ScreenObject> list = new List<ScreenObject>();
		ScreenObject[] all = GetComponentsInChildren<ScreenObject>(true);
		for (int i = 0; i < all.Length; i++)
		{
			if (all[i].ScreenMaster == this)
			{
				list.Add(all[i]);
			}
		}
		return list;
	}

	/// <summary>
	/// Compiles every script of its objects, then runs the compiler's post-compile tasks.
	/// </summary>
	protected void CompileScripts()
	{
		GameCommands.Compiler cc = new GameCommands.Compiler(this);
		List<ScreenObject> objects = OwnObjects();
		for (int i = 0; i < objects.Count; i++)
		{
			ScreenObject so = objects[i];
			if (!string.IsNullOrEmpty(so.ScriptSource))
			{
				so.CustomScript = cc.Compile(so, so.ScriptSource);
			}
		}
		cc.RunPostCompileTasks();
	}

	/// <summary>
	/// Each object takes its node of the save, or resets when it has none; without fades, as the
	/// scene is only now shown.
	/// </summary>
	protected void LoadObjects()
	{
		bool enableFade = GameCommands.EnableObject.DisableFade;
		bool spriteFade = GameCommands.SpriteControll.DisableFade;
		GameCommands.EnableObject.DisableFade = true;
		GameCommands.SpriteControll.DisableFade = true;
		List<ScreenObject> objects = OwnObjects();
		for (int i = 0; i < objects.Count; i++)
		{
			ScreenObject so = objects[i];
			if (so == null)
			{
				continue;
			}
			// One object's failure is logged and the others still load.
			try
			{
				XMLNode node = GameMaster.GetSaveNodeForObject(so);
				if (node != null)
				{
					so.LoadFromSave(node);
				}
				else
				{
					so.OnScreenReset();
				}
			}
			catch (System.Exception e)
			{
				Debug.LogError("Loading " + so.FullName + " failed: " + e);
			}
		}
		GameCommands.EnableObject.DisableFade = enableFade;
		GameCommands.SpriteControll.DisableFade = spriteFade;
	}

	/// <summary>
	/// Replaces SCENES/SceneName in the save with this scene's SceneID (the level's name) and one
	/// node per object, named by its SaveFileName.
	/// </summary>
	public void UpdateSave(XMLNode data)
	{
		NameScene();
		XMLNode scenes = data.FindOrCreateNode("SCENES");
		scenes.DeleteNode(SceneName, true);
		XMLNode scene = scenes.AddNode(SceneName);
		scene.AddString("SceneID", Application.loadedLevelName);
		List<ScreenObject> objects = OwnObjects();
		for (int i = 0; i < objects.Count; i++)
		{
			try
			{
				objects[i].WriteSave(scene.AddNode(objects[i].SaveFileName));
			}
			catch (System.Exception e)
			{
				Debug.LogError("Saving " + objects[i].FullName + " failed: " + e);
			}
		}
	}

	/// <summary>
	/// The ZoomTrigger of its scene that opens the zoom view of that name (an enabled one when
	/// onlyEnabled), or null.
	/// </summary>
	public ScreenObject FindZoomTrigger(string zoomID, bool onlyEnabled)
	{
		ZoomTrigger[] triggers = GetComponentsInChildren<ZoomTrigger>(true);
		for (int i = 0; i < triggers.Length; i++)
		{
			ZoomTrigger t = triggers[i];
			if (t.Zoom != null && t.Zoom.name == zoomID && (!onlyEnabled || t.IsEnabled))
			{
				return t;
			}
		}
		return null;
	}

	/// <summary>
	/// The Transition of its scene that leads to that level (an enabled one when onlyEnabled), or
	/// null.
	/// </summary>
	public ScreenObject FindTransitionTrigger(string location, bool onlyEnabled)
	{
		Transition[] transitions = GetComponentsInChildren<Transition>(true);
		for (int i = 0; i < transitions.Length; i++)
		{
			Transition t = transitions[i];
			if (t.TransitionScene == location && (!onlyEnabled || t.IsEnabled))
			{
				return t;
			}
		}
		return null;
	}

	/// <summary>
	/// The screen the player is on: the newest loaded ScreenMaster that is not a helper, the HUD,
	/// a character or an item scene (as GameMaster.ReportSceneLoaded tells them apart); null when
	/// there is none.
	/// </summary>
	public static ScreenMaster GetCurrentMainScreen()
	{
		for (int i = liveMasters.Count - 1; i >= 0; i--)
		{
			ScreenMaster sm = liveMasters[i];
			if (sm == null || sm.HelperScene)
			{
				continue;
			}
			if (sm.GetComponent<AdventureHUD>() != null || sm.GetComponent<AnimatedCharacter>() != null || sm.GetComponent<ItemScene>() != null)
			{
				continue;
			}
			return sm;
		}
		return null;
	}

	/// <summary>
	/// The music clip of that name: a bare name is looked up under Sounds/Music (as sounds are
	/// under Sounds/Objects), a path starting with "Sounds/" as it is; null when it is missing.
	/// </summary>
	public static AudioClip GetMusic(string musicName)
	{
		if (string.IsNullOrEmpty(musicName))
		{
			return null;
		}
		string path = musicName.StartsWith("Sounds/") ? musicName : "Sounds/Music/" + musicName;
		return Resources.Load(path, typeof(AudioClip)) as AudioClip;
	}
}
