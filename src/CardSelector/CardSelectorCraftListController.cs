/*
 * Shows a scrollable NGUI grid of card thumbnails, one pooled item per card entity, and tracks
 * which cards the player picks. SetCardEntities is the main entry point: it initializes on first
 * use, sorts a copy of the cards by the sort type stored in PlayerPrefs, works out whether each
 * card starts selectable, and reuses or creates item objects. Items that are hidden or not needed
 * are moved out of the grid, so Reposition skips them and Update does not cull them. Each frame,
 * Update switches off grid items that are scrolled out of view. Taps reach
 * OnSelectCardItemController, which reports a single card or keeps a multi-selection within
 * maxSelectCount; ExecuteSort rebuilds the list and restores the selection afterwards.
 */
using UnityEngine;

using System.Collections.Generic;

using Sound;

/// <summary>
///アタッチされているGrid下に、アイコンアセットを動的に並べるコントローラクラス
/// </summary>
namespace CardSelector
{
	public class CardSelectorCraftListController : MonoBehaviour
	{
		[Header("スクロールビュー")]
		[SerializeField]
		private UIScrollView scrollView;

		[Header("カードサムネイルを並べるGrid")]
		[SerializeField]
		private UIGrid cardGrid;

		[SerializeField]
		[Header("カード１枚表示オブジェクトのPrefab")]
		private GameObject itemPrefab;

		/// <summary>
		/// Optional. When it is null, no sort popup is created and the sort handlers below are
		/// never attached.
		/// </summary>
		[SerializeField]
        [Header("ソート条件選択ポップアップのPrefab")]
		private GameObject sortPopupPrefab;

		[SerializeField]
        [Header("ソート条件選択ポップアップを表示するボタン")]
		private UIButton showSortPopupButton;

		/// <summary>
		/// Instantiated once, as a child of the grid. CustomGridSortFunc always places it before
		/// every card.
		/// </summary>
		[Header("リストの先頭にボタンを配置する場合、そのプレハブ。カードデッキ機能で使用")]
		[SerializeField]
		private GameObject firstCellButtonPrefab;

        [Header("カードを複数枚選択可能にする")]
		public bool multiSelectMode = false;

        /// <summary>
        /// In multi-select mode, reaching this count makes every grid item unselectable, and
        /// dropping below it makes them all selectable again.
        /// </summary>
        [Header("選択可能なカードの最大枚数.0は無制限.multiSelectModeがtrueのときのみ有効")]
        public int maxSelectCount = 0;

		[Header("選択中マークを表示する")]
		public bool showSelectedMark = true;

        [Header("カードレベルを表示する")]
        public bool showCardLevel = true;

        [Header("スキルレベルを表示する")]
        public bool showSkillLevel = false;

        [Header("特攻倍率を表示する")]
        public bool showEventMultiply = false;

		[Header("保護アイコンを表示する")]
		public bool showLock = false;

		[Header("コストオーバー情報を表示する")]
		public bool showCostOver = false;

		[Header("セット中のデッキ情報を表示する")]
		public bool showSettledDeckInfo = false;

		[Header("セット中のアリーナデッキ情報を表示する")]
		public bool showArenaDeckInfo = false;

        [Header("装備クラフト情報を表示する")]
        public bool showCraft = false;

        [Header("限界突破マークを表示する")]
        public bool showLimitOverMark = false;

        [Header("限界突破のエサにしたときの上昇値を表示する")]
        public bool showLimitOverUpLevel = false;

		[Header("サムネイルの表示倍率")]
		public float itemScale = 1.0f;

        [Header("保護されたカードを選択不能にする")]
        public bool lockedCardUnselectable = false;

        [Header("コストオーバーしたカードを選択不能にする")]
        public bool costOverCardUnselectable = false;

        [Header("デッキにセットされているカードを選択不能にする")]
        public bool deckCardUnselectable = false;

        [Header("アリーナデッキにセットされているカードを選択不能にする")]
        public bool arenaDeckCardUnselectable = false;

        /// <summary>
        /// Compared against the running count of shown cards. With 30, the 31st shown card and
        /// every card after it get a growing image-load delay.
        /// </summary>
        [Header("最初に読み込む画像数。指定した数を超えるものは遅延読み込みが行われる")]
        public float preloadImageNum = 30f;

        [Header("素材カードを非表示にする")]
        public bool materialCardInactivate = false;

