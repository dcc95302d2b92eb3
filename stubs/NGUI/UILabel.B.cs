// Stand-in for NGUI UILabel's effect offset and colour: values are kept, nothing is drawn.
using UnityEngine;

public partial class UILabel
{
	public Vector2 effectDistance = Vector2.one;
	public Color effectColor = Color.black;
}
