// Stand-in for UnityEngine.Mathf: Repeat, used by scrolling effects.
namespace UnityEngine
{
	public static partial class Mathf
	{
		/// <summary>t wrapped into [0, length): Repeat(2.5, 1) is 0.5, Repeat(-0.25, 1) is 0.75.</summary>
		public static float Repeat(float t, float length)
		{
			return Clamp(t - Floor(t / length) * length, 0f, length);
		}
	}
}
