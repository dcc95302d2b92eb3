// Stand-in for NGUI's UISprite fill and atlas: the fill amount is kept (0 to 1), and the sprite's data is looked up in its atlas.
using UnityEngine;

public partial class UISprite
{
	float mFillAmount = 1f;

	public float fillAmount
	{
		get { return mFillAmount; }
		set { mFillAmount = Mathf.Clamp01(value); }
	}

	/// <summary>The atlas entry of spriteName; null without an atlas or when the atlas lacks it.</summary>
	public UISpriteData GetAtlasSprite()
	{
		return atlas != null ? atlas.GetSprite(spriteName) : null;
	}
}
