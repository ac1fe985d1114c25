// Stand-in for the Unity engine's Object: the base of everything the engine keeps. A destroyed
// object compares equal to null and converts to false; Instantiate, Destroy and the object finders.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		/// <summary>Set once the object is destroyed; from then on it equals null.</summary>
		internal bool destroyed;
		private string objectName = "";

		public string name
		{
			get { return GetName(); }
			set { SetName(value); }
		}

		internal virtual string GetName()
		{
			return objectName;
		}

		internal virtual void SetName(string value)
		{
			objectName = value;
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		private static bool IsNull(Object o)
		{
			return (object)o == null || o.destroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = IsNull(a);
			bool bNull = IsNull(b);
			if (aNull || bNull)
			{
				return aNull && bNull;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool(Object o)
		{
			return !IsNull(o);
		}

		/// <summary>Copies a GameObject's tree (or a component's, returning the copy's component) into the world.</summary>
		public static Object Instantiate(Object original)
		{
			return ObjectCopier.Instantiate(original, false, Vector3.zero, Quaternion.identity);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return ObjectCopier.Instantiate(original, true, position, rotation);
		}

		/// <summary>Destroys the object (a GameObject with its children) at the end of the frame.</summary>
		public static void Destroy(Object obj)
		{
			if (!IsNull(obj))
			{
				World.pendingDestroy.Add(obj);
			}
		}

		public static void DestroyImmediate(Object obj)
		{
			if (!IsNull(obj))
			{
				World.DestroyNow(obj);
			}
		}

		/// <summary>Keeps the object's tree through Application.LoadLevel (on a root object).</summary>
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			Component c = target as Component;
			if (c != null)
			{
				go = c.gameObject;
			}
			if (go != null)
			{
				go.keepOnLoad = true;
			}
		}

		/// <summary>The first component of the type on an active object, or null.</summary>
		public static Object FindObjectOfType(Type type)
		{
			List<Component> found = World.FindActive(type, true);
			return found.Count > 0 ? found[0] : null;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return FindObjectOfType(typeof(T)) as T;
		}

		/// <summary>Every component of the type on active objects, as an array of that type.</summary>
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Component> found = World.FindActive(type, false);
			Object[] result = (Object[])Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++)
			{
				result[i] = found[i];
			}
			return result;
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return (T[])FindObjectsOfType(typeof(T));
		}
	}
}
