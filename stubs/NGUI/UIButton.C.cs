// Stand-in for NGUI UIButton members the selection and sort popups use.
public partial class UIButton
{
	/// <summary>The sprite shown in the normal state; kept, not drawn.</summary>
	public string normalSprite;
}
