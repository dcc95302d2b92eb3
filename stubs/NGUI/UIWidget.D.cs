// Stand-in for NGUI UIWidget.SetDirty: marks the widget for a redraw; nothing is drawn here, so there is nothing to mark.
public partial class UIWidget
{
	public void SetDirty()
	{
	}
}
