/*
 * Tests the accessory scene's sell panel against one fixed list of five accessories. They check
 * selling, with the points gained per rarity, the long-tap detail popup and its lock toggle, and
 * sorting and filtering through the sort popup. Tile and Tiles read the grid rows and render each
 * one as its name plus selected, locked or set marks, so that lists can be compared in one
 * assertion.
 */
using System.Linq;
using SupportAccessory;
using UnityEngine;
using Xunit;

namespace Game.Tests.DeckCraftShop
{
	public class SupportAccessoryTests : DeckCraftShopTest
	{
		const string DROP = "accessory_drop_api";
		const string PROTECT = "accessory_protect_api";

		/// <summary>Tiara is locked, Anklet set on card 101 (Aoi), Charm only for character 2.</summary>
		const string Collects = """
			{"701":{"collect_id":701,"accessory_id":1,"card_collect_id":0,"is_protect":0,"sort_number":1},
			 "702":{"collect_id":702,"accessory_id":2,"card_collect_id":0,"is_protect":0,"sort_number":2},
			 "703":{"collect_id":703,"accessory_id":3,"card_collect_id":0,"is_protect":1,"sort_number":3},
			 "704":{"collect_id":704,"accessory_id":4,"card_collect_id":101,"is_protect":0,"sort_number":4},
			 "705":{"collect_id":705,"accessory_id":5,"card_collect_id":0,"is_protect":0,"sort_number":5}}
			""";

		/// <summary>
		/// Rarities 1, 2, 3, 2, 1 and effect targets HP, POW, TEC, SPD, HP; the sort and filter
		/// expectations follow from these.
		/// </summary>
		const string Items = """
			{"1":{"accessory_id":1,"name":"Ribbon","rare":1,"effect":{"description":"HP +50","target_param":"HP","calc_type":"add","rate":50}},
			 "2":{"accessory_id":2,"name":"Brooch","rare":2,"effect":{"description":"POW +30","target_param":"POW","calc_type":"add","rate":30}},
			 "3":{"accessory_id":3,"name":"Tiara","rare":3,"effect":{"description":"TEC +40","target_param":"TEC","calc_type":"add","rate":40}},
			 "4":{"accessory_id":4,"name":"Anklet","rare":2,"effect":{"description":"SPD +20","target_param":"SPD","calc_type":"add","rate":20}},
			 "5":{"accessory_id":5,"name":"Charm","rare":1,"effect":{"description":"HP +10%","target_param":"HP","calc_type":"multi","rate":110}}}
			""";

		/// <summary>
		/// Wraps collects and items with the one character-only entry, which ties Charm (accessory
		/// 5) to character 2 with the text "Rin only".
		/// </summary>
		static string AccessoryList(string collects = Collects)
		{
			return "{\"collects\":" + collects + ",\"items\":" + Items
				+ ",\"chara_only_accessory\":{\"5\":{\"accessory_id\":5,\"chara_id\":[2],\"chara_name\":\"Rin only\"}}}";
		}

		/// <summary>The accessory scene on its card top: five of fifty accessories, 100 points, the points per rarity.</summary>
		SellAccessoryPanelController OpenSellPanel()
		{
			// Rarity points are 10, 30 and 100 for rarities 1, 2 and 3, starting from 100 points.
			Reply("card_top_accessory_api", Ok("{\"card_list\":" + CardList + ",\"accessory_list\":" + AccessoryList()
				+ ",\"accessory_count\":5,\"accessory_count_max\":50,\"drop_appli_point\":{\"1\":10,\"2\":30,\"3\":100}}", "{\"tutorial\":99,\"appli_point\":100}"));
			Load("SUPPORT_ACCESSORY");
			return Find<SellAccessoryPanelController>();
		}

		static AccessorySelectorItemController Tile(string name)
		{
			// Finds a grid tile by its accessory's item name, and throws if no tile has that name.
			return Rows<AccessorySelectorItemController>(Find<SellAccessoryPanelController>().transform.Find("accessoryListController/accessoryGrid"))
				.First(t => t.accessoryData.Item.name == name);
		}

