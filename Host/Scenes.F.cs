// Scene and prefab content of the event quest, arena and raid (issues 12 to 14).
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
		}

		/// <summary>The quest top: its unit holds the header, status, top, area list and area-clear views.</summary>
		static void BuildEventQuestTop()
		{
			GameObject root = EventRoot();
			Unit<EventQuest.EventQuestTopUnit>(root, "EventQuestTopUnit");
		}

		/// <summary>The arena result: its unit holds the top view and the popups; a new card opens the card detail.</summary>
		static void BuildEventArenaResult()
		{
			GameObject root = EventRoot();
			Unit<EventArena.EventArenaResultUnit>(root, "EventArenaResultUnit");
			Unit<CardDetail.CardDetailUnit>(root, "CardDetailUnit");
		}

		/// <summary>The raid top: its unit holds the five views and the battle confirm popup; header and status come from prefabs.</summary>
		static void BuildEventRaidTop()
		{
			GameObject root = EventRoot();
			Unit<EventRaidTop.EventRaidTopUnit>(root, "EventRaidTopUnit");
		}

		/// <summary>The raid battle result phase that the battle scene adds: the prefab carries its component.</summary>
		static GameObject EventRaidBossResult()
		{
			GameObject prefab = GameObject.Placeholder("EventRaidBossResultUnit", false);
			prefab.AddComponent<EventRaidBattle.EventRaidBossResultUnit>();
			return prefab;
		}

		/// <summary>The UI root, and the sound manager that the boot scene would have left alive.</summary>
		static GameObject EventRoot()
		{
			if (Sound.SceneSoundManager.instance == null) new GameObject("SceneSoundManager").AddComponent<Sound.SceneSoundManager>();
			return Root();
		}
	}
}
