// Stand-in for NGUI's layout: a grid that places its active children in rows and columns.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public enum Arrangement { Horizontal, Vertical }

	public enum Sorting { None, Alphabetic, Custom }

	public Arrangement arrangement = Arrangement.Horizontal;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public int maxPerLine;
	public bool hideInactive = true;
	public Sorting sorting = Sorting.None;
	public System.Comparison<Transform> onCustomSort;

	public List<Transform> GetChildList()
	{
		List<Transform> children = transform.Cast<Transform>().Where(t => !hideInactive || t.gameObject.activeSelf).ToList();
		if (sorting == Sorting.Alphabetic) children = children.OrderBy(t => t.name, System.StringComparer.Ordinal).ToList();
		else if (sorting == Sorting.Custom && onCustomSort != null) children.Sort(onCustomSort);
		return children;
	}

	/// <summary>Places the children in the order of the grid's sorting (sibling order for None).</summary>
	public void Reposition()
	{
		List<Transform> children = GetChildList();
		for (int i = 0; i < children.Count; i++)
		{
			int line = maxPerLine > 0 ? i / maxPerLine : 0;
			int pos = maxPerLine > 0 ? i % maxPerLine : i;
			// Each child's z is set to zero and no pivot offset is applied, whereas NGUI's grid
			// keeps each child's z and shifts positions for a pivot other than top-left.
			children[i].localPosition = arrangement == Arrangement.Horizontal
				? new Vector3(pos * cellWidth, -line * cellHeight)
				: new Vector3(line * cellWidth, -pos * cellHeight);
		}
	}

	public void AddChild(Transform trans)
	{
		if (trans == null) return;
		trans.parent = transform;
		Reposition();
	}

	public bool RemoveChild(Transform trans)
	{
		if (trans == null || trans.parent != transform) return false;
		trans.parent = null;
		Reposition();
		return true;
	}
}
