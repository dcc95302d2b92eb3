// Scene and prefab content of the craft scene and the AP and BP recovery popups.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		static void AddCraft(Dictionary<string, Action> scenes, Dictionary<string, Func<GameObject>> prefabs)
		{
			scenes["CRAFT"] = BuildCraft;
			prefabs["ActionPointRecoveryPopup"] = () => RecoveryPopup<ActionPointRecovery.ActionPointRecoveryPopupController>("ActionPointRecoveryPopup");
			prefabs["BattlePointRecoveryPopup"] = () => RecoveryPopup<BattlePointRecovery.BattlePointRecoveryPopupController>("BattlePointRecoveryPopup");
		}

		/// <summary>An AP or BP recovery popup: it opens on the item list, its result panels hidden, each panel's views on it.</summary>
		static GameObject RecoveryPopup<T>(string name) where T : Component
		{
			GameObject prefab = GameObject.Placeholder(name, false);
			T popup = prefab.AddComponent<T>();
			Nest(popup, "mainScroll", "Grid");
			Nest(popup, "panelUseItem", "mainScroll", "buttonNegative", "buttonShop", "labelTitleItem", "labelInfoItem");
			Nest(popup, "panelItmePanel", "labelHaveItemName", "labelHaveCountBefore", "labelHaveCountAfter");
			Nest(popup, "panelSuccess", "panelItmePanel", "buttonSuccessClose", "labelInfoRecovery", "labelBpBefore", "labelBpAfter", "barSprite");
			Nest(popup, "panelError", "buttonErrorClose", "buttonShopRecovery", "labelErrorMessage", "labelErrorTitle");
			Nest(popup, "panelRecovery", "panelSuccess", "panelError", "labelTitleRecovery");
			Hide(popup, "panelRecovery", "panelSuccess", "panelError");
			return prefab;
		}

		/// <summary>The craft scene: the unit with its five panels and tabs, its back button, the equip button on its popup, the card detail; the popups and the main menu's member menu start closed.</summary>
		static void BuildCraft()
		{
			GameObject root = Root();
			root.GetComponentInChildren<AttachSceneController>().mainMenu.transform.Find("memberMenuFrame").gameObject.SetActive(false);
			Craft.CraftUnit unit = Unit<Craft.CraftUnit>(root, "CraftUnit");
			OnClick(unit.transform.Find("BackButton"), unit.OnBackButton);
			Nest(unit.choiceEquipCraftPanelController, "equipPopupController", "equipButton");
			DetailUnit(root);
			foreach (string popup in new[] { "craftListPanelController/craftDetailController", "choiceRecipePanelController/recipePopupController",
				"choiceRecipePanelController/completePopupController" })
				unit.transform.Find(popup).gameObject.SetActive(false);
		}
	}
}
