// Stand-in for the Unity engine's WaitForEndOfFrame: a coroutine yielding it resumes at the end of
// the frame, after OnGUI.
namespace UnityEngine
{
	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}
}
