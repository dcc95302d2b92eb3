using UnityEngine;

/// <summary>
/// The limit-over mark on a card thumbnail. Its sprite shows how far the card has gone past its
/// level cap.
/// </summary>
public class CardLimitOverMark : MonoBehaviour
{
	/// <summary>
	/// Sprite name of each limit-over image type; 2 gives "object_limit_over_2".
	/// </summary>
	private const string SPRITE_NAME_TEMPLATE = "object_limit_over_{0}";

	[SerializeField]
	private UISprite markSprite;

	public void SetLimitOverLevelThumbnail(int limitOverImageType)
	{
		markSprite.spriteName = string.Format(SPRITE_NAME_TEMPLATE, limitOverImageType);
	}
}
