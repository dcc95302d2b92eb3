/*
 * Drives the friend scene through its tabs, row buttons and confirmation popup, using hand-built
 * mate list and request replies. Player, List and Result build those replies, and StartScene
 * serves a two-row friend list and loads the scene. The tests then read the fields of the sent
 * requests to check which list type or request type each action uses. The raid event variant, the
 * search by ID, the recommended search page, the profile editor and deny all are covered the same
 * way.
 */
using System.Collections.Generic;
using System.Linq;
using Friend;
using UnityEngine;
using Xunit;

namespace Game.Tests.GachaFriends
{
	public class FriendSceneTests : GachaFriendsTest
	{
		const string LIST = "mate_list_api";
		const string REQUEST = "mate_request_api";
		const string UNIT = "UI Root/FriendUnit/";
		const string POPUP = "UI Root/FriendPopupUnit/popupPanel/";

		static string Player(int uid, string lastName, long requestId = 0)
		{
			// The first name is fixed to Yui, so a row shows as "<lastName> Yui". The requestId
			// becomes u_mate_request_id, the id that accept, deny and cancel send back.
			return "{\"dlap_uid\":" + uid + ",\"u_mate_request_id\":" + requestId + ",\"last_name\":\"" + lastName + "\",\"first_name\":\"Yui\","
				+ "\"card_id\":1001,\"player_rank\":12,\"mate_count\":20,\"last_login\":\"today\",\"introduction_str\":\"Hello\","
				+ "\"individual_total_point\":900,\"play_style_message\":\"Attacker\"}";
		}

		static string List(int count, int max, params string[] players)
		{
			// The reply fixes two sent requests and none waiting, which the tab badges reflect. It
			// also carries the invite code ME123, which the ID search treats as the player's own.
			return Ok("{\"mate_list\":[" + string.Join(",", players) + "],\"mate_count\":" + count + ",\"mate_count_max\":" + max
				+ ",\"mate_request_count\":2,\"mate_wait_count\":0,\"mate_request_flag\":true,\"invite_code\":\"ME123\","
				+ "\"self_inftroduction_str\":\"Nice to meet you\"}");
		}

		static string Result(int status, int count = 9, int max = 50)
		{
			// Status 1 is success; the tests use 3, 4, 5 and 6 for the failure views. The count
			// and max feed the "Friends 9/50" text of the result.
			return Ok("{\"request_status\":" + status + ",\"display_message\":\"\",\"mate_count\":" + count + ",\"mate_count_max\":" + max + "}");
		}

		static List<FriendListItem> Rows()
		{
			return All<FriendListItem>();
		}

		static GameObject Button(FriendListItem row, string name)
		{
			return Child(row, name);
		}

		static FriendPopup.FriendPopupUnit PopupUnit { get { return Object.FindObjectOfType<FriendPopup.FriendPopupUnit>(); } }

		static string View(string path)
		{
			return Text(POPUP + path);
		}

		void StartScene(int count = 10, int max = 50, Dictionary<string, object> sceneParams = null)
		{
			// Kato carries request id 77, which the accept, deny and cancel tests expect to be
			// sent back.
			Reply(LIST, List(count, max, Player(201, "Sato"), Player(202, "Kato", 77)));
			Load("FRIEND", sceneParams);
		}

