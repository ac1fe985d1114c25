// Stand-in for the Unity engine's MonoBehaviour: the base of the game's components. The engine
// calls its messages (Awake, Start, Update, ...) by name; it runs coroutines.
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		/// <summary>Start has been called.</summary>
		internal bool started;

		/// <summary>Runs the routine at once up to its first yield, then on with the frames.</summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine(this, routine);
			World.StartCoroutine(c);
			return c;
		}
	}
}
