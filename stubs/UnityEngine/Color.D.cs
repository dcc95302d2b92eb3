// Stand-in for Unity's Color.Lerp: the colour between a and b at t, clamped to 0..1.
namespace UnityEngine
{
	public partial struct Color
	{
		public static Color Lerp(Color a, Color b, float t)
		{
			t = Mathf.Clamp01(t);
			return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
		}
	}
}