		[Fact]
		public void TheFriendListShowsItsCountBadgesAndRowsAndTabsReloadIt()
		{
			StartScene();

			// Type 1 is the friend list. The tabs ask for 3 (ApplyingTab) and 4 (AcceptTab), the
			// recommended search for 2 and the event search for 5.
			Assert.Equal("1", Field(Sent(LIST)[0], "mate_list_type"));
			Assert.Equal("Friends 10/50", Text(UNIT + "topController/friendNumLabel"));
			// Only the apply badge shows, with the 2 from the reply; the accept badge stays
			// hidden.
			Assert.Equal("2", Text("applyNumBadgeLabel"));
			Assert.False(Shown("acceptNumBadge"));
			Assert.Equal(new[] { "Sato Yui", "Kato Yui" }, Rows().Select(r => ChildText(r, "friendInfoView/nameLabel")));
			Assert.All(Rows(), r => Assert.NotNull(Button(r, "removeButton")));
			// On the friend list each row offers removal and no accept; on the accept tab this is
			// reversed.
			Assert.All(Rows(), r => Assert.Null(Button(r, "acceptButton")));

			Reply(LIST, List(10, 50, Player(203, "Mori", 88)));
			Click("AcceptTab");

			Assert.Equal("4", Field(Sent(LIST)[1], "mate_list_type"));
			FriendListItem row = Assert.Single(Rows());
			Assert.Equal("Mori Yui", ChildText(row, "friendInfoView/nameLabel"));
			Assert.NotNull(Button(row, "acceptButton"));
			Assert.NotNull(Button(row, "denyButton"));
			Assert.Null(Button(row, "removeButton"));
			Assert.True(Shown("denyAllButton"));

			Click("backButton");
			Assert.Equal("HOME", Application.loadedLevelName);
		}

		[Fact]
		public void AnEmptyTabShowsItsMessageAndATabTapWaitsForTheListBeforeTheNext()
		{
			StartScene();
			Reply(LIST, List(10, 50));

			Click("ApplyingTab");
			// An empty list shows the tab's own message and no rows.
			Assert.Equal("You have no pending requests.", Text("emptyLabel"));
			Assert.Empty(Rows());

			// A second tap before the reply arrives is dropped.
			Host.Program.Click("AcceptTab");
			// Both clicks go in before any settling, so the second tap arrives while the AcceptTab
			// list request is still pending.
			Host.Program.Click("FriendListTab");
			Settle();
			// The requests are the initial load, ApplyingTab and AcceptTab; the FriendListTab tap
			// sent nothing.
			Assert.Equal(new[] { "1", "3", "4" }, Sent(LIST).Select(r => Field(r, "mate_list_type")));
		}

		[Fact]
		public void TheEventVariantAsksTheRaidListHidesTheCountAndGoesBackToTheRaid()
		{
			Reply("raid_mate_list_api", List(10, 50, Player(201, "Sato")));
			// With evnent_friend_flag set and raid id 77, the list comes from raid_mate_list_api
			// with the raid id, and the friend count is hidden.
			Load("FRIEND", new Dictionary<string, object> { { "evnent_friend_flag", "true" }, { "raid_id", "77" } });

			Assert.Empty(Sent(LIST));
			Assert.Equal("77", Field(Sent("raid_mate_list_api")[0], "raid_id"));
			Assert.False(Shown(UNIT + "topController/friendNumLabel"));
			FriendListItem row = Assert.Single(Rows());
			Assert.Null(Button(row, "removeButton"));
			// In this variant the level label shows individual_total_point and the stance label
			// shows play_style_message.
			Assert.Equal("900", ChildText(row, "friendInfoView/levelLabel"));
			Assert.Equal("Attacker", ChildText(row, "friendInfoView/LabelStance"));

			Reply("raid_mate_request_api", Result(1));
			Click("searchFriendButton");
			Assert.Equal("5", Field(Sent("raid_mate_list_api")[1], "mate_list_type"));
			Tap(Button(Rows()[0], "applyButton").transform);
			Click(POPUP + "beforeActionView/executeButton");
			// Applying from the event search goes to raid_mate_request_api, which also carries the
			// raid id.
			Assert.Equal("77", Field(Sent("raid_mate_request_api")[0], "raid_id"));

			Click("backButton");
			// The first back leaves the search page, as in the recommended-search test, and the
			// second leaves the scene for the raid.
			Click("backButton");
			Assert.Equal("EVENT_RAID_DL", Application.loadedLevelName);
		}

