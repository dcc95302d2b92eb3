// Stand-in for NGUI UIGrid's sort modes and custom comparison. The stand-in's grid takes sorting as on/off
// (name order or sibling order), so each NGUI mode maps onto that; the custom comparison is kept for callers.
using System;
using UnityEngine;

public partial class UIGrid
{
	public static class Sorting
	{
		public const bool None = false;
		public const bool Alphabetic = true;
		/// <summary>Custom keeps sibling order in the stand-in's Reposition.</summary>
		public const bool Custom = false;
	}

	public Comparison<Transform> onCustomSort;
}
