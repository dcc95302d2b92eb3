using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using Gacha.Effect;

namespace Gacha
{
    /// <summary>
    /// The draw result view. After the draw effect it lists one row per drawn card; a result row
    /// tap opens the detail of the card at the row's index, and draw-again asks for the reply's
    /// first play pattern.
    /// </summary>
    public class GachaResultViewController : MonoBehaviour
    {
        /// <summary>
        /// The drawn cards, in the order of the result rows.
        /// </summary>
        public List<DataHolder.CardEntity> resultCardList = new List<DataHolder.CardEntity>();

        [SerializeField]
        UIGrid resultGrid;
        [SerializeField]
        GameObject resultRowPrefab;

        CardDetail.CardDetailUnit cardDetailUnit;

        /// <summary>
        /// Result rows, reused across draws; rows beyond the cards drawn are hidden.
        /// </summary>
        List<GachaResultController> resultRowList = new List<GachaResultController>();
        GachaPlayApiResponse playData;
        GachaControllerBase playController;

        public void ShowResult(GachaPlayApiResponse data, GachaControllerBase controller)
        {
            playData = data;
            playController = controller;
            resultCardList = ToCardEntityList(data.get_card_list);
            GachaEffectManager._Instance.LoadEffect(resultCardList, data.gacha_options, data.direction_name, false);
            // The unit runs the wait, as this view stays hidden until the effect is over.
            GachaUnit.gachaUnit.StartCoroutine(ShowResultAfterEffect());
        }

        /// <summary>
        /// Waits for the effect's root to come and to go, then shows the result rows.
        /// </summary>
        IEnumerator ShowResultAfterEffect()
        {
            while (GachaRootController.Singleton() == null)
            {
                yield return null;
            }
            while (GachaRootController.Singleton() != null)
            {
                yield return null;
            }
            GachaUnit.gachaUnit.topPanel.SetActive(false);
            GachaUnit.gachaUnit.resultPanel.SetActive(true);

            for (int i = resultRowList.Count; i < resultCardList.Count; i++)
            {
                resultRowList.Add(NGUITools.AddChild(resultGrid.gameObject, resultRowPrefab).GetComponent<GachaResultController>());
            }
            for (int i = 0; i < resultRowList.Count; i++)
            {
                resultRowList[i].Init();
                resultRowList[i].gameObject.SetActive(i < resultCardList.Count);
                if (i < resultCardList.Count)
                {
                    resultRowList[i].SetListData(i, resultCardList[i], playData.gacha_options[i]);
                }
            }
            resultGrid.Reposition();
        }

        public void OnGachaPlayAgain()
        {
            playController.OnGachaPlayAgain(playData.play_pattern[0]);
        }

        public void ShowGachaCardDetail(int index)
        {
            if (index < 0 || index >= resultCardList.Count)
            {
                return;
            }
            // Looked up once, on the first tap.
            if (cardDetailUnit == null)
            {
                cardDetailUnit = FindObjectOfType<CardDetail.CardDetailUnit>();
            }
            if (cardDetailUnit != null && resultCardList[index] != null)
            {
                cardDetailUnit.Show(resultCardList[index], CardDetail.CardDetailUnit.ViewType.NORMAL);
            }
        }

        /// <summary>
        /// The drawn cards as card entities: a new card is at level and status of the reply, its
        /// current maximum level the card's own (no limit over yet).
        /// </summary>
        static List<DataHolder.CardEntity> ToCardEntityList(List<GetCardListData> cardList)
        {
            var collect = new Dictionary<string, DataHolder.CardCollectEntity>();
            var items = new Dictionary<string, DataHolder.CardItemEntity>();
            for (int i = 0; i < cardList.Count; i++)
            {
                GetCardListData card = cardList[i];
                collect[i.ToString()] = new DataHolder.CardCollectEntity { collect_id = i, card_id = card.card_id, level = card.status.level, hp = card.status.hp,
                    pow = card.status.pow, tec = card.status.tec, spd = card.status.spd, skill_level = card.status.skill_level, total_current_level = card.m_card_list.max_level };
                items[card.card_id.ToString()] = new DataHolder.CardItemEntity { card_id = card.card_id, name = card.m_card_list.name, rare = card.m_card_list.rarity,
                    cost = card.m_card_list.cost, type = card.m_card_list.type, max_level = card.m_card_list.max_level, max_skill_level = card.m_card_list.max_skill_level };
            }
            var holder = new DataHolder.CardDataHolder();
            holder.InitWithJson(JsonMapper.ToObject(JsonMapper.ToJson(new Dictionary<string, object> { { "collect", collect }, { "items", items } })));
            var entityList = new List<DataHolder.CardEntity>();
            for (int i = 0; i < cardList.Count; i++)
            {
                entityList.Add(holder.GetCardByCollectId(i));
            }
            return entityList;
        }
    }
}