        /// <summary>
        /// Seconds added to the image-load delay for each card past preloadImageNum. For example,
        /// the 40th shown card with preload 30 waits 0.25 s, if no cards were hidden along the way.
        /// </summary>
        private static float IMAGE_LOAD_DELAY = 0.025f;

		#region Callback/Event
		public event System.Action<DataHolder.CardEntity> OnSelectSingleCard;

		public event System.Action<List<DataHolder.CardEntity>> OnChangeSelection;

        public event System.Action<DataHolder.CardEntity> OnLongTapCard;

        public event System.Action<SortType> OnChangeSortType;

        public event System.Action OnTapFirstCellButton;
		#endregion

		/// <summary>
		/// Item pool. After SetCardEntities, entry i shows cardEntityList[i]. The pool grows when
		/// more cards arrive and never shrinks; extra entries are parked outside the grid.
		/// </summary>
		private List<CardSelectorCraftController> itemList;

		/// <summary>
		/// Filled only by multi-select taps and by ExecuteSort's restore. SetCardEntities clears it
		/// every time it runs.
		/// </summary>
		private List<CardSelectorCraftController> selectedItemList;

		/// <summary>
		/// A sorted private copy of the cards passed to SetCardEntities. UpdateCardData replaces
		/// entries in it by IsSameAs.
		/// </summary>
		private List<DataHolder.CardEntity> cardEntityList;

        /// <summary>
        /// Checked last by GetInitialSelectableType, after all of the built-in flag checks have
        /// passed.
        /// </summary>
        private System.Func<DataHolder.CardEntity, CardSelectableType> judgeSelectableFunc;

        private CardSelectorSortPopupController sortPopup = null;
		private SortType currentSortType;

        private bool initialized = false;

        /// <summary>
        /// Cost budget compared with each card's cost. int.MaxValue, the default, means no card is
        /// over cost.
        /// </summary>
        private int restCost;

        private List<DataHolder.CardEntity> inDeckCardList = null;

        /// <summary>
        /// Forwarded unchanged to every item on each SetCardEntities call.
        /// </summary>
        private int showSettleDeckMarkDeckId;

        private List<DataHolder.CardEntity> arenaDeckCardList = null;

        private UIButton firstCellButton = null;

        private UIPanel scrollPanel = null;

		/// <summary>
		/// Makes initialization lazy, so callers can call SetCardEntities without calling
		/// Initialize first.
		/// </summary>
		void CheckInitialize()
		{
			if(this.initialized == true)
			{
				return;
			}
			Initialize();
			return;
		}
		/// <summary>
		/// 初期化処理を行う
		/// </summary>
		public void Initialize(SortType initialSortType = SortType.LATEST_GET)
		{
			// Set at the start, so a later call to CheckInitialize never runs Initialize a second
			// time.
			this.initialized = true;

			// Update reads the panel's view size and position for culling. Update only does work
			// once itemList exists, which happens after this has run.
			this.scrollPanel = this.scrollView.gameObject.GetComponent<UIPanel>();

            //ソートタイプの取得
            int sortTypeValue = PlayerPrefs.GetInt("SortCard");
            // PlayerPrefs returns 0 for a missing key. That value is kept only if 0 is a defined
            // SortType; otherwise it is reset to LATEST_GET and saved. The saved value replaces
            // the initialSortType argument.
            if (System.Enum.IsDefined(typeof(SortType), sortTypeValue) == false) {
                sortTypeValue = (int)SortType.LATEST_GET;
                PlayerPrefs.SetInt("SortCard", sortTypeValue);
            }
            initialSortType = (SortType)sortTypeValue;

            // The popup is instantiated only once, even if Initialize runs again.
            if (this.sortPopupPrefab != null && this.sortPopup == null)
            {
                GameObject obj = NGUITools.AddChild(this.gameObject, this.sortPopupPrefab);
                obj.transform.position = Vector3.zero;
                this.sortPopup = obj.GetComponent<CardSelectorSortPopupController>();
                this.sortPopup.Initialize(initialSortType);
            }
            this.currentSortType = initialSortType;

            if (this.sortPopup != null)
			{
				this.sortPopup.SetSortType(initialSortType);
			}

			// The handler opens the popup stored in sortPopup. It is registered with Add, so each
			// run of Initialize adds another handler.
			if (this.showSortPopupButton != null)
			{
                EventDelegate.Add(this.showSortPopupButton.onClick, () =>
				{
					this.sortPopup.OpenPopup();
                });
			}

			if (this.sortPopup != null)
			{
				// The saved sort type is updated even when ExecuteSort returns false because the
				// type is unchanged. OnChangeSortType is raised only when the order actually
				// changed.
				this.sortPopup.OnSortCard = (SortType SortType) =>
				{
					bool isChangedOrder = this.ExecuteSort(SortType);
                    PlayerPrefs.SetInt("SortCard", (int)SortType);
					this.sortPopup.ClosePopup();
					if (isChangedOrder == true && this.OnChangeSortType != null)
					{
						this.OnChangeSortType(this.currentSortType);
					}
				};
			}

			// The button becomes a grid child, so it takes part in Reposition and in the custom
			// ordering below.
			if (this.firstCellButtonPrefab != null && this.firstCellButton == null) {
                GameObject obj = NGUITools.AddChild(this.cardGrid.gameObject, this.firstCellButtonPrefab);
                this.firstCellButton = obj.GetComponent<UIButton>();
                EventDelegate.Set(firstCellButton.onClick, delegate () {
					if (this.OnTapFirstCellButton != null) {
						this.OnTapFirstCellButton();
					}
                });
            }

            // Custom sorting makes grid order follow serial numbers, not child order, so reused
            // pooled items can keep their place in the hierarchy.
            this.cardGrid.sorting = UIGrid.Sorting.Custom;
            this.cardGrid.onCustomSort = this.CustomGridSortFunc;
		}

