// Stand-in for NGUI UIPanel.GetViewSize: the size of the panel's clipped view.
using UnityEngine;

public partial class UIPanel
{
	/// <summary>The clipped view's size; the host or a test may set it.</summary>
	internal Vector2 viewSize = new Vector2(640f, 960f);

	public Vector2 GetViewSize()
	{
		return viewSize;
	}
}