		[Fact]
		public void TheEventVariantHidesThePlayStyleOfAPlayerWithoutOne()
		{
			Reply("raid_mate_list_api", List(10, 50, Player(201, "Sato")));
			Load("FRIEND", new Dictionary<string, object> { { "evnent_friend_flag", "true" }, { "raid_id", "77" } });
			Assert.Equal("Attacker", ChildText(Rows()[0], "friendInfoView/LabelStance"));

			// Blanking play_style_message hides both the stance label and its background in the
			// new row.
			Reply("raid_mate_list_api", List(10, 50, Player(202, "Kato").Replace("Attacker", "")));
			Click("ApplyingTab");

			FriendListItem row = Assert.Single(Rows());
			Assert.Equal("Kato Yui", ChildText(row, "friendInfoView/nameLabel"));
			Assert.Null(Child(row, "friendInfoView/LabelStance"));
			Assert.Null(Child(row, "friendInfoView/BgStance"));
		}

		[Fact]
		public void RemovingAFriendSendsTheRequestShowsTheResultAndReloadsTheList()
		{
			StartScene();

			Tap(Button(Rows()[0], "removeButton").transform);
			Assert.Equal("Remove friend", View("beforeActionView/titleLabel"));
			Assert.Equal("Sato Yui", View("beforeActionView/friendInfoView/nameLabel"));

			// Status 1 with the default count 9 and max 50 gives the success message shown below.
			Reply(REQUEST, Result(1));
			Click(POPUP + "beforeActionView/executeButton");

			GameServer.ReceivedRequest sent = Sent(REQUEST).Single();
			// Remove is request type 5, sent with the row's dlap_uid.
			Assert.Equal("5", Field(sent, "mate_request_type"));
			Assert.Equal("201", Field(sent, "target_dlap_uid"));
			Assert.Equal("Sato Yui was removed. Friends 9/50", View("succeededView/messageLabel"));
			// The list is reloaded only when the result popup is closed.
			Assert.Single(Sent(LIST));

			Click(POPUP + "succeededView/okButton");
			Assert.False(Shown("popupPanel"));
			Assert.Equal(2, Sent(LIST).Count);
		}

		[Fact]
		public void EachRowButtonSendsItsRequestTypeWithTheRequestId()
		{
			StartScene();
			Reply(REQUEST, Result(1));
			// Each pass loads the list on its tab, so the row shows that tab's buttons. In order,
			// cancel sends 4, accept sends 1 and deny sends 3.
			foreach (var (tab, button) in new[] { ("ApplyingTab", "cancelApplyButton"), ("AcceptTab", "acceptButton"), ("AcceptTab", "denyButton") })
			{
				Reply(LIST, List(10, 50, Player(202, "Kato", 77)));
				Click(tab);
				Tap(Button(Rows()[0], button).transform);
				Click(POPUP + "beforeActionView/executeButton");
				Click(POPUP + "succeededView/okButton");
			}

			Assert.Equal(new[] { "4", "1", "3" }, Sent(REQUEST).Select(r => Field(r, "mate_request_type")));
			// Every one of these requests sends Kato's request id 77.
			Assert.All(Sent(REQUEST), r => Assert.Equal("77", Field(r, "u_mate_request_id")));
			Assert.All(Sent(REQUEST), r => Assert.Equal("202", Field(r, "target_dlap_uid")));
		}

		[Fact]
		public void AcceptingAtTheFriendLimitShowsTheLimitWithoutARequest()
		{
			// At 50 of 50 friends, accepting is stopped before the confirmation, judged from the
			// list counts alone.
			StartScene(50, 50);
			Reply(LIST, List(50, 50, Player(202, "Kato", 77)));
			Click("AcceptTab");

			Tap(Button(Rows()[0], "acceptButton").transform);

			Assert.Equal("Your friend list is full (50/50).", View("failureMyLimitView/messageLabel"));
			Assert.False(Shown("beforeActionView"));
			Assert.Empty(Sent(REQUEST));
		}

