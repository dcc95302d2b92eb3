using System.Linq;
using LitJson;
using Shop;
using UnityEngine;
using Xunit;

namespace Game.Tests.DeckCraftShop
{
	public class ShopTests : DeckCraftShopTest
	{
		const string EXCHANGE = "exchange_item_api";

		const string ShopList = """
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

		const string User = "{\"tutorial\":99,\"exchange_coin\":250,\"free_story_pass\":2,\"buy_story_pass\":3}";

		static T OpenShop<T>(string shopList = ShopList, params (string, object)[] sceneParams) where T : Component
		{
			SetUser(User);
			AddScene<ShopUnit>("SHOP", unit =>
			{
				unit.resShopListData = JsonMapper.ToObject<ShopListResponseData>(shopList);
				T view = View<T>(unit.gameObject, typeof(T).Name);
				if (view is PurchasePopupController purchase)
				{
					OnClick(purchase, "crystal", purchase.OnChangeTab);
					OnClick(purchase, "storypass", purchase.OnChangeTab);
				}
			});
			Load("SHOP", sceneParams);
			return Find<T>();
		}

		static void OnClick(Component view, string button, EventDelegate.Callback callback)
		{
			view.transform.Find(button).GetComponent<UIButton>().onClick.Add(new EventDelegate(callback));
		}

		// ---- BP bar

		[Fact]
		public void TheBpBarShowsTheFillTheMaximumAndTheCountdownUntilBpIsFull()
		{
			SetUser("{\"tutorial\":99,\"battle_stamina\":8,\"battle_stamina_max\":10,\"battle_stamina_recovery_time\":60,\"max_battle_stamina_recovery_time\":100}");
			AddScene<ShopUnit>("SHOP", unit => View<ShopBpBarController>(unit.gameObject, "BpBar"));
			Load("SHOP");
			ShopBpBarController bar = Find<ShopBpBarController>();

			Assert.Equal("8", Text(bar, "barLabel"));
			Assert.Equal("/10", Text(bar, "barMaxLabel"));
			Assert.Equal(0.8f, bar.transform.Find("barSprite").GetComponent<UISprite>().fillAmount);
			Assert.Equal("00:40", Text(bar, "timeLabel"));

			EngineLoop.Step(30 * 40);
			Assert.Equal("9", Text(bar, "barLabel"));
			Assert.Equal("01:00", Text(bar, "timeLabel"));

			EngineLoop.Step(30 * 60);
			Assert.Equal("10", Text(bar, "barLabel"));
			Assert.Equal(1f, bar.transform.Find("barSprite").GetComponent<UISprite>().fillAmount);
			Assert.False(Shown(bar, "timeLabel"));
		}

		// ---- purchase popup

		static string[] Packs(PurchasePopupController popup)
		{
			return Rows<PurchaseItemController>(popup.transform.Find("grid")).Select(row => Text(row, "itemNameLabel") + " " + Text(row, "priceLabel")).ToArray();
		}

		[Fact]
		public void ThePurchasePopupListsEachTabsPacksWithTheOwnedCountAndSwitchesTabs()
		{
			PurchasePopupController popup = OpenShop<PurchasePopupController>();
			Assert.Equal(new[] { "60 crystals Price 120", "300 crystals Price 480" }, Packs(popup));
			Assert.Equal("Crystals: 250", Text(popup, "userStatusLabel"));
			Assert.True(Shown(popup, "crystalTab"));

			Click("storypass");
			Assert.Equal(new[] { "5 story passes Price 240" }, Packs(popup));
			Assert.Equal("Story passes: 5", Text(popup, "userStatusLabel"));
			Assert.False(Shown(popup, "crystalTab"));
			Assert.True(Shown(popup, "storypassTab"));

			popup = OpenShop<PurchasePopupController>(ShopList, ("tab", "StoryPass"));
			Assert.Equal(new[] { "5 story passes Price 240" }, Packs(popup));
			Click("crystal");
			Assert.Equal("Crystals: 250", Text(popup, "userStatusLabel"));
		}
	

		// ---- crystal exchange

		static string ExchangeReply(int status, int before, int after, string userData = "\"bp_recovery_drink\":7", string category = "BP drinks")
		{
			return Ok("{\"exchange_status\":" + status + ",\"result_data\":{\"result_str\":\"" + (status == 1 ? "Exchanged." : "Not enough crystals.")
				+ "\",\"category_str\":\"" + category + "\",\"before_count\":" + before + ",\"after_count\":" + after
				+ ",\"before_exchange_coin\":250,\"after_exchange_coin\":230},\"user_data\":{" + userData + "}}", User);
		}

		static string[] Offers(UseExchangeCoinItemPopupController popup)
		{
			return Rows<UseExchangeCoinItemController>(popup.transform.Find("grid")).Select(row => Text(row, "itemNameLabel")).ToArray();
		}

		static string Detail(UseExchangeCoinItemPopupController popup)
		{
			Transform panel = popup.transform.Find("exchangePanelCtrl");
			return string.Join(" | ", new[] { "messageLabel", "priceLabel", "changeStatusNameLabel", "changeStatusBeforeLabel", "changeStatusAfterLabel" }.Select(l => Text(panel, l)));
		}

		[Fact]
		public void AnExchangeShowsTheOfferBeforeAndAfterSendsItAndShowsTheResult()
		{
			UseExchangeCoinItemPopupController popup = OpenShop<UseExchangeCoinItemPopupController>();
			popup.OpenPopup(UseExchangeCoinItemPopupController.UseExchangeType.BP_RECOVERY_ITEM);
			Settle();
			Assert.Equal(new[] { "BP drink", "BP drink x5" }, Offers(popup));
			Assert.Equal("2", Text(popup, "itemLabel"));

			Click(Rows<UseExchangeCoinItemController>(popup.transform.Find("grid"))[1], "exchangeButton");
			Assert.False(Shown(popup, "listPanel"));
			Assert.True(Shown(popup, "exchangePanel"));
			Assert.Equal("Exchange 20 crystals for BP drink x5? | 20 crystals | BP drinks held | 2 | 7", Detail(popup));

			Reply(EXCHANGE, ExchangeReply(1, 2, 7));
			Click(popup, "exchangePanelCtrl/yesButton");
			Assert.Equal("22", Field(Assert.Single(Sent(EXCHANGE)), "exchange_id"));
			Assert.True(Shown(popup, "resultPanel"));
			Assert.Equal("BP drinks exchanged", Text(popup, "resultPanelCtrl/titleLabel"));
			Assert.Equal("230", Text(popup, "resultPanelCtrl/crystalAfterLabel"));
			Assert.Equal("7", Text(popup, "itemLabel"));

			Click(popup, "resultPanelCtrl/closeButton");
			Assert.True(Shown(popup, "listPanel"));
			Click(Rows<UseExchangeCoinItemController>(popup.transform.Find("grid"))[0], "exchangeButton");
			Assert.Equal("7", Text(popup, "exchangePanelCtrl/changeStatusBeforeLabel"));
		}
	

		[Fact]
		public void EachOfferListShowsItsOffersAndOwnedCountAndAMissingListSaysThereIsNone()
		{
			UseExchangeCoinItemPopupController popup = OpenShop<UseExchangeCoinItemPopupController>(ShopList.Replace("\"battle_ticket_list\"", "\"old_ticket_list\""));
			var lists = new[]
			{
				(UseExchangeCoinItemPopupController.UseExchangeType.STORY_POINT, "Story points", "120", "Story points x30"),
				(UseExchangeCoinItemPopupController.UseExchangeType.AP_RECOVERY_ITEM, "AP drinks", "1", "AP drink"),
			};
			foreach (var (type, title, owned, offer) in lists)
			{
				popup.OpenPopup(type);
				Settle();
				Assert.Equal(title, Text(popup, "listTitle"));
				Assert.Equal(owned, Text(popup, "itemLabel"));
				Assert.Equal(new[] { offer }, Offers(popup));
			}
			Click(Rows<UseExchangeCoinItemController>(popup.transform.Find("grid"))[0], "exchangeButton");
			Assert.Equal("1 | 2", Text(popup, "exchangePanelCtrl/changeStatusBeforeLabel") + " | " + Text(popup, "exchangePanelCtrl/changeStatusAfterLabel"));

			popup.OpenPopup(UseExchangeCoinItemPopupController.UseExchangeType.BATTLE_TICKET);
			Settle();
			Assert.Equal("Battle tickets", Text(popup, "listTitle"));
			Assert.Equal("0", Text(popup, "itemLabel"));
			Assert.True(Shown(popup, "listNothingMessage"));
			Assert.False(Shown(popup, "listObject"));
		}

		[Fact]
		public void ARefusedExchangeShowsTheServersMessageAndChangesNothing()
		{
			UseExchangeCoinItemPopupController popup = OpenShop<UseExchangeCoinItemPopupController>();
			popup.OpenPopup(UseExchangeCoinItemPopupController.UseExchangeType.BP_RECOVERY_ITEM);
			Settle();
			Click(Rows<UseExchangeCoinItemController>(popup.transform.Find("grid"))[0], "exchangeButton");

			Reply(EXCHANGE, ExchangeReply(3, 2, 2));
			Click(popup, "exchangePanelCtrl/yesButton");

			Assert.Equal("Cannot exchange", PopupText("TitleLabel"));
			Assert.Equal("Not enough crystals.", PopupText("BodyLabel"));
			Assert.False(Shown(popup, "resultPanel"));
			Assert.Equal("2", Text(popup, "itemLabel"));
			Assert.Equal(2, ShopUnit.shopUnit.resShopListData.user_data.bp_recovery_drink);
		}

		[Fact]
		public void AnExtensionGoesStraightToConfirmOrRefusesWhenOverTheMaximumOrMissing()
		{
			UseExchangeCoinItemPopupController popup = OpenShop<UseExchangeCoinItemPopupController>();
			popup.OpenPopup(UseExchangeCoinItemPopupController.UseExchangeType.CARD_LIST_EXTEND);
			Settle();
			Assert.False(Shown(popup, "listPanel"));
			Assert.True(Shown(popup, "exchangePanel"));
			Assert.Equal("Member slots | 100 | 110", string.Join(" | ", new[] { "changeStatusNameLabel", "changeStatusBeforeLabel", "changeStatusAfterLabel" }
				.Select(l => Text(popup, "exchangePanelCtrl/" + l))));

			Reply(EXCHANGE, ExchangeReply(1, 100, 110, "\"card_max_count\":110", "Member slots"));
			Click(popup, "exchangePanelCtrl/yesButton");
			Assert.Equal("51", Field(Assert.Single(Sent(EXCHANGE)), "exchange_id"));
			Assert.Equal("Member slots extended", Text(popup, "resultPanelCtrl/titleLabel"));
			Assert.Equal(110, ShopUnit.shopUnit.resShopListData.user_data.card_max_count);
			Click(popup, "resultPanelCtrl/closeButton");
			Assert.Null(Find<UseExchangeCoinItemPopupController>());

			popup = OpenShop<UseExchangeCoinItemPopupController>();
			popup.OpenPopup(UseExchangeCoinItemPopupController.UseExchangeType.ACCESSORY_EXTEND);
			Settle();
			Assert.Equal("This would go over the maximum.", PopupText("BodyLabel"));
			Assert.Null(Find<UseExchangeCoinItemPopupController>());

			popup = OpenShop<UseExchangeCoinItemPopupController>(ShopList.Replace("\"card_list_extend\"", "\"old_extend\""));
			popup.OpenPopup(UseExchangeCoinItemPopupController.UseExchangeType.CARD_LIST_EXTEND);
			Settle();
			Assert.Equal("There is nothing to exchange.", PopupText("BodyLabel"));
			Assert.Null(Find<UseExchangeCoinItemPopupController>());
		}

		[Fact]
		public void AnEmptyTabShowsOnlyItsMessageAndAPurchaseTheStoreRefusesGrantsNothing()
		{
			PurchasePopupController popup = OpenShop<PurchasePopupController>(ShopList.Replace("{\"product_id\":\"pass_5\",\"item_name\":\"5 story passes\",\"price\":240}", ""));
			Assert.False(Shown(popup, "nothingMessage"));

			Click("storypass");
			Assert.Empty(Packs(popup));
			Assert.True(Shown(popup, "nothingMessage"));

			Click("crystal");
			PurchaseItemController pack = Rows<PurchaseItemController>(popup.transform.Find("grid"))[0];
			Click(pack, "purchaseButton");
			Assert.Equal("Purchase failed", PopupText("TitleLabel"));
			Assert.Equal("The purchase was not completed.", PopupText("BodyLabel"));
			Assert.True(pack.transform.Find("purchaseButton").GetComponent<UIButton>().isEnabled);
			Assert.Equal("Crystals: 250", Text(popup, "userStatusLabel"));
		}
	}
}
