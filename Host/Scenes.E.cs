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
			Component deck = (Component)GetField(lobby.GetComponent<T>(), deckField);
			((Component)GetField(deck, "mainScroll")).gameObject.AddComponent<BattleCommon.FlickController>();
			return lobby;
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

		/// <summary>The history: each panel is its controller's object, the list row and the buttons call their screens.</summary>
		static GameObject BattleHistory()
		{
			GameObject prefab = Phase<BattleHistoryUnit>("BattleHistoryUnit");
			BattleHistoryUnit unit = prefab.GetComponent<BattleHistoryUnit>();
			BattleHistoryTableController table = Panel<BattleHistoryTableController>(unit, "History_Table_Panel");
			BattleHistoryResultController result = Panel<BattleHistoryResultController>(unit, "Result_List_Panel");
			BattleHistorySkillListController skills = Panel<BattleHistorySkillListController>(unit, "Skill_List_Panel");
			SetField(unit, "historyTableController", table);
			SetField(unit, "historyResultController", result);
			SetField(table, "historyResultController", result);
			SetField(result, "battleHistorySkillListController", skills);
			((GameObject)GetField(unit, "labelNoData")).SetActive(false);
			((GameObject)GetField(unit, "subTitleObject")).SetActive(false);
			GameObject row = table.gameObject.ChildPlaceholder("HistoryList");
			row.SetActive(false);
			ButtonMessage.Add(row, row.AddComponent<BattleHistoryListObjectController>(), "OnTapResultButton");
			SetField(table, "historyListTemplateObject", row);
			ButtonMessage.Add(((UIButton)GetField(unit, "Back_Button")).gameObject, unit, "OnTapBackButton");
			ButtonMessage.Add(((UIButton)GetField(result, "Skill_Button")).gameObject, result, "OnTapSkillButton");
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
			GameObject reward = (GameObject)GetField(unit, "Reward_item_prefab");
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
			Component other = (Component)GetField(unit, "Controller_ResultOther");
			Nest(unit, "Panel_Result_Other", other);
			Nest(unit, "Panel_Result_Class", (Component)GetField(unit, "Controller_ResultClass"));
			Nest(unit, "Panel_Result_StoryPt", (Component)GetField(unit, "Controller_ResultStoryPt"));
			Nest((Component)GetField(unit, "Controller_ResultClass"), "classUpPopup", "labelClassUp");
			Nest(unit, "Object_Balloon", "Label_Balloon");
			Nest(other, "levelUpPopup", "labelLevel", "labelLevelRise", "buttonLevelUpClose");
			((GameObject)GetField(other, "rewardItemPrefab")).ChildPlaceholder("Item_Img_under").ChildPlaceholder("New_Icon");
			return prefab;
		}

		/// <summary>What both results share: the touch screen, skip and member growth buttons on their panels, the growth rows' level-up marks hidden.</summary>
		static void ResultParts(Component unit)
		{
			Nest(unit, "Panel_TouchScreen", "TouchScreen");
			Nest(unit, "Panel_Skip", "Skip");
			Nest(unit, "memberPowerupPopup", "skipMember", "memberPowerupPopupController");
			Hide(unit, "memberPowerupPopup", "Panel_TouchScreen", "Panel_Skip");
			Component row = ((GameObject)GetField((Component)GetField(unit, "memberPowerupPopupController"), "prefab")).GetComponent<BattleMemberPowerupInfoController>();
			Hide(row, "Levelup", "backgroundLevelup");
		}

		/// <summary>Puts the objects of the named fields (or the given components) under the object of the parent field.</summary>
		static void Nest(Component owner, string parentField, params object[] children)
		{
			Transform parent = ObjectOf(GetField(owner, parentField)).transform;
			foreach (object child in children)
				ObjectOf(child is string ? GetField(owner, (string)child) : child).transform.SetParent(parent, false);
		}

		static void Hide(Component owner, params string[] fields)
		{
			foreach (string field in fields) ObjectOf(GetField(owner, field)).SetActive(false);
		}

		static GameObject ObjectOf(object value)
		{
			return value is Component ? ((Component)value).gameObject : (GameObject)value;
		}

		/// <summary>A panel of the unit, hidden, carrying the controller that shows it.</summary>
		static T Panel<T>(Component unit, string field) where T : Component
		{
			GameObject panel = (GameObject)GetField(unit, field);
			panel.SetActive(false);
			return panel.GetComponent<T>();
		}

		static object GetField(Component target, string field)
		{
			return target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic).GetValue(target);
		}

		/// <summary>Fills a serialized field, as the scene file does.</summary>
		static void SetField(Component target, string field, object value)
		{
			target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic).SetValue(target, value);
		}

		/// <summary>The battle scene: the manager with its shared parts, the card detail, the friend popup, and the sound manager when none is left from an earlier scene.</summary>
		static void BuildBattle()
		{
			GameObject root = Root();
			Battle.BattleManagerUnit manager = Unit<Battle.BattleManagerUnit>(root, "BattleManager");
			manager.gameObject.AddComponent<BattleCommon.BattleCommonUnit>();
			manager.gameObject.ChildPlaceholder("Training").AddComponent<TrainingManager>();
			Nest(Unit<CardDetail.CardDetailUnit>(root, "CardDetailUnit"), "detailRoot", "cardTexture", "nameLabel", "rarityLabel", "levelLabel", "costLabel", "hpLabel", "powLabel",
				"tecLabel", "spdLabel", "skillLabel", "skillDescriptionLabel", "leaderSkillLabel", "leaderSkillDescriptionLabel", "descriptionLabel", "lockButton", "lockedMark", "closeButton");
			Unit<FriendPopup.FriendPopupUnit>(root, "FriendPopupUnit");
			// The scene's battle sprites bring the battle atlas that a result opened at once waits for.
			GameObject sprites = root.ChildPlaceholder("BattleSprites");
			InstatiateController.Instance.Refresh(sprites.AddComponent<UISprite>().gameObject, "battle_atlas");
			if (UnityEngine.Object.FindObjectOfType<Sound.SceneSoundManager>() == null) new GameObject("SceneSoundManager").AddComponent<Sound.SceneSoundManager>();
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
