/*
 * Confirmation popup for a limit-over. It shows the target card from CardPowerUpShareData with its
 * maximum level and limit-over count before and after, the point cost, and the chosen materials.
 * Init receives the values worked out by the caller, stores them, shows the popup and fills the
 * labels. Confirm raises ExecuteLimitOver and hides the popup, and cancel only hides it. Taps on
 * the base card and on the materials are passed on through OnTapCard with different view types.
 */
using System;
using System.Collections.Generic;
using DataHolder;
using UnityEngine;


namespace CardPowerUp
{
    /// <summary>
    /// カード限界突破の確認ダイアログのコントローラです
    /// </summary>
	public class CardLimitOverConfirmPopupController : MonoBehaviour
    {
        [Header("ベースカードデータ")]
        [SerializeField] private UITexture baseCardTexture;
        [SerializeField] private UILabel baseCardName;
        [SerializeField] private UILabel baseCardLevelBefore;
        [SerializeField] private UILabel baseCardLevelAfter;
        [SerializeField] private UILabel baseCardLimitBefore;
        [SerializeField] private UILabel baseCardLimitAfter;
        [SerializeField] private LongTapButton baseCardButton;

        [Header("レア度の高いものを素材とした場合のメッセージ")]
        [SerializeField] private UILabel alartMessage;

        [Header("消費育成P")]
        [SerializeField] private UILabel consumePoint;

        [Header("所持育成P")]
        [SerializeField] private UILabel havePoint;

        [Header("ボタン")]
        [SerializeField] private UIButton confirmButton;
        [SerializeField] private UIButton cancelButton;

        [Header("素材リストのコントローラー")]
        [SerializeField] private CardSelectorListController materialCardListController;

        [Header("限界突破マークを表示する")]
        public bool showLimitOverMark = false;
        [SerializeField, Header("Over Limit")]
        private CardLimitOverMark limitOverMark;

        public event Action<CardEntity, CardDetail.CardDetailUnit.ViewType> OnTapCard;
        public event Action ExecuteLimitOver;

        /// <summary>
        /// These values are kept from Init for ViewConfirmData. ViewConfirmData may lower
        /// totalMaxLevel to the item's limit.
        /// </summary>
        private int consumePoweUpPoint;
        private int totalMaxLevel;
        private int addLimitOverCount;
        private List<CardEntity> materialList;

        private void Start()
        {
            EventDelegate.Add(this.confirmButton.onClick, () =>
            {
                // The listener is raised before the popup hides itself.
                this.ExecuteLimitOver();
                this.gameObject.SetActive(false);
            });
            EventDelegate.Add(this.cancelButton.onClick, () =>
            {
                this.gameObject.SetActive(false);
            });

            this.baseCardButton.OnTap += () =>
            {
                if (this.OnTapCard != null && CardPowerUpShareData.Instance.cardData != null)
                {
                    // The base card opens with the NORMAL view, and materials open with
                    // NO_PROTECT_EDIT.
                    this.OnTapCard(CardPowerUpShareData.Instance.cardData, CardDetail.CardDetailUnit.ViewType.NORMAL);
                }
            };

            this.materialCardListController.OnSelectSingleCard += (cardData) =>
            {
                if (this.OnTapCard != null && cardData != null)
                {
                    this.OnTapCard(cardData, CardDetail.CardDetailUnit.ViewType.NO_PROTECT_EDIT);
                }
            };
        }

        public void Init(List<CardEntity> materialList, int consumePoweUpPoint, int totalMaxLevel, int addLimitOverCount)
        {
            this.materialList = materialList;
            this.consumePoweUpPoint = consumePoweUpPoint;
            this.totalMaxLevel = totalMaxLevel;
            this.addLimitOverCount = addLimitOverCount;

            // The warning is hidden first so that an earlier Init does not leave it showing. It is
            // shown again if any material's rarity is above 2.
            this.alartMessage.gameObject.SetActive(false);
            this.gameObject.SetActive(true);
            foreach (CardEntity material in materialList)
            {
                if (material.Item.rare > 2)
                {
                    this.alartMessage.gameObject.SetActive(true);
                    break;
                }
            }

            this.ViewConfirmData();
            this.materialCardListController.SetCardEntities(materialList, null, Int32.MaxValue, null);
        }

