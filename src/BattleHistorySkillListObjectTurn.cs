/*
 * Shows a turn name in the header row of the skill list.
 */
using UnityEngine;

public class BattleHistorySkillListObjectTurn : MonoBehaviour {
    [Header("UI Parts")]
    [SerializeField]
    private UILabel turnLabel = null;

    public void SetData(string turnName)
    {
        turnLabel.text = turnName;
    }
}
