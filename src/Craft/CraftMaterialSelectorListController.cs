/*
 * Shows a set of crafts as a pooled grid of thumbnails in a scroll view, with sorting, filtering
 * and single or multiple selection. SetCraftEntities runs Initialize once if needed, then copies
 * and sorts the list. It grows the thumbnail pool when needed and hides pooled items that are
 * surplus or fail the filter; the grid then orders the rest by serialNumber. The sort popup's
 * callback calls ExecuteSort, which rebuilds the grid and restores a multi-selection. The chosen
 * sort is kept in CraftShareData and in PlayerPrefs under "SortCraft". Taps, selection changes,
 * long taps and sort changes reach callers through the four events.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Craft
{
    public class CraftMaterialSelectorListController : MonoBehaviour
    {
        [Header("スクロールビュー")]
        [SerializeField] private UIScrollView scrollView = null;
        [Header("クラフトサムネイルを並べるGrid")]
        [SerializeField] private UIGrid craftGrid = null;
        [Header("クラフト１枚表示オブジェクトのPrefab")]
        [SerializeField] private GameObject itemPrefab = null;
        [Header("ソート条件選択ポップアップのPrefab")]
        [SerializeField] private GameObject sortPopupPrefab = null;
        [Header("ソート条件選択ポップアップを表示するボタン")]
        [SerializeField] private UIButton showSortPopupButton = null;
        [Header("0件メッセージ表示オブジェクト")]
        [SerializeField] private UILabel nothingMessage = null;
        [Header("選択中マークを表示する")]
        public bool showSelectedMark = true;
        [Header("クラフトを複数枚選択可能にする")]
        public bool multiSelectMode = false;
        [Header("選択可能なクラフトの最大枚数.0は無制限.multiSelectModeがtrueのときのみ有効")]
        public int maxSelectCount = 0;
        [Header("セットされているクラフトを選択不能にする")]
        public bool setCraftUnselectable = false;
        [Header("サムネイルの表示倍率")]
        public float itemScale = 1f;


        /// <summary>
        /// クラフトサムネイル
        /// </summary>
        private List<CraftSelectorItemController> itemList = null;
        /// <summary>
        /// Items selected in multi-select mode, in tap order; single-select mode never adds to it.
        /// </summary>
        private List<CraftSelectorItemController> selectedItemList = null;
        /// <summary>
        /// クラフトデータリスト
        /// </summary>
        private List<DataHolder.CraftEntity> craftEntityList = null;
        /// <summary>
        /// Kept so that ExecuteSort and UpdateCraftData rebuild items with the same selectability
        /// rule that was passed to SetCraftEntities.
        /// </summary>
        private Func<DataHolder.CraftEntity, bool> judgeSelectableFunc = null;
        /// <summary>
        /// ソート条件選択ポップアップ
        /// </summary>
        private CraftMaterialSelectorSortPopupController sortPopup = null;

        /// <summary>
        /// クラフトの並び順
        /// </summary>
        private SortCraftType currentSortType;

        /// <summary>
        /// 初期化フラグ
        /// </summary>
        private bool initialized = false;

        private int restCost = 0;

        /// <summary>
        /// Raised on every tap in single-select mode with the tapped craft's data.
        /// </summary>
        public event Action<DataHolder.CraftEntity> OnSelectSingleCraft;
        /// <summary>
        /// Raised with the whole current selection after a multi-select tap, after UnselectAll, and
        /// when UpdateCraftData drops an item that has become unselectable.
        /// </summary>
        public event Action<List<DataHolder.CraftEntity>> OnChangeSelection;
        /// <summary>
        /// Forwarded from any thumbnail's long tap, with that thumbnail's craftData.
        /// </summary>
        public event Action<DataHolder.CraftEntity> OnLongTapCraft;
        /// <summary>
        /// Raised after the sort popup applies a sort, with the current sort type and the chosen
        /// filters.
        /// </summary>
        public event Action<SortCraftType, List<FilterCraftType>> OnChangeSortType;

        /// <summary>
        /// Lets SetCraftEntities be called before any explicit Initialize; Initialize then runs
        /// with its default arguments.
        /// </summary>
        private void CheckInitialize()
        {
            if (initialized) return;

            Initialize();
        }

        /// <summary>
        /// The sort popup does not exist until Initialize creates it, so the first enable only
        /// reads the shared sort type.
        /// </summary>
        private void OnEnable()
        {
            // ソートを維持して開く
            this.currentSortType = CraftShareData.Instance.craftSortType;

            // フィルターは維持しない
            if (null != this.sortPopup)
                this.sortPopup.ClearFilterType();
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public void Initialize(SortCraftType initialSortType = SortCraftType.latestGet, List<FilterCraftType> initialFilterTypeList = null)
        {
            // Guard so the popup, the button listener and the grid sort are set up once; a second
            // run would add another popup and another onClick delegate.
            if (initialized) return;
            initialized = true;

            // --------------------------------
            // PlayerPrefs から最後に選択したソート条件の読み込み
            int sortType = PlayerPrefs.GetInt("SortCraft");
            // GetInt returns 0 for a missing key; any stored number that is not an enum member is
            // replaced by 0 and written back.
            if ( !Enum.IsDefined( typeof(SortCraftType), sortType ) )
            {
                sortType = 0;  // 存在しないときは初期値を設定   // 指定値が無いときの初期値を設定
                PlayerPrefs.SetInt("SortCraft", sortType);  // 巻戻り防止
            }
            // The stored value overwrites the initialSortType argument before it is used for the
            // popup and the shared sort type.
            initialSortType = (SortCraftType)sortType;

            // ソート設定
            if (null != this.sortPopupPrefab && null == this.sortPopup)
            {
                // The popup is created as a child of this list and moved to the world origin.
                var popupObj = NGUITools.AddChild(this.gameObject, this.sortPopupPrefab);
                popupObj.transform.position = Vector3.zero;
                this.sortPopup = popupObj.GetComponent<CraftMaterialSelectorSortPopupController>();
                this.sortPopup.Initialize(initialSortType, initialFilterTypeList);
            }

            // Stored in CraftShareData so OnEnable can restore the same sort the next time the
            // list is shown.
            CraftShareData.Instance.craftSortType = initialSortType;
            this.currentSortType = CraftShareData.Instance.craftSortType;

            if (null != sortPopup)
                this.sortPopup.SetSortType(initialSortType);

            // ソートとフィルタボタンのリスナーを設定
            if (null != this.showSortPopupButton)
            {
                // Add keeps existing onClick delegates; duplicates are avoided only because
                // Initialize returns early after its first run.
                EventDelegate.Add(this.showSortPopupButton.onClick, () => {
                    this.sortPopup.OpenPopup();
                });
            }

            // ソートポップアップの結果リスナーを設定
            if (null != this.sortPopup)
            {
                // The popup's result is applied by sorting and filtering, saving the sort type and
                // closing the popup; ExecuteSort returns true on every path, so OnChangeSortType
                // fires whenever it has listeners.
                this.sortPopup.OnSortCraft = (SortCraftType SortType, List<FilterCraftType> FilterType) => {
                    var isSortChanged = this.ExecuteSort(SortType, FilterType);       // ソートを実行
                    PlayerPrefs.SetInt("SortCraft", (int)SortType);     // 選択可能最後の操作を保存

                    this.sortPopup.ClosePopup();

                    // ソートを実行した場合に変更を伝える
                    if (isSortChanged && null != OnChangeSortType) {
                        this.OnChangeSortType(this.currentSortType, FilterType);
                    }
                };
            }

            // UIGrid の並び順をカスタムソートモードにする
            this.craftGrid.sorting = UIGrid.Sorting.Custom;
            // With custom sorting, Reposition orders children by serialNumber, which
            // SetCraftEntities sets to each item's index in the sorted list.
            this.craftGrid.onCustomSort = this.CustomGridSortFunc;
        }

        private int CustomGridSortFunc(Transform left, Transform right)
        {
            // Ascending serialNumber: items with 3 and 5 give -2, so 3 is placed first.
            return left.GetComponent<CraftSelectorItemController>().serialNumber -
                   right.GetComponent<CraftSelectorItemController>().serialNumber;
        }

        /// <summary>
        /// クラフトの一覧を作成する
        /// </summary>
        /// <param name="craftList">Craft list.</param>
        /// <param name="judgeSelectableFunc"></param>
        /// <param name="filterTypeList"></param>
        public void SetCraftEntities(List<DataHolder.CraftEntity> craftList, Func<DataHolder.CraftEntity, bool> judgeSelectableFunc = null, List<FilterCraftType> filterTypeList = null)
        {
            CheckInitialize();

            // craftCount takes the unfiltered count, before any filter hides items.
            CraftShareData.Instance.craftCount = craftList.Count;

            // A copy, so later sorts and UpdateCraftData replacements don't change the caller's
            // list.
            this.craftEntityList = new List<DataHolder.CraftEntity>(craftList);
            this.judgeSelectableFunc = judgeSelectableFunc;

            // ソートを適用
            this.SortCraftList(this.craftEntityList, this.currentSortType);

            if (null == this.itemList)
                this.itemList = new List<CraftSelectorItemController>();

            if (null == this.selectedItemList)
                this.selectedItemList = new List<CraftSelectorItemController>();

            // 選択済みをクリア
            this.selectedItemList.Clear();

            // 表示をすべて非選択状態にする
            foreach (var elem in this.itemList)
            {
                // Marks are cleared on the whole pool before the rebuild; restoring a selection is
                // left to ExecuteSort.
                elem.SetSelected(false);
            }

            // クラフトのサムネ数に合わせて、作成するサムネの数を制限する
            for (int i = this.itemList.Count; i < craftEntityList.Count; i++)
            {
                var elem = CreateCraftItem();
                this.itemList.Add(elem);
            }

            // A null filter list means no filtering; every craft is shown.
            if(filterTypeList == null)
                filterTypeList = new List<FilterCraftType>();

            // すべてのクラフトを表示する
            for (int i = 0; i < craftEntityList.Count; i++)
            {
                // Grid の子ではない場合、一度、子にする（本処理後に非選択対象は Grid の子から外される）
                if (itemList[i].transform.parent != this.craftGrid.transform)
                    itemList[i].transform.parent = this.craftGrid.transform;

                // 表示の確認
                itemList[i].gameObject.SetActive(true);

                // A filtered-out item is taken off the grid so Reposition and the empty check
                // below ignore it; it is still initialised with its craft and index.
                if(filterTypeList.Count != 0 && !this.IsShowCraft(craftEntityList[i], filterTypeList)){
                    // Grid から外す
                    itemList[i].transform.parent = null;

                    // 非表示にする
                    itemList[i].gameObject.SetActive(false);
                }

                // The index i becomes the item's serialNumber, the key CustomGridSortFunc sorts
                // by.
                itemList[i].Init(this.craftEntityList[i], this.IsInitialSelectable(this.craftEntityList[i]), i);
                itemList[i].SetSelected(false);
            }

            // 足りないぶん（非選択対象）は表示しないように
            for (int i = this.craftEntityList.Count; i < this.itemList.Count; i++)
            {
                // Surplus pooled items keep their old data but are hidden.
                itemList[i].gameObject.SetActive(false);
            }

            craftGrid.Reposition();
            ResetScrollPosition();

            if (null == this.nothingMessage)
                return;

            // クラフトがなければ、0件メッセージを表示
            if (this.craftGrid.GetComponentsInChildren<CraftSelectorItemController>().Length == 0)
            {
                // GetComponentsInChildren without includeInactive skips the hidden surplus items,
                // so the empty message shows only when no thumbnail is visible.
                nothingMessage.gameObject.SetActive(true);
                var nothingText = String.Empty;
                // Both branches use the same text key and differ only in the sort button: it is
                // disabled when there are no crafts at all, and enabled when a filter hid every
                // craft so the filter can still be changed.
                if (craftList.Count == 0)
                {
                    nothingText = "craft_material_label_no_material_message";
                    if (null != showSortPopupButton) showSortPopupButton.isEnabled = false;
                }
                else
                {
                    nothingText = "craft_material_label_no_material_message";
                    if (null != showSortPopupButton) showSortPopupButton.isEnabled = true;
                }
                nothingMessage.text = SingletonBehaviour<ExternalTextController>.Instance.GetText(nothingText);
                return;
            }

            nothingMessage.gameObject.SetActive(false);
            if (null != showSortPopupButton) showSortPopupButton.isEnabled = true;
        }

        /// <summary>
        /// The order of checks matters: the equipped-craft rule wins over judgeSelectableFunc, and
        /// with neither rule applying every craft is selectable.
        /// </summary>
        private bool IsInitialSelectable(DataHolder.CraftEntity craftData)
        {
            // 「カード強化」メニュー向け.セットされているクラフトは選択不能
            if (this.setCraftUnselectable &&
                null != craftData.Equip &&
                0 != craftData.Equip.card_collect_id)
            {
                return false;
            }

            // 引数で指定された選択可能チェック
            if (null != this.judgeSelectableFunc)
            {
                return this.judgeSelectableFunc(craftData);
            }

            // それ以外なら選択可能
            return true;
        }


        private CraftSelectorItemController CreateCraftItem()
        {
            // New thumbnails are created directly under the grid.
            GameObject o = NGUITools.AddChild(craftGrid.gameObject, this.itemPrefab);

            // 表示倍率を適用
            o.transform.localScale = new Vector3(this.itemScale, this.itemScale, 0f);

            var c = o.GetComponent<CraftSelectorItemController>();
            // Each pooled item reports taps to OnSelectCraftItemController and long taps as
            // OnLongTapCraft; handlers are attached once, when the item is created.
            c.OnSelected += this.OnSelectCraftItemController;
            c.OnLongTap += (obj) => {
                if (null != this.OnLongTapCraft)
                    this.OnLongTapCraft(obj.craftData);
            };
            return c;
        }

        //タップされたクラフト
        private void OnSelectCraftItemController(CraftSelectorItemController itemController)
        {
            // Single-select mode reports the tap and keeps no selection list; multi-select mode
            // toggles the item and keeps selectedItemList in step.
            if (!this.multiSelectMode)
            {
                // 単一選択モードのときは選択中のオブジェクトだけを選択中にする
                if (this.showSelectedMark)
                {
                    foreach (var elem in this.itemList)
                    {
                        // Only the tapped item is marked and every other one is cleared.
                        elem.SetSelected(elem == itemController);
                    }
                }
                if(null != OnSelectSingleCraft)
                    OnSelectSingleCraft(itemController.craftData);  //クラフトデータ（ID等）を返す

            }

            else {
                // 複数選択モードのときは指定のオブジェクトだけを反転させる
                itemController.SwapSelected();

                // 選択中のオブジェクト管理配列を更新
                var isSelected = itemController.IsSelected();

                // 選択済みクラフトリストを更新
                if (isSelected)
                {
                    // The list keeps tap order, which GetSelectedCraftDataList returns.
                    this.selectedItemList.Add(itemController);
                }
                else
                {
                    this.selectedItemList.Remove(itemController);
                }

                // 選択不可対象の配列を更新
                if (0 < this.maxSelectCount)
                {
                    // 上限、つまり各クラフトを選択不能に
                    if (isSelected && this.selectedItemList.Count >= this.maxSelectCount)
                    {
                        // With maxSelectCount 3, the third selection makes every visible item
                        // unselectable; unselecting one of the three makes them selectable again.
                        this.SetSelectableAll(false, false);
                    }
                    // 未満、
                    else if (!isSelected && this.selectedItemList.Count < this.maxSelectCount)
                    {
                        this.SetSelectableAll(true, false);
                    }
                }

                if (null != OnChangeSelection)
                    OnChangeSelection(this.GetSelectedCraftDataList());     // クラフトリストを返す
            }
        }

        public List<DataHolder.CraftEntity> GetSelectedCraftDataList()
        {
            // Builds a new list in selection order, skipping items whose craftData is null.
            var selectedList = new List<DataHolder.CraftEntity>();

            // 選択済みカードリストをもとに返却配列を作る
            foreach (var elem in this.selectedItemList)
            {
                if (null != elem.craftData)
                {
                    selectedList.Add(elem.craftData);
                }
            }
            return selectedList;
        }

        /// <summary>
        /// Also restores the rule-based selectable state of every pooled thumbnail and reports an
        /// empty selection to listeners.
        /// </summary>
        public void UnselectAll()
        {
            foreach (var elem in this.selectedItemList)
            {
                elem.SetSelected(false);
            }

            foreach (var elem in this.itemList)
            {
                // This loop covers every pooled item, hidden ones included.
                elem.SetSelectable(true);
            }

            this.selectedItemList.Clear();

            // Listeners receive an empty list here.
            if (null != this.OnChangeSelection)
                this.OnChangeSelection(this.GetSelectedCraftDataList());
        }

        /// <summary>
        /// 各クラフトの選択可能不可を切り替える
        /// </summary>
        /// <param name="selectable"></param>
        /// <param name="forceUnselect"></param>
        public void SetSelectableAll(bool selectable, bool forceUnselect)
        {
            // forceUnselect runs UnselectAll first, which also raises OnChangeSelection.
            if (forceUnselect)
                this.UnselectAll();

            foreach (var elem in this.itemList)
            {
                // Only active thumbnails change; ones hidden by a filter or left over in the pool
                // keep their state.
                if (elem.gameObject.activeSelf)
                {
                    elem.SetSelectable(selectable);
                }
            }
        }

        /// <summary>
        /// Refreshes one craft after its data changed, keeping its grid position and its selection
        /// where it is still allowed.
        /// </summary>
        public void UpdateCraftData(DataHolder.CraftEntity craftData)
        {
            foreach (var elem in this.itemList)
            {
                // The first item matching by IsSameAs is updated; the break stops the search
                // there.
                if (craftData.IsSameAs(elem.craftData))
                {
                    var selectable = this.IsInitialSelectable(craftData);
                    // The existing serialNumber is passed back in, so the grid order does not
                    // change.
                    elem.Init(craftData, selectable, elem.GetComponent<CraftSelectorItemController>().serialNumber);

                    // 複数選択向けの処理設定、複数選択OFF時は処理の中に入らず終了
                    var index = this.selectedItemList.IndexOf(elem);
                    // A match can exist only in multi-select mode. If the craft is still
                    // selectable its mark is set again; otherwise it leaves the selection and
                    // listeners are told.
                    if (-1 != index)
                    {
                        if (selectable)
                        {
                            elem.SetSelected(true);
                        }
                        else
                        {
                            this.selectedItemList.Remove(elem);
                            if (null != this.OnChangeSelection)
                                this.OnChangeSelection(this.GetSelectedCraftDataList());
                        }
                    }
                    break;
                }
            }

            // The entity list is updated too, so later sorts use the new data; every matching
            // entry is replaced.
            for (int i = 0; i < this.craftEntityList.Count; i++)
            {
                if (craftData.IsSameAs(this.craftEntityList[i]))
                {
                    this.craftEntityList[i] = craftData;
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

        /// <summary>
        /// クラフトリストの並び順を変え、UIの表示を更新する
        /// </summary>
        /// <param name="sortType"></param>
        /// <param name="filterTypeList"></param>
        public bool ExecuteSort(SortCraftType sortType, List<FilterCraftType> filterTypeList)
        {
            // Set before the rebuild so SetCraftEntities sorts by the new type.
            this.currentSortType = sortType;

            if (null != this.sortPopup)
                this.sortPopup.SetSortType(this.currentSortType);

            // Taken before the rebuild, because SetCraftEntities clears selectedItemList and
            // unmarks every item.
            var beforeSelectedList = this.GetSelectedCraftDataList();

            this.SortCraftList(this.craftEntityList, sortType);
            // Passing this.craftEntityList makes SetCraftEntities sort it again and take a fresh
            // copy.
            this.SetCraftEntities(this.craftEntityList, this.judgeSelectableFunc, filterTypeList);

            ResetScrollPosition();

            // Single-select mode keeps no selection list, so there is nothing to restore.
            if (!this.multiSelectMode)
                return true;

            // 選択中のカードを維持する
            foreach (var elem in this.itemList)
            {
                var itemData = elem.craftData;

                for (int i = 0; i < beforeSelectedList.Count; i++ )
                {
                    // Entities are compared with ==; a previous selection is removed once it
                    // matches, so it is restored on at most one item.
                    if (itemData == beforeSelectedList[i])
                    {
                        elem.SetSelected(true);
                        this.selectedItemList.Add(elem);

                        beforeSelectedList.RemoveAt(i); // 中のループを減らす

                        break;
                    }
                }
            }

            // Re-applies the selection limit, which the rebuild had reset.
            if (0 < this.maxSelectCount)
            {
                // 上限に達したら残りを選択不能に
                if (this.selectedItemList.Count >= this.maxSelectCount)
                {
                    this.SetSelectableAll(false, false);
                }
            }

            return true;
        }

        /// <summary>
        /// Maps the UI sort type to a condition and direction, e.g. latestGet to GET_TIME
        /// descending and rarelityLow to RARE ascending; other values fall back to none ascending.
        /// The list sorted is this.craftEntityList, which is also the list both callers pass in.
        /// </summary>
        private void SortCraftList(List<DataHolder.CraftEntity> targetCraftList, SortCraftType sortType)
        {
            CraftDataUtility.SortConditionType conditionType;
            CraftDataUtility.SortOrderType orderType;
            switch (sortType)
            {
                case SortCraftType.latestGet:
                    conditionType = CraftDataUtility.SortConditionType.GET_TIME;
                    orderType = CraftDataUtility.SortOrderType.DESCENDANT;
                    break;

                case SortCraftType.pastGet:
                    conditionType = CraftDataUtility.SortConditionType.GET_TIME;
                    orderType = CraftDataUtility.SortOrderType.ASCENDANT;
                    break;

                case SortCraftType.rareliryHigh:
                    conditionType = CraftDataUtility.SortConditionType.RARE;
                    orderType = CraftDataUtility.SortOrderType.DESCENDANT;
                    break;

                case SortCraftType.rarelityLow:
                    conditionType = CraftDataUtility.SortConditionType.RARE;
                    orderType = CraftDataUtility.SortOrderType.ASCENDANT;
                    break;

                default:
                    conditionType = CraftDataUtility.SortConditionType.none;
                    orderType = CraftDataUtility.SortOrderType.ASCENDANT;
                    break;
            }

            CraftDataUtility.SortCraftList(this.craftEntityList, conditionType, orderType);
        }

        /// <summary>
        /// A craft is shown only if it passes every entry in the list, and FilterCraftType values
        /// other than the four stats always pass; for example, filter [Tec] hides a craft whose
        /// effect targets POW.
        /// </summary>
        private bool IsShowCraft(DataHolder.CraftEntity craft, List<FilterCraftType> filterTypeList)
        {
            foreach (var elem in filterTypeList)
            {
                switch (elem)
                {
                    case FilterCraftType.HP:    // 耐久UP
                        if (craft.Item.effect.TargetParamType != DataHolder.CardParamType.HP)
                        {
                            return false;
                        }
                        break;
                    case FilterCraftType.Pow:
                        if (craft.Item.effect.TargetParamType != DataHolder.CardParamType.POW)
                        {
                            return false;
                        }
                        break;
                    case FilterCraftType.Tec:
                        if (craft.Item.effect.TargetParamType != DataHolder.CardParamType.TEC)
                        {
                            return false;
                        }
                        break;
                    case FilterCraftType.Spd:
                        if (craft.Item.effect.TargetParamType != DataHolder.CardParamType.SPD)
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
    }
}
