/*
 * Shows a popup listing ways to restore quest stamina (a crystal row plus each owned recovery
 * item), sends a recovery request when one is chosen, then switches to a success or error result
 * panel. Create instantiates the prefab under a UI parent, and DisplayPopup fills the grid. Each
 * row's use button calls OnTapUseItem with an id, which hides the list and calls
 * ActionRecoveryApiBegin. The response is kept in actionRecoveryResponseData and read by
 * DisplayResult and DisplayRecoveryAfter. On success the stored EventQuestTopView is refreshed
 * with the new quest state, and only the success close button runs the caller's callback.
 */
using System.Collections.Generic;
using UnityEngine;
using DataHolder;

namespace ActionPointRecovery
{
    public class ActionPointRecoveryPopupController : AttachUnitChildBehaviour
    {
        /// <summary>
        /// Resources path of the popup prefab; Create also uses it as the instance's name.
        /// </summary>
        private const string PREFAB_PATH = "ActionPointRecoveryPopup";

        /// <summary>
        /// References for the item selection panel, which is shown first and which OnTapUseItem
        /// hides once a row is used.
        /// </summary>
        [Header("Panel")]
        [Header("=====回復アイテム一覧=====")]
        [SerializeField]
        private GameObject panelUseItem;

        [Header("ScrollView")]
        [SerializeField]
        private UIScrollView mainScroll;

        [Header("Grid")]
        [SerializeField]
        private UIGrid Grid;

        [Header("Prefab")]
        [SerializeField]
        private GameObject Prefab;

        [Header("Button")]
        [SerializeField]
        private UIButton buttonNegative;

        [SerializeField]
        private UIButton buttonShop;

        [Header("Label")]
        [SerializeField]
        private UILabel labelTitleItem;

        [SerializeField]
        private UILabel labelInfoItem;

        /// <summary>
        /// References for the result views; DisplayResult activates panelRecovery and then either
        /// panelSuccess or panelError.
        /// </summary>
        [Header("=====回復後=====")]
        [Header("Panel")]
        [SerializeField]
        private GameObject panelRecovery;

        [SerializeField]
        private GameObject panelSuccess;

        [SerializeField]
        private GameObject panelError;

        [SerializeField]
        private GameObject panelItmePanel;

        [Header("Button")]
        [SerializeField]
        private UIButton buttonSuccessClose;

        [SerializeField]
        private UIButton buttonErrorClose;

        [SerializeField]
        private UIButton buttonShopRecovery;

        [Header("Label")]
        [SerializeField]
        private UILabel labelTitleRecovery;

        [SerializeField]
        private UILabel labelInfoRecovery;

        [SerializeField]
        private UILabel labelBpBefore;

        [SerializeField]
        private UILabel labelBpAfter;

        [SerializeField]
        private UILabel labelErrorMessage;

        [SerializeField]
        private UILabel labelErrorTitle;

        [SerializeField]
        private UILabel labelHaveItemName;

        [SerializeField]
        private UILabel labelHaveCountBefore;

        [SerializeField]
        private UILabel labelHaveCountAfter;

        [Header("Sprite")]
        [SerializeField]
        private UISprite barSprite;

        /// <summary>
        /// Stamina values copied from the response by DisplayRecoveryAfter for the before and after
        /// labels and the bar.
        /// </summary>
        private int recoveryBeforeAp;
        private int recoveryAfterAp;
        private int maxAp;

        /// <summary>
        /// Run by OnTapClose after destruction is requested; DisplayPopup overwrites it only with a
        /// non-null callback, so passing null keeps an earlier one.
        /// </summary>
        private System.Action closeCallback;

        /// <summary>
        /// Refreshed from the shared API data in DisplayPopup and after each parsed response; the
        /// crystal row shows its exchange_coin count.
        /// </summary>
        private DataHolder.UserEntity userEntityData;
        private DataHolder.MenuEntity menuEntity;

        /// <summary>
        /// Sent with every recovery request built in OnTapUseItem.
        /// </summary>
        private long questId;

        // Event
        private EventQuest.EventQuestTopView eventQuestTopView;

        // API
        private ActionRecoveryResponseData actionRecoveryResponseData;

        /// <summary> 回復アイテムリスト </summary>
        private List<RecoveryItemList> recoveryItemList;


