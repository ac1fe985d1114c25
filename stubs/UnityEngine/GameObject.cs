// Stand-in for the Unity engine's GameObject: a named object with a layer, an active flag, its
// Transform and its other components. Adding a component to an active object awakes it at once.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		/// <summary>False for the objects of a loaded prefab (templates) and of a copy being built.</summary>
		internal bool inWorld;
		internal bool keepOnLoad;
		private bool selfActive = true;
		private int layerIndex;
		private Transform ownTransform;

		/// <summary>A new active object at the origin, in the world.</summary>
		public GameObject(string name) : this(name, true)
		{
		}

		internal GameObject(string name, bool world)
		{
			this.name = name;
			ownTransform = new Transform();
			ownTransform.owner = this;
			components.Add(ownTransform);
			if (world)
			{
				World.Add(this);
			}
		}

		public Transform transform
		{
			get { return ownTransform; }
		}

		public int layer
		{
			get { return layerIndex; }
			set { layerIndex = value; }
		}

		public bool activeSelf
		{
			get { return selfActive; }
		}

		public bool activeInHierarchy
		{
			get { return inWorld && ActiveInTree; }
		}

		/// <summary>Active with all its parents, whether in the world or in a template.</summary>
		internal bool ActiveInTree
		{
			get
			{
				Transform p = ownTransform.parent;
				return selfActive && (p == null || p.gameObject.ActiveInTree);
			}
		}

		public void SetActive(bool value)
		{
			if (selfActive == value)
			{
				return;
			}
			selfActive = value;
			World.SyncActive(this);
		}

		internal void SetActiveNoSync(bool value)
		{
			selfActive = value;
		}

		/// <summary>Adds the component, after the components its [RequireComponent] names that are missing.</summary>
		public T AddComponent<T>() where T : Component
		{
			foreach (RequireComponent required in typeof(T).GetCustomAttributes(typeof(RequireComponent), true))
			{
				if (GetComponent(required.Type) == null)
				{
					AddComponent(required.Type);
				}
			}
			return (T)AddComponent(typeof(T));
		}

		internal Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.owner = this;
			components.Add(c);
			if (inWorld)
			{
				World.AddComponent(c);
			}
			return c;
		}

		internal Component GetComponent(Type type)
		{
			for (int i = 0; i < components.Count; i++)
			{
				if (type.IsInstanceOfType(components[i]))
				{
					return components[i];
				}
			}
			return null;
		}

		public T GetComponent<T>() where T : Component
		{
			return (T)GetComponent(typeof(T));
		}

		public T[] GetComponents<T>() where T : Component
		{
			List<T> list = new List<T>();
			for (int i = 0; i < components.Count; i++)
			{
				T c = components[i] as T;
				if (c != null)
				{
					list.Add(c);
				}
			}
			return list.ToArray();
		}

		/// <summary>The first component of the type on this object or below it (depth first), active objects only.</summary>
		public T GetComponentInChildren<T>() where T : Component
		{
			List<T> list = new List<T>();
			CollectInChildren<T>(list, false, true);
			return list.Count > 0 ? list[0] : null;
		}

		public T[] GetComponentsInChildren<T>() where T : Component
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
		{
			List<T> list = new List<T>();
			CollectInChildren<T>(list, includeInactive, false);
			return list.ToArray();
		}

		private bool CollectInChildren<T>(List<T> list, bool includeInactive, bool firstOnly) where T : Component
		{
			if (!includeInactive && !ActiveInTree)
			{
				return false;
			}
			for (int i = 0; i < components.Count; i++)
			{
				T c = components[i] as T;
				if (c != null)
				{
					list.Add(c);
					if (firstOnly)
					{
						return true;
					}
				}
			}
			List<Transform> children = ownTransform.children;
			for (int i = 0; i < children.Count; i++)
			{
				if (children[i].gameObject.CollectInChildren<T>(list, includeInactive, firstOnly) && firstOnly)
				{
					return true;
				}
			}
			return false;
		}
	}
}
