// Stand-in for the Unity engine's object copying (not part of its API): what Instantiate does.
// A game component's serialized fields (public ones not [NonSerialized], and [SerializeField]
// ones, of serializable types) are copied, lists, arrays and [Serializable] class values deeply;
// an engine stand-in component's fields are all copied the same way. References to objects and
// components inside the copied tree point into the copy; other fields keep the new instance's
// initial values.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class ObjectCopier
	{
		private const BindingFlags DeclaredFields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static Object Instantiate(Object original, bool placed, Vector3 position, Quaternion rotation)
		{
			if (original == null)
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			Component originalComponent = original as Component;
			GameObject source = original as GameObject;
			if (originalComponent != null)
			{
				source = originalComponent.gameObject;
			}
			if (source == null)
			{
				throw new ArgumentException("Instantiate copies GameObjects and components only, not " + original);
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<Component> sources = new List<Component>();
			GameObject copy = CopyTree(source, null, map, sources);
			for (int i = 0; i < sources.Count; i++)
			{
				CopyFields(sources[i], map[sources[i]], map);
			}
			copy.name = source.name + "(Clone)";
			copy.transform.localPosition = placed ? position : source.transform.position;
			copy.transform.eulerAngles = placed ? rotation.eulerAngles : source.transform.eulerAngles;
			World.AddTrees(new List<GameObject>(new GameObject[] { copy }));
			if (originalComponent != null)
			{
				return map[originalComponent];
			}
			return copy;
		}

		/// <summary>Copies the objects and makes the components (fields come later, once every copy exists).</summary>
		private static GameObject CopyTree(GameObject source, GameObject parent, Dictionary<Object, Object> map, List<Component> sources)
		{
			GameObject go = new GameObject(source.name, false);
			go.layer = source.layer;
			go.SetActiveNoSync(source.activeSelf);
			Transform from = source.transform;
			Transform to = go.transform;
			to.localPosition = from.localPosition;
			to.localScale = from.localScale;
			to.localEulerAngles = from.localEulerAngles;
			if (parent != null)
			{
				to.AttachTo(parent.transform);
			}
			map[source] = go;
			map[from] = to;
			for (int i = 0; i < source.components.Count; i++)
			{
				Component c = source.components[i];
				if (c is Transform)
				{
					continue;
				}
				map[c] = go.AddComponent(c.GetType());
				sources.Add(c);
			}
			for (int i = 0; i < from.children.Count; i++)
			{
				CopyTree(from.children[i].gameObject, go, map, sources);
			}
			return go;
		}

		private static void CopyFields(Component source, Object target, Dictionary<Object, Object> map)
		{
			bool engine = source.GetType().Assembly == typeof(Object).Assembly;
			for (Type t = source.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				FieldInfo[] fields = t.GetFields(DeclaredFields);
				for (int i = 0; i < fields.Length; i++)
				{
					FieldInfo f = fields[i];
					if ((engine || IsSerializedField(f)) && IsSerializableType(f.FieldType))
					{
						f.SetValue(target, CopyValue(f.GetValue(source), f.FieldType, map));
					}
				}
			}
			Behaviour b = source as Behaviour;
			if (b != null)
			{
				((Behaviour)target).enabled = b.enabled;
			}
		}

		internal static bool IsSerializedField(FieldInfo f)
		{
			if (f.IsStatic || f.IsInitOnly || f.IsLiteral || (f.Attributes & FieldAttributes.NotSerialized) != 0)
			{
				return false;
			}
			return f.IsPublic || f.IsDefined(typeof(SerializeField), true);
		}

		/// <summary>Numbers, strings, enums, engine objects, the engine's structs, [Serializable] classes, and arrays and lists of those.</summary>
		internal static bool IsSerializableType(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
			{
				return true;
			}
			if (t.IsValueType)
			{
				return t.Namespace == "UnityEngine";
			}
			Type item = ItemType(t);
			if (item != null)
			{
				return ItemType(item) == null && IsSerializableType(item);
			}
			return IsSerializableClass(t);
		}

		internal static bool IsSerializableClass(Type t)
		{
			return t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false)
				&& !typeof(Delegate).IsAssignableFrom(t) && !typeof(Object).IsAssignableFrom(t)
				&& (t.Namespace == null || !t.Namespace.StartsWith("System"));
		}

		/// <summary>The item type of a one-dimensional array or a List, else null.</summary>
		internal static Type ItemType(Type t)
		{
			if (t.IsArray)
			{
				return t.GetArrayRank() == 1 ? t.GetElementType() : null;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				return t.GetGenericArguments()[0];
			}
			return null;
		}

		/// <summary>An empty array or list of the type.</summary>
		internal static object EmptyList(Type t)
		{
			if (t.IsArray)
			{
				return Array.CreateInstance(t.GetElementType(), 0);
			}
			return Activator.CreateInstance(t);
		}

		private static object CopyValue(object value, Type declared, Dictionary<Object, Object> map)
		{
			Type item = ItemType(declared);
			if (value == null)
			{
				// A null list or array becomes an empty one, as in Unity. A null [Serializable]
				// class value stays null here, whereas Unity's serializer gives the copy a new
				// default instance.
				return item != null ? EmptyList(declared) : null;
			}
			Object o = value as Object;
			if (o != null)
			{
				Object mapped;
				if (map.TryGetValue(o, out mapped))
				{
					return mapped;
				}
				return o;
			}
			if (item != null)
			{
				IList from = (IList)value;
				IList to;
				if (declared.IsArray)
				{
					to = Array.CreateInstance(item, from.Count);
					for (int i = 0; i < from.Count; i++)
					{
						to[i] = CopyValue(from[i], item, map);
					}
				}
				else
				{
					to = (IList)Activator.CreateInstance(declared);
					for (int i = 0; i < from.Count; i++)
					{
						to.Add(CopyValue(from[i], item, map));
					}
				}
				return to;
			}
			if (IsSerializableClass(value.GetType()))
			{
				object copy = Activator.CreateInstance(value.GetType(), true);
				for (Type t = value.GetType(); t != null && t != typeof(object); t = t.BaseType)
				{
					FieldInfo[] fields = t.GetFields(DeclaredFields);
					for (int i = 0; i < fields.Length; i++)
					{
						if (IsSerializedField(fields[i]) && IsSerializableType(fields[i].FieldType))
						{
							fields[i].SetValue(copy, CopyValue(fields[i].GetValue(value), fields[i].FieldType, map));
						}
					}
				}
				return copy;
			}
			return value;
		}
	}
}
