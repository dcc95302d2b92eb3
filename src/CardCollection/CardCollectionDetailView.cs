using System;
using System.Collections.Generic;
using UnityEngine;
using DataHolder;

namespace CardCollection
{
	/// <summary>
	/// カードコレクション詳細画面ビュー
	/// Asks collection_detail_api for one card, fills the title, profile and card views with it and
	/// shows itself; the close button hides it and runs the callback given to ShowWithCardId.
	/// </summary>
	public class CardCollectionDetailView : AttachUnitChildBehaviour
	{
		private const string API_NAME = "collection_detail_api";

		[SerializeField, Header("Components")]
		private CardCollectionDetailTitleView titleView = null;
		[SerializeField] private CardCollectionDetailProfileView profileView = null;
		[SerializeField] private CardCollectionDetailCardView cardView = null;

		[SerializeField, Header("Button")]
		private UIButton closeButton = null;

		private Action onClosed = null;

		/// <summary>
		/// 初期化
		/// </summary>
		public void Initialize()
		{
			EventDelegate.Set(this.closeButton.onClick,
				new EventDelegate.Callback(() => {
					this.Close();
				}));
			// The close button is hidden while the card is expanded, so the shrink button comes first.
			cardView.isShrink = (shrink) => {
				this.closeButton.gameObject.SetActive(shrink);
			};
			this.gameObject.SetActive(false);
		}

		/// <summary>
		/// カードIDの詳細を取得して表示する
		/// </summary>
		/// <param name="cardId">Card id.</param>
		/// <param name="onClosed">Run after the view is closed.</param>
		public void ShowWithCardId(long cardId, Action onClosed)
		{
			this.onClosed = onClosed;
			DoRequest(API_NAME, new CardCollectionDetailRequestData(cardId),
				(response) =>
				{
					CardCollectionDetailResponseData responseData =
						TryGetJsonToObject<CardCollectionDetailResponseData>(response.data);
					// An unparsable response shows nothing.
					if (null == responseData) {
						return;
					}
					CardDataHolder cardDataHolder = new CardDataHolder();
					cardDataHolder.InitWithJson(responseData.card_list);
					List<CardEntity> cardList = cardDataHolder.GetCardList();
					CardEntity cardData = cardList.Find(
						card => null != card.Item && card.Item.card_id == cardId);
					if (null == cardData) {
						return;
					}
					this.titleView.SetCardData(cardData);
					this.profileView.SetCardData(cardData);
					this.cardView.SetCardData(cardData);
					this.closeButton.gameObject.SetActive(true);
					this.gameObject.SetActive(true);
				});
		}

		/// <summary>
		/// 詳細画面を閉じる
		/// </summary>
		private void Close()
		{
			this.gameObject.SetActive(false);
			if (null != this.onClosed) {
				this.onClosed();
			}
		}
	}
}
