/*
 * Lists the player's cards so one can be picked to equip crafts on. A picked card is stored in
 * CraftShareData and the craft unit moves on to the cell panel; long taps are forwarded to
 * listeners.
 */
using CardSelector;
using DataHolder;
using System;
using UnityEngine;

namespace Craft {

    public class ChoiceEquipCardPanelController : MonoBehaviour
    {
        public event Action<CardEntity> OnLongTapCard;

        [SerializeField]
        CardSelectorCraftListController cardListController;

        void Start()
        {
            // 選択
            cardListController.OnSelectSingleCard += delegate (CardEntity cardData)
            {
                CraftShareData.Instance.cardData = cardData;
                CraftUnit.craftUnit.OnChangePanel(PanelType.ChoiceEquipCell);
            };

            cardListController.OnLongTapCard += delegate (CardEntity cardData)
            {
                if (OnLongTapCard != null)
                {
                    OnLongTapCard(cardData);
                }
            };
        }

        public void Init()
        {
            // The list is left unchanged while no card data holder is shared.
            if (CraftShareData.Instance.cardDataHolder != null)
            {
                cardListController.SetCardEntities(CraftShareData.Instance.cardDataHolder.GetCardList(), isCardSelectable);
            }
        }

        /// <summary>
        /// Cards with a null or empty CraftList get NG_EMPTY_CRAFT_SLOT; every other card is OK.
        /// </summary>
        CardSelectableType isCardSelectable(CardEntity cardData)
        {
            if (cardData.CraftList == null || cardData.CraftList.Count == 0)
            {
                return CardSelectableType.NG_EMPTY_CRAFT_SLOT;
            }

            return CardSelectableType.OK;
        }

        public void ActivatePanel(bool isActive)
        {
            this.gameObject.SetActive(isActive);
        }
    }
}
