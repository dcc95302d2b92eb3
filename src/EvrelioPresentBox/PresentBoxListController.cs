/*
 * Fills one present box list row from either a pending present or a history entry. Both overloads
 * clear the texture, pick an image loader by category_type, format a date through a localized
 * pattern, and set the name and detail labels. The pending version also drives an event multiplier
 * badge for cards and shows the send date, while the history version disables the day label.
 */
#pragma warning disable 0649

using UnityEngine;

namespace EvrelioPresentBox
{
    public class PresentBoxListController : MonoBehaviour
    {
        [SerializeField, Header("Texture")]
        private    UITexture    presentImage;

        [SerializeField, Header("Label")]
        private    UILabel      nameLabel;

        [SerializeField]
        private    UILabel      dayLabel;

        [SerializeField]
        private    UILabel      explainLabel;

        [SerializeField]
        private    UILabel      limitLabel;

        [SerializeField, Header("Button")]
        public     UIButton     reciptButton;

        [Header("Event Multiplay")]
        [SerializeField]
        private UISprite eventMultiplyContainer;

        [SerializeField]
        private UILabel eventMultiplyLabel;

        /// <summary>
        /// データセット.
        /// </summary>
        public void SetListData(PresentBoxItemListData data)
        {
            // Clears the old texture so a reused row does not keep showing the previous item's
            // image while the new load completes.
            presentImage.mainTexture = null;
            // Badge visibility follows limited_effect_flag for every category, but its label text
            // is written only in the card branch below.
            eventMultiplyContainer.gameObject.SetActive(data.limited_effect_flag);

            /* 6=>Card,7=>Accessory,8=>クラフト */
            if (data.category_type == 6)
            {
                SingletonBehaviour<ImageLoader>.Instance.LoadCardImage(
                    ImageLoader.CardImageType.THUMB_SQUARE,
                    presentImage,
                    data.card_id);

                if (data.limited_effect_flag)
                {
                    // A string supplied by the server takes precedence over the rate-based
                    // template.
                    if (!string.IsNullOrEmpty(data.limited_effect_string))
                    {
                        eventMultiplyLabel.text = string.Format(
                            data.limited_effect_string);
                    }
                    else
                    {
                        // The rate is divided by 100 as a float before formatting; for example, a
                        // limited_effect_rate of 150 becomes 1.5 in the template's placeholder.
                        eventMultiplyLabel.text = string.Format(
                            SingletonBehaviour<ExternalTextController>.Instance.GetText("cardpowerup_template_present_box"),
                            (data.limited_effect_rate/100F));
                    }
                }
            }
            else if (data.category_type == 7)
            {
                SingletonBehaviour<ImageLoader> .Instance .LoadAccessoryImage(
                    ImageLoader.AccessoryImageType.THUMB_SQUARE, 
                    this.presentImage,
                    data.accessory_id);
            }
            else if (data.category_type == 8)
            {
                SingletonBehaviour<ImageLoader> .Instance .LoadCraftImage(
                    this.presentImage, 
                    data.img_url);
            }
            else
            {
                // Any category other than 6, 7 or 8 loads from img_url as a general image.
                SingletonBehaviour<ImageLoader> .Instance.LoadGeneralImage(
                    this.presentImage,
                    data.img_url);
            }

            string lettimeString = string.Empty;

            // A null limit_date leaves the date empty inside the template. A non-null string that
            // DateTime.Parse cannot read throws FormatException, and the labels below are then not
            // set.
            if (data.limit_date != null)
            {
                lettimeString =
                    System.DateTime.Parse(data.limit_date)
                                   .ToString(SingletonBehaviour<ExternalTextController>.Instance .GetText("presentbox_templete_time_label"));
            }

            this.nameLabel.text = data.name;
            // The localized template receives the formatted date, or an empty string, as its first
            // argument.
            this.limitLabel.text = string.Format(SingletonBehaviour<ExternalTextController> .Instance .GetText("presentbox_template_receive_limit_date"), lettimeString);
            this.explainLabel.text = data.detail;
            // send_date is shown as the raw server string, whereas limit_date is parsed and
            // reformatted.
            this.dayLabel.text = data.send_date;
        }

        /// <summary>
        /// データセット.
        /// </summary>
        public void SetListData(PresentBoxHistoryListData data)
        {
            presentImage.mainTexture = null;

            /* 6=>Card,7=>Accessory,그 외 통상 이미지 */
            if (data.category_type == 6)
            {
                SingletonBehaviour<ImageLoader>.Instance.LoadCardImage(
                    ImageLoader.CardImageType.THUMB_SQUARE,
                    presentImage,
                    data.card_id);
            }
            else if (data.category_type == 7)
            {
                SingletonBehaviour<ImageLoader> .Instance .LoadAccessoryImage(
                    ImageLoader.AccessoryImageType.THUMB_SQUARE, 
                    this.presentImage,
                    data.accessory_id);
            }
            else
            {
                // History rows have no craft branch, so category 8 also goes through
                // LoadGeneralImage here.
                SingletonBehaviour<ImageLoader> .Instance.LoadGeneralImage(
                    this.presentImage,
                    data.img_url);
            }

            string lettimeString = string.Empty;

            // receive_date is handled like limit_date: it is parsed and reformatted with the same
            // time pattern, or left empty when null.
            if (null != data.receive_date )
            {
                lettimeString =
                    System.DateTime.Parse(data.receive_date)
                                   .ToString(SingletonBehaviour<ExternalTextController> .Instance .GetText("presentbox_templete_time_label"));
            }

            this.nameLabel.text = data.name;
            this.limitLabel.text = string.Format(SingletonBehaviour<ExternalTextController> .Instance .GetText("presentbox_template_receive_date"), lettimeString);
            this.explainLabel.text = data.detail;
            // History entries carry no send date, so the day label is disabled; the other overload
            // sets that label's text but not its enabled state.
            this.dayLabel.enabled = false;
        }
    }
}
