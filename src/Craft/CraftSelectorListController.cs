/*
 * Shows a scrollable grid of craft thumbnails for a list of entities and manages sorting,
 * filtering and single or multiple selection over them. Initialize runs once, and SetCraftEntities
 * calls it if needed: it restores the saved sort type, creates the sort popup and hooks its
 * confirm action to ExecuteSort. SetCraftEntities copies and sorts the entities, reuses or creates
 * item controllers, hides those outside the filter and rebuilds the grid in sorted order through
 * serial numbers. Item taps flow into OnSelectCraftItemController, which either raises
 * OnSelectSingleCraft or maintains selectedItemList, enforces maxSelectCount and raises
 * OnChangeSelection. The sort type is kept in CraftShareData and saved under the "SortCraft"
 * PlayerPrefs key.
 */
using System.Collections.Generic;

namespace Craft
{
    public class CraftSelectorListController : UnityEngine.MonoBehaviour
    {
        /// <summary>
        /// スクロールビュー
        /// </summary>
        [UnityEngine.Header("スクロールビュー")]
        [UnityEngine.SerializeField]
        UIScrollView scrollView;

        /// <summary>
        /// クラフトサムネイルを並べるGridコンポーネント
        /// </summary>
        [UnityEngine.Header("クラフトサムネイルを並べるGrid")]
        [UnityEngine.SerializeField]
        UIGrid craftGrid;

        /// <summary>
        /// クラフト１枚表示オブジェクトのPrefab
        /// </summary>
        [UnityEngine.Header("クラフト１枚表示オブジェクトのPrefab")]
        [UnityEngine.SerializeField]
        UnityEngine.GameObject itemPrefab;

        /// <summary>
        /// ソート条件選択ポップアップのPrefab
        /// </summary>
        [UnityEngine.Header("ソート条件選択ポップアップのPrefab")]
        [UnityEngine.SerializeField]
        UnityEngine.GameObject sortPopupPrefab;

        /// <summary>
        /// ソート条件選択ポップアップを表示するボタン
        /// </summary>
        [UnityEngine.Header("ソート条件選択ポップアップを表示するボタン")]
        [UnityEngine.SerializeField]
        UIButton showSortPopupButton;

        /// <summary>
        /// 0件メッセージ表示オブジェクト
        /// </summary>
        [UnityEngine.Header("0件メッセージ表示オブジェクト")]
        [UnityEngine.SerializeField]
        UILabel nothingMessage;

        /// <summary>
        /// 選択中マークを表示するかどうか
        /// </summary>
        [UnityEngine.Header("選択中マークを表示する")]
        public bool showSelectedMark = true;

        /// <summary>
        /// サムネイルを表示する倍率
        /// </summary>
        [UnityEngine.Header("サムネイルの表示倍率")]
        public float itemScale = 1f;

        /// <summary>
        /// クラフトを複数枚選択可能にするかどうかのフラグ
        /// </summary>
        [UnityEngine.Header("クラフトを複数枚選択可能にする")]
        public bool multiSelectMode;

        /// <summary>
        /// 選択できるクラフトの最大枚数
        /// </summary>
        [UnityEngine.Header("選択可能なクラフトの最大枚数.0は無制限.multiSelectModeがtrueのときのみ有効")]
        public int maxSelectCount;

        /// <summary>
        /// セットされているクラフトを選択不能にするかどうか
        /// </summary>
        [UnityEngine.Header("セットされているクラフトを選択不能にする")]
        public bool setCraftUnselectable;

        /// <summary>
        /// 表示されているクラフト1枚ずつの表示オブジェクトを格納したリスト
        /// </summary>
        List<CraftSelectorItemController> itemList;

        /// <summary>
        /// 選択されているクラフトの表示オブジェクトを格納したリスト
        /// </summary>
        List<CraftSelectorItemController> selectedItemList;

