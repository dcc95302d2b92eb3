// Scene and prefab content of the battle and results.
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
				top.GetComponent<GirlsBattle.GirlsBattleTopUnit>().battleBannerController.gameObject.AddComponent<BattleCommon.BattleBannerFlickController>();
				return top;
			};
			prefabs["PhasePrefabs/TrainingTopUnit"] = () => Flicked<TrainingTop.TrainingTopUnit>("TrainingTopUnit", "selfDeckController");
			prefabs["PhasePrefabs/StoryBossTopUnit"] = () => Flicked<StoryBoss.BattleStoryBossUnit>("StoryBossTopUnit", "Self_Deck");
			prefabs["PartsPrefabs/Status_Board"] = () => Phase<BattleCommon.BattleStatusBoardController>("Status_Board");
			prefabs["PartsPrefabs/FeverPopup"] = () => Phase<BattleCommon.FeverPopupController>("FeverPopup");
			prefabs["PhasePrefabs/GirlsBattleSelectUnit"] = GirlsBattleSelect;
			prefabs["PhasePrefabs/BattleGameUnit"] = () => Phase<BattlePlay.BattleGameUnit>("BattleGameUnit");
			prefabs["PhasePrefabs/BattleResultUnit"] = BattleResult;
			prefabs["PhasePrefabs/GirlsBattleResultUnit"] = GirlsBattleResult;
			prefabs["PhasePrefabs/BattleHistoryUnit"] = BattleHistory;
		}

		/// <summary>A phase screen prefab: the screen's unit on a placeholder.</summary>
		static GameObject Phase<T>(string name) where T : Component
		{
			GameObject prefab = GameObject.Placeholder(name, false);
			prefab.AddComponent<T>();
			return prefab;
		}

		/// <summary>A flick on the lobby's own-deck carousel turns it.</summary>
		static GameObject Flicked<T>(string name, string deckField) where T : Component
		{
			GameObject lobby = Phase<T>(name);
			FlickDeck(lobby.GetComponent<T>(), deckField);
			return lobby;
		}

		static void FlickDeck(Component owner, string deckField)
		{
			Get<Component>(Get<Component>(owner, deckField), "mainScroll").gameObject.AddComponent<BattleCommon.FlickController>();
		}

		/// <summary>The girls battle lobby: an opponent row is its own select button; a flick turns the deck change popup's carousel.</summary>
		static GameObject GirlsBattleSelect()
		{
			GameObject prefab = Phase<GirlsBattle.GirlsBattleSelectUnit>("GirlsBattleSelectUnit");
			GirlsBattleEnemySelectController list = prefab.GetComponentInChildren<GirlsBattleEnemySelectController>();
			GameObject row = list.gameObject.ChildPlaceholder("EnemyInfo");
			row.SetActive(false);
			Set(row.AddComponent<GirlsBattleEnemyInfoController>(), "buttonSelect", row.GetComponent<UIButton>());
			Set(list, "objectEnemyInfo", row);
			FlickDeck(Get<Component>(prefab.GetComponent<GirlsBattle.GirlsBattleSelectUnit>(), "deckChangePopupController"), "selfDeckController");
			return prefab;
		}

		/// <summary>The history: each panel is its controller's object, the list row and the buttons call their screens.</summary>
		static GameObject BattleHistory()
		{
			GameObject prefab = Phase<BattleHistoryUnit>("BattleHistoryUnit");
			BattleHistoryUnit unit = prefab.GetComponent<BattleHistoryUnit>();
			BattleHistoryTableController table = Panel<BattleHistoryTableController>(unit, "History_Table_Panel");
			BattleHistoryResultController result = Panel<BattleHistoryResultController>(unit, "Result_List_Panel");
			BattleHistorySkillListController skills = Panel<BattleHistorySkillListController>(unit, "Skill_List_Panel");
			Set(unit, "historyTableController", table);
			Set(unit, "historyResultController", result);
			Set(table, "historyResultController", result);
			Set(result, "battleHistorySkillListController", skills);
			Get<GameObject>(unit, "labelNoData").SetActive(false);
			Get<GameObject>(unit, "subTitleObject").SetActive(false);
			GameObject row = table.gameObject.ChildPlaceholder("HistoryList");
			row.SetActive(false);
			ButtonMessage.Add(row, row.AddComponent<BattleHistoryListObjectController>(), "OnTapResultButton");
			Set(table, "historyListTemplateObject", row);
			ButtonMessage.Add(Get<UIButton>(unit, "Back_Button").gameObject, unit, "OnTapBackButton");
			ButtonMessage.Add(Get<UIButton>(result, "Skill_Button").gameObject, result, "OnTapSkillButton");
			return prefab;
		}

		/// <summary>The standard result: the sign on its panel, the popups hidden with their labels, a drop icon hidden until revealed.</summary>
		static GameObject BattleResult()
		{
			GameObject prefab = Phase<BattleResult.BattleResultUnit>("BattleResultUnit");
			Component unit = prefab.GetComponent<BattleResult.BattleResultUnit>();
			ResultParts(unit);
			Nest(unit, "Panel_Result", "Sprite_Result");
			Nest(unit, "LevelUpPopup", "Label_Level", "Label_Level_Rise", "Label_DeckCost", "Label_DeckCost_Rise", "Label_DeckNumber", "Label_DeckNumber_Rise",
				"Label_CardCost", "Label_CardCost_Rise", "Label_Friend", "Label_Friend_Rise", "Label_Info");
			Nest(unit, "ClassUpPopup", "Label_Class");
			Nest(unit, "parent_result", "label_appli_point", "label_offer_point", "label_mission_point", "parent_exp");
			Nest(unit, "parent_exp", "label_exp", "bar_exp");
			Hide(unit, "parent_result", "parent_exp", "Panel_Levelup", "LevelUpPopup", "ClassUpPopup", "Particle");
			GameObject reward = Get<GameObject>(unit, "Reward_item_prefab");
			reward.GetComponent<UISprite>().width = 100;
			GameObject icon = reward.ChildPlaceholder("Item_Img_under");
			icon.ChildPlaceholder("New_Icon");
			icon.SetActive(false);
			return prefab;
		}

		/// <summary>The girls battle result: its panels as the standard one's, the drop icon hidden until revealed.</summary>
		static GameObject GirlsBattleResult()
		{
			GameObject prefab = Phase<GirlsBattleResultUnit>("GirlsBattleResultUnit");
			Component unit = prefab.GetComponent<GirlsBattleResultUnit>();
			ResultParts(unit);
			Component other = Get<Component>(unit, "Controller_ResultOther");
			Nest(unit, "Panel_Result_Other", other);
			Nest(unit, "Panel_Result_Class", Get<Component>(unit, "Controller_ResultClass"));
			Nest(unit, "Panel_Result_StoryPt", Get<Component>(unit, "Controller_ResultStoryPt"));
			Nest(Get<Component>(unit, "Controller_ResultClass"), "classUpPopup", "labelClassUp");
			Nest(unit, "Object_Balloon", "Label_Balloon");
			Nest(other, "levelUpPopup", "labelLevel", "labelLevelRise", "buttonLevelUpClose");
			Get<GameObject>(other, "rewardItemPrefab").ChildPlaceholder("Item_Img_under").ChildPlaceholder("New_Icon");
			return prefab;
		}

		/// <summary>What both results share: the touch screen, skip and member growth buttons on their panels, the growth rows' level-up marks hidden.</summary>
		static void ResultParts(Component unit)
		{
			Nest(unit, "Panel_TouchScreen", "TouchScreen");
			Nest(unit, "Panel_Skip", "Skip");
			Nest(unit, "memberPowerupPopup", "skipMember", "memberPowerupPopupController");
			Hide(unit, "memberPowerupPopup", "Panel_TouchScreen", "Panel_Skip");
			Component row = Get<GameObject>(Get<Component>(unit, "memberPowerupPopupController"), "prefab").GetComponent<BattleMemberPowerupInfoController>();
			Hide(row, "Levelup", "backgroundLevelup");
		}

		/// <summary>A panel of the unit, hidden, carrying the controller that shows it.</summary>
		static T Panel<T>(Component unit, string field) where T : Component
		{
			GameObject panel = Get<GameObject>(unit, field);
			panel.SetActive(false);
			return panel.GetComponent<T>();
		}

		/// <summary>The battle scene: the manager with its shared parts, the card detail, the friend popup with its views on its panel.</summary>
		static void BuildBattle()
		{
			GameObject root = Root();
			Battle.BattleManagerUnit manager = Unit<Battle.BattleManagerUnit>(root, "BattleManager");
			manager.gameObject.AddComponent<BattleCommon.BattleCommonUnit>();
			manager.gameObject.ChildPlaceholder("Training").AddComponent<TrainingManager>();
			DetailUnit(root);
			OnPanel(Unit<FriendPopup.FriendPopupUnit>(root, "FriendPopupUnit"), "popupPanel");
			// The scene's battle sprites bring the battle atlas that a result opened at once waits for.
			GameObject sprites = root.ChildPlaceholder("BattleSprites");
			InstatiateController.Instance.Refresh(sprites.AddComponent<UISprite>().gameObject, "battle_atlas");
		}
	}

	/// <summary>
	/// NGUI's button message as a prefab holds it: a click calls the method on the target object,
	/// and a copy of the prefab calls its own copy of the target.
	/// </summary>
	public class ButtonMessage : MonoBehaviour
	{
		public GameObject target;
		public string functionName;

		public static void Add(GameObject button, Component target, string functionName)
		{
			ButtonMessage message = button.AddComponent<ButtonMessage>();
			message.target = target.gameObject;
			message.functionName = functionName;
		}

		void OnClick()
		{
			target.SendMessage(functionName, null, SendMessageOptions.DontRequireReceiver);
		}
	}
}
