// Stand-in for NGUI's UIAtlas texture: the texture of its sprites, kept as given.
using UnityEngine;

public partial class UIAtlas
{
	public Texture texture { get; set; }
}
