using UnityEngine;

namespace Shop {
/// <summary>
/// One row of the purchase popup: a crystal pack or a story-pass pack, with its buy button. A buy
/// goes to the store plug-in; what is bought is granted by the server, never by this row.
/// </summary>
public class PurchaseItemController : MonoBehaviour {

    [Header("Label")]
    [SerializeField] private UILabel itemNameLabel = null;
    [SerializeField] private UILabel descriptionLabel = null;
    [SerializeField] private UILabel priceLabel = null;

    [Header("Image")]
    [SerializeField] private UITexture itemTexture = null;

    [Header("Button")]
    [SerializeField] private UIButton purchaseButton = null;

    private ExchangeCoinItemList itemData;

    void Start () {
        EventDelegate.Set(purchaseButton.onClick, OnTapPurchase);
    }

    /// <summary>
    /// Clears the row before it is reused.
    /// </summary>
    public void Init(){
        itemData = null;
        itemNameLabel.text = string.Empty;
        descriptionLabel.text = string.Empty;
        priceLabel.text = string.Empty;
        itemTexture.mainTexture = null;
    }

    public void SetListDataCrystal(int index, ExchangeCoinItemList item){
        SetListData(item);
    }

    public void SetListDataPass(int index, ExchangeCoinItemList item){
        SetListData(item);
    }

    private void SetListData(ExchangeCoinItemList item){
        itemData = item;
        itemNameLabel.text = item.item_name;
        descriptionLabel.text = item.description;
        priceLabel.text = string.Format(ExternalTextController.Instance.GetText("shop_template_price"), item.price);
        if (!string.IsNullOrEmpty(item.item_img_name)) {
            ImageLoader.Instance.LoadGeneralImage(itemTexture, item.item_img_name);
        }
    }

    /// <summary>
    /// Hands the product to the store plug-in. A purchase that does not go through shows the error
    /// popup; one that does fetches the shop list again, as the server grants the items.
    /// </summary>
    private void OnTapPurchase(){
        if (itemData == null) {
            return;
        }
        PurchaseObject purchaseObject = FindObjectOfType<PurchaseObject>();
        if (purchaseObject == null) {
            purchaseObject = new GameObject("PurchaseObject").AddComponent<PurchaseObject>();
        }
        purchaseButton.isEnabled = false;
        purchaseObject.CallPluginStartPurchase(itemData.product_id, string.Empty, (resultJson, success) => {
            purchaseButton.isEnabled = true;
            if (!success) {
                PopupUtility.ShowOKOnlyMessagePopup(ExternalTextController.Instance.GetText("shop_label_purchase_error"),
                                                    ExternalTextController.Instance.GetText("shop_label_purchase_failed_message"));
                return;
            }
            ShopUnit.shopUnit.ReloadShopList();
        });
    }
}
}
