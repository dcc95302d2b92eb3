/*
 * Tests the deck scene against one card_top_deck_api reply in which deck 1 holds Aoi, Rin and
 * Hikari (collects 101, 102 and 106) in five slots, with the cost cap set per test. Helpers read
 * the slot names and the exchange tiles with their reason labels, and they find popups even while
 * inactive. The tests cover renaming with its length and word checks, the exchange list's cost,
 * character and card rules with its before and after figures, auto-select, the tutorial balloons
 * and the way in from the raid top.
 */
using System.IO;
using System.Linq;
using CardDeck;
using CardSelector;
using UnityEngine;
using Xunit;

namespace Game.Tests.DeckCraftShop
{
	public class CardDeckTests : DeckCraftShopTest
	{
		/// <summary>
		/// Deck 1 holds Aoi, Rin and Hikari. Aoi (summer) shares Aoi's character; the two rare-6
		/// Hikari are copies of one card; Hikari (winter) is another card of her character; the mob
		/// card is a material.
		/// </summary>
		const string Cards = """
			{"collect":{
			 "101":{"collect_id":101,"card_id":1,"level":10,"hp":1000,"pow":200,"tec":150,"spd":120,"sort_number":9},
			 "102":{"collect_id":102,"card_id":2,"level":5,"hp":800,"pow":160,"tec":180,"spd":140,"sort_number":8},
			 "103":{"collect_id":103,"card_id":3,"level":1,"hp":600,"pow":90,"tec":90,"spd":300,"sort_number":7},
			 "104":{"collect_id":104,"card_id":4,"level":1,"hp":1100,"pow":100,"tec":100,"spd":100,"sort_number":6},
			 "105":{"collect_id":105,"card_id":5,"level":1,"hp":1500,"pow":300,"tec":300,"spd":90,"sort_number":5},
			 "106":{"collect_id":106,"card_id":6,"level":1,"hp":900,"pow":250,"tec":250,"spd":250,"sort_number":4},
			 "107":{"collect_id":107,"card_id":6,"level":1,"hp":950,"pow":260,"tec":240,"spd":240,"sort_number":3},
			 "108":{"collect_id":108,"card_id":8,"level":1,"hp":500,"pow":100,"tec":400,"spd":100,"sort_number":2},
			 "109":{"collect_id":109,"card_id":9,"level":1,"hp":9999,"pow":9999,"tec":9999,"spd":9999,"sort_number":1}},
			"items":{
			 "1":{"card_id":1,"chara_id":1,"name":"Aoi","rare":3,"cost":5,"option_01":"0"},
			 "2":{"card_id":2,"chara_id":2,"name":"Rin","rare":3,"cost":4,"option_01":"0"},
			 "3":{"card_id":3,"chara_id":3,"name":"Mei","rare":2,"cost":3,"option_01":"0"},
			 "4":{"card_id":4,"chara_id":1,"name":"Aoi (summer)","rare":3,"cost":4,"option_01":"0"},
			 "5":{"card_id":5,"chara_id":5,"name":"Sora","rare":4,"cost":8,"option_01":"0"},
			 "6":{"card_id":6,"chara_id":6,"name":"Hikari","rare":6,"cost":3,"option_01":"0"},
			 "8":{"card_id":8,"chara_id":6,"name":"Hikari (winter)","rare":6,"cost":3,"option_01":"0"},
			 "9":{"card_id":9,"chara_id":9,"name":"Mob","rare":1,"cost":1,"option_01":"1"}}}
			""";

		const string TOP = "card_top_deck_api";

		/// <summary>
		/// Looked up on each use, so it follows the CardDeckUnit of the latest load.
		/// </summary>
		static CardDeckUnit Unit { get { return Find<CardDeckUnit>(); } }

		/// <summary>The deck scene on its card top: deck 1 and the cards above, within the cost.</summary>
		void StartDeck(int maxCost, int tutorial = 99)
		{
			// Empty slots are 0 in deck_card_list, and the tutorial step travels in the reply's
			// second argument.
			Reply(TOP, Ok("{\"card_list\":" + Cards + ",\"deck_list\":[{\"deck_num\":1,\"deck_name\":\"Main\",\"deck_card_list\":[101,102,106,0,0]}],\"deck_cost_max\":" + maxCost + "}",
				"{\"tutorial\":" + tutorial + "}"));
			Load("CARD_DECK");
		}

