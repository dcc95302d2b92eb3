/*
 * Present box screen: the present list comes with the scene's pre-request, and every reply of that
 * API, from the first fetch or from receiving a row, goes through OnPresentBoxResponse, which
 * stores the rows and switches to the list tab. The history tab fetches its own list on each tap.
 * itemList, historyList and isHistoryTab are the state ShowRows reads; it rebuilds the rows from
 * scratch whenever the tab, the data or the filter changes, keeping only rows whose category
 * passes IsShown.
 */
#pragma warning disable 0649

using System.Collections.Generic;
using UnityEngine;

namespace EvrelioPresentBox
{
    /// <summary>
    /// プレゼントボックス画面ユニット. Fetches the presents when the scene starts, receives a row
    /// through its button, shows the history on its tab and filters the rows.
    /// </summary>
    public class PresentBoxUnit : AttachUnitBehaviour
    {
        private const string PRESENT_BOX_API = "present_box_api";
        private const string PRESENT_BOX_HISTORY_API = "present_box_history_api";

        [SerializeField, Header("List")]
        private UIGrid listGrid;

        [SerializeField]
        private GameObject listItemPrefab;

        [SerializeField, Header("Filter")]
        private PresentBoxFilterController filterController;

        [SerializeField]
        private UILabel filterLabel;

        /// <summary>
        /// Empty rather than null, so ShowRows has nothing to iterate before the first reply.
        /// </summary>
        private PresentBoxItemListData[] itemList = new PresentBoxItemListData[0];
        private PresentBoxHistoryListData[] historyList = new PresentBoxHistoryListData[0];
        private bool isHistoryTab;
        private List<PresentBoxListController> rows = new List<PresentBoxListController>();

        public override void OnExclusion()
        {
            base.OnExclusion();
            filterLabel.text = filterController.currentFilterType.GetFilterName();
            // A filter change keeps the current tab and only redraws it.
            filterController.OnFilterPresent = (type) =>
            {
                filterLabel.text = type.GetFilterName();
                ShowRows();
            };
            OffExclusion();
        }

        public override void PreRequest(ApiRequest request)
        {
            // No present id is passed here, unlike OnReceiveButton; the reply is handled the same
            // way.
            base.AddPreRequest(request, PRESENT_BOX_API, new PresentBoxApiRequestData(null, null), OnPresentBoxResponse);
        }

        /// <summary>
        /// 一覧タブ
        /// </summary>
        public void OnListTabButton()
        {
            isHistoryTab = false;
            ShowRows();
        }

        /// <summary>
        /// 履歴タブ
        /// </summary>
        public void OnHistoryTabButton()
        {
            DoRequest(PRESENT_BOX_HISTORY_API, null, (response) =>
            {
                PresentBoxHistoryApiResponseData responseData = this.TryGetJsonToObject<PresentBoxHistoryApiResponseData>(response.data);
                // An unreadable reply leaves the current tab and its rows as they were.
                if (null == responseData)
                {
                    return;
                }
                // A missing list becomes empty, so ShowRows never iterates null.
                historyList = responseData.item_list ?? new PresentBoxHistoryListData[0];
                isHistoryTab = true;
                ShowRows();
            });
        }

        /// <summary>
        /// 受け取り: the same API with the row's id; the reply carries the result and the rows left.
        /// </summary>
        private void OnReceiveButton(int presentId)
        {
            DoRequest(PRESENT_BOX_API, new PresentBoxApiRequestData(new int[] { presentId }, null), OnPresentBoxResponse);
        }

        private void OnPresentBoxResponse(ApiRequest.Response response)
        {
            PresentBoxApiResponseData responseData = this.TryGetJsonToObject<PresentBoxApiResponseData>(response.data);
            if (null == responseData)
            {
                return;
            }
            // The result popup shows only when the reply carries receive_status; its text gives
            // the count received on success and the failure text otherwise.
            if (null != responseData.receive_status)
            {
                ExternalTextController text = SingletonBehaviour<ExternalTextController>.Instance;
                PopupUtility.ShowOKOnlyMessagePopup(
                    text.GetText("presentbox_label_receive_title"),
                    responseData.receive_status.result
                        ? string.Format(text.GetText("presentbox_template_receive_result"), responseData.receive_status.count)
                        : text.GetText("presentbox_label_receive_failed"));
            }
            itemList = responseData.item_list ?? new PresentBoxItemListData[0];
            // Every reply of this API returns to the list tab, even if history was shown.
            isHistoryTab = false;
            ShowRows();
        }

        /// <summary>
        /// Rebuilds the rows of the shown tab that pass the filter. History rows have no receive button.
        /// </summary>
        private void ShowRows()
        {
            foreach (PresentBoxListController row in rows)
            {
                // Unparented before Destroy, which is deferred to the end of the frame, so the
                // Reposition below lays out only the new rows.
                row.transform.parent = null;
                Destroy(row.gameObject);
            }
            rows.Clear();

            if (isHistoryTab)
            {
                foreach (PresentBoxHistoryListData data in historyList)
                {
                    if (IsShown(data.category_type))
                    {
                        PresentBoxListController row = AddRow();
                        row.SetListData(data);
                        // History rows are read-only, so their receive button is hidden instead of
                        // bound.
                        row.reciptButton.gameObject.SetActive(false);
                    }
                }
            }
            else
            {
                foreach (PresentBoxItemListData data in itemList)
                {
                    if (IsShown(data.category_type))
                    {
                        PresentBoxListController row = AddRow();
                        row.SetListData(data);
                        // Copied into a local so each row's closure holds its own id.
                        int presentId = data.present_id;
                        EventDelegate.Set(row.reciptButton.onClick, new EventDelegate.Callback(() => OnReceiveButton(presentId)));
                    }
                }
            }
            listGrid.Reposition();
        }

        private PresentBoxListController AddRow()
        {
            // Each row is tracked in rows so the next ShowRows can destroy it.
            PresentBoxListController row = NGUITools.AddChild(listGrid.gameObject, listItemPrefab).GetComponent<PresentBoxListController>();
            rows.Add(row);
            return row;
        }

        /// <summary>
        /// The filter types follow the category numbers (6=>Member,7=>Accessories,8=>Craft); Other
        /// takes every category after Craft.
        /// </summary>
        private bool IsShown(int categoryType)
        {
            PresentFilterType type = filterController.currentFilterType;
            // For example, with Other selected, category 9 matches by number and 12 by coming
            // after Craft (8); category 8 shows only under Craft or All.
            return type == PresentFilterType.All
                || (int)type == categoryType
                || (type == PresentFilterType.Other && categoryType > (int)PresentFilterType.Craft);
        }
    }
}
