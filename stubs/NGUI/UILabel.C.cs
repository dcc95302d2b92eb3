// Stand-in for NGUI UILabel members the craft screens use.
using UnityEngine;

public partial class UILabel
{
	/// <summary>The colour of the label's shadow or outline; kept, not drawn.</summary>
	public Color effectColor = Color.black;
}
