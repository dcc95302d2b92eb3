/*
 * Runs a shop popup where the player spends exchange coin on story points, BP or AP recovery
 * drinks, battle tickets, or more card or accessory capacity. OpenPopup stores the chosen mode and
 * then builds its view from the cached ShopUnit.shopUnit.resShopListData. The four list modes fill
 * a grid of rows, and each row calls back an Exchange* method that fills the confirmation panel.
 * The two extend modes skip the list and fill the confirmation panel directly from their single
 * entry. A YES confirmation sends the request through ShopUnit, and ExchangeResult parses the
 * reply, shows the result panel and writes the server's new counts back into the shared cache.
 * userExchangeType, set once per OpenPopup, later decides whether a NO or a closed result panel
 * returns to the list or destroys the whole popup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DataHolder;

namespace Shop
{
    public class UseExchangeCoinItemPopupController : MonoBehaviour
    {
        /// <summary>
        /// Shape that LitJson fills from the exchange API reply in ExchangeResult, so each field
        /// name has to match its JSON key exactly or the value stays at its default.
        /// </summary>
        private class ExchangeItemApiResponse
        {
            /// <summary>
            /// ExchangeResult treats 1 as success; every other value, including a missing key that
            /// leaves it at 0, shows the error popup with result_str.
            /// </summary>
            public int exchange_status;
            public ExchangeResultData result_data;
            public UserData user_data;

            /// <summary>
            /// Before and after values are copied unchanged into the result panel; the category
            /// string also becomes the argument of the result title template.
            /// </summary>
            public class ExchangeResultData
            {
                public string result_str;
                public string category_str;
                public int before_count;
                public int after_count;
                public int before_exchange_coin;
                public int after_exchange_coin;
            }

            /// <summary>
            /// Server-side counts after the exchange; on success six of them overwrite the matching
            /// fields of the cached shop user data.
            /// </summary>
            public class UserData
            {
                public int story_point;
                public int card_max_count;
                public int accessory_max_count;
                public int bp_recovery_drink;
                public int ap_recovery_drink;
                public int battle_ticket;
                public bool is_input_birthday;
            }
        }

        /// <summary>
        /// Passed as the API name to ShopUnit.ExchangeRequest, and its reply is routed to
        /// ExchangeResult.
        /// </summary>
        private const string EXCHANGE_ITEM_API = "exchange_item_api";
        private const string EXCHANEG_ITEM_API_KEY_EXCHANGE_STATUS = "exchange_status";

        /// <summary>
        /// Selects the mode: STORY_POINT, BP_RECOVERY_ITEM, AP_RECOVERY_ITEM and BATTLE_TICKET show
        /// a selectable list, while CARD_LIST_EXTEND and ACCESSORY_EXTEND go straight to the
        /// confirmation panel.
        /// </summary>
        public enum UseExchangeType
        {
            STORY_POINT = 0,
            CARD_LIST_EXTEND = 1,
            ACCESSORY_EXTEND = 2,
            BP_RECOVERY_ITEM = 3,
            AP_RECOVERY_ITEM = 4,
            BATTLE_TICKET = 5,
        }

        /// <summary>
        /// Written only by OpenPopup and read by ExchangeResult, ExchangeResultPopupEnd and
        /// OnExchangeConfirmResult, so those callbacks act on the mode of the most recent OpenPopup
        /// call.
        /// </summary>
        private UseExchangeType userExchangeType;

        /// <summary>
        /// Three mutually exclusive views; ActiveExchangePanel and ActiveResultPanel always leave
        /// at most one of them active.
        /// </summary>
        [SerializeField, Header("PopupTypePanels")]
        private GameObject listPanel;
        [SerializeField]
        private GameObject exchangePanel;
        [SerializeField]
        private GameObject resultPanel;

        /// <summary>
        /// Cloned once per list entry; the clone must carry a UseExchangeCoinItemController,
        /// because the GetComponent result is used without a null check.
        /// </summary>
        [SerializeField, Header("Prefab")]
        private GameObject itemObjectPrefab;

        [SerializeField, Header("ListPanel")]
        private UIScrollView scrollView;
        [SerializeField]
        private UIGrid grid;
        [SerializeField]
        private UIScrollBar scrollBar;
        /// <summary>
        /// Shown instead of listObject whenever the data for the current list is missing or empty.
        /// </summary>
        [SerializeField]
        private UILabel listNothingMessage;
        [SerializeField]
        private GameObject listObject;
        [SerializeField]
        private UILabel listTitle;
        [SerializeField]
        private UILabel itemTitle;
        /// <summary>
        /// Shows the player's current amount of the item being listed; ExchangeResult refreshes it
        /// from the server reply after a successful exchange.
        /// </summary>
        [SerializeField]
        private UILabel itemLabel;

        [SerializeField, Header("ExchangePanel")]
        private UseExchangePanel exchangePanelCtrl;

        [SerializeField, Header("ResultPanel")]
        private UseExchangeResultPanel resultPanelCtrl;

        /// <summary>
        /// Entry point for the popup; call it once after instantiation with the mode to show.
        /// </summary>
        public void OpenPopup(UseExchangeType type)
        {
            GetUseExchangeCoinList();
            // Stored before dispatch so the confirmation and result callbacks that run later can
            // branch on it.
            userExchangeType = type;

            switch (userExchangeType)
            {
                case UseExchangeType.STORY_POINT:
                    SetStoryPointItemList();
                    // List modes fill the list and then show the list panel; this runs even when
                    // the list turned out empty, so the nothing message is what the player sees.
                    ActiveExchangePanel(false);
                    break;
                case UseExchangeType.CARD_LIST_EXTEND:
                    // Extend modes set up their own panels and may destroy the popup, so no panel
                    // switch follows them here.
                    SetCardListExtend();
                    break;
                case UseExchangeType.ACCESSORY_EXTEND:
                    SetAccessoryExtend();
                    break;
                case UseExchangeType.BP_RECOVERY_ITEM:
                    SetBpRecoveryItemList();
                    ActiveExchangePanel(false);
                    break;
                case UseExchangeType.AP_RECOVERY_ITEM:
                    SetApRecoveryItemList();
                    ActiveExchangePanel(false);
                    break;
                case UseExchangeType.BATTLE_TICKET:
                    SetBattleTicketItemList();
                    ActiveExchangePanel(false);
                    break;
            }
        }

        private void GetUseExchangeCoinList()
        {
        }

        /// <summary>
        /// true shows only the confirmation panel and false shows only the list; the result panel
        /// is hidden in both cases.
        /// </summary>
        private void ActiveExchangePanel(bool isExchange)
        {
            listPanel.SetActive(false == isExchange);
            exchangePanel.SetActive(true == isExchange);
            resultPanel.SetActive(false);
        }

        /// <summary>
        /// Shows only the result panel; called last in the success branch of ExchangeResult, after
        /// the result data has been set.
        /// </summary>
        private void ActiveResultPanel()
        {
            listPanel.SetActive(false);
            exchangePanel.SetActive(false);
            resultPanel.SetActive(true);
        }

        /// <summary>
        /// Resets the list to its visible state, sets titles from external text, and then either
        /// builds one row per story point entry or falls back to the nothing message.
        /// </summary>
        private void SetStoryPointItemList()
        {
            listNothingMessage.gameObject.SetActive(false);
            listObject.SetActive(true);
            listTitle.text = SingletonBehaviour<ExternalTextController>.Instance.GetText("shop_button_story_pt");
            itemTitle.text = SingletonBehaviour<ExternalTextController>.Instance.GetText("shop_label_current_story_pt");
            // The count label is set only when shop data exists; otherwise it keeps whatever text
            // it already had.
            if (ShopUnit.shopUnit.resShopListData != null)
                itemLabel.text = ShopUnit.shopUnit.resShopListData.user_data.story_point.ToString();

            // Any missing link in resShopListData, use_exchange_coin_list or story_point hides the
            // list and shows the nothing message.
            if (ShopUnit.shopUnit.resShopListData == null)
            {
                listNothingMessage.gameObject.SetActive(true);
                listObject.SetActive(false);
                return;
            }

            if (ShopUnit.shopUnit.resShopListData.use_exchange_coin_list == null)
            {
                listNothingMessage.gameObject.SetActive(true);
                listObject.SetActive(false);
                return;
            }

            if (null == ShopUnit.shopUnit.resShopListData.use_exchange_coin_list.story_point)
            {
                listNothingMessage.gameObject.SetActive(true);
                listObject.SetActive(false);
                return;
            }

            List<UseExchangeCoinItemList> storyPointList = ShopUnit.shopUnit.resShopListData.use_exchange_coin_list.story_point;

            // The grid is cleared before the empty check, so rows left from an earlier build do
            // not remain when the new list is empty.
            GridInit();

            if (storyPointList.Count <= 0)
            {
                listNothingMessage.gameObject.SetActive(true);
                listObject.SetActive(false);
                return;
            }

            for (int i = 0; i < storyPointList.Count; i++)
            {
                // Setting transform.parent keeps the world scale, so localScale is reset to 1
                // afterwards so that each row keeps the prefab's size inside the grid.
                GameObject itemObject = SingletonBehaviour<InstatiateController>.Instance.Instantiate(itemObjectPrefab);
                itemObject.SetActive(true);
                itemObject.transform.parent = grid.gameObject.transform;
                itemObject.transform.localScale = new Vector3(1f, 1f, 1f);

                // The row receives its index, its entry, the callback that opens the confirmation
                // panel for this mode, and the scroll view.
                itemObject.GetComponent<UseExchangeCoinItemController>().SetListData(i, storyPointList[i], ExchangeStoryPoint, scrollView);
            }

            // Lays out the new rows; it runs only when at least one row was added.
            grid.Reposition();
        }

        /// <summary>
        /// Same flow as the story point list, using the BP recovery drink count and list.
        /// </summary>
        private void SetBpRecoveryItemList()
        {
            listNothingMessage.gameObject.SetActive(false);
            listObject.SetActive(true);
            listTitle.text = SingletonBehaviour<ExternalTextController>.Instance.GetText("shop_label_bp_recovery_drink");
            itemTitle.text = SingletonBehaviour<ExternalTextController>.Instance.GetText("shop_label_have_bp_recovery_drink_count");
            if (ShopUnit.shopUnit.resShopListData != null)
                itemLabel.text = ShopUnit.shopUnit.resShopListData.user_data.bp_recovery_drink.ToString();
            // The short-circuit || checks each object before its field is read, so the order of
            // the three tests matters.
            if (ShopUnit.shopUnit.resShopListData == null || ShopUnit.shopUnit.resShopListData.use_exchange_coin_list == null || null == ShopUnit.shopUnit.resShopListData.use_exchange_coin_list.bp_recovery_drink_list)
            {
                listNothingMessage.gameObject.SetActive(true);
                listObject.SetActive(false);
                return;
            }

            List<UseExchangeCoinItemList> bpRecoveryDrinkList = ShopUnit.shopUnit.resShopListData.use_exchange_coin_list.bp_recovery_drink_list;

            GridInit();

            if (bpRecoveryDrinkList.Count <= 0)
            {
                listNothingMessage.gameObject.SetActive(true);
                listObject.SetActive(false);
                return;
            }

            for (int i = 0; i < bpRecoveryDrinkList.Count; i++)
            {
                GameObject itemObject = SingletonBehaviour<InstatiateController>.Instance.Instantiate(itemObjectPrefab);
                itemObject.SetActive(true);
                itemObject.transform.parent = grid.gameObject.transform;
                itemObject.transform.localScale = new Vector3(1f, 1f, 1f);

                itemObject.GetComponent<UseExchangeCoinItemController>().SetListData(i, bpRecoveryDrinkList[i], ExchangeBpRecoveryItem, scrollView);
            }

            grid.Reposition();
        }

        /// <summary>
        /// Same flow as the story point list, using the AP recovery drink count and list.
        /// </summary>
        private void SetApRecoveryItemList()
        {
            listNothingMessage.gameObject.SetActive(false);
            listObject.SetActive(true);
            listTitle.text = SingletonBehaviour<ExternalTextController>.Instance.GetText("shop_label_ap_recovery_drink");
            itemTitle.text = SingletonBehaviour<ExternalTextController>.Instance.GetText("shop_label_have_ap_recovery_drink_count");
            if (ShopUnit.shopUnit.resShopListData != null)
                itemLabel.text = ShopUnit.shopUnit.resShopListData.user_data.ap_recovery_drink.ToString();

            if (ShopUnit.shopUnit.resShopListData == null || ShopUnit.shopUnit.resShopListData.use_exchange_coin_list == null || null == ShopUnit.shopUnit.resShopListData.use_exchange_coin_list.ap_recovery_drink_list)
            {
                listNothingMessage.gameObject.SetActive(true);
                listObject.SetActive(false);
                return;
            }

            List<UseExchangeCoinItemList> apRecoveryDrinkList = ShopUnit.shopUnit.resShopListData.use_exchange_coin_list.ap_recovery_drink_list;

            GridInit();

            if (apRecoveryDrinkList.Count <= 0)
            {
                listNothingMessage.gameObject.SetActive(true);
                listObject.SetActive(false);
                return;
            }

            for (int i = 0; i < apRecoveryDrinkList.Count; i++)
            {
                GameObject itemObject = SingletonBehaviour<InstatiateController>.Instance.Instantiate(itemObjectPrefab);
                itemObject.SetActive(true);
                itemObject.transform.parent = grid.gameObject.transform;
                itemObject.transform.localScale = new Vector3(1f, 1f, 1f);

                itemObject.GetComponent<UseExchangeCoinItemController>().SetListData(i, apRecoveryDrinkList[i], ExchangeApRecoveryItem, scrollView);
            }

            grid.Reposition();
        }

        /// <summary>
        /// Same flow as the story point list, using the battle ticket count and list.
        /// </summary>
        private void SetBattleTicketItemList()
        {
            listNothingMessage.gameObject.SetActive(false);
            listObject.SetActive(true);
            listTitle.text = SingletonBehaviour<ExternalTextController>.Instance.GetText("shop_label_battle_ticket");
            itemTitle.text = SingletonBehaviour<ExternalTextController>.Instance.GetText("shop_label_have_battle_ticket_count");
            if (ShopUnit.shopUnit.resShopListData != null)
                itemLabel.text = ShopUnit.shopUnit.resShopListData.user_data.battle_ticket.ToString();

            if (ShopUnit.shopUnit.resShopListData == null || ShopUnit.shopUnit.resShopListData.use_exchange_coin_list == null || null == ShopUnit.shopUnit.resShopListData.use_exchange_coin_list.battle_ticket_list)
            {
                listNothingMessage.gameObject.SetActive(true);
                listObject.SetActive(false);
                return;
            }

            List<UseExchangeCoinItemList> battleTicketList = ShopUnit.shopUnit.resShopListData.use_exchange_coin_list.battle_ticket_list;

            GridInit();

            if (battleTicketList.Count <= 0)
            {
                listNothingMessage.gameObject.SetActive(true);
                listObject.SetActive(false);
                return;
            }

            for (int i = 0; i < battleTicketList.Count; i++)
            {
                GameObject itemObject = SingletonBehaviour<InstatiateController>.Instance.Instantiate(itemObjectPrefab);
                itemObject.SetActive(true);
                itemObject.transform.parent = grid.gameObject.transform;
                itemObject.transform.localScale = new Vector3(1f, 1f, 1f);

                itemObject.GetComponent<UseExchangeCoinItemController>().SetListData(i, battleTicketList[i], ExchangeBattleTicket, scrollView);
            }

            grid.Reposition();
        }

        /// <summary>
        /// Row callback for story point entries: builds the confirmation detail from the entry and
        /// the cached counts, then shows the confirmation panel.
        /// </summary>
        public void ExchangeStoryPoint(UseExchangeCoinItemList item)
        {
            // The after value is the cached count plus effect_point; for example, story_point 10
            // and effect_point 5 display "10" before and "15" after. The status name uses the
            // entry's display_item_name when present and falls back to the story point text
            // otherwise.
            UseExchangePanel.ExchangeDetail data = new UseExchangePanel.ExchangeDetail
            {
                exchange_id = item.exchange_id,
                exchagneCoinName = SingletonBehaviour<ExternalTextController>.Instance.GetText("shop_button_crystal"),
                exchagneCoinUnitName = SingletonBehaviour<ExternalTextController>.Instance.GetText("shop_label_exchange_coin_unit_name"),
                exchangeCoinValue = SingletonBehaviour<DataHolder.GlobalData>.Instance.apiCommon.GetUserData().exchange_coin.ToString(),
                itemName = item.item_name,
                price = item.use_exchange_coin_count.ToString(),
                changeStatusName = (item.display_item_name != null) ? item.display_item_name : SingletonBehaviour<ExternalTextController>.Instance.GetText("shop_button_story_pt"),
                changeStatusBefore = ShopUnit.shopUnit.resShopListData.user_data.story_point.ToString(),
                changeStatusAfter = (ShopUnit.shopUnit.resShopListData.user_data.story_point + item.effect_point).ToString(),
                itemUrl = item.item_img_name,
                effectPoint = item.effect_point,
                popupMessage = SingletonBehaviour<ExternalTextController>.Instance.GetText("shop_template_exchange_coin_message_3"),
            };

            // The panel reports YES or NO together with exchange_id through
            // OnExchangeConfirmResult, which either sends the request or goes back to the list.
            exchangePanelCtrl.SetDetail(data, OnExchangeConfirmResult);

            ActiveExchangePanel(true);
        }

        /// <summary>
        /// Same as ExchangeStoryPoint but for BP drinks; the status name always comes from external
        /// text, and the before and after values come from bp_recovery_drink.
        /// </summary>
        public void ExchangeBpRecoveryItem(UseExchangeCoinItemList item)
        {
            UseExchangePanel.ExchangeDetail data = new UseExchangePanel.ExchangeDetail
            {
                exchange_id = item.exchange_id,
                exchagneCoinName = SingletonBehaviour<ExternalTextController>.Instance.GetText("shop_button_crystal"),
                exchagneCoinUnitName = SingletonBehaviour<ExternalTextController>.Instance.GetText("shop_label_exchange_coin_unit_name"),
                exchangeCoinValue = SingletonBehaviour<DataHolder.GlobalData>.Instance.apiCommon.GetUserData().exchange_coin.ToString(),
                itemName = item.item_name,
                price = item.use_exchange_coin_count.ToString(),
                changeStatusName = SingletonBehaviour<ExternalTextController>.Instance.GetText("shop_label_bp_recovery_drink_item_name"),
                changeStatusBefore = ShopUnit.shopUnit.resShopListData.user_data.bp_recovery_drink.ToString(),
                changeStatusAfter = (ShopUnit.shopUnit.resShopListData.user_data.bp_recovery_drink + item.effect_point).ToString(),
                itemUrl = item.item_img_name,
                effectPoint = item.effect_point,
                popupMessage = SingletonBehaviour<ExternalTextController>.Instance.GetText("shop_template_exchange_coin_message_3"),
            };

            exchangePanelCtrl.SetDetail(data, OnExchangeConfirmResult);

            ActiveExchangePanel(true);
        }

        /// <summary>
        /// Same as ExchangeStoryPoint but for AP drinks, with the before and after values taken
        /// from ap_recovery_drink.
        /// </summary>
        public void ExchangeApRecoveryItem(UseExchangeCoinItemList item)
        {
            UseExchangePanel.ExchangeDetail data = new UseExchangePanel.ExchangeDetail
            {
                exchange_id = item.exchange_id,
                exchagneCoinName = SingletonBehaviour<ExternalTextController>.Instance.GetText("shop_button_crystal"),
                exchagneCoinUnitName = SingletonBehaviour<ExternalTextController>.Instance.GetText("shop_label_exchange_coin_unit_name"),
                exchangeCoinValue = SingletonBehaviour<DataHolder.GlobalData>.Instance.apiCommon.GetUserData().exchange_coin.ToString(),
                itemName = item.item_name,
                price = item.use_exchange_coin_count.ToString(),
                changeStatusName = SingletonBehaviour<ExternalTextController>.Instance.GetText("shop_label_ap_recovery_drink_item_name"),
                changeStatusBefore = ShopUnit.shopUnit.resShopListData.user_data.ap_recovery_drink.ToString(),
                changeStatusAfter = (ShopUnit.shopUnit.resShopListData.user_data.ap_recovery_drink + item.effect_point).ToString(),
                itemUrl = item.item_img_name,
                effectPoint = item.effect_point,
                popupMessage = SingletonBehaviour<ExternalTextController>.Instance.GetText("shop_template_exchange_coin_message_3"),
            };

            exchangePanelCtrl.SetDetail(data, OnExchangeConfirmResult);

            ActiveExchangePanel(true);
        }

        /// <summary>
        /// Same as ExchangeStoryPoint but for battle tickets, with the before and after values
        /// taken from battle_ticket.
        /// </summary>
        public void ExchangeBattleTicket(UseExchangeCoinItemList item)
        {
            UseExchangePanel.ExchangeDetail data = new UseExchangePanel.ExchangeDetail
            {
                exchange_id = item.exchange_id,
                exchagneCoinName = SingletonBehaviour<ExternalTextController>.Instance.GetText("shop_button_crystal"),
                exchagneCoinUnitName = SingletonBehaviour<ExternalTextController>.Instance.GetText("shop_label_exchange_coin_unit_name"),
                exchangeCoinValue = SingletonBehaviour<DataHolder.GlobalData>.Instance.apiCommon.GetUserData().exchange_coin.ToString(),
                itemName = item.item_name,
                price = item.use_exchange_coin_count.ToString(),
                changeStatusName = SingletonBehaviour<ExternalTextController>.Instance.GetText("shop_label_battle_ticket_item_name"),
                changeStatusBefore = ShopUnit.shopUnit.resShopListData.user_data.battle_ticket.ToString(),
                changeStatusAfter = (ShopUnit.shopUnit.resShopListData.user_data.battle_ticket + item.effect_point).ToString(),
                itemUrl = item.item_img_name,
                effectPoint = item.effect_point,
                popupMessage = SingletonBehaviour<ExternalTextController>.Instance.GetText("shop_template_exchange_coin_message_3"),
            };

            exchangePanelCtrl.SetDetail(data, OnExchangeConfirmResult);

            ActiveExchangePanel(true);
        }

        /// <summary>
        /// Sends the exchange for one id through ShopUnit; the reply arrives asynchronously in
        /// ExchangeResult.
        /// </summary>
        public void ExchangeRequest(int exchange_id)
        {
            ShopUnit.shopUnit.ExchangeRequest(EXCHANGE_ITEM_API, exchange_id, ExchangeResult);
        }

        /// <summary>
        /// Converts the reply's data node back to JSON text and maps it onto
        /// ExchangeItemApiResponse, then branches on exchange_status.
        /// </summary>
        public void ExchangeResult(ApiRequest.Response resp)
        {
            ExchangeItemApiResponse data = LitJson.JsonMapper.ToObject<ExchangeItemApiResponse>(resp.data.ToJson());
            switch (data.exchange_status)
            {
                case 1:
                    // Copies the server's before and after values for both the item and the coin
                    // balance into the result panel data.
                    UseExchangeResultPanel.ExchangeResult result = new UseExchangeResultPanel.ExchangeResult
                    {
                        resultMessage = data.result_data.result_str,
                        resultStatusName = data.result_data.category_str,
                        resultStatusBefore = data.result_data.before_count,
                        resultStatusAfter = data.result_data.after_count,
                        resultCrystalBefore = data.result_data.before_exchange_coin,
                        resultCrystalAfter = data.result_data.after_exchange_coin
                    };

                    // Extend modes use the extend title template and clear the count label; the
                    // other modes use the exchange title and show the new count of their own item.
                    switch (userExchangeType)
                    {
                        case UseExchangeType.STORY_POINT:
                            result.resultTitle = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText("shop_template_exchange_result_title"), result.resultStatusName);
                            itemLabel.text = data.user_data.story_point.ToString();
                            break;
                        case UseExchangeType.CARD_LIST_EXTEND:
                            result.resultTitle = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText("shop_template_extend_result_title"), result.resultStatusName);
                            itemLabel.text = string.Empty;
                            break;
                        case UseExchangeType.ACCESSORY_EXTEND:
                            result.resultTitle = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText("shop_template_extend_result_title"), result.resultStatusName);
                            itemLabel.text = string.Empty;
                            break;
                        case UseExchangeType.BP_RECOVERY_ITEM:
                            result.resultTitle = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText("shop_template_exchange_result_title"), result.resultStatusName);
                            itemLabel.text = data.user_data.bp_recovery_drink.ToString();
                            break;
                        case UseExchangeType.AP_RECOVERY_ITEM:
                            result.resultTitle = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText("shop_template_exchange_result_title"), result.resultStatusName);
                            itemLabel.text = data.user_data.ap_recovery_drink.ToString();
                            break;
                        case UseExchangeType.BATTLE_TICKET:
                            result.resultTitle = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText("shop_template_exchange_result_title"), result.resultStatusName);
                            itemLabel.text = data.user_data.battle_ticket.ToString();
                            break;
                        default:
                            result.resultTitle = string.Empty;
                            itemLabel.text = string.Empty;
                            break;
                    }

                    // ExchangeResultPopupEnd runs when the result panel is dismissed.
                    resultPanelCtrl.SetResult(result, ExchangeResultPopupEnd);

                    // Writes the server's counts into the shared cache, so later confirmation
                    // details and the extend limit check start from the updated values instead of
                    // the ones from before this exchange.
                    ShopUnit.shopUnit.resShopListData.user_data.story_point = data.user_data.story_point;
                    ShopUnit.shopUnit.resShopListData.user_data.card_max_count = data.user_data.card_max_count;
                    ShopUnit.shopUnit.resShopListData.user_data.accessory_max_count = data.user_data.accessory_max_count;
                    ShopUnit.shopUnit.resShopListData.user_data.bp_recovery_drink = data.user_data.bp_recovery_drink;
                    ShopUnit.shopUnit.resShopListData.user_data.ap_recovery_drink = data.user_data.ap_recovery_drink;
                    ShopUnit.shopUnit.resShopListData.user_data.battle_ticket = data.user_data.battle_ticket;

                    // Runs after the cache has been updated.
                    ShopUnit.shopUnit.GetUserStatus();

                    // Switching to the result panel comes last, after the panel data has been set
                    // and the cache has been updated.
                    ActiveResultPanel();
                    break;
                // Statuses 2, 3, 4 and any other non-success value all show the same OK-only error
                // popup with the server's result_str, and the confirmation panel stays visible
                // behind it.
                case 2:
                    PopupUtility.ShowOKOnlyMessagePopup(SingletonBehaviour<ExternalTextController>.Instance.GetText("shop_label_exchange_error"), data.result_data.result_str, null, false);
                    break;
                case 3:
                    PopupUtility.ShowOKOnlyMessagePopup(SingletonBehaviour<ExternalTextController>.Instance.GetText("shop_label_exchange_error"), data.result_data.result_str, null, false);
                    break;
                case 4:
                    PopupUtility.ShowOKOnlyMessagePopup(SingletonBehaviour<ExternalTextController>.Instance.GetText("shop_label_exchange_error"), data.result_data.result_str, null, false);
                    break;
                default:
                    PopupUtility.ShowOKOnlyMessagePopup(SingletonBehaviour<ExternalTextController>.Instance.GetText("shop_label_exchange_error"), data.result_data.result_str, null, false);
                    break;
            }
        }

        /// <summary>
        /// Called when the result panel closes: list modes go back to the list, whose rows are not
        /// rebuilt but whose count label was refreshed, while extend modes destroy the popup.
        /// </summary>
        public void ExchangeResultPopupEnd()
        {
            switch (userExchangeType)
            {
                case UseExchangeType.STORY_POINT:
                case UseExchangeType.BP_RECOVERY_ITEM:
                case UseExchangeType.AP_RECOVERY_ITEM:
                case UseExchangeType.BATTLE_TICKET:
                    ActiveExchangePanel(false);
                    break;
                case UseExchangeType.CARD_LIST_EXTEND:
                case UseExchangeType.ACCESSORY_EXTEND:
                    OnClose();
                    break;
            }
        }

        /// <summary>
        /// Validates the card extend entry and opens the confirmation panel directly; every missing
        /// or empty case shows an error popup and destroys this popup.
        /// </summary>
        private void SetCardListExtend()
        {
            listPanel.SetActive(false);
            exchangePanel.SetActive(false);
            if (ShopUnit.shopUnit.resShopListData == null)
            {
                ItemNothingPopup();
                OnClose();
                return;
            }

            if (ShopUnit.shopUnit.resShopListData.use_exchange_coin_list == null)
            {
                ItemNothingPopup();
                OnClose();
                return;
            }

            if (null == ShopUnit.shopUnit.resShopListData.use_exchange_coin_list.card_list_extend)
            {
                ItemNothingPopup();
                OnClose();
                return;
            }

            List<UseExchangeCoinItemList> cardListExtendList = ShopUnit.shopUnit.resShopListData.use_exchange_coin_list.card_list_extend;

            if (cardListExtendList.Count <= 0)
            {
                ItemNothingPopup();
                OnClose();
                return;
            }

            // When there is more than one entry, the method returns with the list and confirmation
            // panels hidden and shows no popup.
            if (cardListExtendList.Count > 1)
            {
                return;
            }

            // The exchange is refused when the new capacity would exceed max_effect_point; for
            // example, max 200, current 180 and effect 30 give 210, which shows the over-limit
            // popup, while effect 20 gives exactly 200 and is allowed.
            if (cardListExtendList[0].max_effect_point < ShopUnit.shopUnit.resShopListData.user_data.card_max_count + cardListExtendList[0].effect_point)
            {
                ExchangeOverPopup();
                OnClose();
                return;
            }

            // Unlike the row callbacks, itemUrl comes from an external text key rather than the
            // entry's image name, and the message uses template 2 instead of 3.
            UseExchangePanel.ExchangeDetail data = new UseExchangePanel.ExchangeDetail
            {
                exchange_id = cardListExtendList[0].exchange_id,
                exchagneCoinName = SingletonBehaviour<ExternalTextController>.Instance.GetText("shop_button_crystal"),
                exchagneCoinUnitName = SingletonBehaviour<ExternalTextController>.Instance.GetText("shop_label_exchange_coin_unit_name"),
                exchangeCoinValue = SingletonBehaviour<DataHolder.GlobalData>.Instance.apiCommon.GetUserData().exchange_coin.ToString(),
                itemName = cardListExtendList[0].item_name,
                price = cardListExtendList[0].use_exchange_coin_count.ToString(),
                changeStatusName = SingletonBehaviour<ExternalTextController>.Instance.GetText("shop_label_member_list_extend"),
                changeStatusBefore = ShopUnit.shopUnit.resShopListData.user_data.card_max_count.ToString(),
                changeStatusAfter = (ShopUnit.shopUnit.resShopListData.user_data.card_max_count + cardListExtendList[0].effect_point).ToString(),
                itemUrl = SingletonBehaviour<ExternalTextController>.Instance.GetText("shop_label_member_collect_image"),
                effectPoint = cardListExtendList[0].effect_point,
                popupMessage = SingletonBehaviour<ExternalTextController>.Instance.GetText("shop_template_exchange_coin_message_2"),
            };

            exchangePanelCtrl.SetDetail(data, OnExchangeConfirmResult);

            ActiveExchangePanel(true);
        }

        /// <summary>
        /// Same checks and flow as SetCardListExtend, applied to accessory_list_extend and
        /// accessory_max_count.
        /// </summary>
        private void SetAccessoryExtend()
        {
            listPanel.SetActive(false);
            exchangePanel.SetActive(false);
            if (ShopUnit.shopUnit.resShopListData == null)
            {
                ItemNothingPopup();
                OnClose();
                return;
            }

            if (ShopUnit.shopUnit.resShopListData.use_exchange_coin_list == null)
            {
                ItemNothingPopup();
                OnClose();
                return;
            }

            if (null == ShopUnit.shopUnit.resShopListData.use_exchange_coin_list.accessory_list_extend)
            {
                ItemNothingPopup();
                OnClose();
                return;
            }

            List<UseExchangeCoinItemList> accessoryListExtendList = ShopUnit.shopUnit.resShopListData.use_exchange_coin_list.accessory_list_extend;

            if (accessoryListExtendList.Count <= 0)
            {
                ItemNothingPopup();
                OnClose();
                return;
            }

            if (accessoryListExtendList.Count > 1)
            {
                return;
            }

            // Equality with max_effect_point still passes; only a sum strictly above it triggers
            // the over-limit popup.
            if (accessoryListExtendList[0].max_effect_point < ShopUnit.shopUnit.resShopListData.user_data.accessory_max_count + accessoryListExtendList[0].effect_point)
            {
                ExchangeOverPopup();
                OnClose();
                return;
            }

            UseExchangePanel.ExchangeDetail data = new UseExchangePanel.ExchangeDetail
            {
                exchange_id = accessoryListExtendList[0].exchange_id,
                exchagneCoinName = SingletonBehaviour<ExternalTextController>.Instance.GetText("shop_button_crystal"),
                exchagneCoinUnitName = SingletonBehaviour<ExternalTextController>.Instance.GetText("shop_label_exchange_coin_unit_name"),
                exchangeCoinValue = SingletonBehaviour<DataHolder.GlobalData>.Instance.apiCommon.GetUserData().exchange_coin.ToString(),
                itemName = accessoryListExtendList[0].item_name,
                price = accessoryListExtendList[0].use_exchange_coin_count.ToString(),
                changeStatusName = SingletonBehaviour<ExternalTextController>.Instance.GetText("shop_label_accessory_list_extend"),
                changeStatusBefore = ShopUnit.shopUnit.resShopListData.user_data.accessory_max_count.ToString(),
                changeStatusAfter = (ShopUnit.shopUnit.resShopListData.user_data.accessory_max_count + accessoryListExtendList[0].effect_point).ToString(),
                itemUrl = SingletonBehaviour<ExternalTextController>.Instance.GetText("shop_label_accessory_collect_image"),
                effectPoint = accessoryListExtendList[0].effect_point,
                popupMessage = SingletonBehaviour<ExternalTextController>.Instance.GetText("shop_template_exchange_coin_message_2"),
            };

            exchangePanelCtrl.SetDetail(data, OnExchangeConfirmResult);

            ActiveExchangePanel(true);
        }

        /// <summary>
        /// YES forwards the id to ExchangeRequest. NO goes back to the list in list modes and
        /// closes the popup in extend modes, because those modes have no list to return to.
        /// </summary>
        public void OnExchangeConfirmResult(UseExchangePanel.ExchangeConfirmResult result, int exchange_id)
        {
            switch (result)
            {
                case UseExchangePanel.ExchangeConfirmResult.YES:
                    ExchangeRequest(exchange_id);
                    break;
                case UseExchangePanel.ExchangeConfirmResult.NO:
                    switch (userExchangeType)
                    {
                        case UseExchangeType.STORY_POINT:
                        case UseExchangeType.BP_RECOVERY_ITEM:
                        case UseExchangeType.AP_RECOVERY_ITEM:
                        case UseExchangeType.BATTLE_TICKET:
                            ActiveExchangePanel(false);
                            break;
                        case UseExchangeType.CARD_LIST_EXTEND:
                        case UseExchangeType.ACCESSORY_EXTEND:
                            OnClose();
                            break;
                    }
                    break;
            }
            return;
        }

        /// <summary>
        /// Destroys every current child of the grid so a rebuilt list does not keep earlier rows.
        /// </summary>
        private void GridInit()
        {
            if (grid.gameObject.transform.childCount <= 0)
                return;

            // Destroy only schedules removal for the end of the frame, so the children are still
            // enumerated normally while the loop runs.
            foreach (Transform n in grid.gameObject.transform)
                Destroy(n.gameObject);
        }

        /// <summary>
        /// Destroys this popup's whole GameObject; every caller returns right after calling it.
        /// </summary>
        public void OnClose()
        {
            DestroyObject();
        }

        private void DestroyObject()
        {
            Destroy(gameObject);
        }

        /// <summary>
        /// Shows a separate OK popup saying there is nothing to exchange; the extend setup methods
        /// call it just before destroying this popup.
        /// </summary>
        private void ItemNothingPopup()
        {
            CreatePopupParam param = new CreatePopupParam
            {
                name = "error",
                title = SingletonBehaviour<ExternalTextController>.Instance.GetText("shop_label_exchange_error"),
                body = SingletonBehaviour<ExternalTextController>.Instance.GetText("shop_label_nothing_exchange_message"),
                bodySpaceY = 5,
                bodyAlignment = NGUIText.Alignment.Left,
                showIcon = true,
                panelDepth = 9999,
                bottomAnchor = -224,
                topAnchorOffset = -195,
                bg = ScriptPopupController.PopupBG.BOADER
            };

            PopupUtility.ShowMiddleButton1Popup(param, SingletonBehaviour<ExternalTextController>.Instance.GetText("common_button_ok"), ScriptPopupController.TextColor.White, ButtonActionManager.SoundType.Tap);
        }

        /// <summary>
        /// Shows a separate OK popup for an extension that would go past its maximum, built with
        /// the same layout parameters as ItemNothingPopup but a different body text.
        /// </summary>
        private void ExchangeOverPopup()
        {
            CreatePopupParam param = new CreatePopupParam
            {
                name = "error",
                title = SingletonBehaviour<ExternalTextController>.Instance.GetText("shop_label_exchange_error"),
                body = SingletonBehaviour<ExternalTextController>.Instance.GetText("shop_label_exchange_max_over_message"),
                bodySpaceY = 5,
                bodyAlignment = NGUIText.Alignment.Left,
                showIcon = true,
                panelDepth = 9999,
                bottomAnchor = -224,
                topAnchorOffset = -195,
                bg = ScriptPopupController.PopupBG.BOADER
            };

            PopupUtility.ShowMiddleButton1Popup(param, SingletonBehaviour<ExternalTextController>.Instance.GetText("common_button_ok"), ScriptPopupController.TextColor.White, ButtonActionManager.SoundType.Tap);
        }
    }
}
