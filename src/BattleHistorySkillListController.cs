/*
 * Builds a scrolling list of turn headers, skill rows and separator lines from a list of
 * executed-skill turns. Rows are placed top to bottom in the order they are created, using a
 * running Y cursor. Visible sets the shared phase to SKILL, fills the list and then shows the
 * object. UnVisible destroys every row, resets the cursor, scroll view position, clip offset and
 * scroll bar, then hides the object. Rows and the cursor are cleared only in UnVisible, so each
 * Visible should follow an UnVisible, or new rows are appended below the old ones.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class BattleHistorySkillListController : MonoBehaviour {
    /// <summary>
    /// Values match the side_type numbers in a skill detail, which is cast straight to this enum.
    /// </summary>
    private enum TeamType : int
    {
        SELF = 1,
        ENEMY,
    }

    /// <summary>
    /// Row height of each template in list units. CreatePos halves it with integer division, so
    /// CARD_TMP (125) advances the cursor by 62 + 62 = 124, not 125.
    /// </summary>
    private enum ObjectHeight : int
    {
        DECK_TMP = 240,
        CARD_TMP = 125,
        TURN_TMP = 50,
        LINE_TMP = 30,
    }

    /// <summary>
    /// Values match the skill_type numbers in a skill detail. CARD and LEADER both use the card
    /// row; DECK uses the deck row.
    /// </summary>
    private enum SkillType : int
    {
        CARD = 1,
        DECK,
        LEADER,
    }

    [Header("View")]
    [SerializeField]
    private UIScrollView view = null;

    [SerializeField]
    private UIGrid grid = null;

    [SerializeField]
    private UIScrollBar bar = null;

    [Header("Template Object")]
    [SerializeField]
    private GameObject turnTmp = null;

    [SerializeField]
    private GameObject deckSkillSelfTmp = null;

    [SerializeField]
    private GameObject deckSkillEnemyTmp = null;

    [SerializeField]
    private GameObject cardSkillSelfTmp = null;

    [SerializeField]
    private GameObject cardSkillEnemyTmp = null;

    [SerializeField]
    private GameObject lineTmp = null;

    /// <summary>
    /// Y of the top edge of the next row. It starts 10 below the grid origin, moves only downward
    /// as rows are added, and is reset only in UnVisible.
    /// </summary>
    private float nextListObjectPosY = -10f;

    /// <summary>
    /// Scroll view position that UnVisible restores, together with the clip offset below, so a new
    /// list opens at the top.
    /// </summary>
    private Vector3 DEFAULT_VIEW_POS { get { return new Vector3(7f, 382f, 0); } }

    private Vector2 DEFAULT_VIEW_CLIP_OFFSET { get { return new Vector2(0f, -344f); } }

    public void Visible(List<BattleHistoryListApiResponse.BattleTrainingHistoryListData.ExecSkillList> skillList)
    {
        BattleHistoryUnit.battleHistory.currentPhase = HistoryPhaseType.SKILL;
        SetSkillList(skillList);
        this.gameObject.SetActive(true);
    }

    public void UnVisible()
    {
        var child = grid.GetChildList();
        for (int i = 0; i < child.Count; i++)
        {
            grid.RemoveChild(child[i]);
            DestroyImmediate(child[i].gameObject);
        }
        // Back to the starting offset so the next list begins at the top again.
        nextListObjectPosY = -10f;
        view.transform.localPosition = DEFAULT_VIEW_POS;
        view.GetComponent<UIPanel>().clipOffset = DEFAULT_VIEW_CLIP_OFFSET;
        bar.value = 0f;
        view.ResetPosition();
        this.gameObject.SetActive(false);
    }

    private void SetSkillList(List<BattleHistoryListApiResponse.BattleTrainingHistoryListData.ExecSkillList> skillList)
    {
        // Scrolls to the top before the rows are added.
        bar.value = 0f;
        view.ResetPosition();
        foreach (BattleHistoryListApiResponse.BattleTrainingHistoryListData.ExecSkillList turn in skillList)
        {
            // Every turn begins with a header row. oldSkillType is reset per turn, so the first
            // skill of a turn never gets a separator above it.
            CreateTurn(turn.turn_name);
            int oldSkillType = -1;
            foreach (var skillDetail in turn.skill_detail)
            {
                // A separator goes between consecutive skills of different types, but not after a
                // DECK skill, because the DECK case already adds its own line. For example, CARD,
                // CARD, LEADER, DECK, CARD gives card, card, line, leader, line, deck, line, card.
                if(oldSkillType != -1 && oldSkillType != (int)SkillType.DECK && oldSkillType != skillDetail.skill_type)
                {
                    CreateLine();
                }
                string skillTypeText = string.Empty;
                // A skill_type outside 1–3 creates no row, but it still becomes oldSkillType, so
                // the next known skill gets a separator above it.
                switch ((SkillType)skillDetail.skill_type)
                {
                    case SkillType.CARD:
                        skillTypeText = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText(
                            "traininghistory_label_result_normal_skill"
                        )
                        );
                        CreateCardSkill((TeamType)skillDetail.side_type).SetData(skillDetail, skillTypeText);
                        break;
                    case SkillType.DECK:
                        skillTypeText = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText(
                             "traininghistory_label_result_team_skill"
                            )
                        );
                        // A deck row is always followed by a line, whatever comes next.
                        CreateDeckSkill((TeamType)skillDetail.side_type).SetData(skillDetail , skillTypeText);
                        CreateLine();
                        break;
                    case SkillType.LEADER:
                        skillTypeText = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText(
                             "traininghistory_label_result_leader_skill"
                            )
                        );
                        CreateCardSkill((TeamType)skillDetail.side_type).SetData(skillDetail, skillTypeText);
                        break;
                }
                oldSkillType = skillDetail.skill_type;
            }
        }
    }

    /// <summary>
    /// Adds a turn header row at the cursor and sets its label text.
    /// </summary>
    private void CreateTurn(string turnName)
    {
        var obj = SingletonBehaviour<InstatiateController>.Instance.Instantiate(turnTmp);
        obj.transform.parent = grid.transform;
        obj.transform.localScale = Vector3.one;
        obj.transform.localPosition = CreatePos(ObjectHeight.TURN_TMP);
        obj.GetComponent<BattleHistorySkillListObjectTurn>().SetData(turnName);
    }

    /// <summary>
    /// Picks the self or enemy deck template by side. Any other side value falls back to the self
    /// template.
    /// </summary>
    private BattleHistorySkillListObjectDeck CreateDeckSkill(TeamType type)
    {
        GameObject obj = null;
        switch (type)
        {
            case TeamType.SELF:
                obj = SingletonBehaviour<InstatiateController>.Instance.Instantiate(deckSkillSelfTmp);
                break;
            case TeamType.ENEMY:
                obj = SingletonBehaviour<InstatiateController>.Instance.Instantiate(deckSkillEnemyTmp);
                break;
            default:
                obj = SingletonBehaviour<InstatiateController>.Instance.Instantiate(deckSkillSelfTmp);
                break;
        }
        obj.transform.parent = grid.transform;
        obj.transform.localScale = Vector3.one;
        obj.transform.localPosition = CreatePos(ObjectHeight.DECK_TMP);
        return obj.GetComponent<BattleHistorySkillListObjectDeck>();
    }

    /// <summary>
    /// Same as CreateDeckSkill, but uses the card templates and the card row height.
    /// </summary>
    private BattleHistorySkillListObjectCard CreateCardSkill(TeamType type)
    {
        GameObject obj = null;
        switch (type)
        {
            case TeamType.SELF:
                obj = SingletonBehaviour<InstatiateController>.Instance.Instantiate(cardSkillSelfTmp);
                break;
            case TeamType.ENEMY:
                obj = SingletonBehaviour<InstatiateController>.Instance.Instantiate(cardSkillEnemyTmp);
                break;
            default:
                obj = SingletonBehaviour<InstatiateController>.Instance.Instantiate(cardSkillSelfTmp);
                break;
        }
        obj.transform.parent = grid.transform;
        obj.transform.localScale = Vector3.one;
        obj.transform.localPosition = CreatePos(ObjectHeight.CARD_TMP);
        return obj.GetComponent<BattleHistorySkillListObjectCard>();
    }

    private GameObject CreateLine()
    {
        var obj = SingletonBehaviour<InstatiateController>.Instance.Instantiate(lineTmp);
        obj.transform.parent = grid.transform;
        obj.transform.localScale = Vector3.one;
        obj.transform.localPosition = CreatePos(ObjectHeight.LINE_TMP);
        return obj;
    }

    /// <summary>
    /// Moves the cursor down half a row, returns that point as the row centre, then moves down the
    /// other half so the next row starts just below. For example, from -10 a turn row (50) is
    /// centred at -35 and leaves the cursor at -60. A card row after it is then centred at -122 and
    /// leaves the cursor at -184.
    /// </summary>
    private Vector3 CreatePos(ObjectHeight tmpType)
    {
        nextListObjectPosY -= ((int)tmpType / 2);
        Vector3 pos = new Vector3(0, nextListObjectPosY, 0);
        nextListObjectPosY -= ((int)tmpType / 2);
        return pos;
    }
}
