// Stand-in for NGUI's UIGrid child handling: adding reparents and lays out, removing takes the child out of the grid and lays out the rest.
using UnityEngine;

public partial class UIGrid
{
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