		/// <summary>The names of the shown deck's five slots.</summary>
		static string[] Deck()
		{
			return Enumerable.Range(0, 5).Select(i => Text(Unit, "Card" + i + "/cardNameLabel")).ToArray();
		}

		static T Popup<T>() where T : Component
		{
			// The true argument includes inactive children, so a closed popup is still found and
			// can be checked as hidden.
			return Unit.GetComponentInChildren<T>(true);
		}

		// ---- rename

		static void Rename(string name)
		{
			// An empty name is typed by leaving out the text argument of the type command.
			Host.Program.Command(name == "" ? new[] { "type", "deckNameInput" } : new[] { "type", "deckNameInput", name });
			Click(Popup<CardDeckChangeNameController>(), "executeButton");
		}

		[Fact]
		public void RenameShowsTheNameRefusesBadNamesAndTheDeckTakesTheSentName()
		{
			Directory.CreateDirectory(Path.Combine(DataPath, "Text"));
			// The word list is written before StartDeck so that the scene has bad and evil as
			// refused words.
			File.WriteAllText(Path.Combine(DataPath, "Text", "ng_word.txt"), "bad,evil\n");
			StartDeck(20);
			Assert.Equal("3", Field(Assert.Single(Sent(TOP)), "scene_type"));
			Assert.Equal("Main", Text(Unit, "deckNameLabel"));

			Click("changeNameButton");
			CardDeckChangeNameController popup = Popup<CardDeckChangeNameController>();
			Assert.Equal("Name of deck 1", Text(popup, "deckIndexNameLabel"));
			Assert.Equal("Main", popup.transform.Find("deckNameInput").GetComponent<UIInput>().value);
			// Main with a trailing space trims to the current name, so the popup closes and no
			// request is sent.
			Rename("Main ");
			Assert.False(popup.gameObject.activeSelf);
			Assert.Empty(Sent(CardDeckChangeNameRequestData.API_NAME));

			Click("changeNameButton");
			// Every case is refused: empty, spaces only, Sixteen letters! at 16 characters (7 + 1
			// + 8), and a name that contains bad.
			foreach (var (name, error) in new[] { ("", "Enter a name of 1 to 15 characters."), ("  ", "Enter a name of 1 to 15 characters."), ("Sixteen letters!", "Enter a name of 1 to 15 characters."),
				("Very bad team", "The name holds a word that cannot be used.") })
			{
				Rename(name);
				Assert.Equal("Cannot register", PopupText("TitleLabel"));
				Assert.Equal(error, PopupText("BodyLabel"));
				Click("Button_1");
			}
			Assert.Empty(Sent(CardDeckChangeNameRequestData.API_NAME));

			Reply(CardDeckChangeNameRequestData.API_NAME, Ok("{\"deck_name\":\"Fifteen letters\"}"));
			// The surrounding spaces are trimmed, which leaves Fifteen letters at exactly 15
			// characters, the longest name allowed.
			Rename(" Fifteen letters ");
			GameServer.ReceivedRequest sent = Sent(CardDeckChangeNameRequestData.API_NAME).Last();
			Assert.Equal("1", Field(sent, "deck_num"));
			Assert.Equal("Fifteen letters", Field(sent, "deck_name"));
			Assert.False(popup.gameObject.activeSelf);
			Assert.Equal("Fifteen letters", Text(Unit, "deckNameLabel"));
		}

		// ---- exchange

		static string Tile(CardSelectorCraftController tile)
		{
			// The reason label is appended only while it is shown, giving tiles such as Sora /
			// Cost over.
			string reason = tile.transform.Find("selectedLabel").gameObject.activeSelf ? " / " + Text(tile, "selectedLabel") : "";
			return tile.cardData.Item.name + reason;
		}

		static string[] Tiles()
		{
			return Rows<CardSelectorCraftController>(Popup<CardDeckExchangeCardController>().transform.Find("cardListController/cardGrid")).Select(Tile).ToArray();
		}

