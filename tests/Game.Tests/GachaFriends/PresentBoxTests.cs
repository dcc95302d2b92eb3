/*
 * Checks the present box scene against canned present_box_api replies: the list rows and the
 * images they fetch, receiving a present, the history tab, the filter popup and the item result
 * dialog. List wraps an item array and a receive status in a successful reply. Because a receive
 * gets its new list back from the same API, each test writes the next reply before it acts. Rows,
 * Names and Images read the scene and the server's record back for comparison.
 */
using System.Collections.Generic;
using System.Linq;
using EvrelioPresentBox;
using UnityEngine;
using Xunit;

namespace Game.Tests.GachaFriends
{
	public class PresentBoxTests : GachaFriendsTest
	{
		const string API = "present_box_api";
		const string HISTORY = "present_box_history_api";

		static string List(string items, string status = "null")
		{
			// receive_status is null for a plain listing; the receive tests pass an object with
			// result and count.
			return Ok("{\"item_list\":[" + items + "],\"receive_status\":" + status + ",\"last_date\":\"2027-01-04 12:00:00\",\"page\":1}");
		}

		/// <summary>
		/// A card present with limited_effect_rate 250, which shows as x2.5, so the rate is read in
		/// hundredths (250 / 100 = 2.5).
		/// </summary>
		const string CARD = "{\"present_id\":101,\"category_type\":6,\"name\":\"Airi\",\"detail\":\"Event reward\",\"card_id\":1001,"
			+ "\"limit_date\":\"2027-01-31 23:59:00\",\"send_date\":\"01/02\",\"limited_effect_rate\":250,\"limited_effect_flag\":true}";
		/// <summary>
		/// A craft present. Its image is fetched under craft_item_image, whereas the crystal's
		/// img_url is used as it stands.
		/// </summary>
		const string CRAFT = "{\"present_id\":104,\"category_type\":8,\"img_url\":\"/craft_77.png\",\"name\":\"Hammer\"}";

		void StartScene(string items)
		{
			Reply(API, List(items));
			Load("PRESENT_BOX");
		}

		static List<PresentBoxListController> Rows()
		{
			return All<PresentBoxListController>();
		}

		static string[] Names()
		{
			return Rows().Select(row => ChildText(row, "nameLabel")).ToArray();
		}

		string[] Images()
		{
			// Requests that have no Api are taken as image downloads, so this lists every path the
			// scene fetched that was not an API call.
			return Server.Received.Where(r => r.Api == null).Select(r => r.Path).ToArray();
		}

		[Fact]
		public void TheListShowsARowPerPresentWithItsImageDatesAndMultiplier()
		{
			StartScene(CARD + ",{\"present_id\":102,\"category_type\":7,\"accessory_id\":31,\"name\":\"Ribbon\"}," + CRAFT
				+ ",{\"present_id\":103,\"category_type\":1,\"img_url\":\"/crystal.png\",\"name\":\"Crystals\",\"limited_effect_flag\":true,\"limited_effect_string\":\"Power x3\"}");

			// The first listing request sends no present_id[] field; only a receive sends one.
			Assert.Null(Sent(API)[0].Form.GetValueOrDefault("present_id[]"));
			Assert.Equal(new[] { "Airi", "Ribbon", "Hammer", "Crystals" }, Names());
			PresentBoxListController card = Rows()[0];
			Assert.Equal("Event reward", ChildText(card, "explainLabel"));
			Assert.Equal("01/02", ChildText(card, "dayLabel"));
			Assert.Equal("Until 2027/01/31 23:59", ChildText(card, "limitLabel"));
			Assert.Equal("x2.5", ChildText(card, "eventMultiplyLabel"));
			// The accessory has no limit_date, so only the label's prefix is left.
			Assert.Equal("Until ", ChildText(Rows()[1], "limitLabel"));
			// The multiplier container exists only where limited_effect_flag is true: the
			// accessory row has none, the crystals row has one.
			Assert.Null(Child(Rows()[1], "eventMultiplyContainer"));
			Assert.NotNull(Child(Rows()[3], "eventMultiplyContainer"));
			// Card and accessory images are built from their ids. Craft and other items use
			// img_url under the download folder, and craft adds craft_item_image.
			Assert.Contains("/public_api/card_item_image/1001_thumb_square.png", Images());
			Assert.Contains("/public_api/accessory_item_image/31_accessory.png", Images());
			Assert.Contains("/src/download/android/craft_item_image/craft_77.png", Images());
			Assert.Contains("/src/download/android/crystal.png", Images());
		}

