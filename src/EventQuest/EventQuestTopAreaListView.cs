/*
 * Area selection list on the quest top. Initialize stores the top unit, sets up the group list and
 * confirm popup, and clears old cells. SetAreaDataList then fills a pool of cells that grows when
 * needed and hides the cells it does not use. A tapped cell opens the confirm popup, and its
 * OnConfirm event, subscribed only while this view is active, sends the chosen area id to the unit
 * and closes the list. The group button requests the group list from the server first, then shows
 * it.
 */
using EventQuest;
using System.Collections.Generic;
using UnityEngine;

namespace EventQuest
{
    /// <summary>
    /// エリアリストView（クエストエリアを選択するリスト画面）
    /// クエストトップView(EventQuestTopView)から利用されます.
    /// </summary>
    public class EventQuestTopAreaListView : AttachUnitChildBehaviour
    {
        /// <summary>エリア一覧を表示するリストのスクロールビューコンポーネント</summary>
        [Header("スクロールビュー")]
        [SerializeField]
        private UIScrollView scrollView;

        /// <summary>エリアリストのGrid</summary>
        [Header("オブジェクトを並べるGrid")]
        [SerializeField]
        private UIGrid listGrid;

        /// <summary>エリアに対応するCellPrefab</summary>
        [Header("エリア１つ表示オブジェクトのPrefab")]
        [SerializeField]
        private GameObject cellPrefab;

        /// <summary>
        /// Closes the list without choosing an area.
        /// </summary>
        [SerializeField, Header("キャンセルボタン")]
        private UIButton cancelButton;

        /// <summary>
        /// Its visibility is set from outside through ShowAreaGroupButton.
        /// </summary>
        [SerializeField, Header("エリアグループ一覧ボタン")]
        private UIButton areaGroupButton;


        /// <summary>エリアグループを一覧するView</summary>
        [Header("エリアグループ一覧コントローラー")]
        [SerializeField]
        private EventQuestAreaGroupListView areaGroupController;

        /// <summary>
        /// Raises OnConfirm with the area given to it in OnSelectedArea.
        /// </summary>
        [SerializeField, Header("エリア選択確認画面")]
        private EventQuestAreaConfirmView areaConfirmPopup;

        /// <summary>
        /// Cell pool, created on first use. Its length only grows until Initialize clears it.
        /// </summary>
        private List<EventQuestAreaListCell> cellList;

        /// <summary>
        /// Used to check whether the event can be played and to send the chosen area.
        /// </summary>
        private EventQuestTopUnit topUnit;

        /// <summary>
        /// The button handlers are set once here, and they read topUnit when tapped.
        /// </summary>
        private void Start()
        {
            EventDelegate.Set(cancelButton.onClick, () =>
            {
                this.gameObject.SetActive(false);
            });

            EventDelegate.Set(areaGroupButton.onClick, () =>
            {
                // The request carries the quest id from shared data.
                var requestData = new EventQuestAreaGroupRequestData(EventQuestTopSharedData.Instance.questId);
                DoRequest("quest_area_group_list_api", requestData, (ApiRequest.Response response) =>
                {
                    var responseData = TryGetJsonToObject<EventQuestAreaGroupResponseData>(response.data);
                    // An unreadable response leaves the list as it is.
                    if (responseData == null)
                    {
                        return;
                    }

                    // When the event can no longer be played, the area list closes instead of
                    // showing groups.
                    if (!topUnit.WrapCheckEventPlayable(responseData.quest_common, false))
                    {
                        this.gameObject.SetActive(false);
                        return;
                    }

                    areaGroupController.SetAreaGroupList(responseData.area_group_info);
                    areaGroupController.gameObject.SetActive(true);
                    // The position is reset after activation, so the group list opens at its
                    // start.
                    areaGroupController.ResetListPosition();

                });
            });
        }

        private void OnEnable()
        {
            // Subscribing in OnEnable and unsubscribing in OnDisable keeps exactly one handler
            // while the view is active. Confirmations while it is hidden are not handled here.
            areaConfirmPopup.OnConfirm += OnConfirmArea;
        }

        private void OnDisable()
        {
            areaConfirmPopup.OnConfirm -= OnConfirmArea;
        }