		static void TapTile(string name)
		{
			Tap(Rows<CardSelectorCraftController>(Popup<CardDeckExchangeCardController>().transform).First(t => t.cardData.Item.name == name), "button");
		}

		[Fact]
		public void ExchangeListsTheOtherCardsWithTheirRulesShowsBothSidesAndTheDeckTakesTheCard()
		{
			// SortCard is set before loading so that the tiles come in HP order.
			PlayerPrefs.SetInt("SortCard", (int)SortType.HP_HIGH);
			StartDeck(15);

			Click("Card1");
			CardDeckExchangeCardController exchange = Popup<CardDeckExchangeCardController>();
			// When replacing Rin in slot 1, sorted by HP: Sora 1500 would make the cost 12 - 4 + 8
			// = 16, over 15. Aoi (summer) shares Aoi's character. Hikari 950 is a copy of slot 2's
			// card. Rin and the material Mob are left out, and Hikari (winter) gets no label.
			Assert.Equal(new[] { "Sora / Cost over", "Aoi (summer) / In deck", "Aoi", "Hikari / Same card", "Hikari", "Mei", "Hikari (winter)" }, Tiles());
			Assert.Equal("Rin", Text(exchange, "beforeCardView/nameLabel"));
			Assert.Equal("Cost 4", Text(exchange, "beforeCardView/costLabel"));
			Assert.False(exchange.transform.Find("executeButton").GetComponent<UIButton>().isEnabled);

			TapTile("Mei");
			Assert.Equal("Mei", Text(exchange, "afterCardView/nameLabel"));
			// Mei's 600 HP against Rin's 800 gives -200.
			Assert.Equal("600 (-200)", Text(exchange, "afterCardView/hpLabel"));
			// The cost of 5 + 4 + 3 = 12 becomes 12 - 4 + 3 = 11, and HP 1000 + 800 + 900 = 2700
			// becomes 2700 - 800 + 600 = 2500.
			Assert.Equal("Cost 12 → 11/15", Text(exchange, "deckParamView/costLabel"));
			Assert.Equal("2700 → 2500", Text(exchange, "deckParamView/hpLabel"));

			Click(exchange, "executeButton");
			Assert.False(exchange.gameObject.activeSelf);
			Assert.Equal(new[] { "Aoi", "Mei", "Hikari", "", "" }, Deck());

			Click("Card1");
			Assert.Equal("Mei", Text(exchange, "beforeCardView/nameLabel"));
			// firstCellButton empties the slot instead of choosing a card.
			Tap(exchange.transform.Find("cardListController/cardGrid/firstCellButton"));
			Assert.Equal(new[] { "Aoi", "", "Hikari", "", "" }, Deck());
		}

		[Fact]
		public void ACardOfTheDeckSwapsPlacesACopyMayReplaceItsCardAndAnEmptySlotKeepsTheLeader()
		{
			PlayerPrefs.SetInt("SortCard", (int)SortType.HP_HIGH);
			StartDeck(15);
			CardDeckExchangeCardController exchange = Popup<CardDeckExchangeCardController>();

			Click("Card3");
			// Slot 3 is empty, so each card adds its full cost to 12. Sora makes 20 and Aoi
			// (summer) 16, both over 15, while Hikari, Mei and Hikari (winter) make 15. Aoi is the
			// leader in slot 0 and cannot move away and leave that slot empty.
			Assert.Equal(new[] { "Sora / Cost over", "Aoi (summer) / Cost over", "Aoi / No leader slot", "Hikari / Same card", "Hikari", "Rin", "Mei", "Hikari (winter)" }, Tiles());
			// An empty slot has nothing to remove, so no firstCellButton is shown.
			Assert.DoesNotContain(exchange.transform.Find("cardListController/cardGrid").Cast<Transform>(), t => t.name == "firstCellButton" && t.gameObject.activeSelf);

			Click("backButton");
			Click("Card2");
			Assert.Contains("Hikari", Tiles());
			// Slot 2 holds Hikari 106 itself, so its copy 107 may replace it without the Same card
			// label.
			Assert.DoesNotContain("Hikari / Same card", Tiles());

			Click("backButton");
			Click("Card1");
			// Picking Aoi from slot 0 for slot 1 swaps the two cards, so the cost stays 12 and HP
			// stays 2700.
			TapTile("Aoi");
			Assert.Equal("Cost 12 → 12/15", Text(exchange, "deckParamView/costLabel"));
			Assert.Equal("2700 → 2700", Text(exchange, "deckParamView/hpLabel"));
			Click(exchange, "executeButton");
			Assert.Equal(new[] { "Rin", "Aoi", "Hikari", "", "" }, Deck());
		}

