/*
 * Checks the card collection scene against a hand-built top reply of four cards. It covers the
 * collected count, the thumbnail fetches, the detail opened from an owned card, and the character
 * and rarity filters of the popup. Card and StartScene build the reply strings, and Cards, Item,
 * Choose and Toggle find the shown list items and filter buttons by their data rather than by
 * name.
 */
using System.Linq;
using CardCollection;
using UnityEngine;
using Xunit;

namespace Game.Tests.GachaFriends
{
	public class CardCollectionTests : GachaFriendsTest
	{
		const string TOP = "collection_top_api";
		const string DETAIL = "collection_detail_api";

		static string Card(long id, bool owned, long chara, int rare, int option = 0)
		{
			// Builds one list entry by concatenation; for example, Card(1004, true, 9, 3, 5) is an
			// owned rarity-3 card of character 9 with option_01 5.
			return "{\"card_id\":" + id + ",\"is_get\":" + (owned ? "true" : "false") + ",\"chara_id\":" + chara + ",\"option_01\":" + option + ",\"rare\":" + rare + "}";
		}

		void StartScene()
		{
			// Three of the four cards are owned, which gives "Collected 3/4". Guests has chara_id
			// 0 and an option_01_list of [5], so only card 1004 belongs to it. The Empty category
			// has no characters, and Rena sits in the separate main-character filter.
			Reply(TOP, Ok("{\"collection_list\":[" + Card(1001, true, 1, 3) + "," + Card(1002, false, 1, 4) + "," + Card(1003, true, 2, 4) + "," + Card(1004, true, 9, 3, 5) + "],"
				+ "\"filter_info\":[{\"category_name\":\"Academy\",\"chara_list\":[{\"chara_name\":\"Airi\",\"chara_id\":1},{\"chara_name\":\"Guests\",\"chara_id\":0,\"option_01_list\":[5]}]},"
				+ "{\"category_name\":\"Empty\",\"chara_list\":[]}],"
				+ "\"main_chara_filter_info\":{\"category_name\":\"Main\",\"chara_list\":[{\"chara_name\":\"Rena\",\"chara_id\":2,\"thumb_image_path\":\"chara/2.png\"}]},"
				+ "\"rarity_list\":[{\"rare\":3,\"rare_name\":\"R\"},{\"rare\":4,\"rare_name\":\"SR\"}]}"));
			Load("CARD_COLLECTION");
		}

		static string[] Cards()
		{
			// Only items whose parent is cardGrid are counted, and their info labels read as
			// "No.<card_id>".
			return All<CardCollectionListItem>().Where(i => i.transform.parent.name == "cardGrid").Select(i => ChildText(i, "infoLabel")).ToArray();
		}

		string[] Images()
		{
			// Requests with no API name are the image fetches.
			return Server.Received.Where(r => r.Api == null).Select(r => r.Path).ToArray();
		}

		[Fact]
		public void TheCollectionShowsItsCardsAndAnOwnedCardOpensItsDetail()
		{
			StartScene();

			Assert.Equal("1", Field(Sent(TOP)[0], "display_type"));
			Assert.Equal("Collected 3/4", Text("cardNumLabel"));
			Assert.Equal(new[] { "No.1001", "No.1002", "No.1003", "No.1004" }, Cards());
			Assert.Contains("/public_api/card_item_image/1001_thumb_square.png", Images());
			// Card 1002 is not owned, so its thumbnail is not fetched and the empty thumbnail is
			// fetched in its place.
			Assert.DoesNotContain("/public_api/card_item_image/1002_thumb_square.png", Images());
			Assert.Contains(Images(), path => path.EndsWith("collection/empty_thumb.png"));

			Reply(DETAIL, Ok("{\"card_list\":{\"collect\":{\"1001\":{\"collect_id\":1001,\"card_id\":1001}},"
				+ "\"items\":{\"1001\":{\"card_id\":1001,\"chara_id\":1,\"name\":\"Airi, first day\",\"description\":\"A new student.\",\"rare\":3,\"option_01\":\"0\"}},"
				+ "\"profiles\":{\"1\":{\"chara_id\":1,\"age\":\"16\",\"job\":\"Student\"}}}}"));
			Tap(Child(Item(1002), "button").transform);
			// Tapping the unowned card sends no detail request.
			Assert.Empty(Sent(DETAIL));
			Tap(Child(Item(1001), "button").transform);
			Assert.Equal("1001", Field(Sent(DETAIL)[0], "card_id"));
			Assert.Equal("Airi, first day", Text("UI Root/CardCollectionUnit/detailView/titleView/nameLabel"));
			Assert.Equal("16", Text("UI Root/CardCollectionUnit/detailView/profileView/ageLabel"));
			Assert.Equal("A new student.", Text("UI Root/CardCollectionUnit/detailView/profileView/detailLabel"));
			// One star sprite per rarity step: card 1001 has rare 3.
			Assert.Equal(3, All<UISprite>().Count(sprite => sprite.name == "starImage"));

			Click("UI Root/CardCollectionUnit/detailView/closeButton");
			Assert.False(Shown("UI Root/CardCollectionUnit/detailView"));
			Click("backButton");
			Assert.Equal("HOME", Application.loadedLevelName);
		}

