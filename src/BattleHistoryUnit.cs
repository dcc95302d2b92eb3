/*
 * Root of the battle history screen. Awake stores this instance in a static field that the other
 * history controllers read, and Start requests the history list. The response is parsed into
 * battleHistoryListApiResponse before the table is shown. currentPhase is written by the table and
 * skill list when they open, and it drives the back button. SKILL goes back to the result view,
 * RESULT goes back to the table, and TOP or any other value leaves for the battle top phase.
 */
using UnityEngine;

public class BattleHistoryUnit : AttachUnitChildBehaviour
{
    const string BATTLE_HISTORY_LIST_API = "battle_training_history_list_api";

    [Header("Controller")]
    [SerializeField]
    BattleHistoryTableController historyTableController = null;
    [SerializeField]
    BattleHistoryResultController historyResultController = null;

    [Header("Panel")]
    [SerializeField]
    GameObject History_Table_Panel = null;
    [SerializeField]
    GameObject Result_List_Panel = null;
    [SerializeField]
    GameObject Skill_List_Panel = null;

    [Header("Button")]
    [SerializeField]
    UIButton Back_Button = null;

    [Header("Label")]
    [SerializeField]
    GameObject labelNoData = null; //戦闘の履歴が一件もない場合のラベル

    [Header("GameObject")]
    [SerializeField]
    GameObject subTitleObject = null;

    [HideInInspector]
    public BattleHistoryListApiResponse battleHistoryListApiResponse; // 練習・戦闘，共通の履歴リストAPI
    /// <summary>
    /// Set in Awake and reassigned by every instance that wakes, so it holds the most recent one.
    /// It is null until then.
    /// </summary>
    internal static BattleHistoryUnit battleHistory;
    [HideInInspector]
    public HistoryPhaseType currentPhase;

    private void Awake()
    {
        battleHistory = this;
    }

    void Start()
    {
        GetBattleHistoryList();
    }

    public void OnTapBackButton()
    {
        switch (currentPhase)
        {
            case HistoryPhaseType.TOP:
                Battle.BattleManagerUnit.battleManager.ChangeBattlePhase(BattleConfig.BattlePlayType.TOP);
                break;
            case HistoryPhaseType.RESULT:
                currentPhase = HistoryPhaseType.TOP;
                Result_List_Panel.SetActive(false);
                History_Table_Panel.SetActive(true);
                Skill_List_Panel.SetActive(false);
                break;
            // The skill list is closed through UnVisible rather than SetActive, so its rows,
            // scroll state and cursor are reset as well.
            case HistoryPhaseType.SKILL:
                currentPhase = HistoryPhaseType.RESULT;
                Result_List_Panel.SetActive(true);
                History_Table_Panel.SetActive(false);
                Skill_List_Panel.GetComponent<BattleHistorySkillListController>().UnVisible();
                break;
            default:
                Battle.BattleManagerUnit.battleManager.ChangeBattlePhase(BattleConfig.BattlePlayType.TOP);
                break;
        }
    }

    void GetBattleHistoryList()
    {
        // The list is requested with no parameters, and the panels are updated in the response
        // callback.
        DoRequest(BATTLE_HISTORY_LIST_API, null, resp =>
        {
            // 履歴が一件もない場合のラベル表示
            if(resp.data == null)
            {
                // With no data, only the no-history label is shown; no response is stored and the
                // table stays hidden.
                labelNoData.SetActive(true);
                return;
            }

            // 履歴プレイが存在する場合
            battleHistoryListApiResponse = LitJson.JsonMapper.ToObject<BattleHistoryListApiResponse>(resp.data.ToJson());
            historyTableController.Visible();
            subTitleObject.SetActive(true);
            return;
        });
    }
}
