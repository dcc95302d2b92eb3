// Stand-in for NGUI UIGrid members the card, craft and accessory lists use: adding a child and the custom sort.
using System;
using UnityEngine;

public partial class UIGrid
{
	/// <summary>
	/// NGUI's sort modes, as the values this stand-in's bool sorting takes: Alphabetic sorts by
	/// name; None and Custom keep the sibling order, which is the order the lists create and fill
	/// their pooled items in.
	/// </summary>
	public static class Sorting
	{
		public const bool None = false;
		public const bool Alphabetic = true;
		public const bool Custom = false;
	}

	/// <summary>The comparison a Custom grid is given; kept for its owner.</summary>
	public Comparison<Transform> onCustomSort;

	/// <summary>Makes the transform the grid's last child and lays the grid out.</summary>
	public void AddChild(Transform trans)
	{
		trans.parent = transform;
		Reposition();
	}
}
