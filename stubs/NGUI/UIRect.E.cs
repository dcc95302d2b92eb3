// Stand-in for NGUI's UIRect.SetRect: a widget sets its size and place; any other rect only moves.
using UnityEngine;

public partial class UIRect
{
	public void SetRect(float x, float y, float width, float height)
	{
		UIWidget widget = this as UIWidget;
		if (widget != null)
		{
			widget.SetRect(x, y, width, height);
			return;
		}
		transform.localPosition = new Vector3(x + width * 0.5f, y + height * 0.5f);
	}
}
