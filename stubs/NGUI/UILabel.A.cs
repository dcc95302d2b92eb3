// Stand-in for NGUI's UILabel dynamic font: the font it is given.
using UnityEngine;

public partial class UILabel
{
	public Font trueTypeFont { get; set; }
}
