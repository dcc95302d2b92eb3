using System.Collections.Generic;
using System.Linq;
using Shop;
using UnityEngine;
using Xunit;

namespace Game.Tests.DeckCraftShop
{
	/// <summary>
	/// Shop tests built on the shared list and user JSON below, which the tests alter with string
	/// Replace to get empty, missing or changed lists.
	/// </summary>
	public class ShopTests : DeckCraftShopTest
	{
		/// <summary>
		/// Request name whose sent forms the exchange tests read and whose replies they set up.
		/// </summary>
		const string EXCHANGE = "exchange_item_api";

		/// <summary>
		/// Counts the assertions rely on: BP drinks held 2, story points 120, member slots 100 of a
		/// 300 maximum at +10 each, and accessory slots 95 of a 100 maximum at +10 each, so an
		/// accessory extension would reach 105.
		/// </summary>
		internal const string ShopList = """
			{"exchange_list":{
			  "exchange_coin_list":[{"product_id":"crystal_60","item_name":"60 crystals","price":120},{"product_id":"crystal_300","item_name":"300 crystals","price":480}],
			  "story_ticket_list":[{"product_id":"pass_5","item_name":"5 story passes","price":240}]},
			 "use_exchange_coin_list":{
			  "story_point":[{"exchange_id":11,"item_name":"Story points x30","use_exchange_coin_count":10,"effect_point":30}],
			  "bp_recovery_drink_list":[{"exchange_id":21,"item_name":"BP drink","use_exchange_coin_count":5,"effect_point":1},{"exchange_id":22,"item_name":"BP drink x5","use_exchange_coin_count":20,"effect_point":5}],
			  "ap_recovery_drink_list":[{"exchange_id":31,"item_name":"AP drink","use_exchange_coin_count":5,"effect_point":1}],
			  "battle_ticket_list":[{"exchange_id":41,"item_name":"Battle ticket","use_exchange_coin_count":3,"effect_point":1}],
			  "card_list_extend":[{"exchange_id":51,"item_name":"Member slots +10","use_exchange_coin_count":50,"effect_point":10,"max_effect_point":300}],
			  "accessory_list_extend":[{"exchange_id":61,"item_name":"Accessory slots +10","use_exchange_coin_count":50,"effect_point":10,"max_effect_point":100}]},
			 "user_data":{"story_point":120,"card_max_count":100,"accessory_max_count":95,"bp_recovery_drink":2,"ap_recovery_drink":1,"battle_ticket":0}}
			""";

		/// <summary>
		/// User status for every shop test: 250 crystals, 2 free plus 3 bought story passes, and BP
		/// 8 of 10 with 60 of 100 recovery seconds used.
		/// </summary>
		internal const string User = "{\"tutorial\":99,\"exchange_coin\":250,\"free_story_pass\":2,\"buy_story_pass\":3,"
			+ "\"battle_stamina\":8,\"battle_stamina_max\":10,\"battle_stamina_recovery_time\":60,\"max_battle_stamina_recovery_time\":100}";

		/// <summary>The shop scene on its shop list reply; the scene parameters as a move from another scene hands them.</summary>
		void OpenShop(string shopList = ShopList, params (string, object)[] sceneParams)
		{
			// The reply is set up before the load because loading the scene is what sends
			// shop_list_api.
			Reply("shop_list_api", Ok(shopList, User));
			Load("SHOP", sceneParams);
		}

		// ---- shop top

		[Fact]
		public void TheShopTopShowsTheCrystalsAndTheBpBarCountingDownUntilBpIsFull()
		{
			OpenShop();
			// Exactly one list request is expected when the scene opens.
			Assert.Single(Sent("shop_list_api"));
			Assert.Equal("Crystals: 250", Text(Find<ShopUnit>(), "exchangeCoinLabel"));
			ShopBpBarController bar = Find<ShopBpBarController>();
			Assert.Equal("8", Text(bar, "barLabel"));
			Assert.Equal("/10", Text(bar, "barMaxLabel"));
			// 8 of 10 BP gives a fill of 0.8.
			Assert.Equal(0.8f, bar.transform.Find("barSprite").GetComponent<UISprite>().fillAmount);
			// 100 − 60 leaves 40 seconds to the next point; the pattern also accepts 39 in case a
			// second passes before the label is read.
			Assert.Matches("^00:(40|39)$", Text(bar, "timeLabel"));

			// Step counts are written as 30 steps per second: after 40 s BP reaches 9, and after
			// 60 s more it reaches 10, when the bar is full and the timer is hidden.
			EngineLoop.Step(30 * 40);
			Assert.Equal("9", Text(bar, "barLabel"));
			EngineLoop.Step(30 * 60);
			Assert.Equal("10", Text(bar, "barLabel"));
			Assert.Equal(1f, bar.transform.Find("barSprite").GetComponent<UISprite>().fillAmount);
			Assert.False(Shown(bar, "timeLabel"));
		}

