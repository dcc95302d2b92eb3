// Stand-in for NGUI's UIAtlas sprite list: the sprites it holds, found by name.
using System.Collections.Generic;

public partial class UIAtlas
{
	public List<UISpriteData> spriteList = new List<UISpriteData>();

	public UISpriteData GetSprite(string name)
	{
		return spriteList.Find(s => s.name == name);
	}
}
