// Stand-in for NGUI UIScrollView.ResetPosition: puts the scrolled content back at its start.
using UnityEngine;

public partial class UIScrollView
{
	/// <summary>The view's start is its origin here: the scroll offset goes back to zero.</summary>
	public void ResetPosition()
	{
		transform.localPosition = Vector3.zero;
	}
}
