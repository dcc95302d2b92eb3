/*
 * Fills one deck skill row with the skill name, condition, effect and the title when that label
 * exists. It then adds one square thumbnail to the grid for each card in card_list, each cloned
 * from the texture template and filled by the image loader.
 */
using UnityEngine;

public class BattleHistorySkillListObjectDeck : MonoBehaviour {
    [Header("UI Parts")]
    [SerializeField]
    private UILabel skillName = null;

    [SerializeField]
    private UILabel condition = null;

    [SerializeField]
    private UILabel effect = null;

    [SerializeField]
    private UIGrid grid = null;
    [SerializeField]
    private UILabel titleName = null;

    [Header("Template")]
    [SerializeField]
    private UITexture texture = null;
    public void SetData(BattleHistoryListApiResponse.BattleTrainingHistoryListData.ExecSkillList.SkillDetail detail, string title)
    {
        skillName.text = detail.skill_name;
        condition.text = detail.exec_condition;
        effect.text = detail.skill_effect;
        if (titleName != null)
        {
            titleName.text = title;
        }
        foreach (BattleHistoryListApiResponse.CardId cardId in detail.card_list)
        {
            // Each card gets its own clone of the template texture. The clone is activated after
            // being added, so it shows even if the template is kept inactive.
            var newObj = Instantiate(texture);
            grid.AddChild(newObj.transform);
            newObj.transform.localScale = Vector3.one;
            newObj.gameObject.SetActive(true);
            SingletonBehaviour<ImageLoader>.Instance.LoadCardImage(
                ImageLoader.CardImageType.THUMB_SQUARE, newObj, cardId.card_id);
        }
    }
}