        /// <summary>
        /// Working copy of the shown entities in sorted order. After SetCraftEntities, index i
        /// matches itemList[i].
        /// </summary>
        List<DataHolder.CraftEntity> craftEntityList;

        /// <summary>
        /// Optional extra check used by IsInitialSelectable. When null, every craft not excluded by
        /// the equip rule is selectable.
        /// </summary>
        System.Func<DataHolder.CraftEntity, bool> judgeSelectableFunc;

        /// <summary>
        /// ソート条件選択ポップアップのインスタンスを格納する変数
        /// </summary>
        CraftSelectorSortPopupController sortPopup;

        SortCraftType currentSortType;

        /// <summary>
        /// Guards Initialize so the popup and the handlers are set up only once.
        /// </summary>
        bool initialized;

        int restCost;

        #region イベント

        /// <summary>
        /// アイテムを１つ選択したときに実行するイベント
        /// </summary>
        public event System.Action<DataHolder.CraftEntity> OnSelectSingleCraft;

        /// <summary>
        /// 複数選択時、選択中のアイテムが変化したときに呼ばれるイベント.
        /// 引数には選択後のアイテムリストが渡される
        /// </summary>
        public event System.Action<List<DataHolder.CraftEntity>> OnChangeSelection;

        /// <summary>
        /// アイテムを長押ししたときに呼ばれるイベント
        /// </summary>
        public event System.Action<DataHolder.CraftEntity> OnLongTapCraft;

        /// <summary>
        /// ソート順変更時に発行されるイベント.
        /// </summary>
        /// <remarks>画面のポップアップ以外でソートした場合には発火しません</remarks>
        public event System.Action<SortCraftType, System.Collections.Generic.List<FilterCraftType>> OnChangeSortType;

        #endregion

        void CheckInitialize()
        {
            if (this.initialized) return;
            // Gives a default initialization when the list is used before Initialize is called.
            // The stored sort type still wins inside Initialize.
            this.Initialize(SortCraftType.latestGet, null);
        }

