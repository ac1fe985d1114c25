// Stand-in for the Unity engine's ExecuteInEditMode: runs a component in the editor (nothing here).
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute
	{
	}
}
