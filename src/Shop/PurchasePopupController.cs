/*
 * Shows a shop popup that lists crystal packs or story-pass packs on two tabs, with the user's
 * balance above them. On Start it copies the shop data held by ShopUnit into two local lists,
 * picks the opening tab from the scene parameters, and builds the rows. It also registers a
 * handler on ShopUnit that replaces the shop data with a new list and rebuilds. Rows come from a
 * pool of instantiated prefabs that only grows, and switching tabs reconfigures the same pool.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DataHolder;

namespace Shop {
public class PurchasePopupController : MonoBehaviour {

    [Header("Prefab")]
    [SerializeField] private GameObject itemObjectPrefab = null;

    [Header("ScrollView")]
    [SerializeField] private UIScrollView scrollView = null;
    [SerializeField] private UIGrid grid = null;

    [Header("Tab")]
    [SerializeField] private GameObject crystalTab = null;
    [SerializeField] private GameObject storypassTab = null;

    [Header("Label")]
    [SerializeField] private UILabel userStatusLabel = null;
    [SerializeField] private UILabel nothingMessage = null;

    /// <summary>
    /// These are local copies of the shop data lists. GetPurchaseList appends without clearing, so
    /// they must be emptied before each refill.
    /// </summary>
    private List<ExchangeCoinItemList> crystalList = new List<ExchangeCoinItemList>();
    private List<ExchangeCoinItemList> storyPassList = new List<ExchangeCoinItemList>();
    /// <summary>
    /// This pool of row objects is shared by both tabs, and objects are only hidden here, never
    /// removed.
    /// </summary>
    private List<GameObject> itemObjectList = new List<GameObject>();

    private PurchaseTabType currentTab = PurchaseTabType.Crystal;

    private enum PurchaseTabType
    {
        Crystal,
        StoryPass
    }

    void Start () {
        // ShopUnit can invoke this handler with new data. It clears the local lists and the shared
        // source lists, copies the new entries into the source, and then rebuilds the local copies
        // and the rows. Clearing first keeps GetPurchaseList from appending duplicates.
        ShopUnit.shopUnit.SetPurchaseList = (list) => {
            crystalList.Clear();
            storyPassList.Clear();
            ShopUnit.shopUnit.resShopListData.exchange_list.exchange_coin_list.Clear();
            ShopUnit.shopUnit.resShopListData.exchange_list.story_ticket_list.Clear();
            for(int i = 0,length = list.exchange_coin_list.Count; i < length; ++i){
                ShopUnit.shopUnit.resShopListData.exchange_list.exchange_coin_list.Add(list.exchange_coin_list[i]);
            }
            for(int i = 0,length = list.story_ticket_list.Count; i < length; ++i){
                ShopUnit.shopUnit.resShopListData.exchange_list.story_ticket_list.Add(list.story_ticket_list[i]);
            }
            GetPurchaseList();
            SetPurchaseItemList();
        };
        // The lists are filled and the tab is chosen before ChangeTabActivate runs, because it
        // builds the rows and the first build must use both.
        GetPurchaseList();

        SetInitTab();
        ChangeTabActivate();
    }

    private void SetInitTab()
    {
        // The scene parameter "tab" selects the opening tab. Only the exact value StoryPass
        // changes it, while any other value, a missing key or a null set leaves Crystal.
        Dictionary<string, object> g = ShopUnit.shopUnit.Controller.SceneParamSet;
        if (g != null && g.ContainsKey("tab")) {
            var tabName = Convert.ToString(g["tab"]);
            if ("StoryPass".Equals(tabName)) {
                currentTab = PurchaseTabType.StoryPass;
            }
        }
        
    }

    /// <summary>
    /// Closing destroys this popup's GameObject rather than hiding it, so showing the popup again
    /// needs a new instance.
    /// </summary>
    public void OnClose(){
        DestroyObject();
    }

    private void DestroyObject(){
        Destroy(this.gameObject);
    }

    /// <summary>
    /// Appends both source lists in their order. Calling this twice without clearing would list
    /// every pack twice.
    /// </summary>
    private void GetPurchaseList(){
        int countCrystal = ShopUnit.shopUnit.resShopListData.exchange_list.exchange_coin_list.Count;
        for (int i = 0 ; i < countCrystal; ++i){
            crystalList.Add(ShopUnit.shopUnit.resShopListData.exchange_list.exchange_coin_list[i]);
        }

        int countStoryPass = ShopUnit.shopUnit.resShopListData.exchange_list.story_ticket_list.Count;
        for (int i = 0 ; i < countStoryPass; ++i){
            storyPassList.Add(ShopUnit.shopUnit.resShopListData.exchange_list.story_ticket_list[i]);
        }
    }

    /// <summary>
    /// The pool grows only up to the list size. All pooled objects are reset and hidden, then the
    /// first listCount are shown. For example, with 5 pooled objects and 3 packs, 3 are shown and 2
    /// stay hidden. The nothing message and every pooled row are hidden first, so an empty list
    /// shows only the nothing message.
    /// </summary>
    private void SetPurchaseItemList(){
        int counter = 0;
        int listCount = 0;
        var user = GlobalData.Instance.apiCommon.GetUserData();
        nothingMessage.gameObject.SetActive(false);
        itemObjectList.ForEach(itemObject => itemObject.SetActive(false));
        switch(currentTab)
        {
            case PurchaseTabType.Crystal:
                // Growth example: with 2 pooled objects and 5 crystal packs, the loop below
                // instantiates 3 more, and a pool already larger than the list adds nothing.
                counter = itemObjectList.Count;
                listCount = crystalList.Count;
                userStatusLabel.text = string.Format(ExternalTextController.Instance.GetText("shop_template_crystal"), user.exchange_coin);

                if (listCount == 0)
                {
                    nothingMessage.gameObject.SetActive(true);
                }
                else
                {
                    for(int i = counter; i < listCount ; ++i){
                        itemObjectList.Add(InstatiateController.Instance.Instantiate(itemObjectPrefab));
                    }

                    counter = itemObjectList.Count;
                    for(int i = 0; i < counter; ++i){
                        // Every pooled row is reset with Init, including rows beyond listCount,
                        // before any row receives new data.
                        itemObjectList[i].GetComponent<PurchaseItemController>().Init();
                        itemObjectList[i].SetActive(false);
                    }
                    for(int i = 0 ; i < listCount ; ++i){
                        itemObjectList[i].SetActive(true);
                        // Setting the parent keeps world scale, which can change local scale, so
                        // scale is forced back to 1. Grid.Reposition later lays these rows out.
                        itemObjectList[i].transform.parent = grid.gameObject.transform;
                        itemObjectList[i].transform.localScale = new Vector3(1f,1f,1f);
                        // Each row gets its index in the list along with its pack.
                        itemObjectList[i].GetComponent<PurchaseItemController>().SetListDataCrystal(i, crystalList[i]);
                    }
                } 
                break;
            case PurchaseTabType.StoryPass:
                counter     = itemObjectList.Count;
                listCount   = storyPassList.Count;

                // The balance shown is free plus bought passes, so 2 free and 3 bought shows 5.
                var pass_count = user.free_story_pass + user.buy_story_pass;
                userStatusLabel.text = string.Format(ExternalTextController.Instance.GetText("shop_template_story_pass"),
                                                     pass_count);

                if (listCount == 0)
                {
                    nothingMessage.gameObject.SetActive(true);
                }
                else
                {
                    for(int i = counter; i < listCount ; ++i){
                        itemObjectList.Add(InstatiateController.Instance.Instantiate(itemObjectPrefab));
                    }

                    counter = itemObjectList.Count;
                    for(int i = 0; i < counter; ++i){
                        itemObjectList[i].GetComponent<PurchaseItemController>().Init();
                        itemObjectList[i].SetActive(false);
                    }
                    for(int i = 0 ; i < listCount ; ++i){
                        itemObjectList[i].SetActive(true);
                        itemObjectList[i].transform.parent = grid.gameObject.transform;
                        itemObjectList[i].transform.localScale = new Vector3(1f,1f,1f);
                        itemObjectList[i].GetComponent<PurchaseItemController>().SetListDataPass(i, storyPassList[i]);
                    } 
                }

                break;
            // This fallback matches the Crystal case, so an unexpected tab value still renders
            // crystal packs.
            default:
                counter = itemObjectList.Count;
                listCount = crystalList.Count;
                userStatusLabel.text = string.Format(ExternalTextController.Instance.GetText("shop_template_crystal"), user.exchange_coin);

                if (listCount == 0)
                {
                    nothingMessage.gameObject.SetActive(true);
                }
                else
                {
                    for(int i = counter; i < listCount ; ++i){
                        itemObjectList.Add(InstatiateController.Instance.Instantiate(itemObjectPrefab));
                    }

                    counter = itemObjectList.Count;
                    for(int i = 0; i < counter; ++i){
                        itemObjectList[i].GetComponent<PurchaseItemController>().Init();
                        itemObjectList[i].SetActive(false);
                    }
                    for(int i = 0 ; i < listCount ; ++i){
                        itemObjectList[i].SetActive(true);
                        itemObjectList[i].transform.parent = grid.gameObject.transform;
                        itemObjectList[i].transform.localScale = new Vector3(1f,1f,1f);
                        itemObjectList[i].GetComponent<PurchaseItemController>().SetListDataCrystal(i, crystalList[i]);
                    }
                } 
                break;
        }

        // This runs after all rows are set, and also for an empty list. It resets the scroll
        // position and re-lays the rows that are still active.
        scrollView.ResetPosition();
        grid.Reposition();
    }

    public void OnChangeTab() {
        // The tab is chosen by the pressed button's GameObject name. Names other than crystal and
        // storypass keep the current tab but still rebuild the list.
        string tabName = UIButton.current.name;
        if (tabName == "crystal") {
            currentTab = PurchaseTabType.Crystal;
        } else if (tabName == "storypass") {
            currentTab = PurchaseTabType.StoryPass;
        }
        ChangeTabActivate();
    }

    /// <summary>
    /// Toggles the two tab objects to match currentTab, then rebuilds the rows. Pressing the tab
    /// that is already selected still refreshes the list.
    /// </summary>
    private void ChangeTabActivate(){
        switch(currentTab)
        {
            case PurchaseTabType.Crystal:
                crystalTab.SetActive(true);
                storypassTab.SetActive(false);
                break;
            case PurchaseTabType.StoryPass:
                crystalTab.SetActive(false);
                storypassTab.SetActive(true);
                break;
            default:
                break;
        }

        SetPurchaseItemList();
    }
}
}
