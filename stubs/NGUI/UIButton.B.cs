// Stand-in for NGUI UIButton's normal-state sprite name: kept, and handed to the button's own sprite when it has one.
using UnityEngine;

public partial class UIButton
{
	string mNormalSprite;

	public string normalSprite
	{
		get { return mNormalSprite; }
		set
		{
			mNormalSprite = value;
			UISprite sprite = GetComponent<UISprite>();
			if (sprite != null) sprite.spriteName = value;
		}
	}
}
