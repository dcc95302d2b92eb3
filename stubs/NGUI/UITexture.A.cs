// Stand-in for NGUI's UITexture UV rectangle: the part of the texture shown, kept as given.
using UnityEngine;

public partial class UITexture
{
	[SerializeField] Rect mRect = new Rect(0f, 0f, 1f, 1f);

	public Rect uvRect { get { return mRect; } set { mRect = value; } }
}
