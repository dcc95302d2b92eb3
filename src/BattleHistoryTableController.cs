/*
 * Shows the top history table. Visible sets the shared phase to TOP and rebuilds one list item for
 * each entry in the response stored on BattleHistoryUnit. Each item is given OnTapResultButton,
 * which hides this table and opens the result view for that entry.
 */
using UnityEngine;

public class BattleHistoryTableController : MonoBehaviour {
    [Header("Grid")]
    [SerializeField]
    private UIGrid grid = null;
    [SerializeField]
    [Header("Prefab")]
    private GameObject historyListTemplateObject = null;

    [Header("Controller")]
    [SerializeField]
    private BattleHistoryResultController historyResultController = null;

    [Header("Label")]
    [SerializeField]
    private UILabel labelNoData = null;

    public void Visible()
    {
        BattleHistoryUnit.battleHistory.currentPhase = HistoryPhaseType.TOP;
        SetHitoryList();
        this.gameObject.SetActive(true);
    }

    public void UnVisible()
    {
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// 練習履歴リスト表示
    /// </summary>
    private void SetHitoryList()
    {
        // The grid is cleared before the null check, so a missing response leaves an empty table
        // rather than stale items.
        InitGrid();
        var api = BattleHistoryUnit.battleHistory.battleHistoryListApiResponse;
        if (api == null) { return; }
        
        foreach (var history in api.battle_training_history_list)
        {
            GameObject historyListObject = SingletonBehaviour<InstatiateController>.Instance.Instantiate(historyListTemplateObject.gameObject);
            grid.AddChild(historyListObject.transform);
            historyListObject.transform.localScale = Vector3.one;
            var historyListItemController = historyListObject.GetComponent<BattleHistoryListObjectController>();
            // The item calls back with its own entry when its result button is tapped.
            historyListItemController.SetData(history, OnTapResultButton);
        }
    }

    void InitGrid()
    {
        var child = grid.GetChildList();
        for (int i = 0; i < child.Count; i++)
        {
            grid.RemoveChild(child[i]);
            DestroyImmediate(child[i].gameObject);
        }
    }

    /// <summary>
    /// Hides this table before showing the result view, so only one of the two is active.
    /// </summary>
    public void OnTapResultButton(BattleHistoryListApiResponse.BattleTrainingHistoryListData resultRequestData)
    {
        UnVisible();
        historyResultController.Visible(resultRequestData);
    }
}