        void OnEnable()
        {
            // Each enable reads the shared sort type again and clears the popup filters, so
            // filters do not survive disabling and re-enabling this object.
            this.currentSortType = CraftShareData.Instance.craftSortType;
            if (this.sortPopup != null) this.sortPopup.ClearFilterType();
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public void Initialize(SortCraftType initialSortType = default(SortCraftType), List<FilterCraftType> initialFilterTypeList = null)
        {
            if (this.initialized) return;
            this.initialized = true;

            // The saved value replaces the initialSortType argument. GetInt returns 0 for a
            // missing key, and a stored number outside the enum is reset to 0 and saved back.
            int type = UnityEngine.PlayerPrefs.GetInt("SortCraft");
            if (System.Enum.IsDefined(typeof(SortCraftType), type) == false)
            {
                type = 0;
                UnityEngine.PlayerPrefs.SetInt("SortCraft", type);
            }
            initialSortType = (SortCraftType)type;

            //ソートの種類選択機能の初期化
            //ソートの種類選択ポップアップを生成
            if ((null != this.sortPopupPrefab) && (null == this.sortPopup))
            {
                // The popup is created only when a prefab is assigned. Without one, sorting
                // happens only through direct ExecuteSort calls.
                UnityEngine.GameObject sortPopupObject = NGUITools.AddChild(this.gameObject, this.sortPopupPrefab);
                sortPopupObject.transform.position = UnityEngine.Vector3.zero;
                this.sortPopup = sortPopupObject.GetComponent<CraftSelectorSortPopupController>();
                this.sortPopup.Initialize(initialSortType, initialFilterTypeList);
            }

            // Writes the sort type to the shared data, which OnEnable reads back.
            CraftShareData.Instance.craftSortType = initialSortType;
            this.currentSortType = CraftShareData.Instance.craftSortType;

            //初期選択項目をセット
            if (null != this.sortPopup)
            {
                this.sortPopup.SetSortType(initialSortType);
            }

            //ソートの種類選択画面オープン機能
            if (null != this.showSortPopupButton)
            {
                // EventDelegate.Add appends, so the initialized guard is what keeps this handler
                // from being registered twice.
                EventDelegate.Add(this.showSortPopupButton.onClick, () =>
                {
                    this.sortPopup.OpenPopup();
                });
            }
            //ソートの種類を変えると選ばれているクラフトはリセットされ、位置は一番上に戻るように
            if (null != this.sortPopup)
            {
                // Confirming in the popup sorts and filters again, stores the sort type for the
                // next session, closes the popup and notifies listeners.
                this.sortPopup.OnSortCraft = (SortType, FilterType) =>
                {
                    bool result = this.ExecuteSort(SortType, FilterType);
                    UnityEngine.PlayerPrefs.SetInt("SortCraft", (int)SortType);

                    this.sortPopup.ClosePopup();

                    if (result)
                    {
                        if (this.OnChangeSortType != null)
                        {
                            // Passes currentSortType, which ExecuteSort has already set to
                            // SortType.
                            this.OnChangeSortType(this.currentSortType, FilterType);
                        }
                    }
                };
            }

            // Custom sorting makes Reposition order the children by serialNumber rather than by
            // the grid's built-in orderings.
            this.craftGrid.sorting = UIGrid.Sorting.Custom;
            this.craftGrid.onCustomSort = this.CustomGridSortFunc;
        }


        /// <summary>
        /// 親Grid内でクラフト枚数を表示するのに使うGameObjectのソート処理
        /// </summary>
        int CustomGridSortFunc(UnityEngine.Transform a, UnityEngine.Transform b)
        {
            var itemA = a.GetComponent<CraftSelectorItemController>();
            var itemB = b.GetComponent<CraftSelectorItemController>();

            // Example: serial numbers 3 and 7 give -4, so the item for index 3 comes first,
            // matching the craftEntityList order.
            return itemA.serialNumber - itemB.serialNumber;
        }


        /// <summary>
        /// 表示するクラフトを変更する
        /// </summary>
        public void SetCraftEntities(
            List<DataHolder.CraftEntity> craftList,
            System.Func<DataHolder.CraftEntity, bool> judgeSelectableFunc = null,
            List<FilterCraftType> filterTypeList = null)
        {
            this.CheckInitialize();

            // Records the count before filtering in the shared data.
            CraftShareData.Instance.craftCount = craftList.Count;
            // Copies the list so sorting does not reorder the caller's list.
            this.craftEntityList = new List<DataHolder.CraftEntity>(craftList);
            this.judgeSelectableFunc = judgeSelectableFunc;
            this.SortCraftList(this.craftEntityList, this.currentSortType);

            if (this.itemList == null)
            {
                this.itemList = new List<CraftSelectorItemController>();
            }

            if (this.selectedItemList == null)
            {
                this.selectedItemList = new List<CraftSelectorItemController>();
            }
            // Every refresh drops the multi-selection. ExecuteSort captures the selection before
            // this call and restores it afterwards.
            this.selectedItemList.Clear();

            foreach (CraftSelectorItemController item in this.itemList)
            {
                item.SetSelected(false);
            }

            // Item objects are pooled, and new ones are created only when there are more entities
            // than items. Example: 5 items and 8 entities create 3 more.
            for (int i = this.itemList.Count; i < this.craftEntityList.Count; i++)
            {
                //クラフト１個枚の表示に使うGameObjectを作る
                CraftSelectorItemController controller = this.CreateCraftItem();
                this.itemList.Add(controller);
            }

            if (filterTypeList == null)
            {
                filterTypeList = new List<FilterCraftType>();
            }

            for (int i = 0; i < this.craftEntityList.Count; i++)
            {
                // Puts back under the grid any item that an earlier filter pass detached.
                if (this.itemList[i].transform.parent != this.craftGrid.transform)
                {
                    this.itemList[i].transform.parent = this.craftGrid.transform;
                }
                this.itemList[i].gameObject.SetActive(true);

                if (filterTypeList.Count != 0)
                {
                    // Items that fail the filter are detached from the grid as well as
                    // deactivated, so Reposition leaves no gap and the empty check below does not
                    // count them.
                    if (this.IsShowCraft(this.craftEntityList[i], filterTypeList) == false)
                    {
                        this.itemList[i].transform.parent = null;
                        this.itemList[i].gameObject.SetActive(false);
                    }
                }

                // The loop index becomes the serial number, so the grid shows the items in sorted
                // order.
                this.itemList[i].Init(this.craftEntityList[i], this.IsInitialSelectable(this.craftEntityList[i]), i);
                this.itemList[i].SetSelected(false);

            }
            // Pooled items left over from a longer earlier list are hidden, not destroyed.
            for (int i = this.craftEntityList.Count; i < this.itemList.Count; i++)
            {
                this.itemList[i].gameObject.SetActive(false);
            }

            //更新が終わったら並びを再整理
            this.craftGrid.Reposition();

            //スクロールビューを先頭に戻す
            this.ResetScrollPosition();

            if (this.nothingMessage == null)
            {
                return;
            }

            //並び終えた時に子オブジェクトに削除が反映されない為Activeで確認する
            if (this.craftGrid.GetComponentsInChildren<CraftSelectorItemController>().Length == 0)
            {
                this.nothingMessage.gameObject.SetActive(true);

                string externalCode = string.Empty;

                // With no crafts at all the sort button is disabled. When only the filter hides
                // everything, the button stays enabled so the filter can be changed.
                if (craftList.Count == 0)
                {
                    //すべてのクラフトを所持していない場合
                    externalCode = "craft_label_no_craft_message";
                    if (null != this.showSortPopupButton) this.showSortPopupButton.isEnabled = false;
                }
                else
                {
                    //選択中のフィルターでは表示するクラフトがない場合
                    externalCode = "craft_label_no_craft_message";
                    if (null != this.showSortPopupButton) this.showSortPopupButton.isEnabled = true;
                }

                this.nothingMessage.text = SingletonBehaviour<ExternalTextController>.Instance.GetText(externalCode);
            }
            else
            {
                this.nothingMessage.gameObject.SetActive(false);
                if (null != this.showSortPopupButton) this.showSortPopupButton.isEnabled = true;

            }
        }

        private bool IsInitialSelectable(DataHolder.CraftEntity craftData)
        {
            // When setCraftUnselectable is on, a craft equipped on a card is rejected before
            // judgeSelectableFunc is asked.
            if (this.setCraftUnselectable &&
                craftData.Equip != null && craftData.Equip.card_collect_id != 0)
            {//装飾済み判定
                return false;
            }

            if (this.judgeSelectableFunc != null)
            {
                return this.judgeSelectableFunc(craftData);
            }
            return true;
        }

        CraftSelectorItemController CreateCraftItem()
        {
            UnityEngine.GameObject newObject = NGUITools.AddChild(this.craftGrid.gameObject, this.itemPrefab);
            // X and Y take itemScale, while Z is set to 0.
            newObject.transform.localScale = new UnityEngine.Vector3(this.itemScale, this.itemScale, 0);
            CraftSelectorItemController controller = newObject.GetComponent<CraftSelectorItemController>();
            // Item events are subscribed once, at creation, and pooled items keep these
            // subscriptions across refreshes.
            controller.OnSelected += this.OnSelectCraftItemController;
            controller.OnLongTap += (obj) => { if (this.OnLongTapCraft != null) { this.OnLongTapCraft(obj.craftData); } };

            return controller;
        }

        /// <summary>
        /// クラフトが選択されたときに実行する処理
        /// </summary>
        /// <param name="itemController"></param>
        void OnSelectCraftItemController(CraftSelectorItemController itemController)
        {
            //選択中のクラフトを１枚のみしか選べないようにする場合
            if (!this.multiSelectMode)
            {
                // Marks change only when showSelectedMark is on. This branch never touches
                // selectedItemList, so GetSelectedCraftDataList stays empty in single-select mode.
                if (this.showSelectedMark)
                {
                    foreach (CraftSelectorItemController con in this.itemList)
                    {
                        con.SetSelected(con == itemController);
                    }
                }
                if (this.OnSelectSingleCraft != null)
                {
                    this.OnSelectSingleCraft(itemController.craftData);
                }
            }
            //クラフトを複数枚選択できる設定の場合
            else
            {
                // SwapSelected does nothing on a locked item, so the state is read back rather
                // than assumed.
                itemController.SwapSelected();

                bool selected = itemController.IsSelected();
                if (selected)
                {
                    this.selectedItemList.Add(itemController);
                }
                else
                {
                    this.selectedItemList.Remove(itemController);
                }

                // 0 means no limit. Example with maxSelectCount 3: the third selection locks every
                // other unselected item, and deselecting one leaves 2 and unlocks them. Selected
                // items are not affected, because SetSelectable ignores them.
                if (this.maxSelectCount > 0)
                {
                    if (selected && this.selectedItemList.Count >= this.maxSelectCount)
                    {
                        this.SetSelectableAll(false, false);
                    }
                    else if (!selected && this.selectedItemList.Count < this.maxSelectCount)
                    {
                        this.SetSelectableAll(true, false);
                    }
                }

                if (this.OnChangeSelection != null)
                {
                    this.OnChangeSelection(this.GetSelectedCraftDataList());
                }
            }
        }

        /// <summary>
        /// 今選ばれているクラフトのデータを取得するメソッド
        /// </summary>
        public List<DataHolder.CraftEntity> GetSelectedCraftDataList()
        {
            List<DataHolder.CraftEntity> list = new List<DataHolder.CraftEntity>();
            // The returned list follows the order in which the items were selected.
            foreach (CraftSelectorItemController itemController in this.selectedItemList)
            {
                if (itemController.craftData != null)
                {
                    list.Add(itemController.craftData);
                }
            }
            return list;
        }

        public void UnselectAll()
        {
            // Deselects first and re-enables afterwards, because SetSelectable ignores items that
            // are still selected.
            foreach (CraftSelectorItemController controller in this.selectedItemList)
            {
                controller.SetSelected(false);
            }
            foreach (CraftSelectorItemController controller in this.itemList)
            {
                controller.SetSelectable(true);
            }

            this.selectedItemList.Clear();

            if (this.OnChangeSelection != null)
            {
                this.OnChangeSelection(this.GetSelectedCraftDataList());
            }
        }

        public void SetSelectableAll(bool selectable, bool forceUnselect)
        {
            if (forceUnselect)
            {
                this.UnselectAll();
            }

            // Only active items change, so items hidden by the filter keep their earlier state.
            foreach (CraftSelectorItemController controller in this.itemList)
            {
                if (controller.gameObject.activeSelf)
                {
                    controller.SetSelectable(selectable);
                }
            }
        }

        public void UpdateCraftData(DataHolder.CraftEntity craftData)
        {
            foreach (CraftSelectorItemController controller in this.itemList)
            {
                // Only the first matching item is initialized again, and it keeps its serialNumber
                // so the grid order holds.
                if (craftData.IsSameAs(controller.craftData))
                {
                    bool selectable = this.IsInitialSelectable(craftData);
                    controller.Init(craftData, selectable, controller.GetComponent<CraftSelectorItemController>().serialNumber);

                    // Init has cleared the selection. A previously selected item is selected again
                    // if it is still selectable; otherwise it leaves the selection and listeners
                    // are told.
                    int index = this.selectedItemList.IndexOf(controller);
                    if (index != -1)
                    {
                        if (selectable)
                        {
                            controller.SetSelected(true);
                        }
                        else
                        {
                            this.selectedItemList.Remove(controller);
                            if (this.OnChangeSelection != null)
                            {
                                this.OnChangeSelection(this.GetSelectedCraftDataList());
                            }
                        }
                    }
                    break;
                }
            }

            // Replaces every matching entry so later sorts and refreshes use the new data.
            for (int i = 0; i < this.craftEntityList.Count; i++)
            {
                if (craftData.IsSameAs(this.craftEntityList[i]))
                {
                    this.craftEntityList[i] = craftData;
                }
            }
        }

        /// <summary>
        /// スクロールビューの位置を先頭に戻す
        /// </summary>
        public void ResetScrollPosition()
        {
            if (null != this.scrollView)
            {
                this.scrollView.ResetPosition();
            }
        }

        public bool ExecuteSort(SortCraftType sortType, List<FilterCraftType> filterTypeList)
        {
            this.currentSortType = sortType;

            //選択中クラフトのリストをリフレッシュ
            if (null != this.sortPopup)
            {
                // Keeps the popup's highlighted button in step when sorting is started from code.
                this.sortPopup.SetSortType(this.currentSortType);
            }

            // The selected entities are captured before SetCraftEntities clears the selection.
            List<DataHolder.CraftEntity> willSelectList = this.GetSelectedCraftDataList();

            this.SortCraftList(this.craftEntityList, sortType);
            this.SetCraftEntities(this.craftEntityList, this.judgeSelectableFunc, filterTypeList);

            //スクロールビューを先頭に戻す
            this.ResetScrollPosition();

            // Single-select mode has no selection to restore.
            if (!this.multiSelectMode)
            {
                return true;//リセット時は１枚も選択中になることはない
            }

            foreach (CraftSelectorItemController controller in this.itemList)
            {
                DataHolder.CraftEntity data = controller.craftData;
                // Matches with the entities' != comparison. Each saved entry is removed once used,
                // so it restores at most one item.
                for (int i = 0; i < willSelectList.Count; i++)
                {
                    if (data != willSelectList[i])
                    {
                        continue;
                    }

                    controller.SetSelected(true);
                    this.selectedItemList.Add(controller);
                    willSelectList.RemoveAt(i);
                    break;
                }
            }

            // Applies the selection-limit lock again after the selection is restored.
            if (this.maxSelectCount > 0 && this.selectedItemList.Count >= this.maxSelectCount)
            {
                this.SetSelectableAll(false, false);
            }

            return true;
        }

        private void SortCraftList(List<DataHolder.CraftEntity> targetCraftList, SortCraftType sortType)
        {
            CraftDataUtility.SortConditionType conditionType = CraftDataUtility.SortConditionType.none;
            CraftDataUtility.SortOrderType orderType = CraftDataUtility.SortOrderType.ASCENDANT;

            // Only the two rarity types set a condition. Every other value, including latestGet
            // and pastGet, keeps condition none with ascending order.
            switch (sortType)
            {
                case SortCraftType.rareliryHigh:
                    conditionType = CraftDataUtility.SortConditionType.RARE;
                    orderType = CraftDataUtility.SortOrderType.DESCENDANT;
                    break;

                case SortCraftType.rarelityLow:
                    conditionType = CraftDataUtility.SortConditionType.RARE;
                    orderType = CraftDataUtility.SortOrderType.ASCENDANT;
                    break;
            }

            CraftDataUtility.SortCraftList(this.craftEntityList, conditionType, orderType);
        }

        
        bool IsShowCraft(DataHolder.CraftEntity craft, List<FilterCraftType> filterTypeList)
        {
            // Every listed filter must match. A craft has one TargetParamType, so choosing HP and
            // Pow together hides every craft: an HP craft passes HP and then fails Pow. Unknown
            // filter values are ignored, and an empty list shows everything.
            foreach (FilterCraftType type in filterTypeList)
			{
                switch(type)
                {
                    case FilterCraftType.HP:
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