        /// <summary>
        /// Call this before SetAreaDataList.
        /// </summary>
        public void Initialize(EventQuestTopUnit topUnit)
        {
            this.topUnit = topUnit;

            // エリアグループViewと、確認画面の初期化
            areaGroupController.Initialize(topUnit);

            // 初期化直後はまだエリア情報を持っていないので、表示されているCellは削除する
            foreach (var child in listGrid.GetChildList())
            {
                // Detached before Destroy, because Destroy only takes effect at the end of the
                // frame. The grid then stops listing the old cells at once.
                child.parent = null;
                Destroy(child.gameObject);
            }

            areaConfirmPopup.Initialize();

            // The destroyed cells must also leave the pool, or SetAreaDataList would try to reuse
            // them.
            if (cellList != null)
            {
                cellList.Clear();
            }
        }

        /// <summary>
        /// Example: with 3 pooled cells and 5 areas, 2 cells are created and all 5 are filled. A
        /// later call with 2 areas fills 2 cells and hides the third, with no new cells made.
        /// </summary>
        public void SetAreaDataList(List<EventQuestAreaEntity> areaDataList)
        {
            if (cellList == null)
            {
                cellList = new List<EventQuestAreaListCell>();
            }

            // サーバーから取得したエリア数
            var count = areaDataList != null ? areaDataList.Count : 0;

            // A null or empty list hides the whole grid. The pooled cells keep their old data.
            if (count > 0)
            {
                listGrid.gameObject.SetActive(true);

                // Cellが足りなければ新規作成
                for (var i = cellList.Count; i < count; ++i)
                {
                    // New cells are added under the grid by CreateCell, so the pool and the grid
                    // stay in the same order.
                    cellList.Add(CreateCell());
                }

                for (var i = 0; i < count; ++i)
                {
                    cellList[i].gameObject.SetActive(true);
                    cellList[i].SetAreaData(areaDataList[i]);
                }

                // 余ったCellは非表示にする
                for (var i = count; i < cellList.Count; ++i)
                {
                    cellList[i].gameObject.SetActive(false);
                }

                // Relays out the grid so hidden cells leave no gaps.
                listGrid.Reposition();
            }
            else
            {
                listGrid.gameObject.SetActive(false);
            }

            // Runs in both branches, so each refill starts scrolled to the top.
            scrollView.ResetPosition();
        }

        /// <summary>
        /// Cell作成
        /// </summary>
        /// <returns></returns>
        private EventQuestAreaListCell CreateCell()
        {
            // Cell作成
            var cellObject = NGUITools.AddChild(listGrid.gameObject, cellPrefab);
            // The prefab must carry an EventQuestAreaListCell component.
            var areaCell = cellObject.GetComponent<EventQuestAreaListCell>();

            // 選択時に、エリア選択確認ダイアログを表示する処理を設定
            areaCell.OnSelected = (EventQuestAreaEntity areaData) =>
            {
                // The cell passes its current areaData, so a reused cell reports its latest area.
                OnSelectedArea(areaData);
            };
            // Init registers the button handler, after OnSelected is set.
            areaCell.Init();

            return areaCell;
        }

        /// <summary>
        /// Cell選択
        /// </summary>
        /// <param name="areaData"></param>
        private void OnSelectedArea(EventQuestAreaEntity areaData)
        {
            // エリア確認画面を表示
            areaConfirmPopup.SetData(areaData);
            // SetData runs before the popup is shown, so it opens with this area.
            areaConfirmPopup.gameObject.SetActive(true);
        }

        /// <summary>
        /// エリア選択確定
        /// </summary>
        /// <param name="areaData"></param>
        private void OnConfirmArea(EventQuestAreaEntity areaData)
        {
            // The confirm popup closes before the selection request is sent.
            areaConfirmPopup.gameObject.SetActive(false);

            // 選択したエリアをサーバーに記録
            topUnit.ExecuteAreaSelect(areaData.area_id);

            // エリアリストウィンドウを閉じる
            this.gameObject.SetActive(false);
        }

        /// <summary>
        /// true shows the area group button and false hides it.
        /// </summary>
        public void ShowAreaGroupButton(bool isActive)
        {
            areaGroupButton.gameObject.SetActive(isActive);
        }

        /// <summary>
        /// Scrolls back to the start without changing the cells.
        /// </summary>
        public void ResetListPosition()
        {
            scrollView.ResetPosition();
        }
    }
}
