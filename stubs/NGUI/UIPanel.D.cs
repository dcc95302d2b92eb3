// Stand-in for NGUI UIPanel.GetViewSize: the size of the panel's clipped view.
using UnityEngine;

public partial class UIPanel
{
	/// <summary>The clipped view's size; a test or the host may set it.</summary>
	public Vector2 viewSize = new Vector2(640f, 960f);

	public Vector2 GetViewSize()
	{
		return viewSize;
	}
}
