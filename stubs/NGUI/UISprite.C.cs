// Stand-in for NGUI UISprite members the BP, AP and level bars use.
public partial class UISprite
{
	float mFillAmount = 1f;

	/// <summary>How much of a filled sprite shows, 0 to 1.</summary>
	public float fillAmount { get { return mFillAmount; } set { mFillAmount = UnityEngine.Mathf.Clamp01(value); } }
}
