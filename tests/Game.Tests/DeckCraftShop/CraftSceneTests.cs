/*
 * Tests the craft scene. It loads with one card_top_craft_api reply that bundles cards, deck, exp
 * table, crafts and recipes, and opens on the panel its panel parameter names. Small readers turn
 * each grid into names in layout order, and taps search the whole unit for the first row with a
 * given name. The tests cover tabs and Back, equipping with its stat preview and request, the sort
 * and filter popups and what they keep in PlayerPrefs, crafting from a recipe, missing or refused
 * data, and long taps.
 */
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

		/// <summary>
		/// Rows returns the grid's active items top row first, so each array reads in the order
		/// shown.
		/// </summary>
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

		static string[] RecipeNames()
		{
			return Names<RecipeFlameController>("choiceRecipePanelController/grid", r => Text(r, "recipeName"));
		}

		static void TapCard(string name)
		{
			// Searches the whole unit and taps the first card with that name, since Find by path
			// reaches only the first of several same-named rows.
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
			// Recipes come in descending sort_number: Swift shoes 3, Guard charm 2, Power band 1.
			Assert.Equal(new[] { "Swift shoes", "Guard charm", "Power band" }, RecipeNames());

			Click("listTabButton");
			Assert.Equal("Crafts", Text(Unit, "craftTabController/tabLabel"));
			Assert.False(Shown(Unit, "choiceRecipePanelController"));
			// Only materials are listed, again by descending sort_number: Gold dust 3, Silk thread
			// 2, Iron ore 1.
			Assert.Equal(new[] { "Gold dust", "Silk thread", "Iron ore" }, Crafts("craftListPanelController"));

			Click("equipTabButton");
			Assert.Equal(new[] { "Aoi", "Rin", "Mei" }, Cards());
			TapCard("Rin");
			Assert.Equal("Choose a slot", Text(Unit, "craftTabController/tabLabel"));

			// The first Back leaves the slot panel for the card panel; only a second Back shows
			// the main menu frame.
			Click("BackButton");
			Assert.True(Shown(Unit, "choiceEquipCardPanelController"));
			Assert.False(Shown(Unit, "choiceEquipCellPanelController"));
			Assert.False(Shown(Find<MainMenu.MainMenuUnit>(), "memberMenuFrame"));

			Click("BackButton");
			Assert.True(Shown(Find<MainMenu.MainMenuUnit>(), "memberMenuFrame"));
		}
	

		[Fact]
		public void EmptyCraftListsShowEmptyAndTheCardsStillShow()
		{
			Reply(TOP, Ok(CraftLists("{\"collects\":{},\"equips\":{},\"items\":{}}", "[]")));
			// Panel names match regardless of case: list, Recipe and RECIPE each open their panel.
			Load("CRAFT", ("panel", "list"));

			Assert.Equal("Crafts", Text(Unit, "craftTabController/tabLabel"));
			Assert.Empty(Crafts("craftListPanelController"));
			Click("equipTabButton");
			Assert.Equal(new[] { "Aoi", "Rin", "Mei" }, Cards());
		}

		[Fact]
		public void EquippingACraftPreviewsTheStatAndShowsTheSetCraft()
		{
			StartScene();
			TapCard("Aoi");
			// Aoi (card 101) wears Power band (601) and Guard charm (603), in sort_number order 5
			// and 7.
			Assert.Equal(new[] { "Power band", "Guard charm" }, Slots());
			// Aoi's POW of 200 plus Power band's +20 gives 220, shown in green.
			Assert.Equal("[60ff60]220[-]", Text(Unit, "choiceEquipCellPanelController/cardPowParam"));

			// Row 1 is Guard charm's slot, and the equip button exists only once a craft is
			// picked.
			Click(Rows<EquipmentFlameController>(Unit.transform)[1], "equipmentButton");
			Assert.Equal("Choose a craft", Text(Unit, "craftTabController/tabLabel"));
			Assert.Null(GameObject.Find("equipButton"));
			TapCraft("Swift shoes");

			CraftEquipPopupController popup = Find<CraftEquipPopupController>();
			Assert.Equal("Swift shoes", Text(popup, "craftName"));
			Assert.Equal("", Text(popup, "spd"));
			// Swift shoes multiplies SPD by 110%, so Aoi's 120 becomes 132.
			Assert.Equal("[60ff60]132[-]", Text(popup, "spdParam"));
			Assert.Equal("[ffffff]200", Text(popup, "pow"));
			Assert.Equal("The craft in this slot will be replaced.", Text(popup, "overwriteText"));

			// The equip reply moves 602 onto card 101 and frees 603, so the slots rebuilt after
			// confirm show Swift shoes.
			Reply("craft_equip_api", Ok(CraftLists(CraftList.Replace("\"card_collect_id\":0,\"sort_number\":6", "\"card_collect_id\":101,\"sort_number\":6")
				.Replace("\"card_collect_id\":101,\"sort_number\":7", "\"card_collect_id\":0,\"sort_number\":7"))));
			Click("equipButton");
			GameServer.ReceivedRequest sent = Assert.Single(Sent("craft_equip_api"));
			Assert.Equal("101", Field(sent, "card_collect_id"));
			Assert.Equal("602", Field(sent, "craft_collect_id"));
			// before_craft_collect_id names the Guard charm that is being replaced in that slot.
			Assert.Equal("603", Field(sent, "before_craft_collect_id"));
			Assert.Equal("Swift shoes was set.", Text(Find<CraftEquipCompletePopupController>(), "craftName"));

			Click("confirmButton");
			Assert.Equal(new[] { "Power band", "Swift shoes" }, Slots());
		}
	

		[Fact]
		public void TheCraftListSortsAndFiltersThroughItsPopupAndKeepsTheSort()
		{
			StartScene(("panel", "list"));

			Click("showSortPopupButton");
			Click("sortPastGet");
			Click("fixButton");
			// sortPastGet orders by ascending sort_number, the reverse of the default: Iron ore 1,
			// Silk thread 2, Gold dust 3.
			Assert.Equal(new[] { "Iron ore", "Silk thread", "Gold dust" }, Crafts("craftListPanelController"));
			Assert.Equal((int)SortCraftType.pastGet, PlayerPrefs.GetInt("SortCraft"));

			Click("showSortPopupButton");
			Click("sortRareliryHigh");
			Click("filterHp");
			Click("fixButton");
			// Iron ore is the only material whose target is HP.
			Assert.Equal(new[] { "Iron ore" }, Crafts("craftListPanelController"));

			Click("showSortPopupButton");
			Click("filterTec");
			Click("fixButton");
			// With TEC also clicked, the list comes out empty and shows the nothing message.
			Assert.Empty(Crafts("craftListPanelController"));
			Assert.Equal("No materials.", Text(Unit, "craftListPanelController/craftListController/nothingMessage"));

			Load("CRAFT", ("panel", "list"));
			// Reloading keeps rarity high but drops the filters: Silk thread (rare 2) comes first,
			// then the rare-1 Gold dust and Iron ore.
			Assert.Equal(new[] { "Silk thread", "Gold dust", "Iron ore" }, Crafts("craftListPanelController"));
		}

		[Fact]
		public void AMaterialWithNoCountShowsNoCountAfterTheListIsSortedAgain()
		{
			Reply(TOP, Ok(CraftLists(CraftList.Replace("\"craft_id\":13,\"count\":2", "\"craft_id\":13,\"count\":0"))));
			Load("CRAFT", ("panel", "list"));

			Click("showSortPopupButton");
			Click("sortPastGet");
			Click("fixButton");

			// A count of 0 keeps labelHaveNumber hidden even after a new sort rebuilds the rows.
			Assert.False(Shown(Rows<CraftSelectorItemController>(Unit.transform).First(c => c.craftData.Item.name == "Gold dust"), "labelHaveNumber"));
		}
	

		[Fact]
		public void RecipesSortOpenTheirPopupAndACraftRebuildsTheListAndShowsTheResult()
		{
			StartScene(("panel", "RECIPE"));
			Click("showSortPopupButton");
			Click("sortRarelityLow");
			Click("fixButton");
			// Rarity low gives Guard charm 1, Power band 2, Swift shoes 3.
			Assert.Equal(new[] { "Guard charm", "Power band", "Swift shoes" }, RecipeNames());

			// Row 1 is Power band; the row is held because both of its buttons are used.
			RecipeFlameController band = Rows<RecipeFlameController>(Unit.transform)[1];
			Click(band, "detailButton");
			CraftRecipePopupController popup = Find<CraftRecipePopupController>();
			Assert.Equal("Power band", Text(popup, "recipeName"));
			Assert.Equal("Iron ore x2", Text(popup, "explain"));
			Assert.False(Shown(popup, "craftButton"));
			Click(popup, "closeButton");
			// FindObjectOfType skips inactive objects, yet popup is used again below, so closing
			// only hides this popup and craftButton reopens the same object.
			Assert.Null(Find<CraftRecipePopupController>());

			Click(band, "craftButton");
			Assert.True(Shown(popup, "craftButton"));
			// The craft reply adds recipe 4, Iron helm, and a crafted_info for the result popup.
			Reply("craft_exec_api", Ok(CraftLists(recipes: Recipes.TrimEnd('}') + "},\"4\":{\"recipe_id\":4,\"craft_id\":24,\"name\":\"Iron helm\",\"rare\":1,\"sort_number\":4}}",
				more: ",\"crafted_info\":{\"name\":\"Power band\",\"rare\":2,\"description\":\"POW +20\"}")));
			Click(popup, "craftButton");

			Assert.Equal("1", Field(Assert.Single(Sent("craft_exec_api")), "recipe_id"));
			Assert.Null(Find<CraftRecipePopupController>());
			// The list is rebuilt from the craft reply with rarity low kept, which places the
			// rare-1 Iron helm after Guard charm.
			Assert.Equal(new[] { "Guard charm", "Iron helm", "Power band", "Swift shoes" }, RecipeNames());
			CraftCompletePopupController complete = Find<CraftCompletePopupController>();
			// The crafted name is wrapped in 『』.
			Assert.Equal("『Power band』", Text(complete, "craftName"));
			Assert.Equal("POW +20", Text(complete, "craftDescription"));
		}
	

		[Fact]
		public void TheEquipListSortsByRarityOnlyFiltersByStatAndRefusesACraftSetOnACard()
		{
			StartScene();
			TapCard("Rin");
			Click(Rows<EquipmentFlameController>(Unit.transform)[0], "equipmentButton");
			// Slot lists show only equipment, by rising rarity, and Iron helm (604) comes from the
			// default lists.
			Assert.Equal(new[] { "Guard charm", "Iron helm", "Power band", "Swift shoes" }, Crafts("choiceEquipCraftPanelController"));

			TapCraft("Guard charm");
			// Guard charm is set on card 101, so tapping it opens no equip popup.
			Assert.Null(Find<CraftEquipPopupController>());

			Click("showSortPopupButton");
			// This list's sort popup offers no latest-get sort.
			Assert.False(Shown(Find<CraftSelectorSortPopupController>(), "sortLatestGet"));
			Click("sortRareliryHigh");
			Click("fixButton");
			Assert.Equal(new[] { "Swift shoes", "Power band", "Iron helm", "Guard charm" }, Crafts("choiceEquipCraftPanelController"));
			Click("showSortPopupButton");
			Click("filterHp");
			Click("fixButton");
			// Only Iron helm and Guard charm raise HP.
			Assert.Equal(new[] { "Iron helm", "Guard charm" }, Crafts("choiceEquipCraftPanelController"));

			TapCraft("Iron helm");
			CraftEquipPopupController popup = Find<CraftEquipPopupController>();
			// Rin's HP of 800 plus Iron helm's +30 gives 830, and Rin has no craft set, so there
			// is no overwrite notice.
			Assert.Equal("[60ff60]830[-]", Text(popup, "hpParam"));
			Assert.Equal("Set this craft?", Text(popup, "confirmText"));
			Assert.Equal("", Text(popup, "overwriteText"));
			Click(popup, "cancelButton");
			Assert.Null(Find<CraftEquipPopupController>());
		}

		[Fact]
		public void ACraftThatTurnsOffTheOldOneNamesItInTheEquipAndCompletePopups()
		{
			// turn_off_flag on Swift shoes makes the popups name the craft it removes, Guard
			// charm, in place of the overwrite notice.
			string turnOff = CraftLists(CraftList.Replace("\"name\":\"Swift shoes\",", "\"name\":\"Swift shoes\",\"turn_off_flag\":true,"));
			Reply(TOP, Ok(turnOff));
			Load("CRAFT");
			TapCard("Aoi");
			Click(Rows<EquipmentFlameController>(Unit.transform)[1], "equipmentButton");
			TapCraft("Swift shoes");

			CraftEquipPopupController popup = Find<CraftEquipPopupController>();
			Assert.Equal("Guard charm will be removed. Set this craft?", Text(popup, "confirmText"));
			Assert.Equal("Replaces Guard charm.", Text(popup, "explain"));
			Assert.Equal("", Text(popup, "overwriteText"));

			Reply("craft_equip_api", Ok(turnOff));
			Click("equipButton");
			Assert.Equal("Replaces Guard charm.", Text(Find<CraftEquipCompletePopupController>(), "explain"));
		}

		[Fact]
		public void WithoutMaterialsTheListSaysSoAndTheSortCannotOpenAndAnUnknownPanelOpensTheCards()
		{
			// Renaming the collects key leaves the reply with no material list at all.
			Reply(TOP, Ok(CraftLists(CraftList.Replace("\"collects\":{", "\"old\":{"))));
			Load("CRAFT", ("panel", "list"));
			Assert.Equal("No materials.", Text(Unit, "craftListPanelController/craftListController/nothingMessage"));
			Assert.False(Unit.transform.Find("craftListPanelController/craftListController/showSortPopupButton").GetComponent<UIButton>().isEnabled);

			// An unknown panel name falls back to the card panel.
			Load("CRAFT", ("panel", "shop"));
			Assert.Equal("Choose a card", Text(Unit, "craftTabController/tabLabel"));
			Assert.True(Shown(Unit, "choiceEquipCardPanelController"));
		}
	

		[Fact]
		public void TheCardListSortsThroughItsPopupAndKeepsTheSortInSortCard()
		{
			StartScene();

			Click("showSortPopupButton");
			Click("spdHighButton");
			Click("fixButton");
			// SPD high gives Mei 300, Rin 140, Aoi 120, and the choice is saved under SortCard and
			// used again on the next load.
			Assert.Equal(new[] { "Mei", "Rin", "Aoi" }, Cards());
			Assert.Null(Find<CardSelector.CardSelectorSortPopupController>());
			Assert.Equal((int)SortType.SPD_HIGH, PlayerPrefs.GetInt("SortCard"));

			StartScene();
			Assert.Equal(new[] { "Mei", "Rin", "Aoi" }, Cards());
		}
	

		[Fact]
		public void ALongTapOnACardOpensItsDetail()
		{
			StartScene();

			// hold long-presses the first row at that path, which is Aoi.
			Host.Program.Command(new[] { "hold", "UI Root/CraftUnit/choiceEquipCardPanelController/cardListController/cardGrid/itemPrefab/button" });

			Assert.Equal("Aoi", Text(Find<CardDetail.CardDetailUnit>(), "detailRoot/nameLabel"));
		}

		[Fact]
		public void ACardHeldAndReleasedInPlaceOpensOnlyItsDetail()
		{
			StartScene();

			Host.Program.Command(new[] { "hold", "UI Root/CraftUnit/choiceEquipCardPanelController/cardListController/cardGrid/itemPrefab/button" });
			// Releasing in place after the hold opens no slot panel, so the tab label stays at
			// Choose a card.
			Click(Unit, "choiceEquipCardPanelController/cardListController/cardGrid/itemPrefab/button");

			Assert.Equal("Aoi", Text(Find<CardDetail.CardDetailUnit>(), "detailRoot/nameLabel"));
			Assert.Equal("Choose a card", Text(Unit, "craftTabController/tabLabel"));
		}

		[Fact]
		public void AMaterialOfTheCraftListOpensItsDetailWithoutACard()
		{
			StartScene(("panel", "list"));

			TapCraft("Silk thread");

			CraftDetailPopupController detail = Find<CraftDetailPopupController>();
			Assert.Equal("Silk thread", Text(detail, "craftName"));
			// explain shows the material's effect description, and a material has no card, so the
			// equipmentCard part stays hidden.
			Assert.Equal("Light", Text(detail, "explain"));
			Assert.False(Shown(detail, "equipmentCard"));
			Click(detail, "confirmButton");
			Assert.Null(Find<CraftDetailPopupController>());
		}
	}
}
