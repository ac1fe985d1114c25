// Stand-in for the Unity engine's HideInInspector: hides a field in the editor (nothing here).
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute
	{
	}
}
