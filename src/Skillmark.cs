/*
 * Shows one buff or debuff icon at a time and cycles through all active ones. ChangeState records
 * whether each mark is active and shows a newly enabled one at once. Update moves to the next
 * active mark every change_sec seconds. ChangeIcon searches forward with wraparound and hides the
 * icon when no mark is active.
 */
using UnityEngine;

public class Skillmark : MonoBehaviour {
    public UISprite icon_sprite;
    public UISprite icon_spriteEffect;

    private float time_count;
    public float change_sec;
    /// <summary>
    /// typeNone (0) means no icon. Marks run from typePowerUp (1) to typeSkillProbabilityDown (8),
    /// and type_max (9) is the count.
    /// </summary>
    public enum skill_mark{
        typeNone,
        typePowerUp,
        typeAvoidUp,
        typeCriticalUp,
        typeSkillProbabilityUp,
        typePowerDown,
        typeAvoidDown,
        typeCriticalDown,
        typeSkillProbabilityDown,
        type_max,
    }

    public bool[] isSkillMarkEnableList;
    public int nowDispIconIndex;

    public TweenAlpha effTweenAlpha;
    public TweenScale effTweenScale;

	// Use this for initialization
	void Start () {
        time_count = 0.0f;
        // Overwrites any inspector value, so icons change every second.
        change_sec = 1.0f;
        nowDispIconIndex = 0;

        // Allocated in Start; ChangeState, ChangeStateClear and ChangeIcon all index into it.
        isSkillMarkEnableList = new bool[(int)skill_mark.type_max];
	}

	// Update is called once per frame
	void Update () {
        time_count += Time.deltaTime;
        if (time_count >= change_sec)
        {
            time_count -= change_sec;
            ChangeIcon(nowDispIconIndex + 1);
        }
	}

    public void ChangeState(skill_mark mark_idx, bool isEnable)
    {
        int mark_idx_int = (int)mark_idx;

        // Only a real change is acted on. Disabling a mark leaves the shown icon in place until
        // the next cycle.
        if (mark_idx_int < isSkillMarkEnableList.Length && isSkillMarkEnableList[mark_idx_int] != isEnable)
        {
            isSkillMarkEnableList[mark_idx_int] = isEnable;
            if (isEnable == true)
            {
                ChangeIcon(mark_idx_int);
            }
        }
    }

    public void ChangeStateClear()
    {
        int size = isSkillMarkEnableList.Length;
        for (int i = 0; i < size; ++i)
        {
            isSkillMarkEnableList[i] = false;
        }
        // With every mark cleared the search finds nothing and the icon is hidden.
        ChangeIcon(0);
    }

    private void ChangeIcon(int nextIndex)
    {
        int next_index = nextIndex;
        if (next_index == (int)skill_mark.type_max)
        {
            next_index = (int)skill_mark.typePowerUp;
        }

        bool isSearched = false;

        // Makes up to eight checks from next_index, wrapping from 9 back to 1. Example: showing 3
        // with marks 1 and 5 active, the next cycle tries 4 and then finds 5; the one after tries
        // 6, 7 and 8, then finds 1.
        for (int i = 1; i < isSkillMarkEnableList.Length; ++i)
        {
            if (isSkillMarkEnableList[next_index] == true)
            {
                nowDispIconIndex = next_index;
                isSearched = true;
                break;
            }
            ++next_index;
            if (next_index == (int)skill_mark.type_max)
            {
                next_index = (int)skill_mark.typePowerUp;
            }
        }
        if (isSearched == false)
        {
            nowDispIconIndex = 0;
        }

        if (nowDispIconIndex == 0)
        {
            this.icon_sprite.gameObject.SetActive(false);
        }
        else
        {
            this.icon_sprite.gameObject.SetActive(true);

            // Each shown mark also restarts the effect sprite's alpha and scale tweens;
            // OnEffectFinish hides the effect sprite again.
            this.icon_spriteEffect.gameObject.SetActive(true);
            this.effTweenAlpha.enabled = true;
            this.effTweenAlpha.ResetToBeginning();
            this.effTweenScale.enabled = true;
            this.effTweenScale.ResetToBeginning();

            // Sprite names indexed by mark value, with an empty entry for typeNone.
            string[] key = {
                string.Empty,
                "object_battle_skillmark_power_up",
                "object_battle_skillmark_avoid_up",
                "object_battle_skillmark_critical_up",
                "object_battle_skillmark_skill_probability_up",
                "object_battle_skillmark_power_down",
                "object_battle_skillmark_avoid_down",
                "object_battle_skillmark_critical_down",
                "object_battle_skillmark_skill_probability_down",
            };
            icon_sprite.spriteName = key[nowDispIconIndex];
            icon_spriteEffect.spriteName = key[nowDispIconIndex];
        }
    }

    public void OnEffectFinish()
    {
        icon_spriteEffect.gameObject.SetActive(false);
    }

}
