/*
 * SetOption stores the auto-sell option from the top API and the raid id, and OpenPopup copies the
 * saved flag into isAutoSale, which the check button toggles. OK sends the chosen flag to the set
 * API and, only once the response arrives, writes it back to the option and closes. Cancel just
 * closes, so the next open starts again from the saved flag. Before SetOption, OpenPopup does
 * nothing.
 */
using UnityEngine;

namespace EventRaidGacha
{
    /// <summary>
    /// 自動売却設定ポップアップ
    /// Turns the auto-sell of low-rarity draws on or off; OK saves the setting, Cancel keeps the
    /// last saved one.
    /// </summary>
    public class EventRaidGachaAutoSellPopupController : AttachUnitChildBehaviour
    {
        private const string API_NAME = "raid_gacha_auto_sale_set_api";
        private const string CHECK_IMAGE_OFF = "check01";
        private const string CHECK_IMAGE_ON = "check02";

        [Header("Popup")]
        [SerializeField]
        private GameObject popup;

        [Header("Label")]
        [SerializeField]
        private UILabel messageLabel;

        [Header("Sprite")]
        [SerializeField]
        private UISprite checkSprite;

        [Header("Button")]
        [SerializeField]
        private UIButton checkButton;
        [SerializeField]
        private UIButton okButton;
        [SerializeField]
        private UIButton cancelButton;

        private RaidGachaAutoSaleOption option;
        private long raidId;
        // ポップアップ上で選択中の設定
        private bool isAutoSale;

        private void Awake()
        {
            // Hidden until OpenPopup shows it.
            popup.SetActive(false);
        }

        /// <summary>
        /// トップAPIの設定を保持する
        /// </summary>
        public void SetOption(RaidGachaAutoSaleOption option, long raidId)
        {
            this.option = option;
            this.raidId = raidId;
        }

        /// <summary>
        /// ポップアップ表示
        /// </summary>
        public void OpenPopup()
        {
            if (option == null)
            {
                return;
            }
            isAutoSale = option.is_auto_sale;
            // The message template is filled with the option's sale_rare value.
            messageLabel.text = string.Format(ExternalTextController.Instance.GetText("eventraid_gacha_template_auto_sell_setting"), option.sale_rare);
            checkSprite.spriteName = isAutoSale ? CHECK_IMAGE_ON : CHECK_IMAGE_OFF;

            // EventDelegate.Set replaces the handlers each time the popup opens, so repeated opens
            // never stack them.
            EventDelegate.Set(checkButton.onClick, () =>
            {
                isAutoSale = !isAutoSale;
                checkSprite.spriteName = isAutoSale ? CHECK_IMAGE_ON : CHECK_IMAGE_OFF;
            });
            EventDelegate.Set(okButton.onClick, () =>
            {
                // The flag is copied when OK is pressed, so a toggle while the request runs
                // changes neither what is sent nor what is saved.
                bool newValue = isAutoSale;
                DoRequest(API_NAME, new RaidGachaAutoSaleSetRequest(newValue, raidId), (response) =>
                {
                    // The saved option changes only here, so the next OpenPopup shows what the
                    // server was last sent.
                    option.is_auto_sale = newValue;
                    popup.SetActive(false);
                });
            });
            EventDelegate.Set(cancelButton.onClick, () =>
            {
                popup.SetActive(false);
            });
            popup.SetActive(true);
        }
    }

    /// <summary>
    /// Body of raid_gacha_auto_sale_set_api. Field names are the keys sent.
    /// </summary>
    public class RaidGachaAutoSaleSetRequest
    {
        public bool is_auto_sale;
        public long raid_id;

        public RaidGachaAutoSaleSetRequest(bool is_auto_sale, long raid_id)
        {
            this.is_auto_sale = is_auto_sale;
            this.raid_id = raid_id;
        }
    }
}
