// Stand-in for UnityEngine.Random: pseudo-random numbers in a range.
namespace UnityEngine
{
	public static class Random
	{
		static readonly System.Random random = new System.Random();

		/// <summary>An int from min up to, but not including, max; min when the range is empty.</summary>
		public static int Range(int min, int max)
		{
			return max > min ? random.Next(min, max) : min;
		}

		/// <summary>A float from min to max, both included.</summary>
		public static float Range(float min, float max)
		{
			return min + (float)random.NextDouble() * (max - min);
		}
	}
}
