using System.Collections.Generic;
using System.Linq;
using ActionPointRecovery;
using BattlePointRecovery;
using EventQuest;
using UnityEngine;
using Xunit;

namespace Game.Tests.DeckCraftShop
{
	public class RecoveryTests : DeckCraftShopTest
	{
		const string AP_API = "quest_action_strength_recovery_api";
		const string BP_API = "battle_strength_recovery_api";

		/// <summary>
		/// The popups are made under the UI root, so the scene's unit is on the root object: their
		/// requests go through the unit above them.
		/// </summary>
		static void OpenScene(string scene, System.Action<GameObject> build = null)
		{
			EngineLoop.AddScene(scene, () =>
			{
				GameObject root = GameObject.Placeholder("UI Root");
				root.AddComponent<UIRoot>();
				root.ChildPlaceholder("SceneController").AddComponent<AttachSceneController>();
				root.AddComponent<ViewUnit>();
				if (build != null) build(root);
			});
			Load(scene);
		}

		static string[] RowTexts(Component popup)
		{
			return Rows<Transform>(popup.transform.Find("panelUseItem/mainScroll/Grid")).Where(row => row.parent.name == "Grid")
				.Select(row => Text(row, "Label_ItemName") + " " + Text(row, "Label_Count")).ToArray();
		}

		static void Use(Component popup, string item)
		{
			Transform row = Rows<Transform>(popup.transform.Find("panelUseItem/mainScroll/Grid")).First(r => r.parent.name == "Grid" && Text(r, "Label_ItemName") == item);
			Click(row, "Button_Use");
		}

		// ---- AP

		static string QuestCommon(int stamina)
		{
			return "{\"user_data\":{\"quest_stamina\":" + stamina + ",\"quest_stamina_max\":20},\"current_area_info\":{\"area_number\":\"1-2\",\"area_name\":\"Harbor\",\"consume_stamina\":4},"
				+ "\"quest_item_info\":[{\"quest_item_type\":1,\"have_count\":3}],\"quest_open_status\":1}";
		}

		EventQuestTopView OpenQuest()
		{
			SetUser("{\"tutorial\":99,\"exchange_coin\":250}");
			EventQuestTopView view = null;
			OpenScene("EVENT_QUEST_TOP", root =>
			{
				GameObject quest = root.ChildPlaceholder("Quest");
				quest.SetActive(false);
				EventQuestTopUnit unit = quest.AddComponent<EventQuestTopUnit>();
				unit.commonStatusView.Initialize(unit);
				view = quest.ChildPlaceholder("TopView").AddComponent<EventQuestTopView>();
				view.questUnit = unit;
			});
			return view;
		}

		static ActionPointRecoveryPopupController OpenApPopup(EventQuestTopView view)
		{
			ActionPointRecoveryPopupController popup = ActionPointRecoveryPopupController.Create();
			popup.DisplayPopup(view, new List<ActionPointRecovery.RecoveryItemList>
			{
				new ActionPointRecovery.RecoveryItemList { m_item_id = 5, item_name = "AP drink", have_count = 2 },
				new ActionPointRecovery.RecoveryItemList { m_item_id = 6, item_name = "AP drink S", have_count = 0 },
			}, 26, 77, null);
			Settle();
			return popup;
		}

		[Fact]
		public void UsingAnItemRecoversApShowsBeforeAndAfterAndUpdatesTheQuest()
		{
			EventQuestTopView view = OpenQuest();
			ActionPointRecoveryPopupController popup = OpenApPopup(view);
			Assert.Equal(new[] { "Crystals Held: 250", "AP drink Held: 2" }, RowTexts(popup));

			Reply(AP_API, Ok("{\"result\":true,\"name\":\"AP drink\",\"before_item_number\":2,\"after_item_number\":1,\"before_quest_stamina\":3,\"quest_common\":" + QuestCommon(13) + "}"));
			Use(popup, "AP drink");

			GameServer.ReceivedRequest sent = Assert.Single(Sent(AP_API));
			Assert.Equal("5", Field(sent, "use_item_type_id"));
			Assert.Equal("77", Field(sent, "use_quest_id"));
			Assert.False(Shown(popup, "panelUseItem"));
			Assert.True(Shown(popup, "panelRecovery/panelSuccess"));
			Assert.Equal("AP before: 3", Text(popup, "panelRecovery/panelSuccess/labelBpBefore"));
			Assert.Equal("AP after: 13", Text(popup, "panelRecovery/panelSuccess/labelBpAfter"));
			Assert.Equal(0.65f, popup.transform.Find("panelRecovery/panelSuccess/barSprite").GetComponent<UISprite>().fillAmount);
			Assert.Equal("AP drink held 2 1", Text(popup, "panelRecovery/panelSuccess/panelItmePanel/labelHaveItemName") + " " + Text(popup, "panelRecovery/panelSuccess/panelItmePanel/labelHaveCountBefore") + " " + Text(popup, "panelRecovery/panelSuccess/panelItmePanel/labelHaveCountAfter"));
			Assert.Equal("AP 13/20", Text(view.questUnit, "questStaminaLabel"));
			Assert.Equal("Proceed (AP 4)", Text(view, "consumeStaminaLabel"));
			Assert.True(view.transform.Find("proceedAreaButton").gameObject.activeSelf);

			Click(popup, "panelRecovery/panelSuccess/buttonSuccessClose");
			Assert.Null(Find<ActionPointRecoveryPopupController>());
		}