		[Fact]
		public void ReceivingSendsTheRowsIdShowsTheResultAndRebuildsTheRows()
		{
			StartScene(CARD + "," + CRAFT);

			// The receive fails, but the list rebuilt from the reply holds only the card, so the
			// craft row is gone anyway.
			Reply(API, List(CARD, "{\"result\":false,\"count\":0}"));
			// Row 1 is the craft present, whose id is 104.
			Tap(Rows()[1].reciptButton);
			Assert.Equal("104", Field(Sent(API)[1], "present_id[]"));
			Assert.Equal("The present could not be received.", PopupText("BodyLabel"));
			Assert.Equal(new[] { "Airi" }, Names());
			// Closes the failure popup before the next tap.
			Click("Button_1");

			// A success with count 1 and an empty list, so no rows remain afterwards.
			Reply(API, List("", "{\"result\":true,\"count\":1}"));
			Tap(Rows()[0].reciptButton);
			Assert.Equal("101", Field(Sent(API)[2], "present_id[]"));
			Assert.Equal("Received 1 present(s).", PopupText("BodyLabel"));
			Assert.Empty(Rows());
		}

		[Fact]
		public void TheHistoryTabShowsTheReceivedRecordsWithTheirDates()
		{
			StartScene(CARD);
			Reply(HISTORY, Ok("{\"item_list\":[{\"category_type\":8,\"img_url\":\"/craft_77.png\",\"name\":\"Hammer\",\"receive_date\":\"2027-01-05 10:30:00\"}]}"));

			Click("HistoryTabButton");

			// Switching to the tab requests the history exactly once.
			Assert.Single(Sent(HISTORY));
			PresentBoxListController row = Assert.Single(Rows());
			Assert.Equal("Hammer", ChildText(row, "nameLabel"));
			// The history row shows its receive date in the limit label, disables its day label
			// and has no receive button.
			Assert.Equal("Received 2027/01/05 10:30", ChildText(row, "limitLabel"));
			Assert.False(Get<UILabel>(row, "dayLabel").enabled);
			Assert.Null(Child(row, "reciptButton"));
			// In the history, the craft image uses img_url directly, without the craft_item_image
			// folder the list uses.
			Assert.Contains("/src/download/android/craft_77.png", Images());

			Click("ListTabButton");
			// The list tab shows the card again.
			Assert.Equal(new[] { "Airi" }, Names());
		}

		static string Selected()
		{
			// Names, comma-joined, every button drawn with the select sprite, so a single
			// highlighted filter gives just its own name.
			return string.Join(",", All<UIButton>().Where(b => b.normalSprite == "button_select_sliced").Select(b => b.name));
		}

		[Fact]
		public void TheFilterPopupHighlightsTheChosenFilterAndTheRowsFollowIt()
		{
			// A present with category 12 and no id should fall under the "other" filter.
			StartScene(CARD + "," + CRAFT + ",{\"category_type\":12,\"name\":\"Stamp\"}");
			Assert.False(Shown("FilterPresent"));

			Click("FilterButton");
			Assert.Equal("filterAll", Selected());
			Click("filterCraft");
			Assert.Equal("filterCraft", Selected());
			Assert.Equal(new[] { "Hammer" }, Names());
			Assert.Equal("Craft", Text("filterLabel"));
			Click("filterOther");
			Assert.Equal(new[] { "Stamp" }, Names());

			// The choice outlives closing the popup: on reopening, filterOther is still the one
			// highlighted.
			Click("UI Root/PresentBoxUnit/filterController/FilterPresent/CloseButton");
			Assert.False(Shown("FilterPresent"));
			Click("FilterButton");
			Assert.Equal("filterOther", Selected());
		}

		[Fact]
		public void TheItemResultDialogShowsItsMessageAndHidesOnOk()
		{
			// The test builds the dialog itself and wires its OK button to OnPressOk.
			ItemList.ResultDialog dialog = Make<ItemList.ResultDialog>("ResultDialog");
			dialog.transform.Find("ButtonOk").GetComponent<UIButton>().onClick.Add(new EventDelegate(dialog, "OnPressOk"));
			// After one engine step the dialog has hidden itself.
			EngineLoop.Step();
			Assert.False(dialog.gameObject.activeSelf);

			// Show is reached through the static Singleton, which the test expects to be the
			// dialog it just made.
			ItemList.ResultDialog.Singleton().Show("You used 1 AP potion.");

			Assert.Equal("You used 1 AP potion.", Text("ResultDialog/Message"));
			Click("ResultDialog/ButtonOk");
			Assert.False(dialog.gameObject.activeSelf);
		}
	}
}
