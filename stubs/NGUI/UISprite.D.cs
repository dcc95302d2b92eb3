// Stand-in for NGUI UISprite.GetAtlasSprite: the atlas entry of the sprite; no atlas holds sprite data here.
public partial class UISprite
{
	/// <summary>Null, as for a sprite its atlas lacks: the caller keeps the widget's size.</summary>
	public UISpriteData GetAtlasSprite()
	{
		return null;
	}
}
