using System.Collections.Generic;
using System.IO;
using System.Linq;
using CardDeck;
using CardSelector;
using DataHolder;
using LitJson;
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

		static void ShareDecks(int maxCost)
		{
			CardDeckSharedData shared = CardDeckSharedData.Instance;
			shared.cardDataHolder = new CardDataHolder();
			shared.cardDataHolder.InitWithJson(JsonMapper.ToObject(Cards));
			shared.deckDataHolder = new DeckDataHolder();
			shared.deckDataHolder.InitWithJson(JsonMapper.ToObject("[{\"deck_num\":1,\"deck_name\":\"Main\",\"deck_card_list\":[101,102,106,0,0]}]"));
			shared.cardDataHolder.SetDeckData(shared.deckDataHolder);
			shared.maxCost = maxCost;
		}

		static T OpenDeckScene<T>(int maxCost) where T : Component
		{
			ShareDecks(maxCost);
			AddScene("CARD_DECK", unit => View<T>(unit, typeof(T).Name));
			Load("CARD_DECK");
			return Find<T>();
		}

		// ---- rename

		CardDeckChangeNameController OpenRename(List<string> finished)
		{
			CardDeckChangeNameController popup = OpenDeckScene<CardDeckChangeNameController>(20);
			popup.OnFinishChangeName = (deck, name) => finished.Add(deck + ":" + name);
			popup.OpenPopup(0);
			Settle();
			return popup;
		}

		static void Rename(CardDeckChangeNameController popup, string name)
		{
			popup.transform.Find("deckNameInput").GetComponent<UIInput>().value = name;
			Click(popup, "executeButton");
		}

		[Fact]
		public void RenameShowsTheNameRefusesBadNamesAndSendsAValidOne()
		{
			Directory.CreateDirectory(Path.Combine(DataPath, "Text"));
			File.WriteAllText(Path.Combine(DataPath, "Text", "ng_word.txt"), "bad,evil\n");
			var finished = new List<string>();
			CardDeckChangeNameController popup = OpenRename(finished);
			Assert.Equal("Name of deck 1", Text(popup, "deckIndexNameLabel"));
			Assert.Equal("Main", popup.transform.Find("deckNameInput").GetComponent<UIInput>().value);

			foreach (var (name, error) in new[] { ("  ", "Enter a name of 1 to 15 characters."), ("Sixteen letters!", "Enter a name of 1 to 15 characters."),
				("Very bad team", "The name holds a word that cannot be used.") })
			{
				Rename(popup, name);
				Assert.Equal("Cannot register", PopupText("TitleLabel"));
				Assert.Equal(error, PopupText("BodyLabel"));
				Click("Button_1");
			}
			Assert.Empty(Sent(CardDeckChangeNameRequestData.API_NAME));

			Reply(CardDeckChangeNameRequestData.API_NAME, Ok("{\"deck_name\":\"Fifteen letters\"}"));
			Rename(popup, " Fifteen letters ");
			GameServer.ReceivedRequest sent = Assert.Single(Sent(CardDeckChangeNameRequestData.API_NAME));
			Assert.Equal("1", Field(sent, "deck_num"));
			Assert.Equal("Fifteen letters", Field(sent, "deck_name"));
			Assert.Equal(new[] { "0:Fifteen letters" }, finished);
		}

		[Fact]
		public void AnUnchangedNameFinishesWithoutARequest()
		{
			var finished = new List<string>();
			CardDeckChangeNameController popup = OpenRename(finished);

			Rename(popup, "Main ");

			Assert.Empty(Sent(CardDeckChangeNameRequestData.API_NAME));
			Assert.Equal(new[] { "0:Main" }, finished);
		}

		// ---- exchange

		static string Tile(CardSelectorCraftController tile)
		{
			string reason = tile.transform.Find("selectedLabel").gameObject.activeSelf ? " / " + Text(tile, "selectedLabel") : "";
			return tile.cardData.Item.name + reason;
		}

		[Fact]
		public void ExchangeListsTheOtherCardsWithTheirRulesShowsBothSidesAndExecutes()
		{
			PlayerPrefs.SetInt("SortCard", (int)SortType.HP_HIGH);
			CardDeckExchangeCardController exchange = OpenDeckScene<CardDeckExchangeCardController>(15);
			CardSelectorCraftListController list = exchange.transform.Find("cardListController").GetComponent<CardSelectorCraftListController>();
			list.costOverCardUnselectable = true;
			list.materialCardInactivate = true;
			var executed = new List<string>();
			exchange.OnExecuteExchange += (deck, slot, card) => executed.Add(deck + "/" + slot + "/" + (card == null ? "remove" : card.Item.name));

			exchange.Initialize(0, 1);
			Settle();

			Assert.Equal(new[] { "Sora / Cost over", "Aoi (summer) / In deck", "Aoi", "Hikari / Same card", "Hikari", "Mei", "Hikari (winter)" },
				Rows<CardSelectorCraftController>(list.transform.Find("cardGrid")).Select(Tile));
			Assert.Equal("Rin", Text(exchange, "beforeCardView/nameLabel"));
			Assert.Equal("Cost 4", Text(exchange, "beforeCardView/costLabel"));
			Assert.False(exchange.transform.Find("executeButton").GetComponent<UIButton>().isEnabled);

			Tap(Rows<CardSelectorCraftController>(list.transform).First(t => t.cardData.Item.name == "Mei"), "button");
			Assert.Equal("Mei", Text(exchange, "afterCardView/nameLabel"));
			Assert.Equal("600 (-200)", Text(exchange, "afterCardView/hpLabel"));
			Assert.Equal("Cost 12 → 11/15", Text(exchange, "deckParamView/costLabel"));
			Assert.Equal("2700 → 2500", Text(exchange, "deckParamView/hpLabel"));

			Click(exchange, "executeButton");
			Tap(list.transform.Find("cardGrid/firstCellButtonPrefab"));
			Assert.Equal(new[] { "0/1/Mei", "0/1/remove" }, executed);
		}
	

		[Fact]
		public void ACardOfTheDeckSwapsPlacesACopyMayReplaceItsCardAndAnEmptySlotKeepsTheLeader()
		{
			PlayerPrefs.SetInt("SortCard", (int)SortType.HP_HIGH);
			CardDeckExchangeCardController exchange = OpenDeckScene<CardDeckExchangeCardController>(15);
			CardSelectorCraftListController list = exchange.transform.Find("cardListController").GetComponent<CardSelectorCraftListController>();
			list.costOverCardUnselectable = true;
			list.materialCardInactivate = true;
			System.Func<string[]> tiles = () => Rows<CardSelectorCraftController>(list.transform.Find("cardGrid")).Select(Tile).ToArray();

			exchange.Initialize(0, 1);
			Settle();
			Tap(Rows<CardSelectorCraftController>(list.transform).First(t => t.cardData.Item.name == "Aoi"), "button");
			Assert.Equal("Cost 12 → 12/15", Text(exchange, "deckParamView/costLabel"));
			Assert.Equal("2700 → 2700", Text(exchange, "deckParamView/hpLabel"));

			exchange.Initialize(0, 2);
			Settle();
			Assert.Contains("Hikari", tiles());
			Assert.DoesNotContain("Hikari / Same card", tiles());

			exchange.Initialize(0, 3);
			Settle();
			Assert.Equal(new[] { "Sora / Cost over", "Aoi (summer) / Cost over", "Aoi / No leader slot", "Hikari / Same card", "Hikari", "Rin", "Mei", "Hikari (winter)" }, tiles());
			Assert.DoesNotContain(list.transform.Find("cardGrid").Cast<Transform>(), t => t.name == "firstCellButtonPrefab" && t.gameObject.activeSelf);
		}
	

		// ---- auto-select

		static List<long> AutoSelect(CardDeckAutoSelectController popup, string criterion)
		{
			List<long> picked = null;
			System.Action<int, List<long>, DeckAutoSelectType> finish = (deck, cards, type) => picked = cards;
			popup.OnFinishAutoDeck += finish;
			Click(popup, criterion);
			Click(popup, "executeButton");
			popup.OnFinishAutoDeck -= finish;
			return picked;
		}

		[Fact]
		public void AutoSelectPicksTheBestCardsWithinCostAndCharacterRulesPaddedToTheDeck()
		{
			CardDeckAutoSelectController popup = OpenDeckScene<CardDeckAutoSelectController>(20);
			popup.OpenPopup(0, DeckAutoSelectType.TOTAL_STATUS);
			Settle();
			Assert.Equal("button_select_sliced", popup.transform.Find("totalButton").GetComponent<UIButton>().normalSprite);

			Assert.Equal(new long[] { 105, 104, 107, 102, 0 }, AutoSelect(popup, "hpButton"));
			Assert.Equal("button_select_sliced", popup.transform.Find("hpButton").GetComponent<UIButton>().normalSprite);
			Assert.Equal("button_refine_sliced", popup.transform.Find("totalButton").GetComponent<UIButton>().normalSprite);
		}

		[Fact]
		public void EachAutoSelectCriterionRanksByItsOwnStatus()
		{
			CardDeckAutoSelectController popup = OpenDeckScene<CardDeckAutoSelectController>(20);
			popup.OpenPopup(0, DeckAutoSelectType.TOTAL_STATUS);
			Settle();

			Assert.Equal(new long[] { 105, 107, 101, 102, 0 }, AutoSelect(popup, "totalButton"));
			Assert.Equal(new long[] { 105, 107, 101, 102, 0 }, AutoSelect(popup, "powButton"));
			Assert.Equal(new long[] { 108, 105, 106, 102, 0 }, AutoSelect(popup, "tecButton"));
			Assert.Equal(new long[] { 103, 106, 102, 101, 108 }, AutoSelect(popup, "spdButton"));
		}
	

		[Fact]
		public void DuringTheDeckTutorialTheBalloonPointsAtExecuteThenAtClose()
		{
			SetUser("{\"tutorial\":51}");
			CardDeckAutoSelectController popup = OpenDeckScene<CardDeckAutoSelectController>(20);
			popup.OpenPopup(0, DeckAutoSelectType.TOTAL_STATUS);
			Settle();
			Assert.Single(popup.transform.Find("executeButton").GetComponentsInChildren<Tutorial.TutorialBalloon>());

			SetUser("{\"tutorial\":61}");
			popup.ShowResultView();
			Settle();
			Assert.False(Shown(popup, "topContainer"));
			Assert.True(Shown(popup, "resultContainer"));
			Assert.Empty(popup.transform.Find("executeButton").GetComponentsInChildren<Tutorial.TutorialBalloon>());
			Assert.Single(popup.transform.Find("closeButton").GetComponentsInChildren<Tutorial.TutorialBalloon>());
		}
	}
}
