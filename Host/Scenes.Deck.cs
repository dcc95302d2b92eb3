// Scene and prefab content of the card deck and support accessory scenes.
using System;
using System.Collections.Generic;
using System.Linq;
using CardDeck;
using SupportAccessory;
using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		static void AddDeck(Dictionary<string, Action> scenes, Dictionary<string, Func<GameObject>> prefabs)
		{
			scenes["CARD_DECK"] = BuildCardDeck;
			scenes["SUPPORT_ACCESSORY"] = BuildSupportAccessory;
		}

		/// <summary>
		/// The deck scene: the unit with the shown deck's card buttons and its three popups (hidden), the exchange list's
		/// tile, sort-popup and first-cell prefabs and its rules, and the card detail over it.
		/// </summary>
		static void BuildCardDeck()
		{
			GameObject root = Root();
			CardDeckUnit unit = Unit<CardDeckUnit>(root, "CardDeckUnit");
			GameObject[] cards = Enumerable.Range(0, CardDeckUnitConst.DECK_CARD_NUM_MAX).Select(i => unit.gameObject.ChildPlaceholder("Card" + i)).ToArray();
			Set(unit, "cardButtons", cards.Select(card => card.GetComponent<UIButton>()).ToArray());
			Set(unit, "cardNameLabels", cards.Select(card => card.transform.Find("cardNameLabel").GetComponent<UILabel>()).ToArray());
			CardSelector.CardSelectorCraftListController list = Get<CardSelector.CardSelectorCraftListController>(Get<CardDeckExchangeCardController>(unit, "exchangeCardController"), "cardListController");
			list.costOverCardUnselectable = true;
			list.materialCardInactivate = true;
			Prefab(list, "itemPrefab", "CardSelectorCraft");
			Prefab(list, "sortPopupPrefab", "CardSelectorSortPopup");
			Prefab(list, "firstCellButtonPrefab", "firstCellButton");
			// The criteria and execute sit in the edit view, close in the result view.
			CardDeckAutoSelectController auto = Get<CardDeckAutoSelectController>(unit, "autoSelectController");
			Nest(auto, "topContainer", "totalButton", "hpButton", "powButton", "tecButton", "spdButton", "executeButton", "cancelButton");
			Nest(auto, "resultContainer", "closeButton");
			Hide(unit, "changeNameController", "exchangeCardController", "autoSelectController");
			DetailUnit(root);
		}

		/// <summary>
		/// The accessory scene: the unit's sell panel with its multi-select list that refuses locked and set accessories,
		/// the lists' tile and sort-popup prefabs, the confirm button, and the detail, check and result popups (hidden).
		/// </summary>
		static void BuildSupportAccessory()
		{
			GameObject root = Root();
			SupportAccessoryUnit unit = Unit<SupportAccessoryUnit>(root, "SupportAccessoryUnit");
			SellAccessoryPanelController panel = Get<SellAccessoryPanelController>(unit, "sellAccessoryPanelController");
			AccessorySelectorListController list = Get<AccessorySelectorListController>(panel, "accessoryListController");
			list.multiSelectMode = list.lockedAccessoryUnselectable = list.setAccessoryUnselectable = true;
			foreach (AccessorySelectorListController each in new[] { list, Get<AccessorySelectorListController>(Get<SellAccessoryCheckPopupController>(panel, "accessoryCheckPopupController"), "accessorySelector") })
			{
				Prefab(each, "itemPrefab", "AccessorySelectorItem");
				Prefab(each, "sortPopupPrefab", "AccessorySelectorSortPopup");
			}
			AccessoryDetailPopupController detail = Get<AccessoryDetailPopupController>(panel, "accessoryDetailController");
			Prefab(detail, "rarePrefab", "RareStar");
			Nest(detail, "equipmentCard", "cardTexture", "cardName", "hp", "pow", "tec", "spd", "hpParam", "powParam", "tecParam", "spdParam");
			OnClick(Get<UIButton>(panel, "confirmButton"), panel.OnFixButton);
			Hide(panel, "accessoryDetailController", "accessoryCheckPopupController", "accessoryResultPopupController");
		}
	}
}
