/*
 * Root of the craft screen. It holds five panel controllers, switches between them and keeps a
 * static instance that other craft classes reach through craftUnit. PreRequest registers the top
 * API call; the response fills CraftShareData with card, craft, accessory and recipe data, then
 * opens the panel named by the scene's panel parameter. Panel changes travel through the
 * OnChangePanel event, which is bound to OnChangePanelCallBack only while the object is enabled.
 * That callback hides every panel, shows and initializes the target and records where back leads.
 * Card taps from the equip panels open a card detail view found in the scene.
 */
using DataHolder;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Craft
{
    public class CraftUnit : AttachUnitBehaviour
    {
        /// <summary>
        /// Values of the scene's panel parameter. SetInitPanel compares them without regard to
        /// case.
        /// </summary>
        private static readonly string EQUIP = "EQUIP";
        private static readonly string LIST = "LIST";
        private static readonly string RECIPE = "RECIPE";

        private static readonly string TAB_SPRITE_EQUIP = "tab_equip";
        private static readonly string TAB_SPRITE_LIST = "tab_list";
        private static readonly string TAB_SPRITE_RECIPE = "tab_recipe";

        /// <summary>
        /// Set in Awake and cleared in OnDestroy. It is null before Awake and after destruction,
        /// and other craft classes read it.
        /// </summary>
        internal static CraftUnit craftUnit;

        /// <summary>
        /// OnChangePanelCallBack ignores any request equal to this value.
        /// </summary>
        internal PanelType currentPanel;

        public ChoiceEquipCardPanelController choiceEquipCardPanelController;
        public ChoiceEquipCellPanelController choiceEquipCellPanelController;
        public ChoiceEquipCraftPanelController choiceEquipCraftPanelController;
        public CraftListPanelController craftListPanelController;
        public ChoiceRecipePanelController choiceRecipePanelController;

        public CraftTabController craftTabController;

        [SerializeField]
        private UISprite tabSprite;

        /// <summary>
        /// Bound to OnChangePanelCallBack while this object is enabled. Other classes invoke it to
        /// switch panels, and EquipmentFlameController also subscribes to it.
        /// </summary>
        public Action<PanelType> OnChangePanel;

        private CardDetail.CardDetailUnit cardDetailUnit;
        /// <summary>
        /// Target of the back button. Every panel switch sets it, and ChangeScene means return to
        /// the main menu.
        /// </summary>
        private PanelType backPanelType;
        private ApiRequest apiRequest; 

        void Awake()
        {
            base.Awake();

            craftUnit = this;
            // The object survives scene loads, so the static craftUnit stays set across them.
            DontDestroyOnLoad(this.gameObject);
        }

        void Start()
        {
            base.Start();

            //---長タップでカード詳細開く処理
            choiceEquipCardPanelController.OnLongTapCard += (DataHolder.CardEntity cardData) =>
            {
                // A long tap on the equip-card panel opens the detail view in NORMAL mode; taps on
                // the cell and craft panels use NO_PROTECT_EDIT.
                ShowCardDetail(cardData, CardDetail.CardDetailUnit.ViewType.NORMAL);
            };

            choiceEquipCellPanelController.OnTapCard += (DataHolder.CardEntity cardData) =>
            {
                ShowCardDetail(cardData, CardDetail.CardDetailUnit.ViewType.NO_PROTECT_EDIT);
            };

            choiceEquipCraftPanelController.OnTapCard += (DataHolder.CardEntity cardData) =>
            {
                ShowCardDetail(cardData, CardDetail.CardDetailUnit.ViewType.NO_PROTECT_EDIT);
            };

            // Before any panel is chosen, back leads to the main menu.
            backPanelType = PanelType.ChangeScene;
        }

        public override void PreRequest(ApiRequest request)
        {
            //---API部分
            CraftTopRequestData requestData = new CraftTopRequestData(CardTopAPISceneType.CRAFT);
            this.AddPreRequest(request, "card_top_craft_api", requestData, new Action<ApiRequest.Response>((ApiRequest.Response response) =>
            {
                // If the response fails to parse, CraftShareData and the panels are left
                // unchanged.
                CraftTopResponseData responseData = this.TryGetJsonToObject<CraftTopResponseData>(response.data);
                if (responseData == null)
                {
                    return;
                }

                DataHolder.UserEntity myUserData = SingletonBehaviour<DataHolder.GlobalData>.Instance.apiCommon.GetUserData();

                CraftShareData craftShareData = CraftShareData.Instance;

                // The holders are recreated on each response rather than updated, so earlier data
                // is replaced. craft_list feeds both the card holder and the craft holder.
                craftShareData.cardDataHolder = new CardDataHolder();
                craftShareData.cardDataHolder.InitWithJson(responseData.card_list);
                craftShareData.cardDataHolder.SetDeckListJson(responseData.deck_list);
                craftShareData.cardDataHolder.SetAccessoryListJson(responseData.accessory_list);
                craftShareData.cardDataHolder.SetExpRequireJsonData(responseData.exp_require_table);
                craftShareData.cardDataHolder.SetCraftListJson(responseData.craft_list);
                craftShareData.craftRecipeDictionary = responseData.recipe_list;

                craftShareData.craftDataHolder = new CraftDataHolder();
                craftShareData.craftDataHolder.InitWithJson(responseData.craft_list);

                craftShareData.accessoryDataHolder = new AccessoryDataHolder();
                craftShareData.accessoryDataHolder.InitWithJson(responseData.accessory_list);

#region パネルの仕分け
                Dictionary<string, object> sceneParamSet = Controller.SceneParamSet;
                PanelType initPanel = PanelType.ChoiceEquipCard;
                // Without a panel parameter, the equip-card panel opens.
                if (sceneParamSet != null && sceneParamSet.ContainsKey("panel"))
                {
                    string panelString = sceneParamSet["panel"].ToString();
                    initPanel = this.SetInitPanel(panelString);
                }
                // Called directly rather than through OnChangePanel, so it runs whether or not the
                // event is bound.
                this.OnChangePanelCallBack(initPanel);
#endregion

                // 強化チュートリアルが終わってなければWebview開く
                if (myUserData.sub_tutorial == 14107)
                {
                    string url = string.Format("https://webview.example/webview/page.php?tf=tutorial_craft&ns={0}&pfid={1}",PlayerPrefs.GetString("dlap_uid"), PlatformPlugin.GetPlatformID());
                    PopupUtility.ShowWebViewPopup(url);
                }

            }));
        }

        public override void OnExclusion()
        {
            base.OnExclusion();
            this.OffExclusion();
        }

        public void OnDestroy()
        {
            craftUnit = null;
        }

        void OnEnable()
        {
            // Subscribing in OnEnable and unsubscribing in OnDisable keeps one binding while the
            // object is active. Panel changes requested while it is disabled do nothing here.
            this.OnChangePanel += this.OnChangePanelCallBack;
        }

        void OnDisable()
        {
            this.OnChangePanel -= this.OnChangePanelCallBack;
        }

        /// <summary>
        /// 戻るボタンOnClick
        /// </summary>
        public void OnBackButton()
        {
            this.OnChangePanel(backPanelType);
        }

        /// <summary>
        /// Webview起動時のContentsから渡された文字列で初期パネルを制御する
        /// </summary>
        /// <param name="tabType">Tab type.</param>
        private PanelType SetInitPanel(string tabType)
        {
            // Matching ignores case: "Recipe" and "RECIPE" both give ChoiceRecipe. Any unknown
            // string falls back to ChoiceEquipCard.
            string inputString = tabType.ToLower();

            PanelType setPanel = PanelType.ChoiceEquipCard;
            if (inputString == CraftUnit.EQUIP.ToLower())
            {
                setPanel = PanelType.ChoiceEquipCard;
            } else if (inputString == CraftUnit.LIST.ToLower()) {
                setPanel = PanelType.CraftList;
            } else if (inputString == CraftUnit.RECIPE.ToLower()) {
                setPanel = PanelType.ChoiceRecipe;
            }
            return setPanel;
        }

        /// <summary>
        /// パネルの切り替え
        /// </summary>
        /// <param name="nextPanel">Next panel.</param>
        private void OnChangePanelCallBack(PanelType nextPanel)
        {
            //---ホームに戻る時の処理
            if (nextPanel == PanelType.ChangeScene){
                // ChangeScene hands control to the main menu and leaves the panels and
                // currentPanel as they are.
                MainMenu.MainMenuUnit.mainMenuUnit.DirectMemberMenuFlameIn();
                return;
            }
            //---同じパネル時は処理しない
            if (nextPanel == this.currentPanel) {
                return;
            }
            // Every panel is hidden before the target is shown, so exactly one panel is active
            // afterwards.
            this.choiceEquipCardPanelController.ActivatePanel(false);
            this.choiceEquipCellPanelController.ActivatePanel(false);
            this.choiceEquipCraftPanelController.ActivatePanel(false);
            this.craftListPanelController.ActivatePanel(false);
            this.choiceRecipePanelController.ActivatePanel(false);
            switch (nextPanel)
            {
                case PanelType.ChoiceEquipCard:
                    this.choiceEquipCardPanelController.ActivatePanel(true);
                    this.choiceEquipCardPanelController.Init();
                    this.backPanelType = PanelType.ChangeScene;
                    this.currentPanel = PanelType.ChoiceEquipCard;
                    this.tabSprite.spriteName = TAB_SPRITE_EQUIP;
                    break;
                case PanelType.ChoiceEquipCell:
                    this.choiceEquipCellPanelController.ActivatePanel(true);
                    this.choiceEquipCellPanelController.Init();
                    this.backPanelType = PanelType.ChoiceEquipCard;
                    this.currentPanel = PanelType.ChoiceEquipCell;
                    this.tabSprite.spriteName = TAB_SPRITE_EQUIP;
                    break;
                case PanelType.ChoiceEquipCraft:
                    this.choiceEquipCraftPanelController.ActivatePanel(true);
                    // Back from ChoiceEquipCraft leads to ChoiceEquipCell, and back from
                    // ChoiceEquipCell leads to ChoiceEquipCard. Back from the other panels leads
                    // to the main menu.
                    this.choiceEquipCraftPanelController.Init(null);
                    this.backPanelType = PanelType.ChoiceEquipCell;
                    this.currentPanel = PanelType.ChoiceEquipCraft;
                    this.tabSprite.spriteName = TAB_SPRITE_EQUIP;
                    break;
                case PanelType.CraftList:
                    this.craftListPanelController.ActivatePanel(true);
                    this.craftListPanelController.Init();
                    this.backPanelType = PanelType.ChangeScene;
                    this.currentPanel = PanelType.CraftList;
                    this.tabSprite.spriteName = TAB_SPRITE_LIST;
                    break;
                case PanelType.ChoiceRecipe:
                    this.choiceRecipePanelController.ActivatePanel(true);
                    // Passing none makes the recipe panel reuse its sort popup's current sort.
                    this.choiceRecipePanelController.Init(SortCraftRecipeType.none);
                    this.backPanelType = PanelType.ChangeScene;
                    this.currentPanel = PanelType.ChoiceRecipe;
                    this.tabSprite.spriteName = TAB_SPRITE_RECIPE;
                    break;
                // Unknown types fall back to the equip-card panel, but the tab label below still
                // receives the original value.
                default:
                    this.choiceEquipCardPanelController.ActivatePanel(true);
                    this.choiceEquipCardPanelController.Init();
                    this.backPanelType = PanelType.ChangeScene;
                    this.currentPanel = PanelType.ChoiceEquipCard;
                    this.tabSprite.spriteName = TAB_SPRITE_EQUIP;
                    break;
            }
            this.craftTabController.InitTabLabel(nextPanel);
        }

        /// <summary>
        /// カード詳細の表示
        /// </summary>
        /// <param name="cardData">Card data.</param>
        private void ShowCardDetail(DataHolder.CardEntity cardData,CardDetail.CardDetailUnit.ViewType viewType)
        {
            // The detail unit is looked up once and cached. The lock handler is attached only at
            // that first lookup, so it is never added twice.
            if ((null == this.cardDetailUnit))
            {
                this.cardDetailUnit = GameObject.FindObjectOfType<CardDetail.CardDetailUnit>();
                this.cardDetailUnit.OnChangeCardLock += this.OnCardLockChanged;
            }
            // A null card opens nothing.
            if ((null != this.cardDetailUnit) && cardData != null)
            {
                this.cardDetailUnit.Show(cardData, viewType);
            }
        }

        /// <summary>
        /// カードロックが切り替わってたらリストを再度作る
        /// </summary>
        /// <param name="cardData">変更されたカード</param>
        private void OnCardLockChanged(DataHolder.CardEntity cardData)
        {
            // The shared holder is updated first, so the equip-card panel rebuilds from the new
            // lock state.
            CraftShareData.Instance.cardDataHolder.UpdateCardByEntity(cardData);
            this.choiceEquipCardPanelController.Init();
        }
    }
}
