// Stand-in for NGUI UIScrollView members the lists use.
using UnityEngine;

public partial class UIScrollView
{
	/// <summary>Scrolls back to the top: the content goes back to where it started.</summary>
	public void ResetPosition()
	{
		transform.localPosition = Vector3.zero;
	}
}
