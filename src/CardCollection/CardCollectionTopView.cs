/*
 * Shows the collection list with a collected/total count and a no-match label, and filters it by
 * character and rarity chosen in the popup. Initialize wires three things: card taps from the list
 * controller to SelectCardCallback, popup filter selections to SetFilterData, and the filter
 * button to opening the popup. SetResponseData then stores the cards, rebuilds the popup and shows
 * the unfiltered list. Each filter change runs FindAll over the full stored list, never over a
 * previous result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// カードコレクショントップページのビュー
/// </summary>
namespace CardCollection
{

	// カードコレクショントップページビュー
	public class CardCollectionTopView : AttachUnitChildBehaviour
	{
		[SerializeField, Header("Label")]
		private UILabel cardNumLabel = null;
		[SerializeField] private UILabel noMatchLabel = null;

		[SerializeField, Header("Button")]
		private UIButton showFilterPopupButton = null;

		[SerializeField, Header("Component")]
		private CardCollectionListController listController = null;
		[SerializeField] private CardCollectionFilterPopup filterPopup = null;


		/// <summary>
		/// Assigned by the owning unit; each tapped card is passed on only when this is set.
		/// </summary>
		public Action<CollectionCardEntity> SelectCardCallback;

		private List<CollectionCardEntity> currentCardList = null;
		private List<CollectionFilterCategoryEntity> filterInfoList = null;


		/// <summary>
		/// 初期化
		/// </summary>
		public void Initialize()
		{
			filterPopup.Initialize();
			// カード選択リスナー設定
			listController.OnSelectCard =
				(cardData) =>
			{
				if (null != this.SelectCardCallback) {
					this.SelectCardCallback(cardData);
				}
			};
			// フィルター選択リスナー設定
			filterPopup.OnSelectFilterInfo =
				(filterInfo, rarityList) =>
			{
				this.SetFilterData(filterInfo, rarityList);
			};
			// フィルター画面表示ボタンリスナー設定
			EventDelegate.Set(this.showFilterPopupButton.onClick,
				new EventDelegate.Callback(() => {
					this.filterPopup.OpenPopup();
				}));
		}
		/// <summary>
		/// データをセットする
		/// </summary>
		/// <param name="responseData">Response data.</param>
		public void SetResponseData(CardCollectionTopResponseData responseData)
		{
			// A null response or card list leaves the current display unchanged.
			if (null == responseData || null == responseData.collection_list) {
				return;
			}
			// カードリスト取得
			this.currentCardList = responseData.collection_list;
			// フィルターリスト取得
			this.filterInfoList = responseData.filter_info;
			// The popup is rebuilt first, and its active button resets to no filter, matching the
			// unfiltered SetFilterData call that follows.
			filterPopup.SetFilterInfo(
				responseData.filter_info,
				responseData.main_chara_filter_info,
				responseData.rarity_list);
			// Nullフィルターからカードを表示
			SetFilterData(null, null);
		}

		/// <summary>
		/// フィルターデータを元にカードリストを表示する
		/// </summary>
		/// <param name="filterCharaInfo">Filter chara info.</param>
		/// <param name="rarityList">Rarity list.</param>
		void SetFilterData(
			CollectionFilterCharaEntity filterCharaInfo, List<int> rarityList)
		{
			List<CollectionCardEntity> filteredCardList = null;
			// A null or empty list is passed straight through, which shows the no-match label and
			// a 0/0 count.
			if (null == this.currentCardList || 0 == this.currentCardList.Count) {
				// カードリストがなければフィルター後のカードリストもない
				filteredCardList = this.currentCardList;
			}
			else if (null == filterCharaInfo && null == rarityList) {
				// 検索条件がなければ現在のカードリストをそのまま表示
				filteredCardList = this.currentCardList;
			}
			else {
				// カードリストから条件にあてはまるものを抽出する
				filteredCardList = this.currentCardList.FindAll(
					(cardData) =>
					{
						// Null entries never match. A non-null rarity list must contain the card's
						// rare value, so an empty list excludes everything.
						if (null == cardData) {
							// cardデータがなければ除外
							return false;
						}
						// レアリティフィルター
						if (null != rarityList &&
							false == rarityList.Contains(cardData.rare)) {
							// 選択したレアリティのリストになければ除外
							return false;
						}
						// キャラフィルター
						if (null != filterCharaInfo) {
							if (0 != filterCharaInfo.chara_id) {
								// キャラIDが0でなければキャラIDで比較
								return (cardData.chara_id == filterCharaInfo.chara_id);
							}
							// For example, a filter with chara_id 0 and option_01_list [1, 2]
							// matches a card with option_01 2 but not one with 3.
							if (null != filterCharaInfo.option_01_list) {
								// option_01でリスト検索
								return filterCharaInfo.option_01_list.Contains(cardData.option_01);
							}
							// id:0でoption:nullの場合はどのカードにもあてはまらない
							return false;
						}
						// キャラ検索がnullの場合はすべてのカードにあてはまる条件で抽出
						return true;
					});
			}
			// 表示対象がなければメッセージを出す
			this.noMatchLabel.gameObject.SetActive(
				(null == filteredCardList || 0 == filteredCardList.Count));
			ShowCardList(filteredCardList);
		}

		/// <summary>
		/// カードリストを表示する
		/// </summary>
		/// <param name="cardList">Card list.</param>
		void ShowCardList(List<CollectionCardEntity> cardList)
		{
			int getCardNum = 0;
			int totalCardNum = 0;
			// For example, 5 cards with 3 collected give getCardNum 3 and totalCardNum 5,
			// formatted into the count template.
			if (null != cardList && 0 != cardList.Count) {
				// 獲得済カード数取得
				getCardNum = cardList.Count(
					cardData =>
					{
						bool TRUE_VALUE = true;
						return (cardData.is_get == TRUE_VALUE);
					});
				// カード総数取得
				totalCardNum = cardList.Count;
			}
			this.cardNumLabel.text = string.Format(
				SingletonBehaviour<
					ExternalTextController>.Instance.GetText(
						"collection_template_card_num"),
				getCardNum, totalCardNum);
			// A null list is passed on as is when no card matched.
			listController.SetCardEntities(cardList, true);
		}
	}
}
