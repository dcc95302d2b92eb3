using UnityEngine;
using System.Collections.Generic;
using DataHolder;

namespace CardDeck
{
    /// <summary>
    /// [切り替えるカードを選ぶ]で、デッキの合計コストと合計ステータスを切り替えの前後で表示するView
    /// </summary>
    public class DeckExchangeDeckParamView : MonoBehaviour
    {
        [SerializeField, Header("Labels")]
        UILabel deckNameLabel;

        [SerializeField]
        UILabel costLabel;

        [SerializeField]
        UILabel hpLabel;

        [SerializeField]
        UILabel powLabel;

        [SerializeField]
        UILabel tecLabel;

        [SerializeField]
        UILabel spdLabel;

        /// <summary>
        /// 表示を更新する
        /// </summary>
        /// <param name="beforeCard">デッキから外すカード。白紙の枠ならnull</param>
        /// <param name="afterCard">デッキに入れるカード。未選択ならnull</param>
        /// <param name="deckData">デッキ</param>
        public void SetData(CardEntity beforeCard, CardEntity afterCard, DeckEntity deckData)
        {
            CardDeckSharedData sharedData = CardDeckSharedData.Instance;
            List<CardEntity> deckCardList = sharedData.cardDataHolder.GetCardListByCollectIdList(deckData.deck_card_list);

            // Totals now, in order cost, HP, POW, TEC, SPD. The totals after the exchange take the
            // outgoing card out and the incoming one in.
            int[] beforeTotal = new int[5];
            foreach (CardEntity card in deckCardList)
            {
                AddCardParam(beforeTotal, card, 1);
            }
            int[] afterTotal = (int[])beforeTotal.Clone();
            if (afterCard != null)
            {
                AddCardParam(afterTotal, beforeCard, -1);
                AddCardParam(afterTotal, afterCard, 1);
            }

            deckNameLabel.text = deckData.deck_name;
            costLabel.text = string.Format(ExternalTextController.Instance.GetText("carddeck_template_deck_cost"), beforeTotal[0], afterTotal[0], sharedData.maxCost);
            hpLabel.text = GetChangeText(beforeTotal[1], afterTotal[1]);
            powLabel.text = GetChangeText(beforeTotal[2], afterTotal[2]);
            tecLabel.text = GetChangeText(beforeTotal[3], afterTotal[3]);
            spdLabel.text = GetChangeText(beforeTotal[4], afterTotal[4]);
        }

        /// <summary>
        /// Adds (sign 1) or takes out (sign -1) the card's cost and its stats with buffs. A null
        /// card, an empty slot, adds nothing.
        /// </summary>
        void AddCardParam(int[] total, CardEntity card, int sign)
        {
            if (card == null)
            {
                return;
            }
            total[0] += sign * card.Item.cost;
            total[1] += sign * (card.Collect.hp + card.HpBuff);
            total[2] += sign * (card.Collect.pow + card.PowBuff);
            total[3] += sign * (card.Collect.tec + card.TecBuff);
            total[4] += sign * (card.Collect.spd + card.SpdBuff);
        }

        string GetChangeText(int before, int after)
        {
            return string.Format(ExternalTextController.Instance.GetText("carddeck_template_param_change"), before, after);
        }
    }
}