		[Fact]
		public void AFailedApRecoveryShowsTheErrorAndItsShopButtonLeadsToTheShop()
		{
			EventQuestTopView view = OpenQuest();
			ActionPointRecoveryPopupController popup = OpenApPopup(view);

			Reply(AP_API, Ok("{\"result\":false,\"err_str\":\"Not enough crystals.\"}"));
			Use(popup, "Crystals");

			Assert.Equal("26", Field(Assert.Single(Sent(AP_API)), "use_item_type_id"));
			Assert.True(Shown(popup, "panelRecovery/panelError"));
			Assert.False(Shown(popup, "panelRecovery/panelSuccess"));
			Assert.Equal("Not enough crystals.", Text(popup, "panelRecovery/panelError/labelErrorMessage"));
			Assert.Equal("", Text(view.questUnit, "questStaminaLabel"));

			Click(popup, "panelRecovery/panelError/buttonShopRecovery");
			Assert.Equal("SHOP", Application.loadedLevelName);
		}

		// ---- BP

		static BattlePointRecoveryPopupController OpenBpPopup()
		{
			SetUser("{\"tutorial\":99,\"exchange_coin\":250,\"battle_stamina\":3,\"battle_stamina_max\":10,\"battle_stamina_recovery_time\":300,\"max_battle_stamina_recovery_time\":2100}");
			OpenScene("BATTLE");
			BattlePointRecoveryPopupController popup = BattlePointRecoveryPopupController.Create(null);
			popup.DisplayPopup(new List<BattlePointRecovery.RecoveryItemList>
			{
				new BattlePointRecovery.RecoveryItemList { m_item_id = 8, item_name = "BP drink", have_count = 1 },
			}, 27, null);
			Settle();
			return popup;
		}

		[Fact]
		public void UsingAnItemRecoversBpAndShowsBeforeAfterAndTheBar()
		{
			BattlePointRecoveryPopupController popup = OpenBpPopup();
			Assert.Equal(new[] { "Crystals Held: 250", "BP drink Held: 1" }, RowTexts(popup));

			Reply(BP_API, Ok("{\"result\":true,\"name\":\"BP drink\",\"before_item_number\":1,\"after_item_number\":0}",
				"{\"tutorial\":99,\"exchange_coin\":250,\"battle_stamina\":8,\"battle_stamina_max\":10}"));
			Use(popup, "BP drink");

			Assert.Equal("8", Field(Assert.Single(Sent(BP_API)), "use_item_type_id"));
			Assert.True(Shown(popup, "panelRecovery/panelSuccess"));
			Assert.Equal("BP recovered.", Text(popup, "panelRecovery/panelSuccess/labelInfoRecovery"));
			Assert.Equal("BP before: 3", Text(popup, "panelRecovery/panelSuccess/labelBpBefore"));
			Assert.Equal("BP after: 8", Text(popup, "panelRecovery/panelSuccess/labelBpAfter"));
			Assert.Equal(0.8f, popup.transform.Find("panelRecovery/panelSuccess/barSprite").GetComponent<UISprite>().fillAmount);
			Assert.Equal("BP drink held 1 0", Text(popup, "panelRecovery/panelSuccess/panelItmePanel/labelHaveItemName") + " " + Text(popup, "panelRecovery/panelSuccess/panelItmePanel/labelHaveCountBefore") + " " + Text(popup, "panelRecovery/panelSuccess/panelItmePanel/labelHaveCountAfter"));
		}

		[Fact]
		public void AFailedBpRecoveryShowsTheErrorAndTheShopButton()
		{
			BattlePointRecoveryPopupController popup = OpenBpPopup();

			Reply(BP_API, Ok("{\"result\":false,\"err_str\":\"Not enough crystals.\"}"));
			Use(popup, "Crystals");

			Assert.Equal("27", Field(Assert.Single(Sent(BP_API)), "use_item_type_id"));
			Assert.True(Shown(popup, "panelRecovery/panelError"));
			Assert.Equal("Not enough crystals.", Text(popup, "panelRecovery/panelError/labelErrorMessage"));
			Click(popup, "panelRecovery/panelError/buttonErrorClose");
			Assert.Null(Find<BattlePointRecoveryPopupController>());
		}
	}
}
