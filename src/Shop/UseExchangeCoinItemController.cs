using System;
using UnityEngine;

namespace Shop
{
    /// <summary>
    /// One row of the crystal exchange list: the offer's image, name and price, and the button that
    /// opens its detail.
    /// </summary>
    public class UseExchangeCoinItemController : MonoBehaviour
    {
        [SerializeField, Header("Label")]
        private UILabel itemNameLabel;
        [SerializeField]
        private UILabel priceLabel;

        [SerializeField, Header("Image")]
        private UITexture itemTexture;

        [SerializeField, Header("Button")]
        private UIButton exchangeButton;

        [SerializeField, Header("Drag")]
        private UIDragScrollView dragScrollView;


        /// <summary>
        /// onExchange receives the row's offer when its button is tapped. Dragging the row scrolls
        /// scrollView.
        /// </summary>
        public void SetListData(int index, UseExchangeCoinItemList item, Action<UseExchangeCoinItemList> onExchange, UIScrollView scrollView)
        {
            itemNameLabel.text = item.item_name;
            priceLabel.text = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText("shop_template_exchange_price"), item.use_exchange_coin_count);
            if (!string.IsNullOrEmpty(item.item_img_name))
            {
                SingletonBehaviour<ImageLoader>.Instance.LoadGeneralImage(itemTexture, item.item_img_name);
            }
            dragScrollView.scrollView = scrollView;

            EventDelegate.Set(exchangeButton.onClick, () =>
            {
                if (onExchange != null)
                {
                    onExchange(item);
                }
            });
        }
    }
}
