/*
 * Builds and runs the filter popup, which has a grid of rarity check boxes and a scrolling list of
 * character filter buttons, and reports the chosen filter through OnSelectFilterInfo. Initialize
 * must run before SetFilterInfo, because it sets up the scene's no-filter button, which
 * SetFilterInfo puts first in filterButtonList. SetFilterInfo destroys the earlier content. It
 * then lays out thumbnail buttons four per row for the main character list, and label buttons two
 * per row under a subtitle for each non-empty category. Finally it routes every button's
 * OnSelected to OnSelectedFilterButton. Picking a different button, or toggling a rarity, sends
 * the current character filter and the checked rarities.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CardCollection
{

	// カードコレクションフィルターページビューコントローラ
	public class CardCollectionFilterPopup : AttachUnitChildBehaviour
	{
		[SerializeField, Header("Prefab")]
		private GameObject filterLabelButtonPrefab = null;
		[SerializeField] private GameObject filterThumbButtonPrefab = null;
		[SerializeField] private GameObject filterSubtitlePrefab = null;
		[SerializeField] private GameObject rarityCheckPrefab = null;

		[SerializeField, Header("Containers")]
		private UIScrollView scrollView;
		[SerializeField] private UIWidget scrollContent = null;
		[SerializeField] private UIGrid rarityCheckGrid = null;

		[SerializeField, Header("Button")]
		private UIButton okButton = null;

		[SerializeField]
		private CardCollectionFilterLabelButton noCharaFilterButton;

		/// <summary>
		/// The first argument is the selected character filter, where null means no character
		/// filter. The second is the list of checked rarity values, or null when no rarity checks
		/// exist.
		/// </summary>
		public Action<CollectionFilterCharaEntity, List<int>> OnSelectFilterInfo;

		/// <summary>
		/// The last chosen button. It is used to ignore repeated taps on the same button and to
		/// supply the character filter when only a rarity changes.
		/// </summary>
		private CardCollectionFilterButton currentActiveButton = null;

		private List<CardCollectionFilterButton> filterButtonList;
		private List<CardCollectionFilterRarityCheck> rarityCheckList;

		/// <summary>
		/// 初期化
		/// </summary>
		public void Initialize()
		{
			// Set replaces any earlier handler, so calling Initialize again does not stack close
			// actions.
			EventDelegate.Set(this.okButton.onClick,
				new EventDelegate.Callback(() =>
			{
				this.ClosePopup();
			}));

			// 未選択状態へのボタンを初期化する
			noCharaFilterButton.Initialize(null);
		}

		/// <summary>
		/// フィルター情報からフィルター部分を作成する
		/// </summary>
		/// <param name="filterCategoryInfoList">Filter category info list.</param>
		public void SetFilterInfo(
			List<CollectionFilterCategoryEntity> filterCategoryInfoList,
			CollectionFilterCategoryEntity mainCharaFilterInfo,
			List<CollectionRarityEntity> rarityFilterInfoList)
		{
			// Old checks are removed back to front with DestroyImmediate, so the Reposition call
			// later in this method sees only the new children.
			for (int i = rarityCheckGrid.transform.childCount - 1; i >= 0; i--) {
				UnityEngine.Object.DestroyImmediate(rarityCheckGrid.transform.GetChild(i).gameObject);
			}
			// Every rarity is created checked, so at first all listed rarities count as selected.
			rarityCheckList = new List<CardCollectionFilterRarityCheck>();
			if (null != rarityFilterInfoList) {
				foreach (CollectionRarityEntity filterInfo in rarityFilterInfoList) {
					CardCollectionFilterRarityCheck rarityCheck =
						CreateRarityCheck(filterInfo, true);
					// Each check reports its toggles back here so the list can be refiltered at
					// once.
					rarityCheck.OnChangeChecked = OnChangeCheckedRarityCheck;
				}
			}
			rarityCheckGrid.Reposition(); // 配置の補正

			// ScrollViewの中身を削除
			foreach (Transform child in this.scrollContent.gameObject.transform) {
				// Destroy is deferred to the end of the frame. The new buttons get explicit
				// positions rather than grid layout, so leftovers do not shift them.
				Destroy(child.gameObject);
			}

			// The running y offset for the next row; it only ever decreases as rows and gaps are
			// added.
			int posY = 0; // 一行表示するたびにマイナス

			// 条件なしフィルターボタンを追加
			filterButtonList = new List<CardCollectionFilterButton>();
			// nullを渡すとすべてを表示するための条件なしフィルター
			filterButtonList.Add(noCharaFilterButton);

			// マイキャラフィルター作成
			if (null != mainCharaFilterInfo && null != mainCharaFilterInfo.chara_list && 0 != mainCharaFilterInfo.chara_list.Count) {
				// サムネイルありのフィルターボタンを作成
				int listCount = mainCharaFilterInfo.chara_list.Count;
				// Thumbnails use column i % 4, giving x = 30 + col × 120. posY drops by 110 after
				// each fourth item and after the last one, so 6 characters fill rows at 0 and -110
				// and leave posY at -220.
				for (int i = 0; i < listCount; i++) {
					this.CreateFilterThumbButton(
						mainCharaFilterInfo.chara_list[i], i % 4, posY);
					// 4つ目を作成したら下の段に移動する
					if (i % 4 == 3 || i == listCount - 1) {
						// 1段分移動
						posY -= 110;
					}
				}
			}

			// フィルターボタンの作成
			if (null != filterCategoryInfoList) {
				// フィルターボタン群の作成
				// カテゴリー間に隙間をあける
				posY -= 30;
				// A category whose chara_list is null or empty adds no subtitle and no spacing at
				// all.
				foreach (CollectionFilterCategoryEntity categoryInfo in filterCategoryInfoList) {
					// カテゴリ作成
					if (null != categoryInfo.chara_list && 0 != categoryInfo.chara_list.Count) {
						this.CreateFilterSubtitle(categoryInfo.category_name, posY);
						// 1段分移動
						posY -= 50;

						// ラベルのフィルターボタンを作成
						int listCount = categoryInfo.chara_list.Count;
						// Label buttons go two per row. With 3 characters and the subtitle at P,
						// buttons sit at P-50 (two) and P-120 (one), and after the 10-unit gap
						// posY ends at P-200.
						for (int i = 0; i < listCount; i++) {
							this.CreateFilterLabelButton(
								categoryInfo.chara_list[i], i % 2, posY);
							// 2つ目を作成したら下の段に移動する
							if (i % 2 == 1 || i == listCount - 1) {
								// 1段分移動
								posY -= 70;
							}
						}

						// 次のカテゴリとの間に空白を追加
						posY -= 10;
					}
				}
			}

			// 共通でボタンに処理を追加
			foreach (CardCollectionFilterButton button in this.filterButtonList) {
				// Assigned only after all buttons exist, so the no-filter button gets the same
				// handler; any earlier handler is replaced.
				button.OnSelected = OnSelectedFilterButton;
			}
			// Selection resets to no filter without calling SetSelected or OnSelectFilterInfo. The
			// highlight is applied when the popup opens, and TopView shows the unfiltered list
			// itself after this call.
			currentActiveButton = noCharaFilterButton;

			// Scrolls back to the top of the rebuilt content.
			this.scrollView.ResetPosition();
		}


		/// <summary>
		/// フィルターの選択
		/// </summary>
		/// <param name="pressedButton">Pressed button.</param>
		private void OnSelectedFilterButton(CardCollectionFilterButton pressedButton)
		{
			// Ignores taps that arrive before SetFilterInfo has built the list.
			if (null == this.filterButtonList) {
				return;
			}
			// 選択中以外の選択表示を非表示に
			foreach (CardCollectionFilterButton button in this.filterButtonList) {
				// Sets every button's highlight from whether it is the pressed one. The pressed
				// button has already selected itself in its own click handler.
				button.SetSelected(button == pressedButton);
			}
			// 選択ボタンの場合は何もしない
			if (pressedButton != this.currentActiveButton) {
				// 選択ボタンの変更
				currentActiveButton = pressedButton;
				// Reached only when the selection actually changes, so a second tap on the active
				// button causes no refilter.
				if (null != OnSelectFilterInfo) {
					OnSelectFilterInfo(
						this.currentActiveButton.filterInfo,
						GetSelectedRarityList());
				}
			}
		}

		/// <summary>
		/// レアリティチェックの変更を適用する
		/// </summary>
		/// <param name="selectedCheck">Selected check.</param>
		private void OnChangeCheckedRarityCheck(CardCollectionFilterRarityCheck selectedCheck)
		{
			// 現在のキャラフィルターとレアリティチェック
			CollectionFilterCharaEntity filterInfo =
				null != this.currentActiveButton ? this.currentActiveButton.filterInfo : null;
			// A rarity toggle always reports, even while the no-filter button is active, in which
			// case the character filter is null.
			if (null != OnSelectFilterInfo) {
				OnSelectFilterInfo(
					filterInfo, GetSelectedRarityList());
			}
		}

		/// <summary>
		/// Returns null when there are no rarity checks, which the receiver treats as no rarity
		/// filter. Returns an empty list when every check is off, which makes TopView's filter
		/// exclude every card.
		/// </summary>
		private List<int> GetSelectedRarityList()
		{
			if (null == this.rarityCheckList || 0 == this.rarityCheckList.Count) {
				return null;
			}
			List<int> rarityList = new List<int>();
			foreach (CardCollectionFilterRarityCheck rarityCheck in this.rarityCheckList) {
				if (rarityCheck.isChecked) {
					rarityList.Add(rarityCheck.rarity);
				}
			}
			return rarityList;
		}

		/// <summary>
		/// ラベル付きのフィルターボタンを作成する
		/// </summary>
		/// <returns>The filter button.</returns>
		/// <param name="filterInfo">Filter info.</param>
		/// <param name="xIndex">X index.</param>
		/// <param name="posY">Position y.</param>
		private CardCollectionFilterButton CreateFilterLabelButton(
			CollectionFilterCharaEntity filterInfo, int xIndex, int posY)
		{
			GameObject filterButton = NGUITools.AddChild(
				this.scrollContent.gameObject, this.filterLabelButtonPrefab);
			// Two columns, at x 30 and x 270.
			int numPosX = 30 + xIndex * 240;
			filterButton.transform.localPosition =
				new Vector3((float)numPosX, (float)posY, 0.0f);

			CardCollectionFilterLabelButton labelButton =
				filterButton.GetComponent<CardCollectionFilterLabelButton>();
			labelButton.Initialize(filterInfo);
			CardCollectionFilterButton filterComponent = labelButton;
			this.filterButtonList.Add(filterComponent);
			return filterComponent;
		}

		/// <summary>
		/// フィルターボタンを作成する
		/// </summary>
		/// <param name="filterInfo">Filter info.</param>
		/// <param name="xIndex">X index.</param>
		/// <param name="posY">Position y.</param>
		private CardCollectionFilterButton CreateFilterThumbButton(
			CollectionFilterCharaEntity filterInfo, int xIndex, int posY)
		{
			GameObject filterButton = NGUITools.AddChild(
				this.scrollContent.gameObject, this.filterThumbButtonPrefab);
			// Four columns, at x 30, 150, 270 and 390.
			int numPosX = 30 + xIndex * 120;
			filterButton.transform.localPosition =
				new Vector3((float)numPosX, (float)posY, 0.0f);

			// フィルターボタンの初期化
			CardCollectionFilterThumbButton thumbComponent =
				filterButton.GetComponent<CardCollectionFilterThumbButton>();
			thumbComponent.Initialize(filterInfo);
			CardCollectionFilterButton filterComponent = thumbComponent;
			// Listing the button here is what gives it OnSelected and highlight updates.
			this.filterButtonList.Add(thumbComponent);
			return filterComponent;
		}


		/// <summary>
		/// フィルターカテゴリ表示部分を作成する
		/// </summary>
		/// <returns>The instantiate.</returns>
		/// <param name="titleText">Title text.</param>
		private GameObject CreateFilterSubtitle(string titleText, int posY)
		{
			// 作成
			GameObject filterTitle = NGUITools.AddChild(
				this.scrollContent.gameObject, this.filterSubtitlePrefab);
			// カテゴリー名の設定
			UILabel label =
				filterTitle.transform.GetComponentInChildren<UILabel>();
			// A subtitle prefab without a label is still placed, only without text.
			if (null != label) {
				label.text = titleText;
			}
			// 中央配置
			filterTitle.transform.localPosition =
				new Vector3(0.0f, (float)posY, 0.0f);
			return filterTitle;
		}


		/// <summary>
		/// レアリティチェックを作成する
		/// </summary>
		/// <param name="rarityInfo">Rarity info.</param>
		private CardCollectionFilterRarityCheck CreateRarityCheck(
			CollectionRarityEntity rarityInfo, bool isChecked)
		{
			// Created under the grid with no explicit position; SetFilterInfo's Reposition call
			// lays the checks out.
			GameObject check = NGUITools.AddChild(
				this.rarityCheckGrid.gameObject, this.rarityCheckPrefab);
			CardCollectionFilterRarityCheck rarityComponent =
				check.GetComponent<CardCollectionFilterRarityCheck>();
			rarityComponent.Initialize(
				rarityInfo.rare, rarityInfo.rare_name, isChecked);
			this.rarityCheckList.Add(rarityComponent);
			return rarityComponent;
		}


		/// <summary>
		/// フィルターポップアップを開く
		/// </summary>
		public void OpenPopup()
		{
			this.gameObject.SetActive(true);
			// The object is activated first because a coroutine cannot start on an inactive
			// GameObject.
			this.StartCoroutine(this.OpenPopupCoroutine());
		}

		/// <summary>
		/// ポップアップ表示時に設定する選択状態へオープンする
		/// </summary>
		/// <returns>The click on open popup.</returns>
		private IEnumerator OpenPopupCoroutine()
		{
			// 1フレーム開けてから選択状態を設定
			yield return null;
			// Restores the active button's highlight each time the popup opens, including right
			// after a rebuild.
			if (null != this.currentActiveButton) {
				this.currentActiveButton.SetSelected(true);
			}
		}

		/// <summary>
		/// ポップアップを閉じる
		/// </summary>
		public void ClosePopup()
		{
			// Hiding keeps the buttons and check states, so the next open shows the same choices.
			this.gameObject.SetActive(false);
		}

	}
}
