// Stand-in for the Unity engine's inner workings (not part of its API): the objects in the world,
// their messages (found by name on the class and its bases, whatever their access), waking and
// enabling them as they become active, coroutines, destruction, scene loading and the frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	internal static class World
	{
		internal static List<GameObject> objects = new List<GameObject>();
		/// <summary>The components of the objects in the world, in the order they came.</summary>
		internal static List<Component> components = new List<Component>();
		internal static List<Object> pendingDestroy = new List<Object>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static string pendingScene;
		internal static string levelName = "";
		internal static bool quitRequested;
		internal static int frameCount;
		private static bool inFrame;
		private static bool inEndOfFrame;
		private static Dictionary<Type, Dictionary<string, MethodInfo>> messageCache = new Dictionary<Type, Dictionary<string, MethodInfo>>();

		/// <summary>A new object (with only its Transform) joins the world.</summary>
		internal static void Add(GameObject go)
		{
			go.inWorld = true;
			objects.Add(go);
		}

		/// <summary>Built trees (a scene's top objects, or a copy) join the world; then what is active wakes.</summary>
		internal static void AddTrees(List<GameObject> roots)
		{
			for (int i = 0; i < roots.Count; i++)
			{
				Register(roots[i]);
			}
			for (int i = 0; i < roots.Count; i++)
			{
				SyncActive(roots[i]);
			}
		}

		private static void Register(GameObject go)
		{
			Add(go);
			components.AddRange(go.components);
			for (int i = 0; i < go.transform.children.Count; i++)
			{
				Register(go.transform.children[i].gameObject);
			}
		}

		internal static void AddComponent(Component c)
		{
			components.Add(c);
			SyncComponent(c);
		}

		/// <summary>Wakes and enables, or disables, the components under the object as their objects are now active or not.</summary>
		internal static void SyncActive(GameObject go)
		{
			if (!go.inWorld || go.destroyed)
			{
				return;
			}
			List<Component> list = new List<Component>(go.components);
			for (int i = 0; i < list.Count; i++)
			{
				if (!list[i].destroyed && list[i].owner == go)
				{
					SyncComponent(list[i]);
				}
			}
			List<Transform> children = new List<Transform>(go.transform.children);
			for (int i = 0; i < children.Count; i++)
			{
				if (ReferenceEquals(children[i].parent, go.transform))
				{
					SyncActive(children[i].gameObject);
				}
			}
		}

		private static void SyncComponent(Component c)
		{
			if (c.owner.activeInHierarchy && !c.awakened)
			{
				c.awakened = true;
				SendMessage(c, "Awake");
			}
			Behaviour b = c as Behaviour;
			if (b != null)
			{
				SyncBehaviour(b);
			}
			MonoBehaviour m = c as MonoBehaviour;
			if (m != null && !c.owner.activeInHierarchy)
			{
				StopCoroutines(m);
			}
		}

		/// <summary>OnEnable when the behaviour is now enabled on an active object, OnDisable when no longer.</summary>
		internal static void SyncBehaviour(Behaviour b)
		{
			if (b.destroyed || !b.owner.inWorld)
			{
				return;
			}
			bool shouldLive = b.enabled && b.awakened && b.owner.activeInHierarchy;
			if (shouldLive && !b.live)
			{
				b.live = true;
				SendMessage(b, "OnEnable");
			}
			else if (!shouldLive && b.live)
			{
				b.live = false;
				SendMessage(b, "OnDisable");
			}
		}

		internal static List<Component> FindActive(Type type, bool firstOnly)
		{
			List<Component> found = new List<Component>();
			for (int i = 0; i < components.Count; i++)
			{
				Component c = components[i];
				if (type.IsInstanceOfType(c) && c.owner.activeInHierarchy)
				{
					found.Add(c);
					if (firstOnly)
					{
						break;
					}
				}
			}
			return found;
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed)
			{
				return;
			}
			GameObject go = obj as GameObject;
			Component c = obj as Component;
			if (go != null)
			{
				DestroyTree(go);
				go.transform.Detach();
			}
			else if (c is Transform)
			{
				Debug.LogError("Can't destroy Transform component of '" + c.name + "'. Destroy the GameObject instead.");
			}
			else if (c != null)
			{
				DestroyComponent(c);
				c.owner.components.Remove(c);
			}
			else
			{
				// Any other object, such as a ScriptableObject, is only marked destroyed without
				// OnDisable or OnDestroy, unlike Unity, which sends both to a destroyed
				// ScriptableObject.
				obj.destroyed = true;
			}
		}

		private static void DestroyTree(GameObject go)
		{
			List<Component> list = new List<Component>(go.components);
			for (int i = 0; i < list.Count; i++)
			{
				DestroyComponent(list[i]);
			}
			List<Transform> children = new List<Transform>(go.transform.children);
			for (int i = 0; i < children.Count; i++)
			{
				DestroyTree(children[i].gameObject);
			}
			go.destroyed = true;
			if (go.inWorld)
			{
				objects.Remove(go);
			}
		}

		private static void DestroyComponent(Component c)
		{
			if (c.destroyed)
			{
				return;
			}
			Behaviour b = c as Behaviour;
			if (b != null && b.live)
			{
				b.live = false;
				SendMessage(b, "OnDisable");
			}
			if (c.awakened)
			{
				SendMessage(c, "OnDestroy");
			}
			c.destroyed = true;
			if (c.owner.inWorld)
			{
				components.Remove(c);
			}
			MonoBehaviour m = c as MonoBehaviour;
			if (m != null)
			{
				StopCoroutines(m);
			}
		}

		/// <summary>Destroys every top object not kept with DontDestroyOnLoad, then builds the scene from its file.</summary>
		internal static void LoadScene(string name)
		{
			string file = Path.Combine(EngineHost.ScenePath, name + ".scene");
			if (!File.Exists(file))
			{
				Debug.LogError("Level '" + name + "' (" + file + ") couldn't be loaded");
				return;
			}
			List<GameObject> old = new List<GameObject>(objects);
			for (int i = 0; i < old.Count; i++)
			{
				if (!old[i].destroyed && old[i].transform.parent == null && !old[i].keepOnLoad)
				{
					DestroyNow(old[i]);
				}
			}
			levelName = name;
			AddTrees(SceneFile.LoadScene(file));
		}

		internal static void RunFrame(float deltaTime)
		{
			frameCount++;
			inFrame = true;
			Time.deltaTime = deltaTime;
			Time.now += deltaTime;
			if (pendingScene != null)
			{
				string scene = pendingScene;
				pendingScene = null;
				LoadScene(scene);
			}
			List<Component> list = new List<Component>(components);
			for (int i = 0; i < list.Count; i++)
			{
				IEngineTick tick = list[i] as IEngineTick;
				Behaviour b = list[i] as Behaviour;
				if (tick != null && !list[i].destroyed && list[i].owner.activeInHierarchy && (b == null || b.enabled))
				{
					tick.EngineTick(deltaTime);
				}
			}
			RunStarts();
			// No FixedUpdate is sent in this frame loop, unlike Unity, which calls FixedUpdate at
			// fixed time steps before Update.
			SendToStarted("Update");
			RunCoroutines(false);
			SendToStarted("LateUpdate");
			// OnGUI is sent once per frame here, unlike Unity, which calls it once for each GUI
			// event, at least for layout and repaint.
			SendToStarted("OnGUI");
			inEndOfFrame = true;
			RunCoroutines(true);
			inEndOfFrame = false;
			while (pendingDestroy.Count > 0)
			{
				List<Object> doomed = new List<Object>(pendingDestroy);
				pendingDestroy.Clear();
				for (int i = 0; i < doomed.Count; i++)
				{
					DestroyNow(doomed[i]);
				}
			}
			inFrame = false;
		}

		/// <summary>Start for every enabled behaviour on an active object that has not started (again for those that came meanwhile).</summary>
		private static void RunStarts()
		{
			bool any = true;
			while (any)
			{
				any = false;
				List<Component> list = new List<Component>(components);
				for (int i = 0; i < list.Count; i++)
				{
					MonoBehaviour m = list[i] as MonoBehaviour;
					if (m != null && m.live && !m.started && !m.destroyed)
					{
						m.started = true;
						any = true;
						SendMessage(m, "Start");
					}
				}
			}
		}

		private static void SendToStarted(string message)
		{
			List<Component> list = new List<Component>(components);
			for (int i = 0; i < list.Count; i++)
			{
				MonoBehaviour m = list[i] as MonoBehaviour;
				if (m != null && m.live && m.started && !m.destroyed)
				{
					SendMessage(m, message);
				}
			}
		}

		internal static void SendToAllActive(string message)
		{
			List<Component> list = new List<Component>(components);
			for (int i = 0; i < list.Count; i++)
			{
				if (!list[i].destroyed && list[i].owner.activeInHierarchy)
				{
					SendMessage(list[i], message);
				}
			}
		}

		/// <summary>Calls the parameterless method of that name, the most derived one, if the class or a base has it.</summary>
		internal static void SendMessage(object target, string message)
		{
			MethodInfo method = FindMessage(target.GetType(), message);
			if (method == null)
			{
				return;
			}
			try
			{
				// A Start declared as IEnumerator only has its enumerator built here, so its body
				// never runs, unlike Unity, which runs such a Start as a coroutine.
				method.Invoke(target, null);
			}
			catch (TargetInvocationException e)
			{
				LogException(e.InnerException);
			}
		}

		private static MethodInfo FindMessage(Type type, string message)
		{
			Dictionary<string, MethodInfo> byName;
			if (!messageCache.TryGetValue(type, out byName))
			{
				byName = new Dictionary<string, MethodInfo>();
				messageCache[type] = byName;
			}
			MethodInfo method;
			if (byName.TryGetValue(message, out method))
			{
				return method;
			}
			BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(ScriptableObject) && t != typeof(Object); t = t.BaseType)
			{
				method = t.GetMethod(message, flags, null, Type.EmptyTypes, null);
				if (method != null)
				{
					break;
				}
			}
			byName[message] = method;
			return method;
		}

		/// <summary>An exception in a message or coroutine is logged, and the frame goes on.</summary>
		internal static void LogException(Exception e)
		{
			Debug.LogError(e.ToString());
		}

		internal static void StartCoroutine(Coroutine c)
		{
			Step(c);
			if (!c.done)
			{
				coroutines.Add(c);
			}
		}

		private static void Step(Coroutine c)
		{
			bool more;
			try
			{
				more = c.routine.MoveNext();
			}
			catch (Exception e)
			{
				LogException(e);
				more = false;
			}
			if (!more)
			{
				c.done = true;
				return;
			}
			object yielded = c.routine.Current;
			c.resumeFrame = frameCount + 1;
			c.resumeTime = 0.0;
			c.atEndOfFrame = yielded is WaitForEndOfFrame;
			WaitForSeconds wait = yielded as WaitForSeconds;
			if (wait != null)
			{
				c.resumeTime = Time.now + wait.seconds;
			}
			else if (c.atEndOfFrame && inFrame && !inEndOfFrame)
			{
				c.resumeFrame = frameCount;
			}
		}

		private static void RunCoroutines(bool endOfFrame)
		{
			List<Coroutine> list = new List<Coroutine>(coroutines);
			for (int i = 0; i < list.Count; i++)
			{
				Coroutine c = list[i];
				if (c.done || c.atEndOfFrame != endOfFrame || frameCount < c.resumeFrame || Time.now < c.resumeTime - 1e-6)
				{
					continue;
				}
				if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy)
				{
					c.done = true;
					continue;
				}
				Step(c);
			}
			coroutines.RemoveAll(IsDone);
		}

		private static bool IsDone(Coroutine c)
		{
			return c.done;
		}

		private static void StopCoroutines(MonoBehaviour owner)
		{
			for (int i = 0; i < coroutines.Count; i++)
			{
				if (ReferenceEquals(coroutines[i].owner, owner))
				{
					coroutines[i].done = true;
				}
			}
		}

		/// <summary>Forgets every object without calling any message, and clears the engine's state.</summary>
		internal static void Reset()
		{
			for (int i = 0; i < objects.Count; i++)
			{
				objects[i].destroyed = true;
			}
			for (int i = 0; i < components.Count; i++)
			{
				components[i].destroyed = true;
			}
			objects.Clear();
			components.Clear();
			pendingDestroy.Clear();
			coroutines.Clear();
			pendingScene = null;
			levelName = "";
			quitRequested = false;
			frameCount = 0;
			Time.now = 0.0;
			Time.deltaTime = 0f;
			Resources.cache.Clear();
		}
	}
}