        /// <summary>
        /// Orders the first-cell button first, then items by ascending serialNumber, the index
        /// handed to Init. For example, serials 5 and 2 give 3, so the item with serial 2 comes
        /// first.
        /// </summary>
        int CustomGridSortFunc(Transform a, Transform b) {
            if (this.firstCellButton != null) {
                if (a.gameObject == firstCellButton.gameObject && b.gameObject == firstCellButton.gameObject) {
                    return 0;
                } else if (a.gameObject == firstCellButton.gameObject) {
                    return -1;
                } else if (b.gameObject == firstCellButton.gameObject) {
                    return 1;
                }
            }
            return a.GetComponent<CardSelectorCraftController>().serialNumber - b.GetComponent<CardSelectorCraftController>().serialNumber;
        }

		/// <summary>
		/// カードデータのリストを指定して、アイコン画像を読み込む
		/// </summary>
		public void SetCardEntities(
            List<DataHolder.CardEntity> cardList,
            System.Func<DataHolder.CardEntity, CardSelectableType> judgeSelectableFunc = null,
            int restCost = int.MaxValue,
            List<DataHolder.CardEntity> inDeckCardList = null,
            int showSettleDeckMarkDeckId = -1,
            List<DataHolder.CardEntity> arenaDeckCardList = null,
            bool reloadImage = true)
		{
			// Any caller-supplied list is copied below, so sorting never reorders the caller's
			// list.
			this.CheckInitialize();

            //操作時に参照するものが参照渡しされないように
			this.cardEntityList = new List<DataHolder.CardEntity>(cardList);
			this.judgeSelectableFunc = judgeSelectableFunc;

            this.restCost = restCost;
            this.inDeckCardList = inDeckCardList;
            this.showSettleDeckMarkDeckId = showSettleDeckMarkDeckId;
			this.arenaDeckCardList = arenaDeckCardList;
			string[] commaSplitedStrings = null;
			// An optional comma-separated list of labels, where label k marks the card at position
			// k of arenaDeckCardList. An empty or missing text means no card gets a label.
			string commaSplitedString = ExternalTextController.Instance.GetText("arena_edit_deck_sequence_list");
			if (!string.IsNullOrEmpty(commaSplitedString))
			{
				commaSplitedStrings = commaSplitedString.Split(',');
			}

			// Sorting happens before items are assigned, so item i and serial i match the sorted
			// position.
			SortCardList(this.cardEntityList, this.currentSortType);

			if (this.itemList == null) {
                this.itemList = new List<CardSelectorCraftController>();
            }

            if (this.selectedItemList == null) {
                this.selectedItemList = new List<CardSelectorCraftController>();
            }

			// Selection is reset on every load. ExecuteSort puts it back afterwards.
			this.selectedItemList.Clear();

			foreach (CardSelectorCraftController craftCtrlObj in this.itemList) {
				craftCtrlObj.SetSelected(false);
			}

			// 不足分のオブジェクトを複製
			for (int i=this.itemList.Count; i < this.cardEntityList.Count; ++i) {
				// Only the shortfall is created. For example, with 10 pooled items and 14 cards, 4
				// new items are added.
				CardSelectorCraftController newObj = this.CreateCardItem();
				this.itemList.Add(newObj);
			}

			// normalItemCount counts only shown cards. Once it passes preloadImageNum, every later
			// card, shown or hidden, adds IMAGE_LOAD_DELAY to the running delay.
			float imageLoadDelay = 0.0f;
			int normalItemCount = 0;
			// 代入
			for (int i=0; i < this.cardEntityList.Count; ++i) {
                // True means the card is shown in the grid. It is cleared only by the
                // material-card rule below.
                bool inActivateFlag = true;
                bool isDeckedCard = false;
                if (this.inDeckCardList != null) {
                    foreach (var inDeckCard in this.inDeckCardList) {
                        if (inDeckCard != null && inDeckCard.IsSameAs(this.cardEntityList[i])) {
                            isDeckedCard = true;
                            break;
                        }
                    }
                }
				// A card already in the deck is given an unlimited budget, so it is never shown as
				// over cost.
				if (isDeckedCard)
				{
					this.itemList[i].SetRestCost(int.MaxValue, false);
				}
				else
				{
					this.itemList[i].SetRestCost(restCost, false);
				}
                this.itemList[i].SetShowSettleDeckMarkDeckId(showSettleDeckMarkDeckId, false);
				string sequenceText = null;
				// The card's index in arenaDeckCardList chooses its label. For example, with the
				// labels "A,B,C" a card at index 1 gets "B"; a card at index 3, or a card not in
				// the list, gets null.
				if (this.arenaDeckCardList != null && commaSplitedStrings != null)
				{
					int index = this.arenaDeckCardList.FindIndex(deckCard =>
						this.cardEntityList[i].IsSameAs(deckCard));
					if (index >= 0 && index < commaSplitedStrings.Length)
					{
						sequenceText = commaSplitedStrings[index];
					}
				}
				this.itemList[i].SetArenaDeckPositionText(sequenceText, false);
				// When the option is on, a card whose option_01 parses to a non-zero value is
				// hidden. A non-numeric option_01 makes int.Parse throw and aborts the load.
				if (this.materialCardInactivate && int.Parse(this.cardEntityList[i].Item.option_01) != 0)
				{
                    inActivateFlag = false;
				}

				// The parent decides layout. Grid children are positioned by Reposition and culled
				// by Update, while items under the grid's parent are skipped by both.
				if (inActivateFlag == true) {
					this.itemList[i].gameObject.SetActive(true);
					this.itemList[i].transform.parent = this.cardGrid.transform;

				} else {
					this.itemList[i].gameObject.SetActive(false);
					this.itemList[i].transform.parent = this.cardGrid.transform.parent;
				}

                // 初期位置に配置されるアイテム数のカウント
                if (inActivateFlag) {
                    ++normalItemCount;
                }
                // 初期配置数を超えたらディレイを設定していく
                if (normalItemCount > this.preloadImageNum) {
                    // See the worked delay example on IMAGE_LOAD_DELAY.
                    imageLoadDelay += IMAGE_LOAD_DELAY;
                }

				// The full type is passed to Init along with the boolean, so the item can show why
				// a card cannot be selected.
				CardSelectableType initialSelectableType = GetInitialSelectableType(this.cardEntityList[i]);
				bool initialSelectable = GetInitialSelectableType(this.cardEntityList[i]) == CardSelectableType.OK;
                // Hidden cards get a delay of -1 instead of the accumulated delay.
                this.itemList[i].Init(this.cardEntityList[i], initialSelectable, i, (inActivateFlag) ? imageLoadDelay : -1, initialSelectableType, reloadImage);
			}

			// Pooled items beyond the card count are deactivated and moved out of the grid, so
			// they neither take grid cells nor get culled.
			for (int i=this.cardEntityList.Count; i < this.itemList.Count; ++i) {
				this.itemList[i].gameObject.SetActive(false);
				this.itemList[i].transform.parent = this.cardGrid.transform.parent;

			}
			// Runs after all parenting changes, so only the current grid children are laid out, in
			// serial order.
			this.cardGrid.Reposition();
		}