		// ---- purchase popup

		static string[] Packs(PurchasePopupController popup)
		{
			// Reads each pack row in the popup's grid as "name price" so that a whole tab can be
			// compared in one assertion.
			return Rows<PurchaseItemController>(popup.transform.Find("grid")).Select(row => Text(row, "itemNameLabel") + " " + Text(row, "priceLabel")).ToArray();
		}

		[Fact]
		public void ThePurchasePopupListsEachTabsPacksWithTheOwnedCountAndSwitchesTabs()
		{
			OpenShop();
			Click("PurchasePopup");
			PurchasePopupController popup = Find<PurchasePopupController>();
			// The crystal tab is the one open by default.
			Assert.Equal(new[] { "60 crystals Price 120", "300 crystals Price 480" }, Packs(popup));
			Assert.Equal("Crystals: 250", Text(popup, "userStatusLabel"));
			Assert.True(Shown(popup, "crystalTab"));

			Click("storypass");
			Assert.Equal(new[] { "5 story passes Price 240" }, Packs(popup));
			// The story pass count is 5 because it adds free_story_pass 2 and buy_story_pass 3.
			Assert.Equal("Story passes: 5", Text(popup, "userStatusLabel"));
			Assert.False(Shown(popup, "crystalTab"));
			Assert.True(Shown(popup, "storypassTab"));

			// Closing is expected to destroy the popup, not just hide it.
			Click("close");
			Assert.Null(Find<PurchasePopupController>());
		}

		[Fact]
		public void AnEmptyTabShowsOnlyItsMessageAndAPurchaseTheStoreRefusesGrantsNothing()
		{
			// Removing the only pass_5 entry leaves story_ticket_list empty, and the scene
			// parameters open the popup straight on that tab, as another scene's move would.
			OpenShop(ShopList.Replace("{\"product_id\":\"pass_5\",\"item_name\":\"5 story passes\",\"price\":240}", ""), ("mode", "PurchasePopup"), ("tab", "StoryPass"));
			PurchasePopupController popup = Find<PurchasePopupController>();
			Assert.Empty(Packs(popup));
			Assert.True(Shown(popup, "nothingMessage"));
			Assert.Equal("No packs right now.", Text(popup, "nothingMessage"));

			Click("crystal");
			Assert.False(Shown(popup, "nothingMessage"));
			PurchaseItemController pack = Rows<PurchaseItemController>(popup.transform.Find("grid"))[0];
			// crystal_60 is not in PurchasePlugin.purchased here, so the store refuses the
			// purchase.
			Click(pack, "purchaseButton");
			Assert.Equal("Purchase failed", PopupText("TitleLabel"));
			Assert.Equal("The purchase was not completed.", PopupText("BodyLabel"));
			// After a refusal the button stays enabled for another try, and the crystal count is
			// unchanged.
			Assert.True(pack.transform.Find("purchaseButton").GetComponent<UIButton>().isEnabled);
			Assert.Equal("Crystals: 250", Text(popup, "userStatusLabel"));
		}

		[Fact]
		public void APackTheStoreSellsFetchesTheShopListAgainAndTheNewCounts()
		{
			OpenShop(ShopList, ("mode", "PurchasePopup"));
			PurchasePopupController popup = Find<PurchasePopupController>();
			// This second list reply, with a renamed pack and 310 crystals, is only used if the
			// popup fetches the list again after a sale.
			Reply("shop_list_api", Ok(ShopList.Replace("60 crystals", "60 crystals (once more)"), User.Replace("250", "310")));
			// Marks the product as one the store sells. The finally block empties this static list
			// again so that later tests still see refusals.
			PurchasePlugin.purchased.Add("crystal_60");
			try
			{
				Click(Rows<PurchaseItemController>(popup.transform.Find("grid"))[0], "purchaseButton");
			}
			finally
			{
				PurchasePlugin.purchased.Clear();
			}
			// One list request came from opening the scene and one from the refetch after the
			// sale.
			Assert.Equal(2, Sent("shop_list_api").Count);
			Assert.Equal(new[] { "60 crystals (once more) Price 120", "300 crystals Price 480" }, Packs(popup));
			Assert.Equal("Crystals: 310", Text(popup, "userStatusLabel"));
			// The new crystal count reaches the shop top's label as well as the popup's.
			Assert.Equal("Crystals: 310", Text(Find<ShopUnit>(), "exchangeCoinLabel"));
		}