        /// <summary>
        /// Loads the prefab, instantiates it and attaches it to parentObj, falling back to the
        /// scene's UIRoot when none is given; local scale is reset to one after reparenting,
        /// because setting transform.parent keeps world scale and would otherwise rescale the popup
        /// under the root.
        /// </summary>
        public static ActionPointRecoveryPopupController Create(GameObject parentObj = null)
        {
            var prefab = (GameObject)(Resources.Load(PREFAB_PATH));
            var instance = SingletonBehaviour<InstatiateController>.Instance.Instantiate(prefab);
            instance.name = PREFAB_PATH;
            if (null == parentObj)
            {
                var uiRoot = GameObject.FindObjectOfType<UIRoot>();
                if (null != uiRoot)
                {
                    parentObj = uiRoot.gameObject;
                }
            }
            instance.transform.parent = parentObj.transform;
            instance.transform.localScale = Vector3.one;

            return instance.GetComponent<ActionPointRecoveryPopupController>();
        }

        /// <summary>
        /// Can be called again on the same instance because old rows are cleared first; a crystalId
        /// of 0 means no crystal row, and a null itemList is treated as empty.
        /// </summary>
        public void DisplayPopup(EventQuest.EventQuestTopView eventQuestTopView, List<RecoveryItemList> itemList, int crystalId, long questId, System.Action callback)
        {
            this.questId = questId;
            this.eventQuestTopView = eventQuestTopView;

            userEntityData = new DataHolder.UserEntity();
            userEntityData = SingletonBehaviour<DataHolder.GlobalData>.Instance.apiCommon.GetUserData();

            // Rows are detached before Destroy because Unity destroys at the end of the frame;
            // without this they would still be grid children when the new rows are positioned.
            for (int i = Grid.transform.childCount - 1; i >= 0; i--)
            {
                var oldRow = Grid.transform.GetChild(i);
                oldRow.parent = null;
                Destroy(oldRow.gameObject);
            }

            if (crystalId != 0)
            {
                CreateCrystal(crystalId, userEntityData);
            }

            if (recoveryItemList != null)
            {
                recoveryItemList = null;
            }

            if (itemList == null)
            {
                recoveryItemList = new List<RecoveryItemList>();
            }
            else
            {
                recoveryItemList = itemList;
            }

            CreateItemList(recoveryItemList);

            if (callback != null)
            {
                closeCallback = callback;
            }

            // EventDelegate.Set replaces earlier handlers, so repeated calls do not stack; the
            // negative button destroys the popup without running closeCallback.
            EventDelegate.Set(buttonNegative.GetComponent<UIButton>().onClick, new EventDelegate.Callback(OnDestroy));
            EventDelegate.Set(buttonShop.GetComponent<UIButton>().onClick, new EventDelegate.Callback(OnTapShop));
        }

        /// <summary>
        /// Adds the first row, for crystals: its count is the user's exchange_coin, and its button
        /// passes crystal_id to OnTapUseItem in the same way as an item id.
        /// </summary>
        private void CreateCrystal(int crystal_id, DataHolder.UserEntity userData)
        {
            int userCrystal = userData.exchange_coin;
            int crystalId = crystal_id;

            var cell = SingletonBehaviour<InstatiateController>.Instance.Instantiate(Prefab);
            Grid.AddChild(cell.transform);
            cell.transform.localScale = Vector3.one;

            var label = cell.transform.FindChild("Label_ItemName").GetComponent<UILabel>();
            label.text = SingletonBehaviour<ExternalTextController>.Instance.GetText("action_stamina_popup_label_crystal_name");

            var labelCount = cell.transform.FindChild("Label_Count").GetComponent<UILabel>();
            labelCount.text = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText("action_stamina_popup_label_crystal_count"), userCrystal);

            var button = cell.transform.FindChild("Button_Use").GetComponent<UIButton>();
            // The handler is found by method name, so renaming OnTapUseItem breaks every row's
            // button; parameters[0] is its int argument.
            var eventDelegate = new EventDelegate(this, "OnTapUseItem");
            eventDelegate.parameters[0].value = crystalId;
            button.onClick.Add(eventDelegate);

            // Resets the scroll and re-lays out the grid after adding the row; CreateItemList does
            // the same after its rows.
            mainScroll.ResetPosition();
            Grid.Reposition();
        }