		[Fact]
		public void FailedRequestsShowTheirViewsAndNoReload()
		{
			StartScene();
			string execute = POPUP + "beforeActionView/executeButton";

			Tap(Button(Rows()[0], "removeButton").transform);
			// Status 4 shows the player's own limit with the count and max from the result reply,
			// here 50/50, even for a removal.
			Reply(REQUEST, Result(4, 50, 50));
			Click(execute);
			Assert.Equal("Your friend list is full (50/50).", View("failureMyLimitView/messageLabel"));
			Click(POPUP + "failureMyLimitView/closeButton");
			Assert.False(Shown("popupPanel"));

			Tap(Button(Rows()[0], "removeButton").transform);
			// Status 6 gives the already-friends text in the common failure view, and status 3
			// gives the generic text.
			Reply(REQUEST, Result(6));
			Click(execute);
			Assert.Equal("You are already friends.", View("failureCommonView/messageLabel"));
			Click(POPUP + "failureCommonView/closeButton");

			Tap(Button(Rows()[0], "removeButton").transform);
			Reply(REQUEST, Result(3));
			Click(execute);
			Assert.Equal("The request could not be completed.", View("failureCommonView/messageLabel"));
			Click(POPUP + "failureCommonView/closeButton");

			// No failure reloads the list, so only the first load was sent.
			Assert.Single(Sent(LIST));
		}

		[Fact]
		public void AtTheTargetsLimitTheDenyButtonTurnsTheRequestIntoADeny()
		{
			StartScene();
			Reply(LIST, List(10, 50, Player(202, "Kato", 77)));
			Click("AcceptTab");
			Tap(Button(Rows()[0], "acceptButton").transform);
			// Status 5 is the target's limit; its view names the target and offers a deny.
			Reply(REQUEST, Result(5));
			Click(POPUP + "beforeActionView/executeButton");
			Assert.Equal("Kato Yui", View("failureTargetLimitView/friendInfoView/nameLabel"));

			Click(POPUP + "failureTargetLimitView/denyButton");
			Assert.Equal("Deny request", View("beforeActionView/titleLabel"));
			Reply(REQUEST, Result(1));
			Click(POPUP + "beforeActionView/executeButton");

			// These are the accept (1) and then the deny (3) of the same row.
			Assert.Equal(new[] { "1", "3" }, Sent(REQUEST).Select(r => Field(r, "mate_request_type")));
			Assert.Equal("The request was denied. Friends 9/50", View("succeededView/messageLabel"));
		}

		[Fact]
		public void SearchByIdChecksTheInputThenFindsTheUserOrSaysNotFound()
		{
			StartScene();
			const string API = "mate_id_search_api";
			UIInput input = null;

			Click("searchIDButton");
			input = GameObject.Find("idTextInput").GetComponent<UIInput>();
			Assert.Equal("ME123", View("searchByIDView/idLabel"));

			Click(POPUP + "searchByIDView/searchButton");
			// An empty input is refused before any request, and no found-player object is shown.
			Assert.Equal("Enter an ID.", View("searchByIDView/errorMessageLabel"));
			Assert.False(Shown("idObject"));

			// The input is trimmed before it is compared, so " ME123 " matches the invite code
			// from the list reply and is refused as the player's own.
			input.value = " ME123 ";
			Click(POPUP + "searchByIDView/searchButton");
			Assert.Equal("This is your own ID.", View("searchByIDView/errorMessageLabel"));
			Assert.Empty(Sent(API));

			Reply(API, Ok("{\"mate_list\":[]}"));
			input.value = "ZZ999";
			Click(POPUP + "searchByIDView/searchButton");
			Assert.Equal("ZZ999", Field(Sent(API)[0], "target_invite_code"));
			// An empty mate_list means no player has that ID.
			Assert.Equal("No player has this ID.", View("searchByIDView/errorMessageLabel"));

			Reply(API, Ok("{\"mate_list\":[" + Player(300, "Ueda") + "]}"));
			input.value = "AB777";
			Click(POPUP + "searchByIDView/searchButton");
			// A found player closes the search view and opens the apply confirmation for that
			// player.
			Assert.False(Shown("searchByIDView"));
			Assert.Equal("Ueda Yui", View("beforeActionView/friendInfoView/nameLabel"));

			Reply(REQUEST, Result(1));
			Click(POPUP + "beforeActionView/executeButton");
			// Applying is request type 6.
			Assert.Equal("6", Field(Sent(REQUEST)[0], "mate_request_type"));
			Assert.Equal("300", Field(Sent(REQUEST)[0], "target_dlap_uid"));
		}