		// ---- crystal exchange

		static string ExchangeReply(int status, int before, int after, string userData = "\"bp_recovery_drink\":7", string category = "BP drinks")
		{
			// Builds an exchange reply. Status 1 gets the success text and any other status gets
			// the refusal text. The crystals go from 250 to 230, and user_data carries the owned
			// count that the list shows after the exchange.
			return Ok("{\"exchange_status\":" + status + ",\"result_data\":{\"result_str\":\"" + (status == 1 ? "Exchanged." : "Not enough crystals.")
				+ "\",\"category_str\":\"" + category + "\",\"before_count\":" + before + ",\"after_count\":" + after
				+ ",\"before_exchange_coin\":250,\"after_exchange_coin\":230},\"user_data\":{" + userData + "}}", User.Replace("250", "230"));
		}

		/// <summary>The exchange popup that the shop top's button of the kind opens.</summary>
		UseExchangeCoinItemPopupController OpenExchange(UseExchangeCoinItemPopupController.UseExchangeType type, string shopList = ShopList)
		{
			// Each call reloads the shop with a fresh list reply, so state left by an earlier
			// exchange in the same test is dropped.
			OpenShop(shopList);
			// The shop top's button for each exchange kind is found by the enum member's name.
			Click(type.ToString());
			return Find<UseExchangeCoinItemPopupController>();
		}

		static List<UseExchangeCoinItemController> Offers(UseExchangeCoinItemPopupController popup)
		{
			return Rows<UseExchangeCoinItemController>(popup.transform.Find("listPanel/listObject/grid"));
		}

		static string Panel(UseExchangeCoinItemPopupController popup, string panel, params string[] labels)
		{
			// Joins several labels under one panel path with " | " so that a whole panel can be
			// checked in one assertion.
			return string.Join(" | ", labels.Select(label => Text(popup, panel + "/" + label)));
		}

		/// <summary>
		/// Paths of the confirm and result panels inside the exchange popup.
		/// </summary>
		const string Confirm = "exchangePanel/exchangePanelCtrl";
		const string Result = "resultPanel/resultPanelCtrl";

		[Fact]
		public void AnExchangeShowsTheOfferBeforeAndAfterSendsItAndShowsTheResult()
		{
			UseExchangeCoinItemPopupController popup = OpenExchange(UseExchangeCoinItemPopupController.UseExchangeType.BP_RECOVERY_ITEM);
			Assert.Equal(new[] { "BP drink 5 crystals", "BP drink x5 20 crystals" }, Offers(popup).Select(row => Text(row, "itemNameLabel") + " " + Text(row, "priceLabel")));
			Assert.Equal("2", Text(popup, "listPanel/itemLabel"));

			Click(Offers(popup)[1], "exchangeButton");
			Assert.False(Shown(popup, "listPanel"));
			// Offer 22 adds effect_point 5, so the 2 drinks held are expected to become 7, for 20
			// crystals.
			Assert.Equal("Exchange 20 crystals for BP drink x5? | 20 crystals | BP drinks held | 2 | 7",
				Panel(popup, Confirm, "messageLabel", "priceLabel", "changeStatusNameLabel", "changeStatusBeforeLabel", "changeStatusAfterLabel"));

			Reply(EXCHANGE, ExchangeReply(1, 2, 7));
			Click(popup, Confirm + "/yesButton");
			// The request carries the chosen offer's exchange_id.
			Assert.Equal("22", Field(Assert.Single(Sent(EXCHANGE)), "exchange_id"));
			Assert.Equal("BP drinks exchanged | 2 | 7 | 230", Panel(popup, Result, "titleLabel", "statusBeforeLabel", "statusAfterLabel", "crystalAfterLabel"));
			Assert.Equal("Crystals: 230", Text(Find<ShopUnit>(), "exchangeCoinLabel"));

			Click(popup, Result + "/closeButton");
			// The list's owned count comes from the reply's user_data (7), and the next confirm
			// builds on it: offer 21 adds 1, giving 7 → 8.
			Assert.Equal("7", Text(popup, "listPanel/itemLabel"));
			Click(Offers(popup)[0], "exchangeButton");
			Assert.Equal("7 | 8", Panel(popup, Confirm, "changeStatusBeforeLabel", "changeStatusAfterLabel"));
		}

