// Stand-in for the Unity engine's inner timing (not part of its API): an engine component that
// runs with time (AudioSource, Animation, the movie texture) is ticked every frame, before the
// Updates, while its object is active (and it is enabled, for a Behaviour).
namespace UnityEngine
{
	internal interface IEngineTick
	{
		void EngineTick(float deltaTime);
	}
}
