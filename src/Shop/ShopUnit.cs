using System;
using System.Collections.Generic;
using UnityEngine;
using DataHolder;

namespace Shop {
/// <summary>
/// The shop scene's unit. It fetches the shop list the popups read, opens the popup that the
/// scene's mode asks for, sends their exchange requests and shows the player's crystals.
/// </summary>
public class ShopUnit : AttachUnitBehaviour {

    private class ExchangeRequestData
    {
        public int exchange_id;
    }

    private const string SHOP_LIST_API = "shop_list_api";

    public static ShopUnit shopUnit;

    /// <summary>The shop list the purchase and exchange popups read.</summary>
    public ShopListResponseData resShopListData;

    /// <summary>Set by the purchase popup: rebuilds its rows from a new purchase list.</summary>
    public Action<ShopExchangeList> SetPurchaseList;

    [Header("Label")]
    [SerializeField] private UILabel exchangeCoinLabel = null;

    [Header("Prefab")]
    [SerializeField] private GameObject purchasePopupPrefab = null;
    [SerializeField] private GameObject useExchangeCoinItemPopupPrefab = null;

    protected override void Awake()
    {
        base.Awake();
        shopUnit = this;
    }

    protected override void OnDestroy()
    {
        if (shopUnit == this) {
            shopUnit = null;
        }
    }

    /// <summary>
    /// Fetches the shop list; the scene's lock is released once it is kept and the mode's popup
    /// is open.
    /// </summary>
    public override void PreRequest(ApiRequest request)
    {
        AddPreRequest(request, SHOP_LIST_API, null, (response) => {
            resShopListData = TryGetJsonToObject<ShopListResponseData>(response.data);
            GetUserStatus();
            OpenMode();
            OffExclusion();
        });
    }

    /// <summary>
    /// The "mode" scene parameter opens a popup over the shop top; without it the top is left as
    /// it is.
    /// </summary>
    private void OpenMode()
    {
        Dictionary<string, object> g = Controller.SceneParamSet;
        if (g == null || !g.ContainsKey("mode")) {
            return;
        }
        switch (Convert.ToString(g["mode"])) {
            case "PurchasePopup":
                OpenPurchasePopup();
                break;
            case "ApRecoveryDrinkPopup":
                OpenUseExchangeCoinItemPopup((int)UseExchangeCoinItemPopupController.UseExchangeType.AP_RECOVERY_ITEM);
                break;
            case "BpRecoveryDrinkPopup":
                OpenUseExchangeCoinItemPopup((int)UseExchangeCoinItemPopupController.UseExchangeType.BP_RECOVERY_ITEM);
                break;
        }
    }

    /// <summary>
    /// After a purchase the server has granted the items: fetches the shop list again and hands its
    /// packs to the purchase popup, which rebuilds its rows and counts.
    /// </summary>
    public void ReloadShopList()
    {
        DoRequest(SHOP_LIST_API, null, (response) => {
            SetPurchaseList(TryGetJsonToObject<ShopListResponseData>(response.data).exchange_list);
            GetUserStatus();
        });
    }

    /// <summary>The purchase popup; it picks its own tab from the "tab" scene parameter.</summary>
    public void OpenPurchasePopup()
    {
        AddPopup(purchasePopupPrefab);
    }

    /// <summary>The crystal exchange popup of one UseExchangeType, given as its number.</summary>
    public void OpenUseExchangeCoinItemPopup(int type)
    {
        AddPopup(useExchangeCoinItemPopupPrefab).GetComponent<UseExchangeCoinItemPopupController>().OpenPopup((UseExchangeCoinItemPopupController.UseExchangeType)type);
    }

    private GameObject AddPopup(GameObject prefab)
    {
        GameObject popup = InstatiateController.Instance.Instantiate(prefab);
        popup.transform.parent = transform;
        popup.transform.localScale = Vector3.one;
        return popup;
    }

    /// <summary>
    /// Sends an exchange of the offer exchange_id; onResponse gets the reply.
    /// </summary>
    public void ExchangeRequest(string apiName, int exchange_id, Action<ApiRequest.Response> onResponse)
    {
        DoRequest(apiName, new ExchangeRequestData { exchange_id = exchange_id }, onResponse);
    }

    /// <summary>
    /// Shows the player's crystals as the last reply's user data gives them.
    /// </summary>
    public void GetUserStatus()
    {
        UserEntity user = GlobalData.Instance.apiCommon.GetUserData();
        exchangeCoinLabel.text = string.Format(ExternalTextController.Instance.GetText("shop_template_crystal"), user.exchange_coin);
    }
}

/// <summary>
/// The shop list. Field names match the JSON keys.
/// </summary>
public class ShopListResponseData
{
    public ShopExchangeList exchange_list = new ShopExchangeList();
    public UseExchangeCoinList use_exchange_coin_list;
    public ShopUserData user_data = new ShopUserData();
}

/// <summary>Packs bought in the store: crystals and story passes.</summary>
public class ShopExchangeList
{
    public List<ExchangeCoinItemList> exchange_coin_list = new List<ExchangeCoinItemList>();
    public List<ExchangeCoinItemList> story_ticket_list = new List<ExchangeCoinItemList>();
}

/// <summary>Offers paid with crystals, one list per category. A missing list has no offers.</summary>
public class UseExchangeCoinList
{
    public List<UseExchangeCoinItemList> story_point;
    public List<UseExchangeCoinItemList> card_list_extend;
    public List<UseExchangeCoinItemList> accessory_list_extend;
    public List<UseExchangeCoinItemList> bp_recovery_drink_list;
    public List<UseExchangeCoinItemList> ap_recovery_drink_list;
    public List<UseExchangeCoinItemList> battle_ticket_list;
}

/// <summary>The player's counts that the crystal offers change.</summary>
public class ShopUserData
{
    public int story_point;
    public int card_max_count;
    public int accessory_max_count;
    public int bp_recovery_drink;
    public int ap_recovery_drink;
    public int battle_ticket;
}
}
