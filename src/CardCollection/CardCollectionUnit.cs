/*
 * Screen unit for the card collection. PreRequest registers the collection_top_api call, and a
 * parsed response is handed to the top view; a response that fails to parse is ignored.
 * OnExclusion initializes both views, opens the detail view only for collected cards, and wires
 * the back button to the home scene with a black fade.
 */
using UnityEngine;

namespace CardCollection
{

	/// <summary>
	/// カードコレクション画面ユニット
	/// </summary>
	public class CardCollectionUnit : AttachUnitBehaviour
	{
		[SerializeField, Header("Header")]
		private UIButton backButton = null;

		[SerializeField, Header("Components")]
		private CardCollectionTopView topView = null;
		[SerializeField] private CardCollectionDetailView detailView = null;

		public override void OnExclusion()
		{
			base.OnExclusion();
			this.topView.Initialize();
			this.detailView.Initialize();
			// A null card or one with is_get false does nothing when tapped.
			topView.SelectCardCallback = (cardData) =>
				{
					if (null != cardData && cardData.is_get) {
						this.detailView.ShowWithCardId(cardData.card_id, null);
					}
				};

			// 戻るボタン
			EventDelegate.Add(this.backButton.onClick,
				new EventDelegate.Callback(() => {
					this.controller.GotoScene(
						SceneNameType.HOME, null, true,
						SceneTransition.FadeAnimationType.FADE_BLACK);
				}));
			OffExclusion();
		}

		public override void PreRequest(ApiRequest request)
		{
			// Sent with display_type 1, as set by the constructor.
			CardCollectionTopRequestData requestData = new CardCollectionTopRequestData();
			base.AddPreRequest(request, "collection_top_api", requestData,
				(response) =>
				{
					CardCollectionTopResponseData responseData =
						this.TryGetJsonToObject<CardCollectionTopResponseData>(response.data);
					// A response that fails to parse leaves the top view untouched.
					if (null == responseData) {
						return;
					}
					topView.SetResponseData(responseData);
				});
		}
	}
}
