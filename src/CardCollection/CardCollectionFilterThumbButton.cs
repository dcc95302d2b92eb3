/*
 * Character filter button that shows a thumbnail and marks selection with a separate sprite.
 * Initialize runs the base setup, which installs the click handler, and then hides the mark. It
 * loads the thumbnail from thumb_image_path through ImageLoader's persistent directory, or clears
 * the texture when the filter is null. SetSelected simply shows or hides the mark.
 */
using UnityEngine;
namespace CardCollection
{
	/// <summary>
	/// サムネイルを表示に持つフィルター
	/// </summary>
	public class CardCollectionFilterThumbButton : CardCollectionFilterButton
	{
		private const string BUTTON_IMAGE_UNSELECTED = "button_refine_sliced";
		private const string BUTTON_IMAGE_SELECTED = "button_select_sliced";
		[SerializeField]
		// サムネイル画像を表示するスプライト
		UITexture thumbTexture = null;
		[SerializeField]
		// 選択中を表示するスプライト
		UISprite selectedMark = null;


		public override void Initialize(CollectionFilterCharaEntity filterInfo)
		{
			base.Initialize(filterInfo);
			// 選択中を非表示に
			this.selectedMark.gameObject.SetActive(false);
			// 画像の切り替えを行う
			if (null != filterInfo) {
				// キャラクターのサムネイル表示
				SingletonBehaviour<ImageLoader>.Instance.LoadGeneralImage(
					thumbTexture, filterInfo.thumb_image_path, null, ImageLoader.SaveDirectoryType.PERSISTENT);
			} else {
				// 全てのキャラを表示する表示
				this.thumbTexture.mainTexture = null;
			}
		}

		/// <summary>
		/// 選択の切り替え
		/// </summary>
		/// <param name="selected">If set to <c>true</c> selected.</param>
		public override void SetSelected(bool selected)
		{
			this.selectedMark.gameObject.SetActive(selected);
		}
	}
}
