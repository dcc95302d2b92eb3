// Stand-in for NGUI UISprite's fill amount: the filled part of a gauge sprite, kept between 0 and 1; nothing is drawn.
using UnityEngine;

public partial class UISprite
{
	[SerializeField] float mFillAmount = 1f;

	public float fillAmount
	{
		get { return mFillAmount; }
		set { mFillAmount = Mathf.Clamp01(value); }
	}
}