		static CardCollectionListItem Item(long cardId)
		{
			return All<CardCollectionListItem>().First(i => i.cardData.card_id == cardId);
		}

		static void Choose(string filterName)
		{
			// A null name picks the button with no filter info, which clears the character filter.
			CardCollectionFilterButton button = All<CardCollectionFilterButton>().First(b => b.filterInfo == null ? filterName == null : b.filterInfo.chara_name == filterName);
			Tap(Child(button, "button").transform);
		}

		static void Toggle(int rarity)
		{
			Tap(Child(All<CardCollectionFilterRarityCheck>().First(c => c.rarity == rarity), "button").transform);
		}

		[Fact]
		public void TheFilterPopupFiltersByCharacterAndRarity()
		{
			StartScene();
			Click("showFilterPopupButton");
			// The Empty category has no characters and gets no subtitle, and the main-character
			// category is not among the filterSubtitle labels.
			Assert.Equal(new[] { "Academy" }, All<UILabel>().Where(l => l.name == "filterSubtitle").Select(l => l.text));

			Choose("Airi");
			Assert.Equal(new[] { "No.1001", "No.1002" }, Cards());
			Assert.Equal("Collected 1/2", Text("cardNumLabel"));
			Assert.Equal("button_select_sliced", Child(All<CardCollectionFilterLabelButton>().First(b => b.filterInfo != null), "button").GetComponent<UIButton>().normalSprite);
			Assert.Equal("button_refine_sliced", Child(Get<CardCollectionFilterLabelButton>(Object.FindObjectOfType<CardCollectionFilterPopup>(), "noCharaFilterButton"), "button").GetComponent<UIButton>().normalSprite);

			// Turning rarity 4 off hides card 1002 and leaves 1001. The rarity choice then stays
			// in force while the character changes.
			Toggle(4);
			Assert.Equal(new[] { "No.1001" }, Cards());
			Choose("Guests");
			Assert.Equal(new[] { "No.1004" }, Cards());
			// Rena's only card, 1003, is rarity 4, which is still off, so nothing matches and the
			// count reads 0/0.
			Choose("Rena");
			Assert.Empty(Cards());
			Assert.True(Shown("noMatchLabel"));
			Assert.Equal("Collected 0/0", Text("cardNumLabel"));
			Assert.True(Shown("selectedMark"));

			Toggle(4);
			// Rarity 4 is back on, and the no-character button brings back all four cards.
			Choose(null);
			Assert.Equal(new[] { "No.1001", "No.1002", "No.1003", "No.1004" }, Cards());
			Assert.False(Shown("noMatchLabel"));
			// With both listed rarities off, no card remains even without a character filter.
			Toggle(3);
			Toggle(4);
			Assert.Empty(Cards());

			Click("UI Root/CardCollectionUnit/topView/filterPopup/okButton");
			Assert.False(Shown("UI Root/CardCollectionUnit/topView/filterPopup"));
		}
	}
}
