// Scene and prefab content of the event quest, arena and raid.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		static void AddEvents(Dictionary<string, Action> scenes, Dictionary<string, Func<GameObject>> prefabs)
		{
			scenes["EVENT_QUEST_TOP"] = BuildEventQuestTop;
			scenes["EVENT_ARENA_RESULT"] = BuildEventArenaResult;
			scenes["EVENT_RAID_TOP"] = BuildEventRaidTop;
			prefabs["PhasePrefabs/EventRaidBossResultUnit"] = EventRaidBossResult;
			prefabs["EventRaidCommonStatusView"] = EventRaidCommonStatus;
		}

		/// <summary>
		/// The quest top: its unit holds the header, status, top, area list and area-clear views. The stamina sits on
		/// the proceed button, a spot's item images and count in its item container, the early reward's countdown in its container.
		/// </summary>
		static void BuildEventQuestTop()
		{
			GameObject root = Root();
			EventQuest.EventQuestTopUnit unit = Unit<EventQuest.EventQuestTopUnit>(root, "EventQuestTopUnit");
			Nest(unit.commonStatusView, "earlyRewardContainer", "earlyRewardRestTimer");
			Component view = Get<Component>(unit, "topView");
			Nest(view, "proceedAreaButton", "consumeStaminaLabel");
			Component map = Get<Component>(view, "mapManager");
			Prefab(map, "spotIconPrefab", "QuestMapIcon");
			Nest(Get<GameObject>(map, "spotIconPrefab").AddComponent<EventQuest.QuestMapIcon>(), "itemContainer", "itemTexture", "treasureBoxTexture", "ornamentTexture", "itenNumLabel");
		}

		/// <summary>The arena result: its unit holds the top view and the popups, which wait hidden; a new card opens the card detail.</summary>
		static void BuildEventArenaResult()
		{
			GameObject root = Root();
			Hide(Unit<EventArena.EventArenaResultUnit>(root, "EventArenaResultUnit"), "arenaResultRewardPopup", "arenaResultFloorChangePopup", "arenaResultDetailPopup",
				"arenaResultTresurePopup", "arenaResultStartFeverPopup", "arenaResultReleaseFullBattlePopup");
			DetailUnit(root);
		}

		/// <summary>The raid top: its unit holds the five views and the battle confirm popup; header and status come from prefabs.</summary>
		static void BuildEventRaidTop()
		{
			GameObject root = Root();
			Unit<EventRaidTop.EventRaidTopUnit>(root, "EventRaidTopUnit");
		}

		/// <summary>The raid's status view prefab: the early-clear reward's points and countdown lie in its container.</summary>
		static GameObject EventRaidCommonStatus()
		{
			GameObject prefab = GameObject.Placeholder("EventRaidCommonStatusView", false);
			Nest(prefab.AddComponent<EventRaidHeader.EventRaidCommonStatusView>(), "earlyRewardContainer", "earlyRewardRestPointLabel", "earlyRewardRestTimer");
			return prefab;
		}

		/// <summary>The raid battle result phase that the battle scene adds: the prefab carries its component; the member growth and drops lie on their popups.</summary>
		static GameObject EventRaidBossResult()
		{
			GameObject prefab = GameObject.Placeholder("EventRaidBossResultUnit", false);
			Component unit = prefab.AddComponent<EventRaidBattle.EventRaidBossResultUnit>();
			Nest(unit, "memberPowerupPopup", "skipMember", "memberPowerupPopupController");
			Nest(unit, "dropRewardPopup", "rewardPopupController");
			return prefab;
		}
	}
}
