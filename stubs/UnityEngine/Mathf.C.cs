// Stand-in for UnityEngine.Mathf members the craft screens use.
using System;

namespace UnityEngine
{
	public static partial class Mathf
	{
		/// <summary>Rounds to the nearest integer, halves to the even one (2.5 gives 2), as Unity does.</summary>
		public static float Round(float v) { return (float)Math.Round(v, MidpointRounding.ToEven); }
	}
}