		static string[] Tiles(Component list)
		{
			// Renders each row as its name with " selected", " locked" and " set" added for its
			// selection state and shown marks.
			return Rows<AccessorySelectorItemController>(list).Select(t =>
				t.accessoryData.Item.name + (t.IsSelected() ? " selected" : "") + (Shown(t, "protectedAccessoryMark") ? " locked" : "") + (Shown(t, "equipAccessoryMark") ? " set" : "")).ToArray();
		}

		static string[] SellTiles()
		{
			return Tiles(Find<SellAccessoryPanelController>().transform.Find("accessoryListController/accessoryGrid"));
		}

		/// <summary>A press held past the long-tap time (which counts real seconds).</summary>
		static void LongTap(Component item)
		{
			GameObject button = item.transform.Find("button").gameObject;
			// Sends NGUI's press message directly to the tile's button child.
			button.SendMessage("OnPress", true);
			System.Threading.Thread.Sleep(550);
			// One engine step runs while the press is still held, so the elapsed time is checked
			// before the release.
			EngineLoop.Step();
			button.SendMessage("OnPress", false);
			Settle();
		}

		[Fact]
		public void SellingShowsThePointsSendsTheIdsAndUpdatesTheList()
		{
			SellAccessoryPanelController panel = OpenSellPanel();
			// The card top request is expected to carry scene_type 5.
			Assert.Equal("5", Field(Assert.Single(Sent("card_top_accessory_api")), "scene_type"));
			Assert.Equal("Accessories 5/50", Text(panel, "haveAccessoryCount"));
			// Confirm stays disabled until a tile is selected.
			Assert.False(panel.transform.Find("confirmButton").GetComponent<UIButton>().isEnabled);

			Tap(Tile("Ribbon"), "button");
			Tap(Tile("Brooch"), "button");
			Click("confirmButton");
			SellAccessoryCheckPopupController check = Find<SellAccessoryCheckPopupController>();
			Assert.Equal("Sell these 2 accessories?", Text(check, "sellAccessoryLabel"));
			// Ribbon (rarity 1, 10 pt) plus Brooch (rarity 2, 30 pt) gives +40, and 100 becomes
			// 140.
			Assert.Equal("+40 pt", Text(check, "gainPointLabel"));
			Assert.Equal("100 → 140 pt", Text(check, "changePointLabel"));
			Assert.Equal(new[] { "Brooch", "Ribbon" }, Tiles(check));

			Reply(DROP, Ok("{\"acquire_appli_point\":40,\"accessory_count\":3}", "{\"tutorial\":99,\"appli_point\":140}"));
			Click(check, "executeButton");

			// The sell request lists the collect ids of both selected accessories.
			Assert.Equal(new[] { "701", "702" }, Assert.Single(Sent(DROP)).Form["target_collect_ids[]"]);
			Assert.Null(Find<SellAccessoryCheckPopupController>());
			// What remains keeps the default order, which runs by sort_number from highest to
			// lowest: Charm 5, Anklet 4, Tiara 3.
			Assert.Equal(new[] { "Charm", "Anklet set", "Tiara locked" }, SellTiles());
			Assert.Equal("Accessories 3/50", Text(panel, "haveAccessoryCount"));
			SellAccessoryResultPopupController result = Find<SellAccessoryResultPopupController>();
			Assert.Equal("Sold 2 accessories.", Text(result, "sellAccessoryLabel"));
			Assert.Equal("100 → 140 pt", Text(result, "changePointLabel"));
		}

