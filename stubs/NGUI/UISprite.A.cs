// Stand-in for NGUI's UISprite atlas: the atlas the sprite is drawn from. It is serialized, so a copy made by
// Instantiate keeps it; it is held as an Object so that a placeholder sprite does not get a made-up atlas.
using UnityEngine;

public partial class UISprite
{
	[SerializeField] Object mAtlas;

	public UIAtlas atlas { get { return mAtlas as UIAtlas; } set { mAtlas = value; } }
}
