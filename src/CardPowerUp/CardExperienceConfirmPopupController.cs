/*
 * Confirmation popup for powering up a card with experience. Init stores the materials, cost and
 * resulting level, and shows the popup. It then shows a warning if any material is of high rarity,
 * fills the labels from the shared base card and lists the materials. Confirm raises
 * ExecuteExperience, then hides the popup; cancel only hides it. Tapping the base card or a
 * material raises OnTapCard so the card's detail can be opened.
 */
using System;
using System.Collections.Generic;
using DataHolder;
using UnityEngine;


namespace CardPowerUp
{
    /// <summary>
    /// カード経験値強化の確認ダイアログのコントローラです
    /// </summary>
	public class CardExperienceConfirmPopupController : MonoBehaviour
    {
        [Header("ベースカードデータ")]
        [SerializeField] private UITexture baseCardTexture;
        [SerializeField] private UILabel baseCardName;
        [SerializeField] private UILabel baseCardLevelBefore;
        [SerializeField] private UILabel baseCardLevelAfter;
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

        public event Action<CardEntity, CardDetail.CardDetailUnit.ViewType> OnTapCard;
        public event Action ExecuteExperience;

        /// <summary>
        /// Set by Init and read by ViewConfirmData, so Init must set them before calling it.
        /// </summary>
        private int consumePoweUpPoint;
        private int nextLevel;
        private List<CardEntity> materialList;

        private void Start()
        {
            // ExecuteExperience is raised before the popup hides itself.
            EventDelegate.Add(this.confirmButton.onClick, () =>
            {
                this.ExecuteExperience();
                this.gameObject.SetActive(false);
            });
            EventDelegate.Add(this.cancelButton.onClick, () =>
            {
                this.gameObject.SetActive(false);
            });

            // The base card is passed in NORMAL view, so its lock can be changed from the detail
            // view.
            this.baseCardButton.OnTap += () =>
            {
                if (this.OnTapCard != null && CardPowerUpShareData.Instance.cardData != null)
                {
                    this.OnTapCard(CardPowerUpShareData.Instance.cardData, CardDetail.CardDetailUnit.ViewType.NORMAL);
                }
            };

            this.materialCardListController.OnSelectSingleCard += (cardData) =>
            {
                if (this.OnTapCard != null && cardData != null)
                {
                    // Material cards open the detail view without the lock switch.
                    this.OnTapCard(cardData, CardDetail.CardDetailUnit.ViewType.NO_PROTECT_EDIT);
                }
            };
        }

        /// <summary>
        /// Shows the base card's level now and after the materials, the point cost and the
        /// materials. Any material above rare 2 shows the warning.
        /// </summary>
        public void Init(List<CardEntity> materialList, int consumePoweUpPoint, int nextLevel)
        {
            this.materialList = materialList;
            this.consumePoweUpPoint = consumePoweUpPoint;
            this.nextLevel = nextLevel;

            // The warning is hidden first so that a state left by an earlier Init does not carry
            // over.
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

            // Called after the fields are set, because ViewConfirmData reads nextLevel and
            // consumePoweUpPoint.
            this.ViewConfirmData();
            this.materialCardListController.SetCardEntities(materialList, null, Int32.MaxValue, null);
        }

        private void ViewConfirmData()
        {
            var card = CardPowerUpShareData.Instance.cardData;

            // ベースカードデータ
            SingletonBehaviour<ImageLoader>.Instance.LoadCardImage(ImageLoader.CardImageType.THUMB_SQUARE, this.baseCardTexture, card.Item.card_id);
            this.baseCardName.text = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText("cardpowerup_template_name"), card.Item.name);
            this.baseCardLevelBefore.text = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText("cardpowerup_experience_confirm_popup_label_level_before"),
                                                          card.Collect.level.ToString());

            // The level after is coloured once it reaches the card's cap.
            var color = "[39c300]";
            // With total_current_level 50, a nextLevel of 50 gives [f40783], while 49 keeps
            // [39c300].
            if (this.nextLevel >= card.Collect.total_current_level)
            {
                color = "[f40783]";
            }
            this.baseCardLevelAfter.text = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText("cardpowerup_experience_confirm_popup_label_level_after"),
                                                         color, this.nextLevel.ToString());

            this.consumePoint.text = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText("cardpowerup_template_consume_point"), this.consumePoweUpPoint);

            // The owned points are read from GlobalData, not from the shared userData.
            var havePoint = SingletonBehaviour<GlobalData>.Instance.apiCommon.GetUserData().appli_point;
            // The template gets the owned points and the points left after the cost; 1000 owned
            // and 300 spent give 1000 and 700.
            this.havePoint.text = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText("cardpowerup_template_consume_have_power_up_point"),
                                                havePoint.ToString(),
                                                (havePoint - this.consumePoweUpPoint).ToString());
        }
    }
}
