// Scene content of the friends, card collection, raid gacha and gacha effect scenes.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		/// <summary>
		/// Maps each scene name to its builder; the static constructor calls this, and RegisterAll
		/// runs Boot before each builder when the scene loads.
		/// </summary>
		static void AddGachaFriends(Dictionary<string, Action> scenes, Dictionary<string, Func<GameObject>> prefabs)
		{
			scenes["FRIEND"] = BuildFriend;
			scenes["CARD_COLLECTION"] = BuildCardCollection;
			scenes["EVENT_RAID_GACHA"] = BuildRaidGacha;
			scenes["GachaEffect"] = BuildGachaEffect;
		}

		static void BuildFriend()
		{
			// Root makes the UI root and its AttachSceneController; each unit below is a child
			// placeholder of it.
			GameObject root = Root();
			Friend.FriendUnit unit = Unit<Friend.FriendUnit>(root, "FriendUnit");
			Friend.FriendTopController top = Get<Friend.FriendTopController>(unit, "topController");
			Friend.FriendTopTabButtonSet tabs = Get<Friend.FriendTopTabButtonSet>(top, "tabButtonSet");
			// Each tab field gets a one-element array holding the UIButton on the tab's named
			// child.
			Set(tabs, "friendListTabButtons", Buttons(tabs, "FriendListTab"));
			Set(tabs, "applyingTabButtons", Buttons(tabs, "ApplyingTab"));
			Set(tabs, "acceptTabButtons", Buttons(tabs, "AcceptTab"));
			// Prefab destroys the object the field held and stores a new placeholder named
			// FriendListItem; the top list and the search list each get their own.
			Prefab(Get<Friend.FriendListView>(top, "friendListView"), "itemPrefab", "FriendListItem");
			Prefab(Get<Friend.FriendListView>(Get<Friend.FriendSearchController>(unit, "searchController"), "friendListView"), "itemPrefab", "FriendListItem");
			// OnPanel moves every other child of the controller under its popup child, so the
			// panel carries all the popup's views.
			OnPanel(Get<Friend.FriendEditProfileController>(unit, "editProfileController"), "popup");
			OnPanel(Get<Friend.FriendDenyAllController>(unit, "denyAllController"), "popup");
			OnPanel(Unit<FriendPopup.FriendPopupUnit>(root, "FriendPopupUnit"), "popupPanel");
		}

		static void BuildCardCollection()
		{
			GameObject root = Root();
			CardCollection.CardCollectionUnit unit = Unit<CardCollection.CardCollectionUnit>(root, "CardCollectionUnit");
			CardCollection.CardCollectionTopView top = Get<CardCollection.CardCollectionTopView>(unit, "topView");
			CardCollection.CardCollectionListController list = Get<CardCollection.CardCollectionListController>(top, "listController");
			Prefab(list, "itemPrefab", "CardCollectionListItem");
			UIGrid grid = Get<UIGrid>(list, "cardGrid");
			// Five cells per row, each 120 by 120.
			grid.maxPerLine = 5;
			grid.cellWidth = grid.cellHeight = 120;
			CardCollection.CardCollectionFilterPopup filter = Get<CardCollection.CardCollectionFilterPopup>(top, "filterPopup");
			// The placeholder name is the field name minus "Prefab", so "rarityCheckPrefab" gets
			// "rarityCheck".
			foreach (string prefab in new[] { "filterLabelButtonPrefab", "filterThumbButtonPrefab", "filterSubtitlePrefab", "rarityCheckPrefab" })
				Prefab(filter, prefab, prefab.Replace("Prefab", ""));
			// The filter popup starts hidden, after its prefab fields are filled.
			filter.gameObject.SetActive(false);
		}

		static void BuildRaidGacha()
		{
			GameObject root = Root();
			Unit<Gacha.Effect.GachaEffectManager>(root, "GachaEffectManager");
			EventRaidGacha.EventRaidGachaUnit unit = Unit<EventRaidGacha.EventRaidGachaUnit>(root, "EventRaidGachaUnit");
			EventRaidGacha.EventRaidGachaTopController top = unit.topController;
			Prefab(top, "raidGachaPrefab", "RaidGachaType");
			OnClick(top.autoSellSettingButton, top.OnSellSettingButton);
			OnClick(top.transform.Find("RewardListButton"), top.OnGachaRewardListButton);
			EventRaidGacha.EventRaidGachaResultController result = unit.resultController;
			Prefab(result, "resultListObjectPrefab", "ResultListObject");
			OnClick(Get<UIButton>(result, "leftButton"), result.OnLeftButton);
			OnClick(Get<UIButton>(result, "rightButton"), result.OnRightButton);
			// SetParent with false keeps the local transform, so each controller sits on its own
			// panel unchanged.
			unit.topController.transform.SetParent(unit.topPanel.transform, false);
			result.transform.SetParent(unit.resultPanel.transform, false);
			OnPanel(unit.popupController, "popup");
			// This runs after OnPanel has gathered the popup's views under the panel, so hiding
			// the panel hides all of them.
			Get<GameObject>(unit.popupController, "popup").SetActive(false);
			OnPanel(unit.autoSellPopupController, "popup");
			OnPanel(unit.autoSellResultPopupController, "popup");
		}

		/// <summary>The draw effect scene of the gacha_effect bundle, loaded beside the gacha scene.</summary>
		static void BuildGachaEffect()
		{
			// The effect scene has no UI root or AttachSceneController, only GachaRoot with its
			// controller and an EffectController child.
			GameObject root = GameObject.Placeholder("GachaRoot");
			root.AddComponent<Gacha.Effect.GachaRootController>();
			root.ChildPlaceholder("EffectController").AddComponent<Gacha.Effect.EffectController>();
		}
	}
}
