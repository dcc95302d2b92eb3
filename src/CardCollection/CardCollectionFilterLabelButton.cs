using UnityEngine;

namespace CardCollection
{
	/// <summary>
	/// ボタンにラベルを設定したフィルター
	/// </summary>
	public class CardCollectionFilterLabelButton : CardCollectionFilterButton
	{
		/// <summary>
		/// normalSprite takes a sprite name, so both names must exist in the button's atlas.
		/// </summary>
		private const string BUTTON_IMAGE_UNSELECTED = "button_refine_sliced";
		private const string BUTTON_IMAGE_SELECTED = "button_select_sliced";

		/// <summary>
		/// キャラクター名を表示するラベル
		/// </summary>
		[SerializeField]
		private UILabel nameLabel = null;

		/// <summary>
		/// 初期化
		/// </summary>
		/// <param name="filterInfo">設定するフィルター</param>
		public override void Initialize (CollectionFilterCharaEntity filterInfo)
		{
			// The base call stores filterInfo and wires the click before the label text is set.
			base.Initialize (filterInfo);
			// 名前表示設定
			if (null != filterInfo) {
				this.nameLabel.text = filterInfo.chara_name;
			}
			else {
				// Nullの場合は全て表示
				this.nameLabel.text = SingletonBehaviour<ExternalTextController>.Instance.GetText(
					"collection_button_no_filter");
			}
		}

		/// <summary>
		/// 選択状態の切り替え
		/// </summary>
		/// <param name="selected">If set to <c>true</c> selected.</param>
		public override void SetSelected (bool selected)
		{
			if (selected) {
				// 選択中の画像に切り替え
				button.normalSprite = BUTTON_IMAGE_SELECTED;
			} else {
				// 未選択状態の画像に切り替え
				button.normalSprite = BUTTON_IMAGE_UNSELECTED;
			}
		}
	}
}
