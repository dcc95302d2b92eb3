// Stand-in for NGUI's UIWidget local size: width and height as a vector.
using UnityEngine;

public partial class UIWidget
{
	public Vector2 localSize { get { return new Vector2(mWidth, mHeight); } }
}
