/*
 * Fills one card or leader skill row from a skill detail: the name, the effect, the title when
 * that label exists, and a square card thumbnail when the detail names a card.
 */
using UnityEngine;

public class BattleHistorySkillListObjectCard : MonoBehaviour {
    [Header("UI Parts")]
    [SerializeField]
    private UILabel skillName = null;

    [SerializeField]
    private UILabel effect = null;

    [SerializeField]
    private UITexture texture = null;
    [SerializeField]
    private UILabel titleName = null;
    
    public void SetData(BattleHistoryListApiResponse.BattleTrainingHistoryListData.ExecSkillList.SkillDetail detail, string title)
    {
        skillName.text = detail.skill_name;
        effect.text = detail.skill_effect;
        // The title label is optional, so templates without it still work.
        if(titleName != null)
        {
            titleName.text = title;
        }
        // A card_id of 0 means there is no card, so no image is requested and the texture keeps
        // what the template shows.
        if (detail.card_id != 0)
        {
            SingletonBehaviour<ImageLoader>.Instance.LoadCardImage(
                ImageLoader.CardImageType.THUMB_SQUARE, texture, detail.card_id);
        }
    }
}
