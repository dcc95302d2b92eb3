// Stand-in for NGUI UIPanel members the card list uses to find its visible rows.
using UnityEngine;

public partial class UIPanel
{
	/// <summary>The size of the panel's clip region.</summary>
	public Vector2 clipSize = new Vector2(640f, 1136f);

	public Vector2 GetViewSize()
	{
		return clipSize;
	}
}