		[Fact]
		public void TheDetailShowsTheAccessoryAndItsCardAndAChangedLockIsSentOnClose()
		{
			OpenSellPanel();

			LongTap(Tile("Anklet"));
			AccessoryDetailPopupController detail = Find<AccessoryDetailPopupController>();
			Assert.Equal("Anklet", Text(detail, "accessoryName"));
			Assert.Equal("SPD +20", Text(detail, "explain"));
			Assert.True(Shown(detail, "equipmentCard"));
			Assert.Equal("Aoi", Text(detail, "equipmentCard/cardName"));
			// The card's SPD value is shown wrapped in color markup.
			Assert.Equal("[60ff60]140[-]", Text(detail, "equipmentCard/spdParam"));

			Click(detail, "lockButton");
			Assert.Equal("button_favorite_on", detail.transform.Find("lockButton").GetComponent<UIButton>().normalSprite);
			// The reply's collects mark 704 as locked, and the tile marks are expected to follow
			// that list.
			Reply(PROTECT, Ok("{\"accessory_list\":{\"collects\":" + Collects.Replace("\"card_collect_id\":101,\"is_protect\":0", "\"card_collect_id\":101,\"is_protect\":1") + "}}"));
			Click(detail, "confirmButton");

			GameServer.ReceivedRequest sent = Assert.Single(Sent(PROTECT));
			// The lock change is sent when the popup is confirmed, not when the lock is clicked.
			Assert.Equal("1", Field(sent, "protect"));
			Assert.Equal("704", Field(sent, "target_collect_ids[]"));
			Assert.Null(Find<AccessoryDetailPopupController>());
			Assert.Contains("Anklet locked set", SellTiles());
		}

		[Fact]
		public void TheListSortsAndFiltersThroughItsPopupAndRefusesLockedAndSetAccessories()
		{
			OpenSellPanel();
			// The default order is by sort_number from highest to lowest, 5 to 1.
			Assert.Equal(new[] { "Charm", "Anklet set", "Tiara locked", "Brooch", "Ribbon" }, SellTiles());

			Tap(Tile("Tiara"), "button");
			Tap(Tile("Anklet"), "button");
			Tap(Tile("Charm"), "button");
			// Tiara (locked) and Anklet (set to a card) refuse selection; only Charm becomes
			// selected.
			Assert.Equal(new[] { "Charm selected", "Anklet set", "Tiara locked", "Brooch", "Ribbon" }, SellTiles());

			Click("showSortPopupButton");
			Click("sortRareliryHigh");
			Click("fixButton");
			// Rarity from high to low, with ties in default order: Tiara 3; Anklet and Brooch 2;
			// Charm and Ribbon 1. The earlier selection is no longer shown after the sort.
			Assert.Equal(new[] { "Tiara locked", "Anklet set", "Brooch", "Charm", "Ribbon" }, SellTiles());
			// The chosen sort is stored both in PlayerPrefs and in the shared scene data.
			Assert.Equal((int)SortAccessoryType.rareliryHigh, PlayerPrefs.GetInt("SortAccessory"));
			Assert.Equal(SortAccessoryType.rareliryHigh, SupportAccessoryShareData.Instance.accessorySortType);

			Click("showSortPopupButton");
			Click("filterHp");
			Click("fixButton");
			// Ribbon (HP add) and Charm (HP multi) both target HP.
			Assert.Equal(new[] { "Charm", "Ribbon" }, SellTiles());

			Click("showSortPopupButton");
			Click("filterPow");
			Click("fixButton");
			// With POW added after HP, the test expects no tile at all, although Brooch is a POW
			// accessory.
			Assert.Empty(SellTiles());
			Assert.Equal("No accessory matches the filter.", Text(Find<SellAccessoryPanelController>(), "accessoryListController/nothingMessage"));
		}


		[Fact]
		public void AFreeAccessoryShowsNoCardItsCharacterAndALockToggledBackSendsNothing()
		{
			OpenSellPanel();

			LongTap(Tile("Charm"));
			AccessoryDetailPopupController detail = Find<AccessoryDetailPopupController>();
			// The condition text comes from the character-only entry for accessory 5.
			Assert.Equal("Rin only", Text(detail, "condition"));
			Assert.False(Shown(detail, "equipmentCard"));
			Click(detail, "lockButton");
			Click(detail, "lockButton");
			Click(detail, "confirmButton");
			// Locking and then unlocking again leaves the state unchanged, so no protect request
			// is sent.
			Assert.Empty(Sent(PROTECT));

			LongTap(Tile("Ribbon"));
			// Ribbon has no character-only entry, so its condition text is empty.
			Assert.Equal("", Text(detail, "condition"));
		}
	}
}
