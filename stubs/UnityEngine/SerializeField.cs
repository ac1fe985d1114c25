// Stand-in for the Unity engine's SerializeField: marks a non-public field that the engine keeps
// (read from the file form, copied by Instantiate).
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}
}
