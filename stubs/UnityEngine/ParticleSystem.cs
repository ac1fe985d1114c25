// Stand-in for the Unity engine's ParticleSystem: emits nothing; Play and Stop do nothing.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public void Play()
		{
		}

		public void Stop()
		{
		}
	}
}
