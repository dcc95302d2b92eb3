/*
 * Shows a card's rarity sprite, number and name, plus one star per rarity level. The sprite name
 * and the number text come from external text templates formatted with item.rare and item.card_id.
 * Stars are pooled: the star placed in the scene is the first entry, copies are added under the
 * grid only when a rarity higher than any shown before arrives, and surplus stars are deactivated
 * rather than destroyed.
 */
using System.Collections.Generic;
using UnityEngine;
using DataHolder;

namespace CardCollection
{
	/// <summary>
	/// カードコレクション詳細タイトル部info
	/// </summary>
	public class CardCollectionDetailTitleView : MonoBehaviour
	{
		[SerializeField, Header("Images")]
		private UISprite rarityImage = null;

		[SerializeField, Header("Labels")]
		private UILabel numberLabel = null;
		[SerializeField] private UILabel nameLabel = null;

		[SerializeField, Header("Rarity Star")]
		private UISprite starImage = null;			///< 星型レアリティを表示するスプライト
		[SerializeField] private UIGrid starGrid = null;
		List<GameObject> starImageList = null;

		public void SetCardData(CardEntity cardData)
		{
			CardCollectEntity collection = cardData.Collect;
			CardItemEntity item = cardData.Item;

			// レアリティ設定
			rarityImage.spriteName = string.Format(
				SingletonBehaviour<ExternalTextController>.Instance.GetText(
					"carddetail_template_rarity_image_name"), item.rare);

			// カード番号設定
			numberLabel.text = string.Format(
				SingletonBehaviour<ExternalTextController>.Instance.GetText("carddetail_template_number"), item.card_id);
			nameLabel.text = item.name;
			// レアリティ設定
			int rarity = item.rare;

			// The first call seeds the pool with the existing star, which also serves as the
			// template for clones.
			if (null == starImageList) {
				starImageList = new List<GameObject>();
				starImageList.Add(starImage.gameObject);
			}

			// For example, with one star pooled and rarity 3, two clones are added; a later rarity
			// 2 adds none.
			for (int i = starImageList.Count; i < rarity; i++) {
				starImageList.Add(NGUITools.AddChild(starGrid.gameObject, starImage.gameObject));
			}

			for (int i = 0; i < starImageList.Count; i++) {
				// Rarity 2 with three pooled stars leaves the first two active and hides the
				// third; rarity 0 hides every star, including the template.
				starImageList[i].SetActive(i < rarity);
			}
			// Re-lays out the grid after the active stars change, so the stars are arranged for
			// the new count.
			this.starGrid.Reposition();
		}
	}
}
