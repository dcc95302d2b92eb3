/*
 * Rarity toggle for the filter popup. Initialize stores the rarity value and the starting state,
 * and shows the matching check sprite and a rarity sprite from the template, e.g. rarity 3 gives
 * "object_char_rare3". It also sets a click handler that flips isChecked, swaps the check sprite
 * and then notifies OnChangeChecked.
 */
using System;
using UnityEngine;

namespace CardCollection
{
	public class CardCollectionFilterRarityCheck : MonoBehaviour
	{
		const string CHECK_IMAGE_OFF = "check01";
		const string CHECK_IMAGE_ON = "check02";
		const string RARITY_IMAGE_NAME_TEMPLATE = "object_char_rare{0}";

		[SerializeField] private UIButton button = null;
		[SerializeField] private UISprite raritySprite = null;
		[SerializeField] private UISprite checkerSprite = null;

		/// <summary>
		/// Invoked after the state has flipped, so the listener reads the new isChecked.
		/// </summary>
		public Action<CardCollectionFilterRarityCheck> OnChangeChecked;

		public int rarity { get; private set; }

		public bool isChecked { get; private set; }

		public void Initialize(int rarity, string rarityName, bool isChecked_)
		{
			this.rarity = rarity;
			this.isChecked = isChecked_;
			// 押下時の処理設定
			EventDelegate.Set(
				button.onClick,
				new EventDelegate.Callback(() =>
				{
					// 選択状態を反転
					this.isChecked = !this.isChecked;
					// 表示している画像の切り替え
					checkerSprite.spriteName = this.isChecked ? CHECK_IMAGE_ON : CHECK_IMAGE_OFF;
					// 選択切り替え時イベントが設定されていたら呼ぶ
					if (null != OnChangeChecked) {
						OnChangeChecked(this);
					}
				}));

			checkerSprite.spriteName = this.isChecked ? CHECK_IMAGE_ON : CHECK_IMAGE_OFF;
			raritySprite.spriteName = string.Format(RARITY_IMAGE_NAME_TEMPLATE, rarity);
		}
	}
}
