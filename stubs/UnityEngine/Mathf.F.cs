// Stand-in for UnityEngine.Mathf's PI and Atan2, used to turn a direction into an angle.
using System;

namespace UnityEngine
{
	public static partial class Mathf
	{
		public const float PI = (float)Math.PI;

		/// <summary>The angle in radians of the direction (x, y): Atan2(1, 0) is PI / 2.</summary>
		public static float Atan2(float y, float x)
		{
			return (float)Math.Atan2(y, x);
		}
	}
}
