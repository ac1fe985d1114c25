// Stand-in for the Unity engine's Time: the length of the frame the host runs, and the sum of
// the frames so far.
namespace UnityEngine
{
	public static class Time
	{
		internal static double now;

		public static float deltaTime { get; internal set; }

		public static float time
		{
			get { return (float)now; }
		}

		public static float realtimeSinceStartup
		{
			get { return (float)now; }
		}
	}
}