		[Fact]
		public void EachOfferListShowsItsOffersAndOwnedCountAndAMissingListSaysThereIsNone()
		{
			// Renaming the key leaves the reply without a battle ticket list, so that popup has no
			// offers.
			string shopList = ShopList.Replace("\"battle_ticket_list\"", "\"old_ticket_list\"");
			var lists = new[]
			{
				(UseExchangeCoinItemPopupController.UseExchangeType.STORY_POINT, "Story points | 120", "Story points x30", "120 | 150"),
				(UseExchangeCoinItemPopupController.UseExchangeType.AP_RECOVERY_ITEM, "AP drinks | 1", "AP drink", "1 | 2"),
			};
			// Expected before and after counts: story points 120 + 30 = 150, and AP drinks 1 + 1 =
			// 2.
			foreach (var (type, title, offer, change) in lists)
			{
				UseExchangeCoinItemPopupController popup = OpenExchange(type, shopList);
				Assert.Equal(title, Panel(popup, "listPanel", "listTitle", "itemLabel"));
				Assert.Equal(offer, Text(Assert.Single(Offers(popup)), "itemNameLabel"));
				Click(Offers(popup)[0], "exchangeButton");
				Assert.Equal(change, Panel(popup, Confirm, "changeStatusBeforeLabel", "changeStatusAfterLabel"));
			}

			UseExchangeCoinItemPopupController tickets = OpenExchange(UseExchangeCoinItemPopupController.UseExchangeType.BATTLE_TICKET, shopList);
			Assert.Equal("Battle tickets | 0", Panel(tickets, "listPanel", "listTitle", "itemLabel"));
			Assert.Equal("No offers right now.", Text(tickets, "listPanel/listNothingMessage"));
			Assert.True(Shown(tickets, "listPanel/listNothingMessage"));
			// When no offer list is present, the whole list object is hidden and only the message
			// is shown.
			Assert.False(Shown(tickets, "listPanel/listObject"));
		}

		[Fact]
		public void ARefusedExchangeShowsTheServersMessageAndChangesNothing()
		{
			UseExchangeCoinItemPopupController popup = OpenExchange(UseExchangeCoinItemPopupController.UseExchangeType.BP_RECOVERY_ITEM);
			Click(Offers(popup)[0], "exchangeButton");

			// Status 3 is a refusal; the before and after counts are both 2.
			Reply(EXCHANGE, ExchangeReply(3, 2, 2));
			Click(popup, Confirm + "/yesButton");

			// The dialog body is the server's result_str.
			Assert.Equal("Cannot exchange", PopupText("TitleLabel"));
			Assert.Equal("Not enough crystals.", PopupText("BodyLabel"));
			Assert.False(Shown(popup, "resultPanel"));
			Assert.Equal("2", Text(popup, "listPanel/itemLabel"));
			// The confirm panel keeps its old before count of 2, since the refusal changes
			// nothing.
			Assert.Equal("2", Text(popup, Confirm + "/changeStatusBeforeLabel"));
		}

