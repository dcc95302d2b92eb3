/*
 * Manages a scrollable grid of accessory thumbnails for picking one or several accessories.
 * Initialize runs once: it reads the saved sort order from PlayerPrefs, creates the sort popup,
 * and wires the popup and the grid's custom sort. SetAccessoryEntities then sorts a copy of the
 * given list, reuses or creates thumbnail controllers, applies filters and selectability rules,
 * and shows an empty-state message. Taps flow from each thumbnail into
 * OnSelectAccessoryItemController, which keeps selectedItemList and enforces maxSelectCount.
 * Sorting from the popup rebuilds the grid and restores multi-selection, and callers hear of
 * changes through the public events.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DataHolder;



namespace SupportAccessory{



	/// <summary>
	/// アクセサリー選択のシーンにおけるアクセサリー群の状態を制御するクラス<br/>
	/// セットアクセ(サポートカードに直接つけるアクセサリー)置き場かミックスアクセ(=競技者用アクセサリー)置き場かにかかわらず使える
	/// </summary>
    public class AccessorySelectorListController : MonoBehaviour{

        // アクセサリー群を含むスクロールビュー
        [SerializeField][Header("スクロールビュー")] private UIScrollView scrollView;

        // アクセサリーサムネイルが並んでるGrid
        [SerializeField][Header("アクセサリーサムネイルを並べるGrid")] private UIGrid accessoryGrid;
    
        // アクセサリーサムネイルのプレハブ
        [SerializeField][Header("アクセサリー１枚表示オブジェクトのPrefab")] private GameObject itemPrefab;

        // ソート条件ポップアップ(常駐、ロードにかかる時間でもたつくのを防ぐため)
        [SerializeField][Header("ソート条件選択ポップアップのPrefab")] private GameObject sortPopupPrefab;

        // ソートポップアップを開くボタン
        [SerializeField][Header("ソート条件選択ポップアップを表示するボタン")] private UIButton showSortPopupButton;

        // 表示するアクセサリーが0件の時に表示するメッセージ
        [SerializeField][Header("0件メッセージ表示オブジェクト")] private UILabel nothingMessage;

        // 複数枚選択ありかどうか
        [Header("アクセサリーを複数枚選択可能にする")]public bool multiSelectMode = false;

        // 複数枚選択ありの時に選択数上限**枚にする、0なら無制限
        [Header("選択可能なアクセサリーの最大枚数.0は無制限.multiSelectModeがtrueのときのみ有効")]public int maxSelectCount = 0;

        // ロックされているアクセサリーを選択不能にする
        [Header("保護されたアクセサリーを選択不能にする")]public bool lockedAccessoryUnselectable = false;

        // セットされているアクセサリーを選択不能にする
        [Header("セットされているアクセサリーを選択不能にする")]public bool setAccessoryUnselectable = false;

        // 選択中のカード(とそれに対応したキャラ)が装備できないアクセサリーを選択不能にする
        [Header("選択中キャラが装備できないアクセサリーを選択不能にする")]public bool unequippableAccessoryUnselectable = false;

        // 選択中のマーク表示
        [Header("選択中マークを表示する")]public bool showSelectedMark = true;

        // サムネイルの表示倍率
        [Header("サムネイルの表示倍率")]public float itemScale = 1.0f;

        // 管理対象のアイテムコントローラー
        private List<AccessorySelectorItemController> itemList;

        // 選択されたアイテムリスト
        private List<AccessorySelectorItemController> selectedItemList;

        // 表示するアクセサリーのリスト
        private List<AccessoryEntity> accessoryEntityList;

        // すでに初期化済みかどうか
        private bool initialized = false;

        // 選択可能かどうかを判断する関数
        private Func<AccessoryEntity, bool> judgeSelectableFunc;

        // ソート条件ポップアップを操作するクラス
        private AccessorySelectorSortPopupController sortPopup = null;

        //　現在のソート方法
        SortAccessoryType currentSortType = SortAccessoryType.latestGet;

        // 残りの消費コスト
        private int restCost;

        // アクセサリー選択に成功した時に呼ばれるコールバック
        public event System.Action<AccessoryEntity> OnSelectSingleAccessory;

        // アクセサリー選択状態が変化した時に呼ばれるコールバック
        public event System.Action<List<AccessoryEntity>> OnChangeSelection;

        // 長押しイベントが起きた時のコールバック
        public event System.Action<AccessoryEntity> OnLongTapAccessory;

        /// <summary>
        /// ソートが切り替わったときに呼ばれるコールバック
        /// </summary>
        public event System.Action<SortAccessoryType, List<FilterAccessoryType>> OnChangeSortType;

        /// <summary>
        /// 初期化が呼ばれているかどうか確認し、初期化
        /// </summary>
        private void CheckInitialize(){
            // Lets SetAccessoryEntities run without a prior Initialize call; Initialize then uses
            // its defaults, so no filters reach the sort popup.
            if(initialized == true){
                return;
            }

            Initialize();
        }

        /// <summary>
        /// 画面に表示するたびにソート条件を反映し、絞込みを解除する
        /// </summary>
        private void OnEnable()
        {
            // Each time the list is shown, the shared sort type is copied into currentSortType and
            // the popup, and the popup's filters are cleared; the displayed items are not
            // re-sorted here. On the first enable, sortPopup is still null unless Initialize has
            // already run.
            currentSortType = SupportAccessoryShareData.Instance.accessorySortType;

            if (sortPopup != null)
            {
                sortPopup.SetSortType(currentSortType);
                sortPopup.ClearFilterType();
            }
        }

        // アクセサリーのソート条件と絞込み条件を外部から設定できるオーバーロード
        public void Initialize(SortAccessoryType initialSortType = SortAccessoryType.latestGet, List<FilterAccessoryType> initialFilterTypeList = null){
            // 初期化済みであれば何もしない
            if(initialized == true){
                // Repeated calls return here, so the popup, button handler and popup callback are
                // each set up once.
                return;
            }

            // 初期化済みフラグ
            initialized = true;
            
            // The saved sort choice wins over the initialSortType argument, which is overwritten
            // below. PlayerPrefs.GetInt returns 0 when the key is missing, so a first run uses
            // enum value 0.
            int selectValue = PlayerPrefs.GetInt("SortAccessory");

            // 有効な値かチェックして問題がなければソートタイプを反映
            if (Enum.IsDefined(typeof(SortAccessoryType), selectValue) == false) {
                // An undefined saved value is replaced by 0 and written back, so the next read is
                // valid.
                selectValue = 0;
                PlayerPrefs.SetInt("SortAccessory", selectValue);
            }

            initialSortType = (SortAccessoryType)selectValue;

            // ソート条件ポップアップおよび条件絞込みギャラリーを追加する
            if(null != sortPopupPrefab && null == sortPopup){
                // The popup is created as a child of this object, and only when a prefab is
                // assigned and no popup exists yet.
                GameObject popup = NGUITools.AddChild(gameObject, sortPopupPrefab);
                popup.transform.position = Vector3.zero;
                sortPopup = popup.GetComponent<AccessorySelectorSortPopupController>();
                sortPopup.Initialize(initialSortType, initialFilterTypeList);
            }

            // The shared data keeps the chosen sort so OnEnable can reapply it later.
            SupportAccessoryShareData.Instance.accessorySortType = initialSortType;
            currentSortType = SupportAccessoryShareData.Instance.accessorySortType;

            // ソートを押したら表示されるポップアップのソートボタンにPopupの呼び出しを登録
            if(sortPopup != null){
                sortPopup.SetSortType(initialSortType);
            }

            if(null != showSortPopupButton){
                EventDelegate.Add(showSortPopupButton.onClick, () => {
                    sortPopup.OpenPopup();
                });
            }

            // ソートを実行するボタンを持つポップアップにコールバックを登録する
            if (sortPopup != null)
            {
                // The popup calls this when the player confirms. It re-sorts and filters the grid,
                // saves the choice to PlayerPrefs, closes the popup and raises OnChangeSortType.
                sortPopup.OnSortAccessory = (SortAccessoryType SortType, List<FilterAccessoryType> FilterType) =>
                {
                    bool changeFlag = ExecuteSort(SortType, FilterType);

                    PlayerPrefs.SetInt("SortAccessory", (int)SortType);

                    sortPopup.ClosePopup();

                    // ExecuteSort returns true on every path, so the event fires whenever it has
                    // listeners.
                    if (changeFlag && OnChangeSortType != null)
                    {
                        OnChangeSortType(currentSortType, FilterType);
                    }
                };
            }

            // ソートのasc_dを変更した時のための比較関数を設定する
            accessoryGrid.sorting = UIGrid.Sorting.Custom;
            // Grid order follows each thumbnail's serialNumber, which SetAccessoryEntities sets to
            // the index in the sorted list. CustomGridSortFunc compares by subtraction, e.g.
            // serials 3 and 7 give -4, placing the first before the second.
            accessoryGrid.onCustomSort = CustomGridSortFunc;
        }

        /// <summary>
        /// グリッドのソートのための独自シリアルを使った比較
        /// </summary>
        private int CustomGridSortFunc(Transform a, Transform b){
            // Transformに付属しているControllerからシリアルを取得し、比較する(シリアルはItemControllerが保持している)
            return a.GetComponent<AccessorySelectorItemController>().serialNumber - b.GetComponent<AccessorySelectorItemController>().serialNumber;
        }

        /// <summary>
        /// 表示するアクセサリーを設定する。
        /// </summary>
        public void SetAccessoryEntities(List<AccessoryEntity> accessoryList, Func<AccessoryEntity, bool> judgeSelectableFunc = null, List<FilterAccessoryType> filterTypeList = null){
            // Ensures Initialize has run, so currentSortType holds the saved sort before the list
            // is sorted.
            CheckInitialize();
            // Sorting works on a copy, so the caller's list keeps its order; the entities
            // themselves are shared.
            accessoryEntityList = new List<AccessoryEntity>(accessoryList);
            this.judgeSelectableFunc = judgeSelectableFunc;
            SortAccessoryList(accessoryEntityList, currentSortType);

            if(itemList == null){
                itemList = new List<AccessorySelectorItemController>();
            }
            if(selectedItemList == null){
                selectedItemList = new List<AccessorySelectorItemController>();
            }
            // Earlier selections are dropped on every call; ExecuteSort restores them afterwards
            // in multi-select mode.
            selectedItemList.Clear();

            // アイテム数が足りなければ Prefabからインスタンスを生成して追加
            for(int i=itemList.Count; i<accessoryEntityList.Count; i++){
                AccessorySelectorItemController item = CreateAccessoryItem();
                itemList.Add(item);
            }

            if (filterTypeList == null) {
                filterTypeList = new List<FilterAccessoryType>();
            }

            // 各アイテムを初期化する
            for(int i=0; i<accessoryEntityList.Count; i++){
                // Items detached by an earlier filter are moved back under the grid before use.
                if(itemList[i].transform.parent != accessoryGrid.transform){
                    itemList[i].transform.parent = accessoryGrid.transform;
                }
                

                itemList[i].gameObject.SetActive(true);

                // 効果絞り込みがある場合は指定されたもの以外を表示しない
                if (filterTypeList.Count != 0 && !IsShowAccessory(accessoryEntityList[i], filterTypeList)) {
                    // A filtered-out item leaves the grid and is deactivated, so Reposition skips
                    // it and the empty-state count below ignores it. It is still initialized, so
                    // it keeps its data and serial.
                    itemList[i].transform.parent = null;
                    itemList[i].gameObject.SetActive(false);
                }

                // ひとつ表示
                itemList[i].Init(accessoryEntityList[i], IsInitialSelectable(accessoryEntityList[i]), i);
                itemList[i].SetSelected(false);
            }

            // 使用されなかったアイテムを非表示にする
            for (int i = accessoryEntityList.Count; i < itemList.Count; i++) {
                // Leftover reused items stay under the grid but inactive.
                itemList[i].gameObject.SetActive(false);
            }


            // Gridを並び換える。
            accessoryGrid.Reposition();

            ResetScrollPosition();

            // グリッド内にアクセサリーが一つもない場合は何もないよ表示
            if(nothingMessage == null){
                return;
            }
            // GetComponentsInChildren without includeInactive counts only active thumbnails, i.e.
            // those that passed the filter.
            if(accessoryGrid.GetComponentsInChildren<AccessorySelectorItemController>().Length == 0){
                nothingMessage.gameObject.SetActive(true);

                string message = string.Empty;

                // 所持アクセサリーが0枚だった場合と、絞込によって1枚も表示していない時とではテキストを分ける
                if(accessoryList.Count == 0){
                    // An empty input means nothing is owned, so the sort button is disabled.
                    // Otherwise the filter hid everything, and the sort button stays usable so the
                    // filter can be changed.
                    message = "accessory_label_have_nothing_message";
                    if(showSortPopupButton != null) showSortPopupButton.isEnabled = false;
                }else{
                    message = "accessory_label_filter_nothing_message";
                    if(showSortPopupButton != null) showSortPopupButton.isEnabled = true;
                }

                nothingMessage.text = SingletonBehaviour<ExternalTextController>.Instance.GetText(message);
            }else{
                nothingMessage.gameObject.SetActive(false);
                if(showSortPopupButton != null) showSortPopupButton.isEnabled = true;
            }
        }

        /// <summary>
        /// 初期状態で選択できるかどうか
        /// </summary>
        private bool IsInitialSelectable(AccessoryEntity accessoryData){

            // 保護アクセサリーが選択不可能になっていて、保護されていれば選択不可
            if(this.lockedAccessoryUnselectable == true){
                // Rules are checked in order, and the first failing one returns false; the
                // caller's judgeSelectableFunc decides only when all built-in rules pass.
                if(accessoryData.Locked == true){
                    return false;
                }
            }

            // セットされているアクセサリーが選択不可能になっていて、セットされていれば選択不可
            if(this.setAccessoryUnselectable == true){
                if(accessoryData.Collect.card_collect_id != 0){
                    return false;
                }
            }

            // キャラ一致のアクセサリーが選択不可能になっている。カードが現在選択中で、かつキャラが一致しなければ選択不可
            if(this.unequippableAccessoryUnselectable == true){

                // CharaOnly は装備できる条件に制限がなければ null; 装備条件がキャラなら chara_id がセットされる
                if(accessoryData != null && accessoryData.CharaOnly != null && accessoryData.CharaOnly.chara_id != null){
                    
                    // 選択中カードあり
                    CardEntity selectedCardData = SupportAccessoryShareData.Instance.cardData;
                    // With no selected card, the character restriction is not applied.
                    if(selectedCardData != null){

                        // 選択中カードのキャラID
                        int nowSelectedCharaId = selectedCardData.Item.chara_id;

                        // 装備指定に今選択しているキャラのIDが含まれていればよい
                        bool find = false;
                        // The accessory passes if any listed character id equals the selected
                        // card's chara_id. E.g. ids {3, 5} with chara 5 pass, while ids {3, 4}
                        // with chara 5 make it unselectable.
                        foreach(long id in accessoryData.CharaOnly.chara_id){
                            if(id == nowSelectedCharaId){
                                find = true;
                            }
                        }

                        // 見つからなければ
                        if(find == false){
                            return false;
                        }
                    }
                }
            }

            // 呼び出しもとで設定した外部条件で禁止されたら選択不可
            if(this.judgeSelectableFunc != null){
                // Without a caller function, every accessory that passed the rules above is
                // selectable.
                return this.judgeSelectableFunc(accessoryData);
            }else{
                return true;
            }
        }

        /// <summary>
        /// Item(1枚分の表示器)を生成して初期化、管理下に追加する
        /// </summary>
        private AccessorySelectorItemController CreateAccessoryItem(){
            // itemPrefab から Item を生成
            GameObject itemGameObj = NGUITools.AddChild(accessoryGrid.gameObject, itemPrefab);
            itemGameObj.transform.localScale = new Vector3(itemScale, itemScale, 0.0f);

            // Item のコントローラを取得、タップイベント登録
            AccessorySelectorItemController item = itemGameObj.GetComponent<AccessorySelectorItemController>();
            // Handlers are attached only when an item is created, and reused items keep them, so
            // no handler is added twice.
            item.OnSelected += OnSelectAccessoryItemController;
            item.OnLongTap += (AccessorySelectorItemController obj) =>{
                if(OnLongTapAccessory != null){
                    OnLongTapAccessory(obj.accessoryData);
                }
            };

            return item;
        }

        /// <summary>
        /// サムネイルをタップ選択した時に呼び出される
        /// </summary>
        private void OnSelectAccessoryItemController(AccessorySelectorItemController itemController){
            // 単独選択
            if(multiSelectMode == false){
                // With marks enabled, every item is set so that only the tapped one is selected;
                // SetSelected ignores unselectable items. The single-selection event fires even
                // when marks are off.
                if(showSelectedMark == true){
                    foreach(AccessorySelectorItemController item in itemList){
                        item.SetSelected(item == itemController);
                    }
                }
                if(OnSelectSingleAccessory != null){
                    OnSelectSingleAccessory(itemController.accessoryData);
                }
            }
            // 複数選択
            else{
                // 選択中状態を反転する
                itemController.SwapSelected();

                // The state is read back after the swap, which keeps selectedItemList in step with
                // the item.
                bool selected = itemController.IsSelected();
                // 切り替わって選択中状態になったか非選択中状態になったか判定、変数管理している選択中リストに反映
                if(selected == true){
                    selectedItemList.Add(itemController);
                }else{
                    selectedItemList.Remove(itemController);
                }

                // 最大選択数を区切っている場合は、一杯になったら選択不可能にする
                if(maxSelectCount > 0){
                    // 選択中状態
                    if(selected && selectedItemList.Count >= maxSelectCount){
                        // Reaching the limit, e.g. the third pick with maxSelectCount 3, grays out
                        // every unselected active item; selected items ignore SetSelectable and
                        // stay selected.
                        SetSelectableAll(false, false);
                    }

                    // 選択してた項目が外れて、制限を下回ったら他を選択可能にする
                    if(!selected && selectedItemList.Count < maxSelectCount){
                        // Dropping below the limit, e.g. back to 2 of 3, makes the other items
                        // selectable again; initially unselectable items stay grayed.
                        SetSelectableAll(true, false);
                    }
                }

                if(OnChangeSelection != null){
                    OnChangeSelection(GetSelectedAccessoryDataList());
                }
            }
        }

        /// <summary>
        /// 選択中のアクセサリーエンティティリストを返す
        /// </summary>
        public List<AccessoryEntity> GetSelectedAccessoryDataList(){
            // A fresh list is built on each call, so callers can keep or change it without
            // affecting selectedItemList.
            List<AccessoryEntity> result = new List<AccessoryEntity>();

            // 選択しているアクセサリーのデータリストを作って返す
            foreach(AccessorySelectorItemController selectedItem in selectedItemList){

                // AccessoryEntityが取れなかったら追加しない
                if(selectedItem.accessoryData != null){
                    result.Add(selectedItem.accessoryData);
                }
            }

            return result;
        }

        /// <summary>
        /// 複数選択モードのとき、選択済み状態のものをすべて選択解除する
        /// </summary>
        public void UnselectAll(){
            // 選択リストの状態を更新する
            foreach(AccessorySelectorItemController itemController in selectedItemList){
                // selectedItemList is only read in this loop and cleared afterwards, so it is not
                // modified while it is being iterated.
                itemController.SetSelected(false);
            }

            // すべての項目を選択可能状態に
            foreach(AccessorySelectorItemController itemController in itemList){
                // Restores items grayed by the selection limit; SetSelectable leaves initially
                // unselectable items alone.
                itemController.SetSelectable(true);
            }

            // 選択リストを空にする、選択リストが空であることが唯一選択可能を保証する状態
            selectedItemList.Clear();

            // 呼びだしもとに選択状態変化を伝える
            if(OnChangeSelection != null){
                OnChangeSelection(GetSelectedAccessoryDataList());
            }
        }

        /// <summary>
        /// アイテムをまとめて選択可能もしくは不可能にする。
        /// これは操作単位内にだけ適用され、次の操作単位(SetAccessoryEntities()呼び出しなど)で変化前の状態(selectable UI=on)に戻される。
        /// 注) 
        /// ここでのまとめ選択不可は最大選択数を意識したもので、操作単位の途中で以下の変更を行っても選択可能状態に戻してはいけない。
        /// 保護状態にあるアクセサリーは選択不可能になっていて、
        /// ある保護状態アクセサリーが選択対象(セット対象のカード・guest_idなど)からは選択不可の状態に変更されたとき、
        /// この関数を消費コストの最大値の設定とタイミングがあってないと 戻し時の禁止状態 が覆されている可能性がある
        /// </summary>
        public void SetSelectableAll(bool selectable, bool forceUnselect){

            // 選択を解除してから設定するオプション
            if(forceUnselect == true){
                // Unselecting first clears the list and raises OnChangeSelection before the bulk
                // change.
                UnselectAll();
            }

            foreach(AccessorySelectorItemController itemController in itemList){
                // Inactive items, such as those hidden by a filter or left over from reuse, are
                // skipped.
                if(itemController.gameObject.activeSelf == true){
                    itemController.SetSelectable(selectable);
                }
            }
        }

        /// <summary>
        /// アクセサリーリストの中で、同じものか判定してリスト・画像を更新する
        /// </summary>
        public void UpdateAccessoryData(AccessoryEntity accessoryData){
            // 操作するデータのアイテムを探す
            foreach(AccessorySelectorItemController item in itemList){
                // IsSameAs decides the match. Selectability is recomputed from the new data
                // because a lock or equip change can alter it.
                if(accessoryData.IsSameAs(item.accessoryData)){

                    // データを更新して
                    bool selectable = IsInitialSelectable(accessoryData);
                    // Init resets the selection and keeps the existing serial, so the item's place
                    // in the grid does not move.
                    item.Init(accessoryData, selectable, item.GetComponent<AccessorySelectorItemController>().serialNumber);
                    int selectedIndex = selectedItemList.IndexOf(item);

                    // 選択中リストに入っていたら選択不可になったかどうか判定して、不可になった場合はリストから消す
                    // (リストから消した時点で、選択不可状態フラグがおちるため)
                    if(selectedIndex != -1){
                        // Init cleared the selection, so an item that is still selectable is
                        // selected again to match selectedItemList. An item that is no longer
                        // selectable is removed from the list, and listeners are told.
                        if(selectable == true){
                            item.SetSelected(true);
                        }else{
                            selectedItemList.Remove(item);
                            if(OnChangeSelection != null){
                                OnChangeSelection(GetSelectedAccessoryDataList());
                            }
                        }
                    }
                    break;
                }
            }

            // データリストを更新する
            for(int i=0; i<accessoryEntityList.Count; i++){
                // The stored entity is replaced too, so the next sort or SetAccessoryEntities call
                // uses the new data.
                if(accessoryData.IsSameAs(accessoryEntityList[i])){
                    accessoryEntityList[i] = accessoryData;
                }
            }
        }

        // スクロールバーの位置をリセット
        public void ResetScrollPosition(){
            if(null != scrollView){
                scrollView.ResetPosition();
            }
        }

        // ソートを行う
        public bool ExecuteSort(SortAccessoryType sortType, List<FilterAccessoryType> filterTypeList){
            // The sort type is stored before rebuilding because SetAccessoryEntities sorts by
            // currentSortType.
            currentSortType = sortType;
            if (null != sortPopup){
                sortPopup.SetSortType(currentSortType);
            }

            // ソートしたら選択状態が解除されてしまうので対応

            // ソート前に選択中状態だったものを記録しておく
            List<AccessoryEntity> selectedList = GetSelectedAccessoryDataList();

            // ソートを行う
            SortAccessoryList(accessoryEntityList, sortType);

            // ソート済みのEntityでSetAccessoryと同じことをする
            SetAccessoryEntities(accessoryEntityList, judgeSelectableFunc, filterTypeList);

            ResetScrollPosition();


            // 単数選択ならここで終了
            if(multiSelectMode == false){
                // Single-select mode restores no selection after the rebuild.
                return true;
            }

            // ソート後の配列で、選択状態だったものを再度選択状態にする
            foreach(AccessorySelectorItemController item in itemList){
                // Entities are matched by reference. The rebuild reuses the same objects, so items
                // selected before the sort are found again, and each match is removed from
                // selectedList so it is applied once.
                AccessoryEntity accessory = item.accessoryData;

                // ソート前のアイテムの選択状態リストを見て
                for(int i=0; i<selectedList.Count; i++){
                    // 選択中だったものだったら
                    if(accessory == selectedList[i]){
                        item.SetSelected(true);
                        selectedItemList.Add(item);
                        selectedList.RemoveAt(i);
                        break;
                    }
                }
            }

            // Reapplies the limit, because SetAccessoryEntities made every item selectable again.
            if(maxSelectCount > 0 && selectedItemList.Count >= maxSelectCount){
                SetSelectableAll(false, false);
            }

            return true;
        }

        /// <summary>
        /// アクセサリーをソートする
        /// </summary>
        private void SortAccessoryList(List<AccessoryEntity> targetAccessoryList, SortAccessoryType sortType){

            AccessoryDataUtility.SortConditionType condition;
            AccessoryDataUtility.SortOrderType order;

            // ソートの仕方でソートする条件と順序を変換する
            switch(sortType){
            // Maps the popup choice to a condition and an order, e.g. latestGet becomes GET_TIME
            // descending; any other value falls back to no condition, ascending.
            case SortAccessoryType.latestGet:
                condition = AccessoryDataUtility.SortConditionType.GET_TIME;
                order = AccessoryDataUtility.SortOrderType.DESCENDANT;
                break;
            case SortAccessoryType.pastGet:
                condition = AccessoryDataUtility.SortConditionType.GET_TIME;
                order = AccessoryDataUtility.SortOrderType.ASCENDANT;
                break;
            case SortAccessoryType.rareliryHigh:
                condition = AccessoryDataUtility.SortConditionType.RARE;
                order = AccessoryDataUtility.SortOrderType.DESCENDANT;
                break;
            case SortAccessoryType.rarelityLow:
                condition = AccessoryDataUtility.SortConditionType.RARE;
                order = AccessoryDataUtility.SortOrderType.ASCENDANT;
                break;
            default :
                condition = AccessoryDataUtility.SortConditionType.none;
                order = AccessoryDataUtility.SortOrderType.ASCENDANT;
                break;
            }

            // アクセサリーデータをソートする
            AccessoryDataUtility.SortAccessoryList(accessoryEntityList, condition, order);
        }

        /// <summary>
        /// アクセサリーの絞込み 表示するならtrue 表示しない場合はfalse
        /// </summary>
        private bool IsShowAccessory(AccessoryEntity accessory, List<FilterAccessoryType> filterTypeList) {
            // Every chosen filter must match. A list holding both HP and Pow hides every
            // accessory, because an effect has a single TargetParamType.
            foreach (FilterAccessoryType filterType in filterTypeList) {
                switch (filterType) {
                    case FilterAccessoryType.HP:
                        if (accessory.Item.effect.TargetParamType != CardParamType.HP) {
                            return false;
                        }
                        break;

                    case FilterAccessoryType.Pow:
                        if (accessory.Item.effect.TargetParamType != CardParamType.POW) {
                            return false;
                        }
                        break;

                    case FilterAccessoryType.Tec:
                        if (accessory.Item.effect.TargetParamType != CardParamType.TEC) {
                            return false;
                        }
                        break;

                    case FilterAccessoryType.Spd:
                        if (accessory.Item.effect.TargetParamType != CardParamType.SPD) {
                            return false;
                        }
                        break;
                }
            }
            // Filter types without a case leave the accessory shown.
            return true;
        }
    }
}
