/*
 * Shows the card being powered up and keeps its exp bar in step with the experience and limit-over
 * panels. Init first subscribes SetExpBar to both panels' UpdateExpBarExperience events, then
 * takes the card from CardPowerUpShareData and calls ReInit to draw it. ReInit can be called again
 * later to redraw the same card, and each redraw resets the bar to the card's own progress.
 * Tapping the card raises OnTapCard with baseCardData.
 */
using System;
using DataHolder;
using UnityEngine;

namespace CardPowerUp
{
    /// <summary>
    /// The card being powered up, shown above the mode panels: picture, name, level, stats with
    /// buffs, skill and exp bar. The experience and limit-over panels move the exp bar while
    /// materials are chosen.
    /// </summary>
    public class CardPowerUpPanelController : MonoBehaviour
    {
        /// <summary>
        /// 強化対象のカード。Init takes it from CardPowerUpShareData.
        /// </summary>
        public CardEntity baseCardData;

        public event Action<CardEntity> OnTapCard;

        [Header("カード")]
        [SerializeField] private UITexture cardTexture;
        [SerializeField] private UIButton cardButton;
        [SerializeField] private UILabel cardName;
        [SerializeField] private UILabel level;
        [SerializeField] private UIProgressBar expBar;

        [Header("パラメータ")]
        [SerializeField] private UILabel hp;
        [SerializeField] private UILabel pow;
        [SerializeField] private UILabel tec;
        [SerializeField] private UILabel spd;
        [SerializeField] private UILabel skill;

        /// <summary>
        /// Set once both panel events are subscribed, so a repeated Init does not add SetExpBar to
        /// them a second time.
        /// </summary>
        private bool listening;

        private void Start()
        {
            // EventDelegate.Set replaces any earlier onClick handlers, so this tap handler is the
            // only one on the button.
            EventDelegate.Set(cardButton.onClick, () =>
            {
                if (OnTapCard != null && baseCardData != null)
                {
                    OnTapCard(baseCardData);
                }
            });
        }

        /// <summary>
        /// The page calls this before the mode panel's Init, so the first exp bar update of that
        /// panel already arrives here.
        /// </summary>
        public void Init()
        {
            ListenExpBar();
            baseCardData = CardPowerUpShareData.Instance.cardData;
            ReInit();
        }

        private void ListenExpBar()
        {
            CardPowerUpPageUnit page = CardPowerUpPageUnit.cardPowerUpPageUnit;
            // With no page yet, listening stays false, so a later Init tries again.
            if (listening || page == null)
            {
                return;
            }
            listening = true;
            page.cardExperiencePanelController.UpdateExpBarExperience += SetExpBar;
            page.cardLimitOverPanelController.UpdateExpBarExperience += SetExpBar;
        }

        /// <summary>
        /// Redraws baseCardData as it is now.
        /// </summary>
        public void ReInit()
        {
            if (baseCardData == null)
            {
                return;
            }

            CardCollectEntity collect = baseCardData.Collect;
            CardItemEntity item = baseCardData.Item;
            ExternalTextController text = SingletonBehaviour<ExternalTextController>.Instance;

            SingletonBehaviour<ImageLoader>.Instance.LoadCardImage(ImageLoader.CardImageType.CARD_LARGE, cardTexture, item.card_id);
            cardName.text = string.Format(text.GetText("cardpowerup_template_name"), item.name);
            // The template gets four arguments, with empty strings in slots 0 and 2; for example,
            // level 30 with a current cap of 50 passes "", 30, "", 50.
            level.text = string.Format(text.GetText("cardpowerup_template_card_lv"), "", collect.level, "", collect.total_current_level);

            // Each stat is the collected base plus the accessory gain plus the craft gain; for
            // example, hp 1000 with +50 from accessories and +20 from crafts shows 1070.
            hp.text = (collect.hp + baseCardData.HpBuff + baseCardData.HpBuffByCraft).ToString();
            pow.text = (collect.pow + baseCardData.PowBuff + baseCardData.PowBuffByCraft).ToString();
            tec.text = (collect.tec + baseCardData.TecBuff + baseCardData.TecBuffByCraft).ToString();
            spd.text = (collect.spd + baseCardData.SpdBuff + baseCardData.SpdBuffByCraft).ToString();

            if (baseCardData.Skill == null)
            {
                skill.text = text.GetText("cardpowerup_label_no_skill");
            }
            else
            {
                skill.text = string.Format(text.GetText("cardpowerup_template_skill_name_lv"), baseCardData.Skill.name, collect.skill_level, item.max_skill_level);
            }

            // This sets the bar to the card's own ratio, so any material preview from a mode panel
            // is replaced until that panel sends a new value.
            SetExpBar(baseCardData.ExpRatioToLevelUp);
        }

        public bool IsSameAsBaseCardData(CardEntity cardData)
        {
            // Returns false when no card is set yet and when cardData is null.
            return baseCardData != null && baseCardData.IsSameAs(cardData);
        }

        private void SetExpBar(float ratio)
        {
            expBar.value = ratio;
        }
    }
}
