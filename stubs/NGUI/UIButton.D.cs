// Stand-in for NGUI UIButton's normal-state sprite name: kept, and handed to the button's own sprite when it has one.
public partial class UIButton
{
	string mNormalSprite;

	public string normalSprite
	{
		get { return mNormalSprite; }
		set
		{
			mNormalSprite = value;
			foreach (UISprite sprite in GetComponents<UISprite>()) sprite.spriteName = value;
		}
	}
}
