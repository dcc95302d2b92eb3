using System;
using UnityEngine;

namespace CardCollection
{
	public class CardCollectionFilterButton : MonoBehaviour
	{
		public System.Action<CardCollectionFilterButton> OnSelected;

		/// <summary>
		/// 設定されたフィルター
		/// </summary>
		public CollectionFilterCharaEntity filterInfo { get; private set; }

		[SerializeField]
		// タップ時の操作を受け付けるボタン
		protected UIButton button = null;


		/// <summary>
		/// 初期化処理
		/// </summary>
		/// <param name="filterInfo">Filter info.</param>
		public virtual void Initialize(CollectionFilterCharaEntity filterInfo)
		{
			// filterInfo may be null; that button stands for no character filter.
			this.filterInfo = filterInfo;
			// 初期化
			// 押下時の処理設定
			EventDelegate.Set(
				this.button.onClick, new EventDelegate.Callback(() => {
					// Marks itself selected before notifying; the popup then deselects all the
					// others.
					this.SetSelected(true);
					if (null != this.OnSelected) {
						this.OnSelected(this);
					}
				}));
		}

		/// <summary>
		/// 選択の切り替え
		/// </summary>
		/// <param name="selected">If set to <c>true</c> selected.</param>
		public virtual void SetSelected(bool selected) {}
	}
}
