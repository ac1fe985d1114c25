// Stand-in for the Unity engine's Coroutine: a routine started by a MonoBehaviour, and when it
// goes on. It stops when its owner is destroyed or its object becomes inactive.
using System.Collections;

namespace UnityEngine
{
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal bool done;
		/// <summary>The first frame it may go on in.</summary>
		internal int resumeFrame;
		/// <summary>The game time it may go on at (WaitForSeconds).</summary>
		internal double resumeTime;
		internal bool atEndOfFrame;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			this.routine = routine;
		}
	}
}