		// ---- auto-select

		[Fact]
		public void AutoSelectPicksTheBestCardsWithinCostAndCharacterRulesAndTheDeckTakesThem()
		{
			StartDeck(20);
			Click("autoSelectButton");
			CardDeckAutoSelectController popup = Popup<CardDeckAutoSelectController>();
			// The selected criterion shows button_select_sliced, and Total starts selected.
			Assert.Equal("button_select_sliced", popup.transform.Find("topContainer/totalButton").GetComponent<UIButton>().normalSprite);

			Click(popup, "topContainer/hpButton");
			Click(popup, "topContainer/executeButton");
			// By HP within 20, with Mob excluded: Sora costs 8, Aoi (summer) 4 for a total of 12,
			// and Hikari 950 costs 3 for 15. Aoi and the other Hikari are skipped by the character
			// and card rules, and Rin adds 4 for 19. Mei or Hikari (winter) would make 22, so slot
			// 4 stays empty.
			Assert.Equal(new[] { "Sora", "Aoi (summer)", "Hikari", "Rin", "" }, Deck());
			Assert.False(Shown(popup, "topContainer"));
			Assert.True(Shown(popup, "resultContainer"));

			Click(popup, "resultContainer/closeButton");
			Assert.False(popup.gameObject.activeSelf);
			Click("autoSelectButton");
			// Reopening keeps HP as the selected criterion and Total unselected.
			Assert.Equal("button_select_sliced", popup.transform.Find("topContainer/hpButton").GetComponent<UIButton>().normalSprite);
			Assert.Equal("button_refine_sliced", popup.transform.Find("topContainer/totalButton").GetComponent<UIButton>().normalSprite);
		}

		[Fact]
		public void DuringTheDeckTutorialTheBalloonPointsAtExecuteThenAtClose()
		{
			// Tutorial step 51 puts the balloon on execute; step 61 puts none there and puts one
			// on close once the result shows.
			StartDeck(20, 51);
			Click("autoSelectButton");
			CardDeckAutoSelectController popup = Popup<CardDeckAutoSelectController>();
			Assert.Contains("[balloon] UI Root/CardDeckUnit/autoSelectController/topContainer/executeButton/TutorialBalloon", Host.Program.Screen());

			StartDeck(20, 61);
			Click("autoSelectButton");
			popup = Popup<CardDeckAutoSelectController>();
			Assert.Empty(popup.transform.Find("topContainer/executeButton").GetComponentsInChildren<Tutorial.TutorialBalloon>());
			Click(popup, "topContainer/executeButton");
			Assert.Single(popup.transform.Find("resultContainer/closeButton").GetComponentsInChildren<Tutorial.TutorialBalloon>());
		}

		// ---- the way in

		[Fact]
		public void TheRaidTopsSpecialRescueOpensTheDeckOnItsCardTop()
		{
			// The example replies are copied into the reply folder so that the raid top and deck
			// requests are both answered from files.
			foreach (string api in new[] { "raid_top_api", TOP })
				File.Copy(Path.Combine(Events.EventTest.Examples, api + ".json"), Path.Combine(Replies, api + ".json"));
			Host.Scenes.Load("EVENT_RAID_TOP", new System.Collections.Generic.Dictionary<string, object> { { "raid_id", "4" } });
			Settle();

			Click("UI Root/EventRaidTopUnit/topView/specialRescueButton");

			Assert.Equal("CARD_DECK", Application.loadedLevelName);
			// Scene type 3 matches the value the rename test asserts for the deck's own start.
			Assert.Equal("3", Field(Assert.Single(Sent(TOP)), "scene_type"));
			Assert.Equal(new[] { "Aoi", "Rin", "Hikari", "", "" }, Deck());
		}
	}
}
