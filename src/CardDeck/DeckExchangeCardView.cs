/*
 * Fills one card panel of the exchange screen. SetBeforeCard shows a card on its own, SetAfterCard
 * shows the incoming card with each stat set against the outgoing one, and both go through
 * SetCard. A null card shows the empty object, hides the image and clears every label. Each stat
 * is worked out by the same selector for both cards, so the difference compares like with like.
 */
using UnityEngine;
using DataHolder;

namespace CardDeck
{
    /// <summary>
    /// [切り替えるカードを選ぶ]で、切り替え前（左）または切り替え後（右）のカードを表示するView
    /// </summary>
    public class DeckExchangeCardView : MonoBehaviour
    {
        /// <summary>
        /// カード画像
        /// </summary>
        [SerializeField, Header("Card")]
        UITexture cardTexture;

        /// <summary>
        /// カードがない時（白紙の枠、未選択）に表示するオブジェクト
        /// </summary>
        [SerializeField]
        GameObject emptyObject;

        [SerializeField, Header("Labels")]
        UILabel nameLabel;

        [SerializeField]
        UILabel levelLabel;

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
        /// 切り替え前のカードを表示する
        /// </summary>
        /// <param name="beforeCard">切り替え前のカード。白紙の枠ならnull</param>
        public void SetBeforeCard(CardEntity beforeCard)
        {
            // No card is passed to compare against, so each stat shows its bare value.
            SetCard(beforeCard, null);
        }

        /// <summary>
        /// 切り替え後のカードを、切り替え前からの増減と一緒に表示する
        /// </summary>
        /// <param name="beforeCard">切り替え前のカード。白紙の枠ならnull</param>
        /// <param name="afterCard">切り替え後のカード。未選択ならnull</param>
        public void SetAfterCard(CardEntity beforeCard, CardEntity afterCard)
        {
            // The arguments swap here: the card shown is afterCard and the comparison is
            // beforeCard. When the slot was blank before, the after stats show without
            // differences.
            SetCard(afterCard, beforeCard);
        }

        /// <summary>
        /// Stats include the card's buffs. With a card to compare against, each stat also shows
        /// the difference, for example "1200 (+50)".
        /// </summary>
        void SetCard(CardEntity card, CardEntity compareCard)
        {
            // Both toggles come before the null check, so the panel switches its state in either
            // case.
            emptyObject.SetActive(card == null);
            cardTexture.gameObject.SetActive(card != null);
            if (card == null)
            {
                nameLabel.text = string.Empty;
                levelLabel.text = string.Empty;
                costLabel.text = string.Empty;
                hpLabel.text = string.Empty;
                powLabel.text = string.Empty;
                tecLabel.text = string.Empty;
                spdLabel.text = string.Empty;
                return;
            }

            SingletonBehaviour<ImageLoader>.Instance.LoadCardImage(ImageLoader.CardImageType.THUMB_SQUARE, cardTexture, card.Item.card_id, null);
            nameLabel.text = card.Item.name;
            levelLabel.text = string.Format(ExternalTextController.Instance.GetText("carddeck_template_card_lv"), card.Collect.level);
            costLabel.text = string.Format(ExternalTextController.Instance.GetText("carddeck_template_card_cost"), card.Item.cost);

            hpLabel.text = GetParamText(card, compareCard, c => c.Collect.hp + c.HpBuff);
            powLabel.text = GetParamText(card, compareCard, c => c.Collect.pow + c.PowBuff);
            tecLabel.text = GetParamText(card, compareCard, c => c.Collect.tec + c.TecBuff);
            spdLabel.text = GetParamText(card, compareCard, c => c.Collect.spd + c.SpdBuff);
        }

        string GetParamText(CardEntity card, CardEntity compareCard, System.Func<CardEntity, int> param)
        {
            // The selector runs once for each card. The template gets the shown value and that
            // value minus the other card's; for example, 900 against 1000 passes -100.
            int value = param(card);
            if (compareCard == null)
            {
                return value.ToString();
            }
            return string.Format(ExternalTextController.Instance.GetText("carddeck_template_param_diff"), value, value - param(compareCard));
        }
    }
}
