using System.Linq;
using EvrelioPresentBox;
using LitJson;
using UnityEngine;
using Xunit;

namespace Game.Tests.GachaFriends
{
	public class PresentBoxTests : GachaFriendsTest
	{
		static PresentBoxListController Row(string json)
		{
			PresentBoxListController row = Make<PresentBoxListController>("PresentRow");
			row.SetListData(JsonMapper.ToObject<PresentBoxItemListData>(json));
			Settle();
			return row;
		}

		static string Label(Component owner, string field)
		{
			return Get<UILabel>(owner, field).text;
		}

		static GameObject Badge(PresentBoxListController row)
		{
			return Get<UISprite>(row, "eventMultiplyContainer").gameObject;
		}

		string[] Images()
		{
			return Server.Received.Where(r => r.Api == null).Select(r => r.Path).ToArray();
		}

		[Fact]
		public void PresentRowsShowTheirImageMultiplierAndLimitDate()
		{
			PresentBoxListController card = Row("{\"present_id\":1,\"category_type\":6,\"name\":\"Airi\",\"detail\":\"Event reward\",\"card_id\":1001,"
				+ "\"limit_date\":\"2027-01-31 23:59:00\",\"send_date\":\"01/02\",\"limited_effect_rate\":250,\"limited_effect_flag\":true}");

			Assert.Equal("Airi", Label(card, "nameLabel"));
			Assert.Equal("Event reward", Label(card, "explainLabel"));
			Assert.Equal("01/02", Label(card, "dayLabel"));
			Assert.Equal("Until 2027/01/31 23:59", Label(card, "limitLabel"));
			Assert.True(Badge(card).activeSelf);
			Assert.Equal("x2.5", Get<UILabel>(card, "eventMultiplyLabel").text);
			Assert.Contains("/public_api/card_item_image/1001_thumb_square.png", Images());

			PresentBoxListController named = Row("{\"category_type\":6,\"card_id\":1002,\"limited_effect_flag\":true,\"limited_effect_string\":\"Power x3\"}");
			Assert.Equal("Power x3", Get<UILabel>(named, "eventMultiplyLabel").text);
			Assert.Equal("Until ", Label(named, "limitLabel"));

			PresentBoxListController accessory = Row("{\"category_type\":7,\"accessory_id\":31,\"limited_effect_flag\":false}");
			Assert.False(Badge(accessory).activeSelf);
			Row("{\"category_type\":8,\"img_url\":\"/craft_77.png\"}");
			Row("{\"category_type\":1,\"img_url\":\"/crystal.png\"}");
			Assert.Contains("/public_api/accessory_item_image/31_accessory.png", Images());
			Assert.Contains("/src/download/android/craft_item_image/craft_77.png", Images());
			Assert.Contains("/src/download/android/crystal.png", Images());
		}

		[Fact]
		public void HistoryRowsShowTheReceiveDateInPlaceOfTheSendDate()
		{
			PresentBoxListController row = Make<PresentBoxListController>("HistoryRow");

			row.SetListData(JsonMapper.ToObject<PresentBoxHistoryListData>("{\"category_type\":8,\"img_url\":\"/craft_77.png\",\"name\":\"Hammer\",\"receive_date\":\"2027-01-05 10:30:00\"}"));
			Settle();

			Assert.Equal("Hammer", Label(row, "nameLabel"));
			Assert.Equal("Received 2027/01/05 10:30", Label(row, "limitLabel"));
			Assert.False(Get<UILabel>(row, "dayLabel").enabled);
			Assert.Contains("/src/download/android/craft_77.png", Images());
		}

		static PresentBoxFilterController Filter()
		{
			PresentBoxFilterController filter = Make<PresentBoxFilterController>("Filter");
			foreach (UIButton button in new[] { filter.filterAll, filter.filterCrystal, filter.filterPass, filter.filterEventItem, filter.filterTicket,
				filter.filterPoint, filter.filterMember, filter.filterAccessories, filter.filterCraft, filter.filterOther })
				button.onClick.Add(new EventDelegate(filter, "OnFilterButton"));
			return filter;
		}

		static string Selected(PresentBoxFilterController filter)
		{
			return string.Join(",", filter.GetComponentsInChildren<UIButton>(true).Where(b => b.normalSprite == "button_select_sliced").Select(b => b.name));
		}

		[Fact]
		public void TheFilterPopupHighlightsTheChosenFilterAndReportsIt()
		{
			PresentBoxFilterController filter = Filter();
			PresentFilterType reported = PresentFilterType.All;
			int reports = 0;
			filter.OnFilterPresent = type => { reported = type; reports++; };

			filter.SetAcitvePopup(true);
			EngineLoop.Step(2);
			Assert.Equal("filterAll", Selected(filter));

			Tap(filter.filterCraft);
			Assert.Equal((PresentFilterType.Craft, 1), (reported, reports));
			Assert.Equal("filterCraft", Selected(filter));
			Assert.Equal("Craft", PresentFilterType.Craft.GetFilterName());

			filter.OnClosePopup();
			Assert.False(filter.FilterPresent.activeSelf);
			filter.SetAcitvePopup(true);
			EngineLoop.Step(2);
			Assert.Equal("filterCraft", Selected(filter));
		}

		[Fact]
		public void TheItemResultDialogShowsItsMessageAndHidesOnOk()
		{
			ItemList.ResultDialog dialog = Make<ItemList.ResultDialog>("ResultDialog");
			dialog.transform.Find("ButtonOk").GetComponent<UIButton>().onClick.Add(new EventDelegate(dialog, "OnPressOk"));
			EngineLoop.Step();
			Assert.False(dialog.gameObject.activeSelf);

			ItemList.ResultDialog.Singleton().Show("You used 1 AP potion.");

			Assert.Equal("You used 1 AP potion.", Text("ResultDialog/Message"));
			Click("ResultDialog/ButtonOk");
			Assert.False(dialog.gameObject.activeSelf);
		}
	}
}
