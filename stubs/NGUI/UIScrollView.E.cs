// Stand-in for NGUI's UIScrollView reset: nothing is dragged in this stand-in, so the content already sits where the view starts.
public partial class UIScrollView
{
	public void ResetPosition()
	{
	}
}
