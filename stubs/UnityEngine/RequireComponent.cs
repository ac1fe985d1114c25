// Stand-in for the Unity engine's RequireComponent: names a component the class needs beside it;
// AddComponent adds it when missing (the files list the objects' components themselves).
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type Type;

		public RequireComponent(Type requiredComponent)
		{
			Type = requiredComponent;
		}
	}
}
