// Stand-in for the Unity engine's WaitForSeconds: a coroutine yielding it resumes once that much
// game time has passed (at the earliest the next frame).
namespace UnityEngine
{
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}
}
