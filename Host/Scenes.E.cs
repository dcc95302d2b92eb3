// Scene and prefab content of the battle and results (issues 10 and 11).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		static void AddBattle(Dictionary<string, Action> scenes, Dictionary<string, Func<GameObject>> prefabs)
		{
			scenes["BATTLE"] = BuildBattle;
			prefabs["PhasePrefabs/GirlsBattleTopUnit"] = () =>
			{
				// The training lobby is built under the top screen's TR_Panel.
				GameObject top = Phase<GirlsBattle.GirlsBattleTopUnit>("GirlsBattleTopUnit");
				top.ChildPlaceholder("TR_Panel");
				return top;
			};
			prefabs["PhasePrefabs/TrainingTopUnit"] = () => Phase<TrainingTop.TrainingTopUnit>("TrainingTopUnit");
			prefabs["PhasePrefabs/StoryBossTopUnit"] = () => Phase<StoryBoss.BattleStoryBossUnit>("StoryBossTopUnit");
			prefabs["PhasePrefabs/GirlsBattleSelectUnit"] = GirlsBattleSelect;
			prefabs["PhasePrefabs/BattleGameUnit"] = () => Phase<BattlePlay.BattleGameUnit>("BattleGameUnit");
			prefabs["PhasePrefabs/BattleResultUnit"] = () => Phase<BattleResult.BattleResultUnit>("BattleResultUnit");
			prefabs["PhasePrefabs/GirlsBattleResultUnit"] = () => Phase<GirlsBattleResultUnit>("GirlsBattleResultUnit");
			prefabs["PhasePrefabs/BattleHistoryUnit"] = () => Phase<BattleHistoryUnit>("BattleHistoryUnit");
		}

		/// <summary>A phase screen prefab: the screen's unit on a placeholder.</summary>
		static GameObject Phase<T>(string name) where T : Component
		{
			GameObject prefab = GameObject.Placeholder(name, false);
			prefab.AddComponent<T>();
			return prefab;
		}

		/// <summary>The girls battle lobby: an opponent row is its own select button.</summary>
		static GameObject GirlsBattleSelect()
		{
			GameObject prefab = Phase<GirlsBattle.GirlsBattleSelectUnit>("GirlsBattleSelectUnit");
			GirlsBattleEnemySelectController list = prefab.GetComponentInChildren<GirlsBattleEnemySelectController>();
			GameObject row = list.gameObject.ChildPlaceholder("EnemyInfo");
			row.SetActive(false);
			SetField(row.AddComponent<GirlsBattleEnemyInfoController>(), "buttonSelect", row.GetComponent<UIButton>());
			SetField(list, "objectEnemyInfo", row);
			return prefab;
		}

		/// <summary>Fills a serialized field, as the scene file does.</summary>
		static void SetField(Component target, string field, object value)
		{
			target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic).SetValue(target, value);
		}

		/// <summary>The battle scene: the manager with its shared parts, the card detail, and the sound manager when none is left from an earlier scene.</summary>
		static void BuildBattle()
		{
			GameObject root = Root();
			Battle.BattleManagerUnit manager = Unit<Battle.BattleManagerUnit>(root, "BattleManager");
			manager.gameObject.AddComponent<BattleCommon.BattleCommonUnit>();
			manager.gameObject.ChildPlaceholder("Training").AddComponent<TrainingManager>();
			Unit<CardDetail.CardDetailUnit>(root, "CardDetailUnit");
			if (UnityEngine.Object.FindObjectOfType<Sound.SceneSoundManager>() == null) new GameObject("SceneSoundManager").AddComponent<Sound.SceneSoundManager>();
		}
	}
}