		[Fact]
		public void TheSearchPageListsRecommendedPlayersToApplyToAndBackReloadsAfterAnApply()
		{
			StartScene();
			Reply(LIST, List(10, 50, Player(300, "Ueda")));

			Click("searchRecommendedButton");
			// Recommended players are list type 2, and the top controller is hidden while the
			// search page is shown.
			Assert.Equal("2", Field(Sent(LIST)[1], "mate_list_type"));
			Assert.Equal("Recommended players", Text(UNIT + "searchController/titleLabel"));
			Assert.False(Shown("topController"));
			FriendListItem row = Assert.Single(Rows());
			Tap(Button(row, "applyButton").transform);
			Reply(REQUEST, Result(1));
			Click(POPUP + "beforeActionView/executeButton");
			Assert.Equal("6", Field(Sent(REQUEST)[0], "mate_request_type"));
			Click(POPUP + "succeededView/okButton");
			// After an apply, closing the result reloads the recommended list rather than the
			// friend list.
			Assert.Equal("2", Field(Sent(LIST)[2], "mate_list_type"));

			Click("backButton");
			Assert.True(Shown("topController"));
			// Back returns to the top within the same scene and reloads the friend list.
			Assert.Equal("1", Field(Sent(LIST)[3], "mate_list_type"));
			Assert.Equal("FRIEND", Application.loadedLevelName);
		}

		[Fact]
		public void TheProfileEditorSavesTheTrimmedTextAndRefusesNgWords()
		{
			System.IO.Directory.CreateDirectory(System.IO.Path.Combine(DataPath, "Text"));
			// The NG word list, holding one word, is written under Text in the data path before
			// the scene starts.
			System.IO.File.WriteAllText(System.IO.Path.Combine(DataPath, "Text", "ng_word.txt"), "evil\n");
			StartScene();
			const string API = "mate_introduction_edit_api";

			Click("editProfileButton");
			UIInput input = GameObject.Find("profileInput").GetComponent<UIInput>();
			// The editor opens with the self_inftroduction_str text from the list reply.
			Assert.Equal("Nice to meet you", input.value);

			input.value = "so evil";
			Click(UNIT + "editProfileController/popup/executeButton");
			// Text containing an NG word is refused, and no request is sent.
			Assert.Equal("The profile contains a word that cannot be used.", Text(UNIT + "editProfileController/popup/errorLabel"));
			Assert.Empty(Sent(API));

			Reply(API, Ok("{\"result\":1}"));
			input.value = " Raids daily ";
			Click(UNIT + "editProfileController/popup/executeButton");
			// Surrounding spaces are trimmed from the sent text.
			Assert.Equal("Raids daily", Field(Sent(API)[0], "introduction_str"));
			Assert.False(Shown(UNIT + "editProfileController/popup"));

			Click("editProfileButton");
			// Reopening the editor shows the saved text, not the text from the list reply.
			Assert.Equal("Raids daily", input.value);
		}

		[Fact]
		public void DenyAllDeniesEachReceivedRequestThenReloads()
		{
			StartScene();
			Reply(LIST, List(10, 50, Player(202, "Kato", 77), Player(203, "Mori", 78)));
			Click("AcceptTab");

			Click("denyAllButton");
			// The count in the message is the number of rows on the accept tab.
			Assert.Equal("Deny all 2 friend requests? Friends 10/50", Text(UNIT + "denyAllController/popup/messageLabel"));
			Reply(REQUEST, Result(1));
			Click(UNIT + "denyAllController/popup/executeButton");

			// One deny is sent per request, in row order and each with its own request id, all
			// answered by the one status-1 reply.
			Assert.Equal(new[] { "77", "78" }, Sent(REQUEST).Select(r => Field(r, "u_mate_request_id")));
			Assert.All(Sent(REQUEST), r => Assert.Equal("3", Field(r, "mate_request_type")));
			Assert.False(Shown(UNIT + "denyAllController/popup"));
			Assert.Equal("4", Field(Sent(LIST).Last(), "mate_list_type"));
			// The three loads are the initial one, AcceptTab and the reload after deny all.
			Assert.Equal(3, Sent(LIST).Count);
		}
	}
}
