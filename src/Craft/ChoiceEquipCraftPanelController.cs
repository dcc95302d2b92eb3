using DataHolder;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Craft
{
    /// <summary>
    /// Lists the crafts that can be set in the chosen slot of the chosen card. A tap opens the
    /// equip popup with the stat preview; its equip button sends the equip request, and the reply
    /// rebuilds the shared data and opens the equip-complete popup.
    /// </summary>
    public class ChoiceEquipCraftPanelController : AttachUnitChildBehaviour
    {
        private const string EQUIP_API = "craft_equip_api";

        private class EquipRequestData
        {
            public long card_collect_id;
            public long craft_collect_id;
            /// <summary>
            /// The craft the new one replaces, 0 for an empty slot. Both crafts are equipment, so
            /// their ids are those of Equip.
            /// </summary>
            public long before_craft_collect_id;
        }

        public event Action<CardEntity> OnTapCard;

        [SerializeField]
        [Header("Card Infomation")]
        UITexture cardTexture;
        [SerializeField]
        UILabel cardName;
        [SerializeField]
        LongTapButton cardButton;

        [SerializeField]
        [Header("Craft List")]
        CraftSelectorListController craftListController;

        [SerializeField]
        [Header("Popup")]
        CraftEquipPopupController equipPopupController;
        [SerializeField]
        UIButton equipButton;
        [SerializeField]
        CraftEquipCompletePopupController equipCompletePopupController;

        CraftEntity choiceCraftData;

        void Start()
        {
            cardButton.OnTap += delegate ()
            {
                if (OnTapCard != null && CraftShareData.Instance.cardData != null)
                {
                    OnTapCard(CraftShareData.Instance.cardData);
                }
            };

            craftListController.OnSelectSingleCraft += delegate (CraftEntity craftData)
            {
                choiceCraftData = craftData;
                equipPopupController.gameObject.SetActive(true);
                equipPopupController.Init(craftData, CraftShareData.Instance.cardData, GetBeforeCraftName());
            };

            craftListController.OnChangeSortType += delegate (SortCraftType sortType, List<FilterCraftType> filterType)
            {
                CraftShareData.Instance.craftSortType = sortType;
            };

            EventDelegate.Set(equipButton.onClick, delegate ()
            {
                equipPopupController.gameObject.SetActive(false);
                DoEquipRequest();
            });
        }

        /// <summary>
        /// CraftShareData.cardData must be set. Only equipment crafts are listed; one already set
        /// on a card shows as unselectable.
        /// </summary>
        public void Init(List<FilterCraftType> filterType)
        {
            CardEntity cardData = CraftShareData.Instance.cardData;
            SingletonBehaviour<ImageLoader>.Instance.LoadCardImage(ImageLoader.CardImageType.THUMB_SQUARE, cardTexture, cardData.Item.card_id);
            cardName.text = cardData.Item.name;

            equipPopupController.gameObject.SetActive(false);
            equipCompletePopupController.gameObject.SetActive(false);

            List<CraftEntity> equipmentList = CraftShareData.Instance.craftDataHolder.GetCraftList().FindAll(craft => craft.Item.is_equipment != 0);
            craftListController.SetCraftEntities(equipmentList, null, filterType);
        }

        public void ActivatePanel(bool isActive)
        {
            this.gameObject.SetActive(isActive);
        }

        /// <summary>
        /// The name of the craft in the chosen slot, null for an empty slot.
        /// </summary>
        string GetBeforeCraftName()
        {
            CraftEntity beforeCraft = CraftShareData.Instance.craftData;
            return (beforeCraft != null) ? beforeCraft.Item.name : null;
        }

        void DoEquipRequest()
        {
            CraftShareData shareData = CraftShareData.Instance;
            string beforeCraftName = GetBeforeCraftName();
            EquipRequestData requestData = new EquipRequestData
            {
                card_collect_id = shareData.cardData.Collect.collect_id,
                craft_collect_id = choiceCraftData.Equip.collect_id,
                before_craft_collect_id = (shareData.craftData != null) ? shareData.craftData.Equip.collect_id : 0,
            };

            DoRequest(EQUIP_API, requestData, (ApiRequest.Response response) =>
            {
                // The reply carries the same lists as the scene's top reply.
                CraftTopResponseData responseData = TryGetJsonToObject<CraftTopResponseData>(response.data);
                if (responseData == null)
                {
                    return;
                }

                // The slot now holds the equipped craft, so the slot panel shows it on return.
                shareData.craftData = choiceCraftData;
                shareData.SetListJson(responseData.card_list, responseData.deck_list, responseData.accessory_list, responseData.exp_require_table, responseData.craft_list);

                equipCompletePopupController.gameObject.SetActive(true);
                equipCompletePopupController.Init(shareData.craftData ?? choiceCraftData, beforeCraftName);
            });
        }
    }
}
