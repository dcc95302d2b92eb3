/*
 * Fills a confirmation popup for one of three kinds of gacha draw (points, crystals or tickets)
 * with text looked up through ExternalTextController, then shows it. Each Set…PopupLabel method
 * writes the title, message, "need" and "have" lines and button captions, shows or hides the extra
 * item label, hooks both buttons and activates the popup. Callers subscribe to OnPositive or
 * OnNegative to learn which button was pressed. Either button raises its event and then closes the
 * popup. Closing hides it, blanks the text labels and drops every event subscriber, so
 * subscriptions last for a single showing.
 */
using System;
using UnityEngine;

namespace Gacha
{
    public class GachaPopupController : MonoBehaviour
    {
        [SerializeField, Header("Popup")]
        GameObject popup;

        [SerializeField, Header("Label")]
        UILabel titleLabel;
        [SerializeField]
        UILabel messageLabel;
        [SerializeField]
        UILabel needTitleLabel;
        [SerializeField]
        UILabel needCountLabel;
        [SerializeField]
        UILabel haveTitleLabel;
        [SerializeField]
        UILabel haveCountLabel;
        [SerializeField]
        UILabel extraItemLabel;
        [SerializeField]
        UILabel positiveButtonLabel;
        [SerializeField]
        UILabel negativeButtonLabel;

        [SerializeField, Header("Button")]
        UIButton positiveButton;
        [SerializeField]
        UIButton negativeButton;


        /// <summary>
        /// Raised when the positive button is clicked, before the popup closes. InitPopup sets it
        /// to null after each close, so callers must subscribe again for every showing.
        /// </summary>
        public event Action OnPositive;
        public event Action OnNegative;


        /// <summary>
        /// Sets up the popup for a point-cost draw: title and playCount fill the placeholders of
        /// the confirm template. needCount and haveCount are each formatted through the same
        /// "gacha_user_status_offer_pt" template, so with needCount 300 and haveCount 1200 both
        /// lines share one layout.
        /// </summary>
        public void SetNormalPopupLabel(string title, int playCount, int needCount, int haveCount, bool isExtraItem)
        {
            titleLabel.text = SingletonBehaviour<ExternalTextController>.Instance.GetText("gacha_label_normal_offer");
            messageLabel.text = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText("gacha_label_normal_confirm"), title, playCount);
            needTitleLabel.text = SingletonBehaviour<ExternalTextController>.Instance.GetText("gacha_template_need_pt");
            haveTitleLabel.text = SingletonBehaviour<ExternalTextController>.Instance.GetText("gacha_template_have_pt");
            needCountLabel.text = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText("gacha_user_status_offer_pt"), needCount);
            haveCountLabel.text = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText("gacha_user_status_offer_pt"), haveCount);
            positiveButtonLabel.text = SingletonBehaviour<ExternalTextController>.Instance.GetText("common_button_ok");
            negativeButtonLabel.text = SingletonBehaviour<ExternalTextController>.Instance.GetText("common_button_back");

            // InitPopup never resets this label, so each Set method decides its visibility afresh.
            extraItemLabel.gameObject.SetActive(isExtraItem);

            // Buttons are wired before the popup becomes visible, so a click cannot arrive before
            // its handler exists.
            SetButtonAction();
            popup.SetActive(true);
        }

        /// <summary>
        /// Crystal-cost variant: isTutorial chooses between two confirm templates, both filled with
        /// title and playCount.
        /// </summary>
        public void SetPremiumPopupLabel(string title, int playCount, int needCount, int haveCount, bool isExtraItem, bool isTutorial)
        {
            titleLabel.text = SingletonBehaviour<ExternalTextController>.Instance.GetText("gacha_label_premium_offer");

            if (isTutorial)
            {
                messageLabel.text = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText("gacha_label_premium_tutorial_confirm"), title, playCount);
            }
            else
            {
                messageLabel.text = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText("gacha_label_premium_confirm"), title, playCount);
            }
            
            needTitleLabel.text = SingletonBehaviour<ExternalTextController>.Instance.GetText("gacha_template_need_crystal");
            haveTitleLabel.text = SingletonBehaviour<ExternalTextController>.Instance.GetText("gacha_template_have_crystal");
            needCountLabel.text = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText("gacha_user_status_crystal"), needCount);
            haveCountLabel.text = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText("gacha_user_status_crystal"), haveCount);
            positiveButtonLabel.text = SingletonBehaviour<ExternalTextController>.Instance.GetText("common_button_ok");
            negativeButtonLabel.text = SingletonBehaviour<ExternalTextController>.Instance.GetText("common_button_back");

            extraItemLabel.gameObject.SetActive(isExtraItem);

            SetButtonAction();
            popup.SetActive(true);
        }

        /// <summary>
        /// Ticket variant: takes no play count, so its confirm template is filled with the title
        /// alone.
        /// </summary>
        public void SetTicketPopupLabel(string title, int needCount, int haveCount, bool isExtraItem)
        {
            titleLabel.text = SingletonBehaviour<ExternalTextController>.Instance.GetText("gacha_label_ticket_offer");
            messageLabel.text = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText("gacha_template_ticket_confirm"), title);
            needTitleLabel.text = SingletonBehaviour<ExternalTextController>.Instance.GetText("gacha_template_need_ticket");
            haveTitleLabel.text = SingletonBehaviour<ExternalTextController>.Instance.GetText("gacha_template_have_ticket");
            needCountLabel.text = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText("gacha_user_status_offer_ticket"), needCount);
            haveCountLabel.text = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText("gacha_user_status_offer_ticket"), haveCount);
            positiveButtonLabel.text = SingletonBehaviour<ExternalTextController>.Instance.GetText("common_button_ok");
            negativeButtonLabel.text = SingletonBehaviour<ExternalTextController>.Instance.GetText("common_button_back");

            extraItemLabel.gameObject.SetActive(isExtraItem);

            SetButtonAction();
            popup.SetActive(true);
        }


        /// <summary>
        /// Adds a callback to each button's NGUI onClick list. Each callback raises its event,
        /// which does nothing when no one has subscribed, and then closes the popup.
        /// </summary>
        void SetButtonAction()
        {
            EventDelegate.Add(positiveButton.onClick, new EventDelegate.Callback(() => {
                OnPositive?.Invoke();
                ClosePopup();
            }));

            EventDelegate.Add(negativeButton.onClick, new EventDelegate.Callback(() => {
                OnNegative?.Invoke();
                ClosePopup();
            }));
        }

        /// <summary>
        /// Hides the popup first and then resets it, so the cleared labels are never shown on
        /// screen.
        /// </summary>
        void ClosePopup()
        {
            popup.SetActive(false);
            InitPopup();
        }

        /// <summary>
        /// Blanks the six text labels. Button captions are not blanked because each Set method
        /// rewrites them. Nulling the events removes all current subscribers at once.
        /// </summary>
        void InitPopup()
        {
            titleLabel.text = null;
            messageLabel.text = null;
            needTitleLabel.text = null;
            needCountLabel.text = null;
            haveTitleLabel.text = null;
            haveCountLabel.text = null;

            OnNegative = null;
            OnPositive = null;
        }
    }
}
