// Stand-in for the Unity engine's ScriptableObject: a data object outside any GameObject, made
// with CreateInstance or loaded from an .asset file by Resources. Awake and OnEnable are called
// when it is made (after its fields are read, for a loaded one).
using System;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject
		{
			T o = (T)Activator.CreateInstance(typeof(T), true);
			World.SendMessage(o, "Awake");
			World.SendMessage(o, "OnEnable");
			return o;
		}
	}
}
