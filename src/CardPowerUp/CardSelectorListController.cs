/*
 * Builds and drives a scrollable grid of card thumbnails for choosing cards, either by single tap
 * or in multi-select mode. SetCardEntities runs Initialize on first use. It then copies and sorts
 * the cards, reuses or creates one item controller per card, hides cards that fail the filters and
 * marks each card selectable or not. It also staggers image loads, and cards hidden by the filters
 * are moved out from under the grid. Taps come back through OnSelectCardItemController, which
 * keeps selectedItemList and raises the public events, while Update deactivates grid items that
 * are scrolled far out of view. A sort change from the popup runs ExecuteSort, which rebuilds the
 * list and restores the previous multi-selection by object identity.
 */
using DataHolder;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CardPowerUp
{
    /// <summary>
    /// カードリストの制御クラス
    /// </summary>
    public class CardSelectorListController : MonoBehaviour
    {
        /// <summary>
        /// Added to the load delay of each later card once more than preloadImageNum visible cards
        /// have been counted; with the default 30, the 31st visible card gets 0.025 and the 32nd
        /// gets 0.05.
        /// </summary>
        private static float IMAGE_LOAD_DELAY = 0.025f; // 画像をロードする順番が回ってくるまでの待ち時間

        [Header("スクロールビュー")]
        [SerializeField]
        private UIScrollView scrollView;
        [Header("カードサムネイルを並べるGrid")]
        [SerializeField]
        private UIGrid cardGrid;
        [Header("カード１枚表示オブジェクトのPrefab")]
        [SerializeField]
        private GameObject itemPrefab;
        [Header("ソート条件選択ポップアップのPrefab")]
        [SerializeField]
        private GameObject sortPopupPrefab;
        [SerializeField]
        [Header("ソート条件選択ポップアップを表示するボタン")]
        private UIButton showSortPopupButton;
        [Header("リストの先頭にボタンを配置する場合、そのプレハブ。カードデッキ機能で使用")]
        [SerializeField]
        private GameObject firstCellButtonPrefab;
        [Header("リストにひとつも表示されない場合のメッセージ")]
        [SerializeField]
        private UILabel nothingMessage;

        /// <summary>
        /// Apart from showSelectedMark, which is also read on each tap, the show flags are copied
        /// onto an item only when CreateCardItem creates it, so changing them later does not affect
        /// items already in the pool.
        /// </summary>
        [Header("選択中マークを表示する")]
        public bool showSelectedMark = true;
        [Header("カードを複数枚選択可能にする")]
        public bool multiSelectMode = false;
        [Header("カードレベルを表示する")]
        public bool showCardLevel = true;
        [Header("選択可能なカードの最大枚数.0は無制限.multiSelectModeがtrueのときのみ有効")]
        public int maxSelectCount = 0;
        [Header("サムネイルの表示倍率")]
        public float itemScale = 1.0f;
        [Header("スキルレベルを表示する")]
        public bool showSkillLevel = false;
        [Header("スキルレベルアップ確率を表示する")]
        public bool showSkillLvUPRate = false;
        [Header("特攻倍率を表示する")]
        public bool showEventMultiply = false;
        [Header("最初に読み込む画像数。指定した数を超えるものは遅延読み込みが行われる")]
        public float preloadImageNum = 30;
        [Header("保護アイコンを表示する")]
        public bool showLock = false;
        [Header("コストオーバー情報を表示する")]
        public bool showCostOver = false;
        [Header("セット中のデッキ情報を表示する")]
        public bool showSettledDeckInfo = false;
        [Header("装備アクセサリ情報を表示する")]
        public bool showAccessory = false;
        [Header("限界突破マークを表示する")]
        public bool showLimitOverMark = false;
        [Header("限界突破のエサにしたときの上昇値を表示する")]
        public bool showLimitOverUpLevel = false;
        /// <summary>
        /// GetInitialSelectableType checks these flags in this order: locked, cost over, deck,
        /// arena deck; the first one that matches decides the card's NG type.
        /// </summary>
        [Header("保護されたカードを選択不能にする")]
        public bool lockedCardUnselectable = false;
        [Header("コストオーバーしたカードを選択不能にする")]
        public bool costOverCardUnselectable = false;
        [Header("デッキにセットされているカードを選択不能にする")]
        public bool deckCardUnselectable = false;
        [Header("アリーナデッキにセットされているカードを選択不能にする")]
        public bool arenaDeckCardUnselectable = false;
        [Header("素材カードを非表示にする")]
        public bool materialCardInactivate = false;

        /// <summary>
        /// リスト読み込み時に初期化処理を行っているか
        /// </summary>
        private bool initialized;
        /// <summary>
        /// Pool of item controllers reused across SetCardEntities calls; it only grows, entry i
        /// shows cardEntityList[i], and entries past the card count are kept hidden and detached
        /// from the grid.
        /// </summary>
        private List<CardSelectorItemController> itemList;
        /// <summary>
        /// Raised on every tap in single-select mode, including a tap on the card that is already
        /// selected.
        /// </summary>
        public event Action<DataHolder.CardEntity> OnSelectSingleCard;

        // 選択中のカードが複数枚あるとき、その選択状況が変更された際のイベント
        public event Action<List<DataHolder.CardEntity>> OnChangeSelection;
        /// <summary>
        /// Raised after each multi-select toggle with the card's new selected state.
        /// </summary>
        public event Action<bool, DataHolder.CardEntity> OnSelectMaterialCard;
        public event Action<DataHolder.CardEntity> OnLongTapCard;
        /// <summary>
        /// ソート方法変更で発生するイベント
        /// </summary>
        public event Action<SortType, List<FilterCardType>> OnChangeSortType;
        public event Action OnTapFirstCellButton;
        /// <summary>
        /// Items selected in multi-select mode, in the order they were selected; SetCardEntities
        /// and UnselectAll empty it.
        /// </summary>
        private List<CardSelectorItemController> selectedItemList;
        /// <summary>
        /// Private copy of the list passed to SetCardEntities, kept in the current sort order; its
        /// entries are the same objects the caller passed, which ExecuteSort relies on to restore
        /// the selection.
        /// </summary>
        private List<DataHolder.CardEntity> cardEntityList;
        /// <summary>
        /// Optional caller check that GetInitialSelectableType consults last, after the built-in
        /// flag checks.
        /// </summary>
        private Func<DataHolder.CardEntity, CardSelectableType> judgeSelectableFunc;
        private CardSelectorSortPopupController sortPopup;
        private SortType currentSortType;

        /// <summary>
        /// Remaining cost compared with each card's Item.cost; SetCardEntities defaults it to
        /// int.MaxValue, so no card counts as cost over unless the caller passes a limit.
        /// CreateCardItem also passes it to each new item.
        /// </summary>
        private int restCost;
        /// <summary>
        /// アリーナデッキとして編成中のカードのリスト
        /// </summary>
        private List<DataHolder.CardEntity> arenaDeckCardList;
        private UIButton firstCellButton;
        /// <summary>
        /// Panel of the scroll view, read by Update for the visible height and the scroll offset;
        /// it is set in Initialize, so Update relies on Initialize having run once itemList exists.
        /// </summary>
        private UIPanel scrollPanel;

        /// <summary>
        /// 未初期化ならInit処理を行う
        /// 
        /// SetCardEntitiesを呼び出した際に内部的に呼ばれる。
        /// </summary>
        private void CheckInitialize()
        {
            if (initialized == true)
            {
                return;
            }

            // Whatever sort type is passed here, Initialize replaces it with the saved preference.
            Initialize(SortType.LATEST_GET);
        }

        /// <summary>
        /// 各パーツを初期化する
        /// </summary>
        public void Initialize(SortType initialSortType = SortType.LATEST_GET, List<FilterCardType> initialFilterTypeList = null)
        {
            // Set first so that CheckInitialize will not run this again; calling Initialize
            // directly still reruns every step, and only the popup and the first-cell button are
            // guarded by their own null checks.
            this.initialized = true;

            this.scrollPanel = this.scrollView.gameObject.GetComponent<UIPanel>();

            // The saved "SortCard" preference always overrides the initialSortType argument;
            // PlayerPrefs.GetInt returns 0 when the key is missing, and any stored number that is
            // not a defined SortType is replaced by LATEST_GET and saved back.
            int tmpSortType = PlayerPrefs.GetInt("SortCard");
            if (Enum.IsDefined(typeof(SortType), tmpSortType) == false)
            {
                tmpSortType = (int)SortType.LATEST_GET;
                PlayerPrefs.SetInt("SortCard", tmpSortType);
            }
            initialSortType = (SortType)tmpSortType;

            // ソート状態の設定
            if (null != sortPopupPrefab && null == sortPopup)
            {
                // The popup is created once as a child of this object and placed at the world
                // origin; initialFilterTypeList reaches it only here, on first creation.
                GameObject obj = NGUITools.AddChild(this.gameObject, sortPopupPrefab);
                obj.transform.position = Vector3.zero;
                this.sortPopup = obj.GetComponent<CardSelectorSortPopupController>();
                this.sortPopup.Initialize(initialSortType, initialFilterTypeList);
            }
            this.currentSortType = initialSortType;
            // Keeps the popup's shown sort type in step even when the popup already existed.
            if (null != this.sortPopup) { this.sortPopup.SetSortType(initialSortType); }

            // ソートボタンを押したときにポップアップを表示する処理の設定
            if (null != this.showSortPopupButton)
            {
                EventDelegate.Add(
                        this.showSortPopupButton.onClick,
                        delegate ()
                        {
                            this.sortPopup.OpenPopup();
                        });
            }

            // ソート条件が変更されたときの処理の設定
            if (null != this.sortPopup)
            {
                // Runs when the user confirms in the popup: it rebuilds the list with the new sort
                // and filters, saves the sort type, closes the popup and then notifies listeners;
                // ExecuteSort returns true on every path, so OnChangeSortType is raised after each
                // confirmation.
                this.sortPopup.OnSortCard = delegate (SortType SortType, List<FilterCardType> FilterType)
                {
                    bool executeSort = ExecuteSort(SortType, FilterType);
                    PlayerPrefs.SetInt("SortCard", (int)SortType);
                    this.sortPopup.ClosePopup();
                    if (executeSort)
                    {
                        if (OnChangeSortType != null)
                        {
                            OnChangeSortType(this.currentSortType, FilterType);
                        }
                    }
                };
            }

            // The optional first-cell button is created once as a grid child, and
            // CustomGridSortFunc keeps it ahead of every card.
            if (null != this.firstCellButtonPrefab && null == this.firstCellButton)
            {
                GameObject obj = NGUITools.AddChild(this.cardGrid.gameObject, firstCellButtonPrefab);
                this.firstCellButton = obj.GetComponent<UIButton>();
                EventDelegate.Set(firstCellButton.onClick, delegate ()
                {
                    if (this.OnTapFirstCellButton != null)
                    {
                        OnTapFirstCellButton();
                    }
                });
            }

            // UIGridの表示順カスタマイズを有効にして、
            // カスタマイズ条件を設定する
            this.cardGrid.sorting = UIGrid.Sorting.Custom;
            // From now on, each Reposition orders the grid children with CustomGridSortFunc.
            this.cardGrid.onCustomSort = CustomGridSortFunc;
        }

        /// <summary>
        /// リスト表示の順番をカスタマイズする比較関数
        /// </summary>
        private int CustomGridSortFunc(Transform a, Transform b)
        {
            // ボタンならそれを表示位置変更なしで返す
            if (null != this.firstCellButton)
            {
                // The first-cell button compares as smaller than any other child, so it takes the
                // first cell.
                if (a.gameObject == this.firstCellButton.gameObject)
                {
                    return -1;
                }
                if (b.gameObject == this.firstCellButton.gameObject)
                {
                    return 1;
                }
            }

            // Cards are ordered by ascending serialNumber; for serial numbers 3 and 7 the result
            // is -4, so the first one comes first. Every grid child other than the button must
            // carry a CardSelectorItemController for this to work.
            return a.GetComponent<CardSelectorItemController>().serialNumber
                - b.GetComponent<CardSelectorItemController>().serialNumber;
        }

        /// <summary>
        /// 表示するカードを変更する
        /// </summary>
        public void SetCardEntities(List<DataHolder.CardEntity> cardList, Func<DataHolder.CardEntity, CardSelectableType> judgeSelectableFunc = null, int restCost = 0x7fffffff, List<FilterCardType> filterTypeList = null, List<DataHolder.CardEntity> arenaDeckCardList = null)
        {
            // On the first call this runs Initialize with the saved sort type, so currentSortType
            // is valid before the sort below.
            CheckInitialize();

            // Copied so that the sort below reorders this list and not the caller's; the card
            // objects themselves are shared.
            this.cardEntityList = new List<DataHolder.CardEntity>(cardList);
            this.judgeSelectableFunc = judgeSelectableFunc;
            this.restCost = restCost;
            this.arenaDeckCardList = arenaDeckCardList;

            SortCardList(this.cardEntityList, this.currentSortType);

            if (null == this.itemList)
            {
                this.itemList = new List<CardSelectorItemController>();
            }

            if (null == this.selectedItemList)
            {
                this.selectedItemList = new List<CardSelectorItemController>();
            }

            // Scrolls back to the start before the contents change; the selection is dropped
            // because every item is re-initialised and unmarked below.
            this.ResetScrollPosition();
            this.selectedItemList.Clear();

            // 表示用CardItemが足りない場合は新たに生成する
            for (int i = this.itemList.Count; i < this.cardEntityList.Count; i++)
            {
                // Items are created only when the pool is smaller than the card list; with 40
                // pooled items and 45 cards, five new items are added.
                CardSelectorItemController item = this.CreateCardItem();
                this.itemList.Add(item);
            }

            // A null filter list means no filtering; it is replaced by an empty list so that later
            // Count checks work.
            if (null == filterTypeList)
            {
                filterTypeList = new List<FilterCardType>();
            }

            float deltaLoadTime = 0.0f; // 経過時間分、遅延ロードするようにする
            int cellNum = 0;
            for (int i = 0; i < this.cardEntityList.Count; i++)
            {
                bool isVisible = true; // 表示・非表示の判定用

                #region 非表示判定
                // The three checks are independent, and any one of them hides the card; the filter
                // list is applied only when it has entries.
                if (filterTypeList.Count != 0 && !IsShowCard(this.cardEntityList[i], filterTypeList))
                {
                    isVisible = false;
                }
                // Hides the card whose collect_id matches the card held in CardPowerUpShareData,
                // when one is set there.
                if (CardPowerUpShareData.Instance.cardData != null &&
                    cardEntityList[i].Collect.collect_id == CardPowerUpShareData.Instance.cardData.Collect.collect_id)
                {
                    isVisible = false;
                }
                // int.Parse throws a FormatException when option_01 is not an integer string, so
                // with materialCardInactivate on, every card needs a numeric option_01.
                if (this.materialCardInactivate && int.Parse(this.cardEntityList[i].Item.option_01) != (int)MaterialType.None)
                {
                    isVisible = false;
                }
                #endregion 非表示判定

                #region 表示非表示切替
                if (isVisible)
                {
                    this.itemList[i].gameObject.SetActive(true);
                    // Hidden cards are moved out from under the grid so that Reposition leaves no
                    // gap for them and Update, which only looks at grid children, ignores them.
                    this.itemList[i].transform.parent = this.cardGrid.transform;
                }
                else
                {
                    this.itemList[i].gameObject.SetActive(false);
                    this.itemList[i].transform.parent = this.cardGrid.transform.parent;
                }
                #endregion 表示非表示切替

                #region 遅延ロード処理
                if (isVisible)
                {
                    cellNum++;
                }
                // Once the count passes the threshold, every later loop pass adds to the delay,
                // hidden cards included, but only visible cards receive it; hidden ones are given
                // -1.
                if (cellNum > preloadImageNum)
                {
                    deltaLoadTime += IMAGE_LOAD_DELAY;
                }
                #endregion 遅延ロード処理

                // Selectability is worked out again for each card from the flags, the rest cost,
                // the arena deck list and judgeSelectableFunc.
                CardSelectableType initialSelectableType = this.GetInitialSelectableType(this.cardEntityList[i]);
                bool initialSelectable = this.GetInitialSelectableType(this.cardEntityList[i]) == CardSelectableType.OK;
                this.itemList[i].Init(this.cardEntityList[i], initialSelectable, i, isVisible ? deltaLoadTime : -1, initialSelectableType);
                this.itemList[i].SetSelected(false);
            }

            // Pooled items beyond the card count are hidden and detached in the same way as
            // filtered ones.
            for (int i = this.cardEntityList.Count; i < this.itemList.Count; i++)
            {
                this.itemList[i].gameObject.SetActive(false);
                this.itemList[i].transform.parent = this.cardGrid.transform.parent;
            }
            // Lays out the remaining grid children: the first-cell button first, then the cards by
            // serial number.
            this.cardGrid.Reposition();

            // Without a nothing-message label, the sort-button enabling below is skipped as well.
            if (null == this.nothingMessage) { return; }

            if (null != this.showSortPopupButton) { this.showSortPopupButton.isEnabled = true; }

            // 表示するカードがひとつもない場合
            if (cardGrid.GetComponentsInChildren<CardSelectorItemController>().Length == 0)
            {
                this.nothingMessage.gameObject.SetActive(true);
                // The sort button is disabled only when the list is empty and no filter is set;
                // when a filter emptied the list, the button stays enabled so the filter can be
                // changed.
                if (filterTypeList.Count == 0 && null != this.showSortPopupButton)
                {
                    this.showSortPopupButton.isEnabled = false;
                }
            }
            else
            {
                this.nothingMessage.gameObject.SetActive(false);
            }

        }

        /// <summary>
        /// Each frame this advances every item's animationTime and deactivates grid items that lie
        /// more than one cellHeight outside the visible range, so only nearby thumbnails stay
        /// active.
        /// </summary>
        private void Update()
        {
            if (this.itemList == null || this.itemList.Count == 0)
            {
                return;
            }

            // スクロールビューのサイズ
            float viewSize = this.scrollPanel.GetViewSize().y;
            float panelPosY = this.scrollPanel.transform.localPosition.y;
            float gridPosY = this.cardGrid.transform.localPosition.y;
            float cellHeight = this.cardGrid.cellHeight;

            // Index of the last grid child seen so far; it stays -1 until the first grid child is
            // found, which is therefore always activated.
            int showLastCell = -1;
            int count = this.itemList.Count;
            for (int i = 0; i < count; i++)
            {
                CardSelectorItemController item = this.itemList[i];
                // animationTime advances for all pooled items, whether they are shown or not.
                item.animationTime += Time.deltaTime;

                // Only items parented to the grid are handled here; filtered and leftover items
                // stay inactive.
                if (item.transform.parent == cardGrid.transform)
                {
                    if (showLastCell == -1)
                    {
                        item.gameObject.SetActive(true);
                    }
                    else
                    {
                        bool isVisible = true;
                        // The item's position is offset by half the view height and kept when it
                        // lies between -cellHeight and viewSize + cellHeight; with viewSize 800,
                        // panel y 0, grid y 300 and item y -200, this gives 400 + 0 + 300 - 200 =
                        // 500, which with cellHeight 200 is inside -200 to 1000, so the item stays
                        // active.
                        float localY = 0.5f * viewSize + panelPosY + gridPosY + item.transform.localPosition.y;
                        if (localY < -1.0f * cellHeight)
                        {
                            isVisible = false;
                        }
                        else if (localY > viewSize + cellHeight)
                        {
                            isVisible = false;
                        }
                        item.gameObject.SetActive(isVisible);
                    }

                    showLastCell = i;
                }
            }

            // 最後は前の処理の影響を受けず必ず表示されるように
            if (showLastCell != -1)
            {
                // The last grid child is reactivated even if its position culled it above, so both
                // ends of the list are always active.
                this.itemList[showLastCell].gameObject.SetActive(true);
            }

        }

        /// <summary>
        /// 初期の選択可能状態を取得する
        /// </summary>
        private CardSelectableType GetInitialSelectableType(DataHolder.CardEntity cardData)
        {
            // The checks run in a fixed order and the first match wins; a locked card that also
            // costs more than restCost returns NG_LOCKED when both flags are on.
            if (this.lockedCardUnselectable && cardData.Locked == true)
            {
                return CardSelectableType.NG_LOCKED;
            }

            if (this.costOverCardUnselectable && cardData.Item.cost > this.restCost)
            {
                return CardSelectableType.NG_COST_OVER;
            }

            // Any non-null DeckNumList counts as being in a deck, even an empty one.
            if (this.deckCardUnselectable && cardData.DeckNumList != null)
            {
                return CardSelectableType.NG_IN_DECK;
            }
            if (this.arenaDeckCardUnselectable)
            {
                // Arena deck membership is tested with IsSameAs against each non-null entry; a
                // null arenaDeckCardList matches no card.
                bool find = false;
                if (this.arenaDeckCardList != null)
                {
                    foreach (DataHolder.CardEntity card in this.arenaDeckCardList)
                    {
                        if (card != null && card.IsSameAs(cardData))
                        {
                            find = true;
                            break;
                        }
                    }
                }
                if (find)
                {
                    return CardSelectableType.NG_EVENT_DECK;
                }
            }

            // The caller's check is reached only when no built-in check rejected the card, and its
            // answer is returned as it is.
            if (this.judgeSelectableFunc != null)
            {
                return this.judgeSelectableFunc(cardData);
            }

            return CardSelectableType.OK;
        }

        /// <summary>
        /// カードアイテムを作成する
        /// </summary>
        /// <returns>作成されたカード1枚を表示するゲームオブジェクト</returns>
        private CardSelectorItemController CreateCardItem()
        {
            // New items are parented to the grid and wired to this controller's tap and long-press
            // handlers; the long-press handler forwards the item's cardData at the moment of the
            // press, so a reused item reports the card it currently shows.
            GameObject cardObject = NGUITools.AddChild(this.cardGrid.gameObject, itemPrefab);
            CardSelectorItemController item = cardObject.GetComponent<CardSelectorItemController>();
            item.OnSelected += this.OnSelectCardItemController;
            item.OnLongTap += (itemController) =>
            {
                if (OnLongTapCard != null)
                {
                    OnLongTapCard(itemController.cardData);
                }
            };

            item.ShowSelectedMarkFlag = this.showSelectedMark;
            item.ShowLockMarkFlag = this.showLock;
            item.ShowCostOverMarkFlag = this.showCostOver;
            item.ShowSettledDeckMarkFlag = this.showSettledDeckInfo;
            item.ShowCardLevelFlag = this.showCardLevel;
            item.ShowSkillLevelFlag = this.showSkillLevel;
            item.ShowEventMultipyFlag = this.showEventMultiply;
            item.ShowAccessoryFlag = this.showAccessory;
            item.ShowSkillLevelUpRateFlag = this.showSkillLvUPRate;
            item.ShowLimitOverMarkFlag = this.showLimitOverMark;
            item.ShowLimitOverUpLevelFlag = this.showLimitOverUpLevel;
            item.SetRestCost(this.restCost);

            // The Z scale is set to 0; only X and Y use itemScale.
            Vector3 scale = new Vector3(this.itemScale, this.itemScale, 0);
            item.transform.localScale = scale;
            return item;
        }

        /// <summary>
        /// リスト内のアイテムをタップしたときの処理
        /// </summary>
        private void OnSelectCardItemController(CardSelectorItemController itemController)
        {
            // In single mode the selection mark moves to the tapped item only when
            // showSelectedMark is on, and OnSelectSingleCard fires either way.
            if (!this.multiSelectMode)
            {
                if (this.showSelectedMark)
                {
                    foreach (CardSelectorItemController item in this.itemList)
                    {
                        // タップされた場合のみ選択中状態にする
                        item.SetSelected(item == itemController);
                    }
                }

                // 単一カード選択モードなら毎回イベントを投げる
                if (null != this.OnSelectSingleCard)
                {
                    this.OnSelectSingleCard(itemController.cardData);
                }
            }
            // カードを複数枚選択可能な場合
            else
            {
                // In multi mode the tap toggles the item, and selectedItemList follows its new
                // state.
                itemController.SwapSelected();

                // (今の状態が既に)選択中ならtrue。
                bool selected = itemController.IsSelected();

                // 今の状態が選択中ならば、選択中リストに入れる
                if (selected) { selectedItemList.Add(itemController); }
                else { selectedItemList.Remove(itemController); }

                // 選択中カードの枚数に制限がある場合、超えたときは残りを選択不能にする
                // 選択中カードの枚数が制限以下に戻ったときは、選択可能にする
                if (maxSelectCount > 0)
                {
                    // With maxSelectCount 3, selecting the third card makes every grid item
                    // unselectable; deselecting one of the three drops the count to 2 and makes
                    // them all selectable again.
                    if (selected && selectedItemList.Count >= maxSelectCount)
                    {
                        this.SetSelectableAll(false, false);
                    }
                    else if (!selected && selectedItemList.Count < maxSelectCount)
                    {
                        this.SetSelectableAll(true, false);
                    }
                }

                // 素材カードが選択中かどうかが変化したことを通知する
                if (this.OnSelectMaterialCard != null)
                {
                    this.OnSelectMaterialCard(selected, itemController.cardData);
                }

                // Listeners receive a fresh list of the selected cards' data, in selection order.
                if (OnChangeSelection != null)
                {
                    OnChangeSelection(GetSelectedCardDataList());
                }
            }
        }

        /// <summary>
        /// 現在選択中のカードの情報リストを取得する
        /// </summary>
        public List<DataHolder.CardEntity> GetSelectedCardDataList()
        {
            // Builds a new list on each call, in selection order, and skips items whose cardData
            // is null; changing the returned list does not change the selection.
            List<DataHolder.CardEntity> cardDataList = new List<DataHolder.CardEntity>();
            foreach (CardSelectorItemController item in selectedItemList)
            {
                if (item.cardData != null)
                {
                    cardDataList.Add(item.cardData);
                }
            }

            return cardDataList;
        }

        /// <summary>
        /// 全ての選択状態を解除する
        /// </summary>
        public void UnselectAll()
        {
            // Clears the selection marks, makes every pooled item selectable again, empties the
            // list and raises OnChangeSelection with an empty list; OnSelectMaterialCard is not
            // raised.
            foreach (CardSelectorItemController item in this.selectedItemList)
            {
                item.SetSelected(false);
            }

            foreach (CardSelectorItemController item in this.itemList)
            {
                item.SetSelectable(true);
            }
            this.selectedItemList.Clear();

            if (OnChangeSelection != null)
            {
                OnChangeSelection(GetSelectedCardDataList());
            }
        }

        /// <summary>
        /// 全てのアイテムの選択可能状態を変更する
        /// </summary>
        public void SetSelectableAll(bool selectable, bool forceUnselect = false)
        {
            // forceUnselect first runs UnselectAll, which also raises OnChangeSelection.
            if (forceUnselect)
            {
                UnselectAll();
            }

            foreach (CardSelectorItemController item in this.itemList)
            {
                // The parent test also covers grid items that Update deactivated because they are
                // scrolled out of view; items hidden by the filters are neither active nor grid
                // children, so they are skipped.
                if (item.gameObject.activeSelf ||
                    item.transform.parent == this.cardGrid.transform)
                {
                    item.SetSelectable(selectable);
                }
            }
        }

        /// <summary>
        /// Changes selectability only for items that show the same chara_id as cardData, and only
        /// when cardData's skill_level is not 0; other items are left as they are.
        /// </summary>
        public void SetSelectableCard(DataHolder.CardEntity cardData, bool selectable)
        {
            foreach (CardSelectorItemController item in this.itemList)
            {
                if (item.gameObject.activeSelf ||
                    item.transform.parent == this.cardGrid.transform)
                {
                    //キャラがセレクト元と同じで ☆3 or 迷彩のカードは選択不可
                    if (cardData.Item.chara_id == item.cardData.Item.chara_id &&
                        cardData.Collect.skill_level != 0)
                    {
                        // Items with rare above 2 always get the new state; with cardData rare 3
                        // and item rare 4, the item is updated.
                        if (item.cardData.Item.rare > 2)
                        {
                            //迷彩はなにに使ってもだめかな
                            item.SetSelectable(selectable);
                        }
                        else
                        {
                            // Items with rare 2 or lower are updated only when cardData has rare 3
                            // and the item has rare 2; with cardData rare 4 and item rare 2, the
                            // item is left as it is.
                            if (cardData.Item.rare == 3 && item.cardData.Item.rare == 2)
                            {
                                //★3 は無視。
                                item.SetSelectable(selectable);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// リストに表示されているアイテムが保有する情報を更新する。
        /// リストにアイテムが存在しない場合は何もしない。
        /// また、リスト保有しているデータもコピーを保存しなおすので
        /// 効率はあまりよくない
        /// </summary>
        public void UpdateCardData(DataHolder.CardEntity cardData)
        {
            // SetCardEntities must have run first, because itemList and cardEntityList are created
            // there; only the first item that matches by IsSameAs is updated.
            foreach (CardSelectorItemController item in itemList)
            {
                // 同名のカードリストに保存されているカードがあったら
                // 情報を上書きし、そこで終了する
                // (前提として同名のカードがリストに存在しないことが条件)
                if (cardData.IsSameAs(item.cardData))
                {
                    CardSelectableType initialSelectedTYpe = this.GetInitialSelectableType(cardData);
                    bool initialSelectable = this.GetInitialSelectableType(cardData) == CardSelectableType.OK;
                    // Re-initialised with a load delay of 0 and its existing serialNumber, so its
                    // place in the grid does not change.
                    item.Init(cardData, initialSelectable, item.serialNumber, 0, initialSelectedTYpe);
                    if (!this.multiSelectMode)
                    {
                        break;
                    }

                    // In multi mode a card that is still selectable keeps its selection mark; one
                    // that has become unselectable is dropped from the selection, and listeners
                    // are told.
                    int index = this.selectedItemList.IndexOf(item);
                    if (index != -1)
                    {
                        if (initialSelectable)
                        {
                            item.SetSelected(true);
                        }
                        else
                        {
                            this.selectedItemList.Remove(item);
                            if (OnChangeSelection != null)
                            {
                                OnChangeSelection(GetSelectedCardDataList());
                            }
                        }
                    }

                    break;
                }
            }

            // リストで保持しているカード情報更新
            for (int i = 0; i < cardEntityList.Count; i++)
            {
                // Every matching entry in cardEntityList is replaced, so later sorts and rebuilds
                // use the new data.
                if (cardData.IsSameAs(cardEntityList[i]))
                {
                    cardEntityList[i] = cardData;
                }
            }
        }

        public void ResetScrollPosition()
        {
            if (null != this.scrollView)
            {
                this.scrollView.ResetPosition();
            }
        }

        public void SetFirstCellButtonVisible(bool visible)
        {
            if (null == this.firstCellButton)
            {
                return;
            }

            // Does nothing when the button already has the requested active state.
            if (this.firstCellButton.gameObject.activeSelf == visible)
            {
                return;
            }

            if (visible)
            {
                // The button joins or leaves the grid, so Reposition either keeps the first cell
                // for it or gives that cell to a card.
                this.firstCellButton.transform.parent = this.cardGrid.transform;
            }
            else
            {
                this.firstCellButton.transform.parent = this.cardGrid.transform.parent;
            }
            this.firstCellButton.gameObject.SetActive(visible);
            this.cardGrid.Reposition();
        }

        /// <summary>
        /// 新しいソート方法で一覧表示する
        /// </summary>
        public bool ExecuteSort(SortType sortType, List<FilterCardType> filterType)
        {
            currentSortType = sortType;
            if (null != this.sortPopup)
            {
                this.sortPopup.SetSortType(this.currentSortType);
            }

            // The selected card data is saved before SetCardEntities clears the selection.
            List<DataHolder.CardEntity> listBackup = this.GetSelectedCardDataList();

            SortCardList(this.cardEntityList, sortType);
            // Sorts again and rebuilds with the stored selectability inputs; the rebuild passes
            // this.cardEntityList, which SetCardEntities copies into a new list holding the same
            // card objects.
            this.SetCardEntities(this.cardEntityList, this.judgeSelectableFunc, this.restCost, filterType, this.arenaDeckCardList);
            this.ResetScrollPosition();

            // 複数選択可能ならば、並び替え前に選択中だったカードは選択状態に戻す
            if (!this.multiSelectMode)
            {
                return true;
            }

            // The selection is restored by reference equality, which works because the rebuilt
            // list holds the same card objects; each saved entry is removed once it matches, so it
            // selects one item only, and OnChangeSelection is not raised for the restored
            // selection.
            foreach (CardSelectorItemController item in itemList)
            {
                DataHolder.CardEntity targetCardData = item.cardData;
                for (int i = 0; i < listBackup.Count; i++)
                {
                    if ((object)targetCardData == (object)listBackup[i])
                    {
                        item.SetSelected(true);
                        selectedItemList.Add(item);
                        listBackup.RemoveAt(i);
                        break;
                    }
                }
            }

            // 並び替え前にちょうど選択できる最大値まで選択していたなら、
            // 選択可能状態を元に戻す
            if (maxSelectCount > 0 && selectedItemList.Count >= maxSelectCount)
            {
                // When the restored selection is at or above the cap, all items become
                // unselectable again, as in OnSelectCardItemController.
                this.SetSelectableAll(false, false);
            }
            return true;
        }

        /// <summary>
        /// カードリストをソートする処理
        /// </summary>
        /// <param name="targetCardList">対象のカードリスト</param>
        /// <param name="sortType">ソートに使用するデータ</param>
        private void SortCardList(List<CardEntity> targetCardList, SortType sortType)
        {
            CardDataUtility.SortConditionType sortCondition;
            CardDataUtility.SortOrderType orderType;
            // Maps each SortType to a CardDataUtility condition and order; any SortType not listed
            // here sorts with NONE in ascending order.
            switch (sortType)
            {
                case SortType.LATEST_GET:
                    sortCondition = CardDataUtility.SortConditionType.GET_TIME;
                    orderType = CardDataUtility.SortOrderType.DESCENDANT;
                    break;
                case SortType.RARITY_HIGH:
                    sortCondition = CardDataUtility.SortConditionType.RARITY;
                    orderType = CardDataUtility.SortOrderType.DESCENDANT;
                    break;
                case SortType.RARITY_LOW:
                    sortCondition = CardDataUtility.SortConditionType.RARITY;
                    orderType = CardDataUtility.SortOrderType.ASCENDANT;
                    break;
                case SortType.COST_HIGH:
                    sortCondition = CardDataUtility.SortConditionType.COST;
                    orderType = CardDataUtility.SortOrderType.DESCENDANT;
                    break;
                case SortType.COST_LOW:
                    sortCondition = CardDataUtility.SortConditionType.COST;
                    orderType = CardDataUtility.SortOrderType.ASCENDANT;
                    break;
                case SortType.LEVEL_HIGH:
                    sortCondition = CardDataUtility.SortConditionType.LEVEL;
                    orderType = CardDataUtility.SortOrderType.DESCENDANT;
                    break;
                case SortType.HP_HIGH:
                    sortCondition = CardDataUtility.SortConditionType.HP;
                    orderType = CardDataUtility.SortOrderType.DESCENDANT;
                    break;
                case SortType.POW_HIGH:
                    sortCondition = CardDataUtility.SortConditionType.POW;
                    orderType = CardDataUtility.SortOrderType.DESCENDANT;
                    break;
                case SortType.TEC_HIGH:
                    sortCondition = CardDataUtility.SortConditionType.TEC;
                    orderType = CardDataUtility.SortOrderType.DESCENDANT;
                    break;
                case SortType.SPD_HIGH:
                    sortCondition = CardDataUtility.SortConditionType.SPD;
                    orderType = CardDataUtility.SortOrderType.DESCENDANT;
                    break;
                default:
                    sortCondition = CardDataUtility.SortConditionType.NONE;
                    orderType = CardDataUtility.SortOrderType.ASCENDANT;
                    break;
            }

            // The sort is applied in place to this.cardEntityList; every caller here passes that
            // same list.
            CardDataUtility.SortCardList(this.cardEntityList, sortCondition, orderType);
        }

        /// <summary>
        /// 表示するカードか判断する
        /// </summary>
        /// <param name="card">カードの情報</param>
        /// <param name="filterTypeList">表示制限</param>
        /// <returns>表示する場合はtrue。表示しない場合はfalse</returns>
        private bool IsShowCard(CardEntity card, List<FilterCardType> filterTypeList)
        {
            // Every filter in the list must pass: the first one that fails returns false, and
            // filter types not listed here are ignored.
            foreach (FilterCardType filterType in filterTypeList)
            {
                switch (filterType)
                {
                    case FilterCardType.SameAttr:
                        // SameAttr and SkillLvUp compare against the card held in
                        // CardPowerUpShareData, which must be set when these filters are used.
                        if (card.Item.type != CardPowerUpShareData.Instance.cardData.Item.type)
                        {
                            return false;
                        }
                        break;
                    case FilterCardType.SkillLvUp:
                        if (card.Item.chara_id != CardPowerUpShareData.Instance.cardData.Item.chara_id)
                        {
                            return false;
                        }
                        break;
                    case FilterCardType.LvOne:
                        if (card.Collect.level != 1)
                        {
                            return false;
                        }
                        break;
                    case FilterCardType.RarelityThree:
                        if (card.Item.rare > 3)
                        {
                            return false;
                        }
                        break;
                    // option_01 is compared as a string: ExperienceItem keeps only "1",
                    // NotEvolutionItem drops "2" and NotLimitOverItem drops "4" and "5".
                    case FilterCardType.ExperienceItem:
                        if(card.Item.option_01 != "1")
                        {
                            return false;
                        }
                        break;
                    case FilterCardType.NotEvolutionItem://カードを進化させるカードを除外
                        if (card.Item.option_01 == "2")
                        {
                            return false;
                        }
                        break;
                    case FilterCardType.NotLimitOverItem:
                        if (card.Item.option_01 == "4" || card.Item.option_01 == "5")
                        {
                            return false;
                        }
                        break;
                    case FilterCardType.PossibleEvolution:
                        if(card.Item.evolution_id == 0)
                        {
                            return false;
                        }
                        break;
                    // Any non-null DeckNumList excludes the card, matching the deck check in
                    // GetInitialSelectableType.
                    case FilterCardType.NotDeckCard:
                        if(card.DeckNumList != null)
                        {
                            return false;
                        }
                        break;
                    // Only an is_protect value of 1 counts as protected here.
                    case FilterCardType.NotProtected:
                        if (card.Collect.is_protect == 1)
                        {
                            return false;
                        }
                        break;
                    default:
                    break;
                }
            }

            return true;
        }

        /// <summary>
        /// Clears only the popup's filter selection; the list already shown is not filtered again
        /// until the next SetCardEntities call or sort.
        /// </summary>
        public void ClearFilterType()
        {
            if(this.sortPopup != null)
            {
                this.sortPopup.ClearFilterType();
            }
        }
    }
}
