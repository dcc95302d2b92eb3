using System;
using UnityEngine;

namespace Shop
{
    /// <summary>
    /// The confirm panel of a crystal exchange: the offer, its price against the crystals held,
    /// and the status before and after. Yes or no goes back to the caller with the offer's id.
    /// </summary>
    public class UseExchangePanel : MonoBehaviour
    {
        public enum ExchangeConfirmResult
        {
            YES,
            NO,
        }

        /// <summary>
        /// What the panel shows. popupMessage is a template: {0} item name, {1} price, {2} effect
        /// points.
        /// </summary>
        public class ExchangeDetail
        {
            public int exchange_id;
            public string exchagneCoinName;
            public string exchagneCoinUnitName;
            public string exchangeCoinValue;
            public string itemName;
            public string price;
            public string changeStatusName;
            public string changeStatusBefore;
            public string changeStatusAfter;
            public string itemUrl;
            public int effectPoint;
            public string popupMessage;
        }

        [SerializeField, Header("Label")]
        private UILabel messageLabel;
        [SerializeField]
        private UILabel itemNameLabel;
        [SerializeField]
        private UILabel priceLabel;
        [SerializeField]
        private UILabel coinLabel;
        [SerializeField]
        private UILabel changeStatusNameLabel;
        [SerializeField]
        private UILabel changeStatusBeforeLabel;
        [SerializeField]
        private UILabel changeStatusAfterLabel;

        [SerializeField, Header("Image")]
        private UITexture itemTexture;

        [SerializeField, Header("Button")]
        private UIButton yesButton;
        [SerializeField]
        private UIButton noButton;

        public void SetDetail(ExchangeDetail detail, Action<ExchangeConfirmResult, int> callback)
        {
            // Example: the template "{0} x{1} +{2}" with item "Potion", price "300" and effect 5
            // reads "Potion x300 +5". A placeholder above {2} makes string.Format throw.
            messageLabel.text = string.Format(detail.popupMessage, detail.itemName, detail.price, detail.effectPoint);
            itemNameLabel.text = detail.itemName;
            // The price and unit are joined without a space: "300" and "pt" show as "300pt".
            priceLabel.text = detail.price + detail.exchagneCoinUnitName;
            coinLabel.text = string.Format("{0}: {1}", detail.exchagneCoinName, detail.exchangeCoinValue);
            changeStatusNameLabel.text = detail.changeStatusName;
            changeStatusBeforeLabel.text = detail.changeStatusBefore;
            changeStatusAfterLabel.text = detail.changeStatusAfter;
            // With no URL the texture keeps whatever it showed before.
            if (!string.IsNullOrEmpty(detail.itemUrl))
            {
                SingletonBehaviour<ImageLoader>.Instance.LoadGeneralImage(itemTexture, detail.itemUrl);
            }

            // Set replaces earlier handlers, so only the latest detail answers. The panel never
            // hides itself, and callback must not be null.
            EventDelegate.Set(yesButton.onClick, () => { callback(ExchangeConfirmResult.YES, detail.exchange_id); });
            EventDelegate.Set(noButton.onClick, () => { callback(ExchangeConfirmResult.NO, detail.exchange_id); });
        }
    }
}
