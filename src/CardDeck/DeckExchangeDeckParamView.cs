using UnityEngine;
using System;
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
            List<CardEntity> beforeCardList = sharedData.cardDataHolder.GetCardListByCollectIdList(deckData.deck_card_list);

            // After the exchange the outgoing card is out and the incoming one in. With no card
            // chosen yet, or a card of the deck chosen (the two swap places), both sides show the
            // deck's cards as they are.
            List<CardEntity> afterCardList = new List<CardEntity>(beforeCardList);
            if (afterCard != null && !beforeCardList.Exists(card => afterCard.IsSameAs(card)))
            {
                if (beforeCard != null)
                {
                    afterCardList.RemoveAll(card => beforeCard.IsSameAs(card));
                }
                afterCardList.Add(afterCard);
            }

            deckNameLabel.text = deckData.deck_name;
            costLabel.text = string.Format(ExternalTextController.Instance.GetText("carddeck_template_deck_cost"),
                Sum(beforeCardList, card => card.Item.cost), Sum(afterCardList, card => card.Item.cost), sharedData.maxCost);
            hpLabel.text = GetChangeText(beforeCardList, afterCardList, card => card.Collect.hp + card.HpBuff);
            powLabel.text = GetChangeText(beforeCardList, afterCardList, card => card.Collect.pow + card.PowBuff);
            tecLabel.text = GetChangeText(beforeCardList, afterCardList, card => card.Collect.tec + card.TecBuff);
            spdLabel.text = GetChangeText(beforeCardList, afterCardList, card => card.Collect.spd + card.SpdBuff);
        }

        /// <summary>
        /// The total over the cards; a null entry, an empty slot, adds nothing.
        /// </summary>
        int Sum(List<CardEntity> cardList, Func<CardEntity, int> param)
        {
            int total = 0;
            foreach (CardEntity card in cardList)
            {
                if (card != null)
                {
                    total += param(card);
                }
            }
            return total;
        }

        string GetChangeText(List<CardEntity> beforeCardList, List<CardEntity> afterCardList, Func<CardEntity, int> param)
        {
            return string.Format(ExternalTextController.Instance.GetText("carddeck_template_param_change"), Sum(beforeCardList, param), Sum(afterCardList, param));
        }
    }
}
