// Stand-in for the Unity engine's Random: Range over one shared generator.
namespace UnityEngine
{
	public static class Random
	{
		private static System.Random generator = new System.Random();

		/// <summary>A float in [min, max].</summary>
		public static float Range(float min, float max)
		{
			return min + (float)generator.NextDouble() * (max - min);
		}

		/// <summary>An int in [min, max), or min when max is not above it.</summary>
		public static int Range(int min, int max)
		{
			if (max <= min)
			{
				return min;
			}
			return generator.Next(min, max);
		}
	}
}