        /// <summary>
        /// Adds one row for each item the user owns, skipping entries with have_count 0, so counts
        /// [0, 3] give a single row. The title and info labels are set whenever the list has
        /// entries, even if every entry is skipped.
        /// </summary>
        private void CreateItemList(List<RecoveryItemList> List)
        {
            /* 回復アイテム リスト作成 */
            if (List != null)
            {
                List<RecoveryItemList> itemList = new List<RecoveryItemList>();
                itemList = List;

                if (itemList.Count > 0)
                {
                    for (int i = 0; i < itemList.Count; i++)
                    {
                        if (itemList[i].have_count > 0)
                        {
                            var cell = SingletonBehaviour<InstatiateController>.Instance.Instantiate(Prefab);
                            Grid.AddChild(cell.transform);
                            cell.transform.localScale = Vector3.one;

                            var label = cell.transform.FindChild("Label_ItemName").GetComponent<UILabel>();
                            label.text = itemList[i].item_name;

                            var labelCount = cell.transform.FindChild("Label_Count").GetComponent<UILabel>();
                            labelCount.text = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText("action_stamina_popup_label_item_count"), itemList[i].have_count);

                            var button = cell.transform.FindChild("Button_Use").GetComponent<UIButton>();
                            var eventDelegate = new EventDelegate(this, "OnTapUseItem");
                            // Each button carries the item's m_item_id, which becomes
                            // use_item_type_id in the request.
                            eventDelegate.parameters[0].value = itemList[i].m_item_id;
                            button.onClick.Add(eventDelegate);
                        }
                    }
                    labelTitleItem.text = SingletonBehaviour<ExternalTextController>.Instance.GetText("action_stamina_popup_label_recovery_title");
                    labelInfoItem.text = SingletonBehaviour<ExternalTextController>.Instance.GetText("action_stamina_popup_label_use_item");
                }
                mainScroll.ResetPosition();
                Grid.Reposition();
            }
        }

        /// <summary>
        /// Sends the recovery request; for a response that parses, it refreshes the cached user and
        /// menu data and shows the result. If parsing yields null, nothing is shown, and the item
        /// panel stays hidden because OnTapUseItem already hid it.
        /// </summary>
        public void ActionRecoveryApiBegin(ActionRecoveryRequestData actionRecoveryRequestData)
        {
            actionRecoveryResponseData = new ActionRecoveryResponseData();
            // API_NAME is static and holds the name passed to the most recently built request.
            DoRequest(ActionRecoveryRequestData.API_NAME, actionRecoveryRequestData, response =>
            {
                actionRecoveryResponseData = TryGetJsonToObject<ActionRecoveryResponseData>(response.data);
                if (actionRecoveryResponseData == null)
                {
                    return;
                }

                userEntityData = new DataHolder.UserEntity();
                userEntityData = SingletonBehaviour<DataHolder.GlobalData>.Instance.apiCommon.GetUserData();

                menuEntity = new DataHolder.MenuEntity();
                menuEntity = SingletonBehaviour<DataHolder.GlobalData>.Instance.apiCommon.GetMenuData();

                DisplayResult();
            });
        }

        /// <summary>
        /// Fills the success view with before and after stamina and with the bar scaled to the new
        /// stamina over the maximum; held-item counts appear only when the response names an item,
        /// so an empty name hides panelItmePanel.
        /// </summary>
        private void DisplayRecoveryAfter(ActionRecoveryResponseData actionRecoveryResponseData)
        {
            recoveryAfterAp = actionRecoveryResponseData.quest_common.user_data.quest_stamina;
            recoveryBeforeAp = actionRecoveryResponseData.before_quest_stamina;
            maxAp = actionRecoveryResponseData.quest_common.user_data.quest_stamina_max;

            SetRecoveryProgressBar(recoveryAfterAp, maxAp);

            labelBpBefore.text = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText("action_stamina_popup_label_before_bp"), recoveryBeforeAp);
            labelBpAfter.text = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText("action_stamina_popup_label_after_bp"), recoveryAfterAp);

            if (string.IsNullOrEmpty(actionRecoveryResponseData.name))
            {
                panelItmePanel.SetActive(false);
            }
            else
            {
                panelItmePanel.SetActive(true);

                labelHaveItemName.text = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText("action_stamina_popup_label_have_item_count_title"), actionRecoveryResponseData.name);
                labelHaveCountBefore.text = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText("action_stamina_popup_label_have_item_count_before"), actionRecoveryResponseData.before_item_number);
                labelHaveCountAfter.text = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText("action_stamina_popup_label_have_item_count_after"), actionRecoveryResponseData.after_item_number);
            }
        }

        /// <summary>
        /// Sets the bar to totalPoint / max, capped at 1: 30 of 50 gives 0.6 and 60 of 50 gives 1.
        /// A totalPoint of zero or less leaves the bar unchanged; with max 0 and a positive total
        /// the division gives infinity, which the cap turns into 1.
        /// </summary>
        protected void SetRecoveryProgressBar(int totalPoint, int max)
        {
            if (0 < totalPoint)
            {
                var fillamout = (float)totalPoint / (float)max;
                if (1.0f < fillamout)
                {
                    fillamout = 1.0f;
                }

                if (fillamout <= 1.0f)
                {
                    barSprite.fillAmount = fillamout;
                }
            }
        }

        /// <summary>
        /// Destroy is deferred to the end of the frame, so the callback still runs while this
        /// object exists.
        /// </summary>
        public void OnTapClose()
        {
            OnDestroy();
            if (closeCallback != null)
            {
                closeCallback.Invoke();
            }
        }

        /// <summary>
        /// Goes to the shop scene and asks it to open its purchase popup, then destroys this popup;
        /// closeCallback is not run on this path.
        /// </summary>
        public void OnTapShop()
        {
            var transitionParams = new Dictionary<string, object>()
            {
                {"mode", "PurchasePopup"},
            };

            ParentUnit.Controller.GotoScene(SceneNameType.SHOP, transitionParams, true, SceneTransition.FadeAnimationType.FADE_BLACK);

            Destroy(this.gameObject);
        }

        /// <summary>
        /// Hides the selection list so only the result panels remain, then requests recovery for
        /// the chosen id and the stored quest.
        /// </summary>
        private void OnTapUseItem(int item_id)
        {
            panelUseItem.SetActive(false);

            var m_itemId = item_id;
            var actionRecoveryRequestData = new ActionRecoveryRequestData(m_itemId, "quest_action_strength_recovery_api", questId);
            ActionRecoveryApiBegin(actionRecoveryRequestData);
        }

        /// <summary>
        /// Reads actionRecoveryResponseData, so it must run after ActionRecoveryApiBegin has stored
        /// a non-null response.
        /// </summary>
        public void DisplayResult()
        {
            panelRecovery.SetActive(true);
            var result = actionRecoveryResponseData.result;

            if (result == true)
            {
                panelSuccess.SetActive(true);

                EventDelegate.Set(buttonSuccessClose.GetComponent<UIButton>().onClick, new EventDelegate.Callback(OnTapClose));
                labelInfoRecovery.text = SingletonBehaviour<ExternalTextController>.Instance.GetText("action_stamina_popup_label_recovery");
                DisplayRecoveryAfter(actionRecoveryResponseData);

                // Pushes the new quest state into the quest view so that its stamina display,
                // status view and buttons match the recovered stamina; the current area's
                // consume_stamina decides the button state.
                eventQuestTopView.questUnit.SetQuestStamina(actionRecoveryResponseData.quest_common);
                eventQuestTopView.questUnit.commonStatusView.SetData(actionRecoveryResponseData.quest_common);
                eventQuestTopView.ChangeButton(actionRecoveryResponseData.quest_common.current_area_info.consume_stamina);
            }
            else
            {
                // On failure the server's err_str is shown; this close button destroys the popup
                // without running closeCallback, and the shop button leads to a purchase instead.
                panelError.SetActive(true);
                labelErrorMessage.text = actionRecoveryResponseData.err_str;

                EventDelegate.Set(buttonErrorClose.GetComponent<UIButton>().onClick, new EventDelegate.Callback(OnDestroy));
                EventDelegate.Set(buttonShopRecovery.GetComponent<UIButton>().onClick, new EventDelegate.Callback(OnTapShop));
            }
        }

        /// <summary> 削除処理 </summary>
        void OnDestroy()
        {
            // Serves as the handler for the negative and error close buttons and is also Unity's
            // destroy message, so it runs again when the object is actually destroyed.
            if (this.gameObject != null)
            {
                Destroy(this.gameObject);
            }
        }
    }

    /// <summary>
    /// リクエストパラメータ
    /// </summary>
    public class ActionRecoveryRequestData
    {
        /// <summary>
        /// Static, so all instances share it, and each constructor call overwrites it.
        /// </summary>
        public static string API_NAME;
        public const string SELF_DECK_ID = "use_item_type_id";

        /// <summary>
        /// The item or crystal id taken from the tapped row.
        /// </summary>
        public int use_item_type_id;

        public long use_quest_id;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ActionRecoveryRequestData(int item_id, string Api_Name, long quest_id)
        {
            API_NAME = Api_Name;
            use_item_type_id = item_id;
            use_quest_id = quest_id;
        }
    }

    /// <summary>
    /// API返却値クラス
    /// </summary>
    public class ActionRecoveryResponseData
    {
        /// <summary>
        /// result picks the success or error panel; err_str is shown only on failure.
        /// </summary>
        public bool result;
        public string err_str;
        /// <summary>
        /// Name of the consumed item; an empty value hides the held-count panel.
        /// </summary>
        public string name;
        public int before_item_number;
        public int after_item_number;
        /// <summary>
        /// Stamina before recovery; the value after recovery comes from quest_common.user_data.
        /// </summary>
        public int before_quest_stamina;

        public EventQuest.EventQuestCommonEntity quest_common;
    }

    /// <summary>
    /// One recoverable item offered to the popup; a row is made only when have_count is above zero.
    /// </summary>
    public class RecoveryItemList
    {
        public int m_item_id;
        public string item_name;
        public int have_count;
    }
}
