/*
 * Shows a card's thumbnail, name and four stats in a confirmation popup for removing all crafts
 * from that card. Init fills the view; the execute button raises ExecuteAllTakeOff and then hides
 * the popup, while cancel only hides it.
 */
using DataHolder;
using System;
using UnityEngine;
namespace Craft
{
    public class AllTakeOffPopupController : MonoBehaviour
    {
        /// <summary>
        /// Invoked directly when execute is tapped, so a handler must be attached before the popup
        /// is shown.
        /// </summary>
        public event Action ExecuteAllTakeOff;

        [SerializeField]
        [Header("Card Data")]
        UITexture cardTexture;
        [SerializeField]
        UILabel cardName;
        [SerializeField]
        UILabel hp;
        [SerializeField]
        UILabel pow;
        [SerializeField]
        UILabel tec;
        [SerializeField]
        UILabel spd;
        [SerializeField]
        UILabel hpParam;
        [SerializeField]
        UILabel powParam;
        [SerializeField]
        UILabel tecParam;
        [SerializeField]
        UILabel spdParam;
        [SerializeField]
        UIButton executeButton;
        [SerializeField]
        UIButton cancelButton;

        CardEntity cardData;

        void Start()
        {
            //　クラフトの外すボタン
            EventDelegate.Set(executeButton.onClick, delegate ()
            {
                // The event is raised before the popup hides itself.
                ExecuteAllTakeOff();
                gameObject.SetActive(false);
            });
            // キャンセルボタン
            EventDelegate.Set(cancelButton.onClick, delegate ()
            {
                gameObject.SetActive(false);
            });
        }

        /// <summary>
        /// Each stat fills exactly one of its two labels. When the card has a non-zero buff for
        /// that stat, the collect value goes through the param_down template into the param label
        /// and the plain label is cleared. Otherwise the plain label gets the collect value and the
        /// param label is cleared. Example: hp 1200 with HpBuff 50 shows 1200 through the template;
        /// hp 1200 with HpBuff 0 shows a plain 1200.
        /// </summary>
        public void Init( CardEntity cardData)
        {
            this.cardData = cardData;
            CardCollectEntity collectData = cardData.Collect;
            CardItemEntity itemData = cardData.Item;
            SingletonBehaviour<ImageLoader>.Instance.LoadCardImage(ImageLoader.CardImageType.THUMB_SQUARE, cardTexture, itemData.card_id.ToString());
            cardName.text = itemData.name;

            if (cardData.HpBuff != 0)
            {
                hpParam.text = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText("accessory_template_param_down"), collectData.hp);
                hp.text = string.Empty;
            }
            else
            {
                hpParam.text = string.Empty;
                hp.text = collectData.hp.ToString();
            }

            if (cardData.PowBuff != 0)
            {
                powParam.text = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText("accessory_template_param_down"), collectData.pow);
                pow.text = string.Empty;
            }
            else
            {
                powParam.text = string.Empty;
                pow.text = collectData.pow.ToString();
            }

            if (cardData.TecBuff != 0)
            {
                tecParam.text = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText("accessory_template_param_down"), collectData.tec);
                tec.text = string.Empty;
            }
            else
            {
                tecParam.text = string.Empty;
                tec.text = collectData.tec.ToString();
            }

            if (cardData.SpdBuff != 0)
            {
                spdParam.text = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText("accessory_template_param_down"), collectData.spd);
                spd.text = string.Empty;
            }
            else
            {
                spdParam.text = string.Empty;
                spd.text = collectData.spd.ToString();
            }
        }
    }
}
