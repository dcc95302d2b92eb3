using System.Linq;
using CardSelector;
using Craft;
using UnityEngine;
using Xunit;

namespace Game.Tests.DeckCraftShop
{
	public class CraftSceneTests : DeckCraftShopTest
	{
		const string TOP = "card_top_craft_api";

		static CraftUnit Unit { get { return Find<CraftUnit>(); } }

		static string[] Names<T>(string grid, System.Func<T, string> name) where T : Component
		{
			return Rows<T>(Unit.transform.Find(grid)).Select(name).ToArray();
		}

		static string[] Cards()
		{
			return Names<CardSelectorCraftController>("choiceEquipCardPanelController/cardListController/cardGrid", c => c.cardData.Item.name);
		}

		static string[] Slots()
		{
			return Names<EquipmentFlameController>("choiceEquipCellPanelController/grid", f => Text(f, "craftName"));
		}

		static string[] Crafts(string list)
		{
			return Names<CraftSelectorItemController>(list, c => c.craftData.Item.name);
		}

		static string[] Recipes()
		{
			return Names<RecipeFlameController>("choiceRecipePanelController/grid", r => Text(r, "recipeName"));
		}

		static void TapCard(string name)
		{
			Tap(Rows<CardSelectorCraftController>(Unit.transform).First(c => c.cardData.Item.name == name), "button");
		}

		static void TapCraft(string name)
		{
			Tap(Rows<CraftSelectorItemController>(Unit.transform).First(c => c.craftData.Item.name == name), "button");
		}

		void StartScene(params (string, object)[] sceneParams)
		{
			Reply(TOP, Ok(CraftLists()));
			Load("CRAFT", sceneParams);
		}

		[Fact]
		public void TheStartOpensThePanelOfTheParameterAndTabsAndBackMoveBetweenPanels()
		{
			StartScene(("panel", "Recipe"));

			Assert.Equal("7", Field(Sent(TOP)[0], "scene_type"));
			Assert.Equal("Recipes", Text(Unit, "craftTabController/tabLabel"));
			Assert.Equal(new[] { "Swift shoes", "Guard charm", "Power band" }, Recipes());

			Click("listTabButton");
			Assert.Equal("Crafts", Text(Unit, "craftTabController/tabLabel"));
			Assert.False(Shown(Unit, "choiceRecipePanelController"));
			Assert.Equal(new[] { "Silk thread", "Iron ore" }, Crafts("craftListPanelController"));

			Click("equipTabButton");
			Assert.Equal(new[] { "Aoi", "Rin", "Mei" }, Cards());
			TapCard("Rin");
			Assert.Equal("Choose a slot", Text(Unit, "craftTabController/tabLabel"));

			Click("BackButton");
			Assert.True(Shown(Unit, "choiceEquipCardPanelController"));
			Assert.False(Shown(Unit, "choiceEquipCellPanelController"));
			Assert.False(Shown(Find<MainMenu.MainMenuUnit>(), "memberMenuFrame"));

			Click("BackButton");
			Assert.True(Shown(Find<MainMenu.MainMenuUnit>(), "memberMenuFrame"));
		}
	

		[Fact]
		public void EquippingACraftPreviewsTheStatAndShowsTheSetCraft()
		{
			StartScene();
			TapCard("Aoi");
			Assert.Equal(new[] { "Power band", "Guard charm" }, Slots());
			Assert.Equal("[60ff60]220[-]", Text(Unit, "choiceEquipCellPanelController/cardPowParam"));

			Click(Rows<EquipmentFlameController>(Unit.transform)[1], "equipmentButton");
			Assert.Equal("Choose a craft", Text(Unit, "craftTabController/tabLabel"));
			TapCraft("Swift shoes");

			CraftEquipPopupController popup = Find<CraftEquipPopupController>();
			Assert.Equal("Swift shoes", Text(popup, "craftName"));
			Assert.Equal("", Text(popup, "spd"));
			Assert.Equal("[60ff60]132[-]", Text(popup, "spdParam"));
			Assert.Equal("[ffffff]200", Text(popup, "pow"));
			Assert.Equal("The craft in this slot will be replaced.", Text(popup, "overwriteText"));

			Reply("craft_equip_api", Ok(CraftLists(CraftList.Replace("\"card_collect_id\":0,\"sort_number\":6", "\"card_collect_id\":101,\"sort_number\":6")
				.Replace("\"card_collect_id\":101,\"sort_number\":7", "\"card_collect_id\":0,\"sort_number\":7"))));
			Click("equipButton");
			GameServer.ReceivedRequest sent = Assert.Single(Sent("craft_equip_api"));
			Assert.Equal("101", Field(sent, "card_collect_id"));
			Assert.Equal("602", Field(sent, "craft_collect_id"));
			Assert.Equal("603", Field(sent, "before_craft_collect_id"));
			Assert.Equal("Swift shoes was set.", Text(Find<CraftEquipCompletePopupController>(), "craftName"));

			Click("confirmButton");
			Assert.Equal(new[] { "Power band", "Swift shoes" }, Slots());
		}
	}
}