        private void ViewConfirmData()
        {
            var card = CardPowerUpShareData.Instance.cardData;
            var cardDataHolder = CardPowerUpShareData.Instance.cardDataHolder;

            // ベースカードデータ
            SingletonBehaviour<ImageLoader>.Instance.LoadCardImage(ImageLoader.CardImageType.THUMB_SQUARE, this.baseCardTexture, card.Item.card_id);
            this.baseCardName.text = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText("cardpowerup_template_name"), card.Item.name);
            this.baseCardLevelBefore.text = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText("cardpowerup_limit_over_confirm_popup_label_max_level_before"),
                                                          card.Collect.total_current_level.ToString());

            var color = "[39c300]";
            // A new maximum level at or above max_limit_over_level is stored as exactly that
            // limit, and the second color tag is used instead of the first.
            if (this.totalMaxLevel >= card.Item.max_limit_over_level)
            {
                this.totalMaxLevel = card.Item.max_limit_over_level;
                color = "[f40783]";
            }
            // The count after the limit-over is the current count plus the added count, capped at
            // max_limit_over_level minus max_level. With levels 50 and 60, the cap is 10, so 8
            // plus 4 is shown as 10.
            var diffLimitCount = this.addLimitOverCount + card.Collect.limit_over_count;
            var canLoLimitOverCount = card.Item.max_limit_over_level - card.Item.max_level;
            if (diffLimitCount >= canLoLimitOverCount)
            {
                diffLimitCount = canLoLimitOverCount;
            }
            this.baseCardLevelAfter.text = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText("cardpowerup_limit_over_confirm_popup_label_max_level_after"),
                                                         totalMaxLevel.ToString());
            this.baseCardLimitBefore.text = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText("cardpowerup_limit_over_confirm_popup_label_max_level_before"),
                                                          card.Collect.limit_over_count.ToString());
            this.baseCardLimitAfter.text = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText("cardpowerup_limit_over_confirm_popup_label_limit_after"), 
                                                         color, diffLimitCount.ToString());

            this.consumePoint.text = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText("cardpowerup_template_consume_point"), this.consumePoweUpPoint);

            // Points are read fresh from the common API's user data. The amount left after paying
            // is a plain subtraction with no clamp.
            var havePoint = SingletonBehaviour<GlobalData>.Instance.apiCommon.GetUserData().appli_point;
            this.havePoint.text = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText("cardpowerup_template_consume_have_power_up_point"),
                                                havePoint.ToString(),
                                                (havePoint - this.consumePoweUpPoint).ToString());

            // The mark is shown only when the inspector flag is set and the item has a positive
            // max_limit_over_level.
            var active = this.showLimitOverMark && card.Item.max_limit_over_level > 0;
            this.limitOverMark.gameObject.SetActive(active);
            if (active)
            {
                this.limitOverMark.SetLimitOverLevelThumbnail(card.Collect.limit_over_image_type);
            }
        }

        /// <summary>
        /// A nonzero diff gives the label a black shadow, and zero removes the effect. The text is
        /// formatted from param and diff.
        /// </summary>
        private void SetParamText(UILabel target, int param, int diff = 0)
        {
            if (diff != 0)
            {
                target.effectStyle = UILabel.Effect.Shadow;
                target.effectDistance = new Vector2(2f, 16f);
                target.effectColor = new Color(0, 0, 0);
            }
            else
            {
                target.effectStyle = UILabel.Effect.None;
            }
            target.text = NGUILabelColor.GetParamStringBlackBg(param, diff, 0);
        }
    }
}