		[Fact]
		public void AnExtensionGoesStraightToConfirmOrRefusesWhenOverTheMaximumOrMissing()
		{
			UseExchangeCoinItemPopupController popup = OpenExchange(UseExchangeCoinItemPopupController.UseExchangeType.CARD_LIST_EXTEND);
			// An extension has a single offer, so the popup skips the list and opens on the
			// confirm panel: 100 + 10 = 110.
			Assert.False(Shown(popup, "listPanel"));
			Assert.Equal("Member slots | 100 | 110", Panel(popup, Confirm, "changeStatusNameLabel", "changeStatusBeforeLabel", "changeStatusAfterLabel"));

			Reply(EXCHANGE, ExchangeReply(1, 100, 110, "\"card_max_count\":110", "Member slots"));
			Click(popup, Confirm + "/yesButton");
			Assert.Equal("51", Field(Assert.Single(Sent(EXCHANGE)), "exchange_id"));
			Assert.Equal("Member slots extended", Text(popup, Result + "/titleLabel"));
			Click(popup, Result + "/closeButton");
			// Closing the result panel of an extension closes the whole popup.
			Assert.Null(Find<UseExchangeCoinItemPopupController>());
			// Reopening without reloading the shop starts from the 110 the reply's user_data sent,
			// giving 110 → 120.
			Click(UseExchangeCoinItemPopupController.UseExchangeType.CARD_LIST_EXTEND.ToString());
			Assert.Equal("110 | 120", Panel(Find<UseExchangeCoinItemPopupController>(), Confirm, "changeStatusBeforeLabel", "changeStatusAfterLabel"));

			OpenExchange(UseExchangeCoinItemPopupController.UseExchangeType.ACCESSORY_EXTEND);
			// The accessory extension is refused before any popup opens, because 95 + 10 = 105
			// exceeds the maximum of 100.
			Assert.Equal("This would go over the maximum.", PopupText("BodyLabel"));
			Assert.Null(Find<UseExchangeCoinItemPopupController>());

			// With no card_list_extend entry, the button only shows a message.
			OpenExchange(UseExchangeCoinItemPopupController.UseExchangeType.CARD_LIST_EXTEND, ShopList.Replace("\"card_list_extend\"", "\"old_extend\""));
			Assert.Equal("There is nothing to exchange.", PopupText("BodyLabel"));
			Assert.Null(Find<UseExchangeCoinItemPopupController>());
		}
	}

	/// <summary>The event scenes' buttons that move to the shop.</summary>
	public class ShopFromEventTests : Events.EventTest
	{
		/// <summary>
		/// The quest top's AP button is expected to load the SHOP scene and open the AP drink
		/// exchange list directly.
		/// </summary>
		[Fact]
		public void TheQuestsApExchangeButtonOpensTheApDrinkExchangeInTheShop()
		{
			Serve("quest_top_api");
			// The shop list reply is set up in advance because the move to the shop sends
			// shop_list_api.
			Reply("shop_list_api", Ok(ShopTests.ShopList, ShopTests.User));
			Load("EVENT_QUEST_TOP", new Dictionary<string, object> { { "quest_id", "5" } });
			Host.Program.Click("exchangeApRecoveryButton");
			Host.Program.Settle();
			Assert.Equal("SHOP", Application.loadedLevelName);
			Assert.Equal("AP drinks", Text("UI Root/ShopUnit/UseExchangeCoinItemPopup(Clone)/listPanel/listTitle"));
		}

		[Fact]
		public void TheRaidsBpDrinkButtonOpensTheBpDrinkExchangeInTheShop()
		{
			// The raid top's BP button is expected to open the BP drink exchange list in the same
			// way.
			Serve("raid_top_api");
			Reply("shop_list_api", Ok(ShopTests.ShopList, ShopTests.User));
			Load("EVENT_RAID_TOP", new Dictionary<string, object> { { "raid_id", "4" } });
			Host.Program.Click("buyBpRecoveryButton");
			Host.Program.Settle();
			Assert.Equal("BP drinks", Text("UI Root/ShopUnit/UseExchangeCoinItemPopup(Clone)/listPanel/listTitle"));
		}
	}

	public class ShopFromBattleTests : Battle.BattleTest
	{
		[Fact]
		public void TheLobbysBpRecoveryPopupShopButtonOpensThePurchasePopup()
		{
			// The battle flow needs a girls list before it can reach the enemy select and start
			// steps, where the BP recovery popup with the shop button appears.
			ReplyOk("battle_girls_list_api", GirlsList(11));
			Reply("shop_list_api", Ok(ShopTests.ShopList, ShopTests.User));
			LoadBattle();
			Click(Top + "/girlsBattleButton");
			Tap(Select + "/enemySelectController/gridEnemy/0");
			Click(Select + "/startButton");
			Click("buttonShop");
			Assert.Equal("Crystals: 250", Text("UI Root/ShopUnit/PurchasePopup(Clone)/userStatusLabel"));
		}
	}
}