        /// <summary>
        /// Per-frame culling of grid children against the scroll panel. It also advances
        /// animationTime on every pooled item, including the parked ones.
        /// </summary>
        void Update() {
            if (this.itemList == null || this.itemList.Count == 0) {
                return;
            }

            float panelHeight = this.scrollPanel.GetViewSize().y;
            float panelYPos = this.scrollPanel.transform.localPosition.y;
            float gridYPos = this.cardGrid.transform.localPosition.y;
            float cellHeight = this.cardGrid.cellHeight;

            int itemCount = this.itemList.Count;

            int lastActivateIndex = -1;

            // animationTimeを更新し、表示範囲にある要素のみアクティブにする
            for (int i=0; i < itemCount; ++i) {
                CardSelectorCraftController itemCtrl = this.itemList[i];
                itemCtrl.animationTime += Time.deltaTime;
                // Items parked outside the grid are left untouched here.
                if (itemCtrl.transform.parent == this.cardGrid.transform) {
                    // 最初の一回は強制表示(セットした画像の強制読み込み)
                    if (lastActivateIndex == -1) {
                        itemCtrl.gameObject.SetActive(true);

                    } else {
                        bool isActivated = true;
                        // 実際の位置。フィットサイズされたポップアップの場合、この式じゃずれが出るかも
                        float itemUndistortedYPos = panelHeight * 0.5f + panelYPos + gridYPos + itemCtrl.transform.localPosition.y;
                        // The item's position is measured up from the panel's bottom edge, and a
                        // one-cell margin is allowed on each side. For example, with panel height
                        // 800, panel and grid at y 0 and cell height 200, an item at local y -300
                        // lands at 100 and is shown, while one at -1300 lands at -900 and is
                        // hidden.
                        if (itemUndistortedYPos < 1 * -1f * cellHeight) {
                            isActivated = false;
                        } else if (itemUndistortedYPos > panelHeight + cellHeight) {
                            isActivated = false;
                        }
                        itemCtrl.gameObject.SetActive(isActivated);
                    }

                    // Ends the loop pointing at the last grid child, in list order.
                    lastActivateIndex = i;
                }
            }

            // NGUIの遅延描画を避けるために、最後にアクティブ化したアイテムの更新を強制的に行う
            if (lastActivateIndex != -1) {
                this.itemList[lastActivateIndex].gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// The checks run in a fixed order, and the first failing check wins. For example, a locked
        /// card that is also over cost reports NG_LOCKED. A card that passes every check gets the
        /// callback's verdict, or OK when there is no callback.
        /// </summary>
        CardSelectableType GetInitialSelectableType(DataHolder.CardEntity cardData) {
            if (this.lockedCardUnselectable == true && cardData.Locked == true) {
                return CardSelectableType.NG_LOCKED;
            }
            // Cards found in inDeckCardList are exempt from the cost check, matching the unlimited
            // budget given to them in SetCardEntities.
            if (this.costOverCardUnselectable == true) {
                bool isDeckedCard = false;
                if (this.inDeckCardList != null) {
                    foreach (var inDeckCard in this.inDeckCardList) {
                        if (inDeckCard != null && inDeckCard.IsSameAs(cardData)) {
                            isDeckedCard = true;
                            break;
                        }
                    }
                }
                if (isDeckedCard == false && cardData.Item.cost > this.restCost) {
                    return CardSelectableType.NG_COST_OVER;
                }
            }
            if (this.deckCardUnselectable == true) {
                // Any non-null DeckNumList counts as being in a deck, even an empty one.
                if (cardData.DeckNumList != null) {
                    return CardSelectableType.NG_IN_DECK;
                }
            }
            if (this.arenaDeckCardUnselectable == true) {
                bool isArenaDeckCard = false;
                if (this.arenaDeckCardList != null) {
                    foreach (var arenaDeckCard in this.arenaDeckCardList) {
                        if (arenaDeckCard != null && arenaDeckCard.IsSameAs(cardData)) {
                            isArenaDeckCard = true;
                            break;
                        }
                    }
                }
                if (isArenaDeckCard == true) {
                    return CardSelectableType.NG_EVENT_DECK;
                }
            }
            if (this.judgeSelectableFunc != null) {
                return this.judgeSelectableFunc(cardData);
            }
            return CardSelectableType.OK;
        }

		/// <summary>
		/// カード１枚を表示する為のオブジェクトを生成
		/// </summary>
		CardSelectorCraftController CreateCardItem()
		{
			// The new item starts as a grid child. Display flags and scale are copied once here,
			// so changing them later affects only items created afterwards.
			GameObject item = NGUITools.AddChild(this.cardGrid.gameObject, this.itemPrefab);
			CardSelectorCraftController itemController = item.GetComponent<CardSelectorCraftController>();
			itemController.OnSelected += this.OnSelectCardItemController;
			itemController.OnLongTap += (CardSelectorCraftController obj) =>
            {
				if (this.OnLongTapCard != null)
                {
                    this.OnLongTapCard(obj.cardData);
                }
            };
			itemController.ShowSelectedMarkFlag = this.showSelectedMark;
			itemController.ShowLockMarkFlag = this.showLock;
			itemController.ShowCostOverMarkFlag = this.showCostOver;
			itemController.ShowSettledDeckMarkFlag = this.showSettledDeckInfo;
			itemController.ShowArenaDeckMarkFlag = this.showArenaDeckInfo;
            itemController.ShowCardLevelFlag = this.showCardLevel;
            itemController.ShowSkillLevelFlag = this.showSkillLevel;
            itemController.ShowEventMultipyFlag = this.showEventMultiply;
            itemController.ShowCraftFlag = this.showCraft;
            itemController.ShowLimitOverMarkFlag = this.showLimitOverMark;
            itemController.ShowLimitOverUpLevelFlag = this.showLimitOverUpLevel;
			// The z scale is set to 0; the x and y scale both use itemScale.
			itemController.transform.localScale = new Vector3(this.itemScale, this.itemScale, 0);

			return itemController;
		}

		/// <summary>
		/// サムネイルを選んだときのコールバック
		/// </summary>
		void OnSelectCardItemController(CardSelectorCraftController itemController)
		{
            //　通常モード
			if (this.multiSelectMode == false)
			{
				// In single mode, the highlight moves to the tapped item and is cleared on all
				// others, including parked items.
				if (this.showSelectedMark)
				{
					foreach (CardSelectorCraftController craftCtrlObj in this.itemList)
					{
						craftCtrlObj.SetSelected(craftCtrlObj == itemController);
					}
				}
				if (this.OnSelectSingleCard != null)
				{
					this.OnSelectSingleCard(itemController.cardData);
				}
			}
            //　複数枚選択モード
			else
			{
                // UI 選択中のカードを反転
				itemController.SwapSelected();

                // リストの更新
				bool isSelected = itemController.IsSelected();
				// The item's toggled state decides whether it joins or leaves the list, so the
				// list mirrors what the player sees.
				if (isSelected)
				{
					this.selectedItemList.Add(itemController);
				}
				else
				{
					this.selectedItemList.Remove(itemController);
				}

                // 複数モードは上限枚数0指定で上限無制限
                if (this.maxSelectCount > 0)
                {
                    // Example with a limit of 3: selecting the third card disables every grid
                    // item. Deselecting one brings the count to 2 and re-enables them all.
                    if (isSelected && this.selectedItemList.Count >= this.maxSelectCount) {
                        this.SetSelectableAll(false, false);
                    } else if (!isSelected && this.selectedItemList.Count < this.maxSelectCount) {
                        this.SetSelectableAll(true, false);
                    }
                }

                // コールバック
                if (this.OnChangeSelection != null) {
                    this.OnChangeSelection(this.GetSelectedCardDataList());
                }
			}
		}

		/// <summary>
		/// 選択されたカードデータを取得
		/// </summary>
		public List<DataHolder.CardEntity> GetSelectedCardDataList()
		{
			// Builds a fresh list each time, in selection order, and skips items without card
			// data. The caller may change the returned list freely.
			List<DataHolder.CardEntity> cardDataList = new List<DataHolder.CardEntity>();
			foreach (CardSelectorCraftController craftCtrlObj in this.selectedItemList)
			{
				if (craftCtrlObj.cardData != null)
				{
					cardDataList.Add(craftCtrlObj.cardData);
				}
			}
			return cardDataList;
		}

        /// <summary>
        /// Every pooled item is made selectable again, not only grid children. Listeners receive an
        /// empty list.
        /// </summary>
        public void UnselectAll() {
            foreach (CardSelectorCraftController itemCtrl in this.selectedItemList) {
                itemCtrl.SetSelected(false);
            }
            foreach (CardSelectorCraftController itemCtrl in this.itemList) {
                itemCtrl.SetSelectable(true);
            }
            this.selectedItemList.Clear();

            if (this.OnChangeSelection != null) {
                this.OnChangeSelection(this.GetSelectedCardDataList());
            }
        }

        /// <summary>
        /// With forceUnselect set, the selection is cleared first, and that raises
        /// OnChangeSelection before the selectable flags change.
        /// </summary>
        public void SetSelectableAll(bool selectable, bool forceUnselect) {
            // 解除フラグが立っていたら、選択状態をクリアする
            if (forceUnselect == true) {
                this.UnselectAll();
            }

            foreach (CardSelectorCraftController itemCtrl in this.itemList) {
                // Only grid children change, including items that Update deactivated for being
                // off screen. Items hidden by SetCardEntities keep their previous selectable state.
                if (itemCtrl.transform.parent == this.cardGrid.transform) {
                    itemCtrl.SetSelectable(selectable);
                }
            }
        }

        /// <summary>
        /// The matching item is re-initialized with its existing serial number, so its grid
        /// position stays the same, and its image reloads with no delay. Only the first matching
        /// item is updated.
        /// </summary>
        public void UpdateCardData(DataHolder.CardEntity cardData) {
            foreach (CardSelectorCraftController itemCtrl in this.itemList) {
                if (cardData.IsSameAs(itemCtrl.cardData)) {
					var newInitialSelectableType = this.GetInitialSelectableType(cardData);
                    bool newinitialSelectable = this.GetInitialSelectableType(cardData) == CardSelectableType.OK;
                    itemCtrl.Init(cardData, newinitialSelectable, itemCtrl.serialNumber, 0f, newInitialSelectableType, true);

                    // In single mode, selection state is not kept in selectedItemList, so there is
                    // nothing more to reconcile.
                    if (this.multiSelectMode == false) {
                        break;
                    }

                    // A selected card that is still selectable gets its highlight back after Init.
                    // One that became unselectable is dropped, and listeners are told.
                    int index = this.selectedItemList.IndexOf(itemCtrl);
                    if (index != -1) {
                        if (newinitialSelectable == true) {
                            itemCtrl.SetSelected(true);
                        } else {
                            this.selectedItemList.Remove(itemCtrl);
                            if (this.OnChangeSelection != null) {
                                this.OnChangeSelection(this.GetSelectedCardDataList());
                            }
                        }
                    }
                    break;
                }
            }
            // Every matching entry is replaced, so later sorts and reloads use the new data.
            for (int i=0; i < this.cardEntityList.Count; ++i) {
                if (cardData.IsSameAs(this.cardEntityList[i])) {
                    this.cardEntityList[i] = cardData;
                }
            }
        }

        public void ResetScrollPosition() {
            if (null != this.scrollView) {
                this.scrollView.ResetPosition();
            }
        }

		/// <summary>
		/// Moving the button out of the grid's children, not just hiding it, removes its reserved
		/// first cell when Reposition runs.
		/// </summary>
		public void SetFirstCellButtonVisible(bool visible)
		{
            if (null == firstCellButton) {
                return;
            }
            // Returns early when nothing would change, which avoids an extra Reposition.
            if (firstCellButton.gameObject.activeSelf == visible) {
                return;
            }
            if (visible) {
                firstCellButton.transform.parent = cardGrid.transform;

            } else {
                firstCellButton.transform.parent = cardGrid.transform.parent;
            }
            firstCellButton.gameObject.SetActive(visible);
			cardGrid.Reposition();
        }

		/// <summary>
		/// Returns false, with no other effect, when the type is already current. Otherwise it
		/// re-sorts, reloads every item, resets the scroll position and returns true.
		/// </summary>
		public bool ExecuteSort(SortType sortType)
		{
			if (this.currentSortType == sortType)
			{
				return false;
			}

			this.currentSortType = sortType;

			if (this.sortPopup != null)
			{
				this.sortPopup.SetSortType(this.currentSortType);
			}

			// Captured before the reload, because SetCardEntities clears selectedItemList.
			List<DataHolder.CardEntity> savedSelectedCardDataList = this.GetSelectedCardDataList();

			SortCardList(this.cardEntityList, sortType);
			// reloadImage is left at its default of true, so every image loads again.
			SetCardEntities(this.cardEntityList, this.judgeSelectableFunc, restCost, inDeckCardList, showSettleDeckMarkDeckId, arenaDeckCardList);
			this.ResetScrollPosition();

            // 以降は選択処理。通常モードは抜けます
            if (this.multiSelectMode == false) {
                return true;
            }

			foreach (CardSelectorCraftController craftCtrlObj in this.itemList)
			{
				DataHolder.CardEntity cardData = craftCtrlObj.cardData;
				for (int i = 0; i < savedSelectedCardDataList.Count; ++i)
				{
					// Matches by reference equality. Removing the matched entry means each saved
					// card restores at most one item.
					if (cardData == savedSelectedCardDataList[i])
					{
						craftCtrlObj.SetSelected(true);
						this.selectedItemList.Add(craftCtrlObj);
						savedSelectedCardDataList.RemoveAt(i);
						break;
					}
				}
			}

			// Applies the selection limit again, because the reload made every item selectable
			// from its initial state.
			if (this.maxSelectCount > 0 && this.selectedItemList.Count >= this.maxSelectCount)
			{
				this.SetSelectableAll(false, false);
			}

            return true;
		}

        /// <summary>
        /// Maps each SortType to a sort condition and an order; high means descending and low means
        /// ascending. Both callers pass the stored cardEntityList, and the stored cardEntityList is
        /// the list handed to the utility.
        /// </summary>
        void SortCardList(List<DataHolder.CardEntity> targetCardList, SortType sortType) {
            DataHolder.CardDataUtility.SortConditionType conditionType;
            DataHolder.CardDataUtility.SortOrderType orderType;
            switch (sortType) {
            case SortType.LATEST_GET:
                conditionType = DataHolder.CardDataUtility.SortConditionType.GET_TIME;
                orderType = DataHolder.CardDataUtility.SortOrderType.DESCENDANT;
                break;
            case SortType.RARITY_HIGH:
                conditionType = DataHolder.CardDataUtility.SortConditionType.RARITY;
                orderType = DataHolder.CardDataUtility.SortOrderType.DESCENDANT;
                break;
            case SortType.RARITY_LOW:
                conditionType = DataHolder.CardDataUtility.SortConditionType.RARITY;
                orderType = DataHolder.CardDataUtility.SortOrderType.ASCENDANT;
                break;
            case SortType.COST_HIGH:
                conditionType = DataHolder.CardDataUtility.SortConditionType.COST;
                orderType = DataHolder.CardDataUtility.SortOrderType.DESCENDANT;
                break;
            case SortType.COST_LOW:
                conditionType = DataHolder.CardDataUtility.SortConditionType.COST;
                orderType = DataHolder.CardDataUtility.SortOrderType.ASCENDANT;
                break;
            case SortType.LEVEL_HIGH:
                conditionType = DataHolder.CardDataUtility.SortConditionType.LEVEL;
                orderType = DataHolder.CardDataUtility.SortOrderType.DESCENDANT;
                break;
            case SortType.HP_HIGH:
                conditionType = DataHolder.CardDataUtility.SortConditionType.HP;
                orderType = DataHolder.CardDataUtility.SortOrderType.DESCENDANT;
                break;
            case SortType.POW_HIGH:
                conditionType = DataHolder.CardDataUtility.SortConditionType.POW;
                orderType = DataHolder.CardDataUtility.SortOrderType.DESCENDANT;
                break;
            case SortType.TEC_HIGH:
                conditionType = DataHolder.CardDataUtility.SortConditionType.TEC;
                orderType = DataHolder.CardDataUtility.SortOrderType.DESCENDANT;
                break;
            case SortType.SPD_HIGH:
                conditionType = DataHolder.CardDataUtility.SortConditionType.SPD;
                orderType = DataHolder.CardDataUtility.SortOrderType.DESCENDANT;
                break;
            // A SortType without its own case falls back to NONE, ascending.
            default:
                conditionType = DataHolder.CardDataUtility.SortConditionType.NONE;
                orderType = DataHolder.CardDataUtility.SortOrderType.ASCENDANT;
                break;
            }
            DataHolder.CardDataUtility.SortCardList(this.cardEntityList, conditionType, orderType);
        }
	}
}
