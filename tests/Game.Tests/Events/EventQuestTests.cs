/*
 * Checks the event quest top scene: the map of spots and lines, which buttons show for a given
 * area, AP and open status, walking along the map, the AP recovery popup, the area clear and
 * lottery popups, the event end popup, the area list, the team popup, the status panel and the
 * banner carousel. StartQuest serves the top reply, optionally edited through its JSON, and loads
 * the scene for quest 5; Proceed serves a progress reply with the target spot and presses proceed.
 * Object paths are built from the constants below, all rooted at the top unit or the AP popup.
 */
using System.Collections.Generic;
using System.Linq;
using EventQuest;
using UnityEngine;
using Xunit;

namespace Game.Tests.Events
{
	public class EventQuestTests : EventTest
	{
		const string TOP = "quest_top_api";
		const string PROGRESS = "quest_area_progress_api";
		const string AP = "quest_action_strength_recovery_api";
		const string AP_POPUP = "UI Root/ActionPointRecoveryPopup/";
		const string UNIT = "UI Root/EventQuestTopUnit/";
		const string VIEW = UNIT + "topView/";
		const string MAP = VIEW + "mapManager/";
		const string STATUS = UNIT + "commonStatusView/";
		const string LIST = UNIT + "areaListView/";

		/// <summary>
		/// change edits the top reply's JSON before it is served; the user id 4711 set here
		/// reappears as ns=4711 in the web view URLs.
		/// </summary>
		void StartQuest(System.Action<LitJson.JsonData> change = null)
		{
			PlayerPrefs.SetString("dlap_uid", "4711");
			Serve(TOP, change);
			Load("EVENT_QUEST_TOP", new Dictionary<string, object> { { "quest_id", "5" } });
		}

		void Proceed(int toSpot, System.Action<LitJson.JsonData> change = null)
		{
			// current_spot_number in the progress reply is where the player icon walks; change is
			// applied after it.
			Serve(PROGRESS, data => { data["current_spot_number"] = toSpot; if (change != null) change(data); });
			Click(VIEW + "proceedAreaButton");
		}

		static bool Active(string path)
		{
			// A path counts as active when Shown finds an object there.
			return Shown(path) != null;
		}

		[Fact]
		public void TheTopShowsTheMapBonusBannerAndProceedWithItsStamina()
		{
			StartQuest();

			Assert.Equal("5", Field(Sent(TOP)[0], "quest_id"));
			Assert.True(Fetched("jewel.png"));
			Assert.True(Fetched("limited.png"));
			// Four spots give three lines, one between each neighbouring pair.
			Assert.Equal(new[] { "Spot_0", "Spot_1", "Spot_2", "Spot_3" }, Children(MAP + "spotRoot"));
			Assert.Equal(new[] { "Line_1", "Line_2", "Line_3" }, Children(MAP + "lineRoot"));
			Assert.Equal("x2", Text(MAP + "spotRoot/Spot_1/itemContainer/itenNumLabel"));
			Assert.False(Active(VIEW + "bonusAreaLockSprite"));
			// The pattern accepts 2:00:00 down to 1:59:40, so the check holds if some seconds pass
			// before it runs.
			Assert.Matches("^(2:00:00|1:59:[45]\\d)$", Text(VIEW + "restTimer/timeLabel"));
			Assert.True(Active(VIEW + "bannerController"));
			Assert.Equal("Proceed (AP 10)", Text(VIEW + "proceedAreaButton/consumeStaminaLabel"));
			Assert.False(Active(VIEW + "selectAreaButton"));
			Assert.False(Active(VIEW + "apRecoveryButton"));
			Assert.False(Active(VIEW + "endEventContainer"));
			Assert.Equal("AP 40/50", Text(UNIT + "questStaminaLabel"));

			// Each info button opens a web view at its own page; the popup is destroyed and one
			// frame run so the next Popup() finds the new one.
			var pages = new[] { ("voteButton", "quest_vote_list"), ("howToPlayButton", "quest_user_setting_help"), ("rewardButton", "quest_reward_list"), ("rankingButton", "quest_ranking") };
			foreach (var page in pages)
			{
				Click(VIEW + page.Item1);
				Assert.Equal("https://game.example/webview/" + page.Item2 + ".php?ns=4711&pfid=2", WebViewUrl());
				Object.Destroy(Popup().gameObject);
				Frames(1);
			}
		}

		[Fact]
		public void TheTopButtonsFollowTheAreaApAndOpenStatus()
		{
			// StartQuest runs three times here; each call reloads the scene with a differently
			// edited reply.
			StartQuest(data => data["area_info"]["area_clear_flag"] = true);
			Assert.True(Active(VIEW + "selectAreaButton"));
			Assert.False(Active(VIEW + "proceedAreaButton"));

			// The AP recovery flag swaps proceed for the recovery button; bonus_flag false locks
			// the bonus area and hides its timer.
			StartQuest(data => { data["quest_common"]["ap_recovery_display_flag"] = true; data["quest_bonus_info"]["bonus_flag"] = false; });
			Assert.True(Active(VIEW + "apRecoveryButton"));
			Assert.False(Active(VIEW + "proceedAreaButton"));
			Assert.True(Active(VIEW + "bonusAreaLockSprite"));
			Assert.False(Active(VIEW + "restTimer"));

			// Open status 2 shows the end container and hides vote, team and all action buttons,
			// while ranking stays enabled.
			StartQuest(data => data["quest_common"]["quest_open_status"] = 2);
			Assert.True(Active(VIEW + "endEventContainer"));
			Assert.False(Active(VIEW + "voteButton"));
			Assert.False(Active(VIEW + "proceedAreaButton") || Active(VIEW + "selectAreaButton") || Active(VIEW + "apRecoveryButton"));
			Assert.True(Shown(VIEW + "rankingButton").GetComponent<UIButton>().isEnabled);
			Assert.False(Active(STATUS + "teamSettingButton"));
		}

		[Fact]
		public void TheEndOfTheBonusCountdownReloadsTheTop()
		{
			// With one second left the countdown ends within 45 frames and asks for the top again,
			// answered by the second Serve.
			StartQuest(data => data["quest_bonus_info"]["limit_bonus_time"] = 1);
			Serve(TOP);

			Frames(45);

			Assert.Equal(2, Sent(TOP).Count);
		}

		[Fact]
		public void ProceedingWalksToTheRepliedSpotAndOffersApRecoveryThere()
		{
			StartQuest();

			// 90 frames let the walk finish before the checks.
			Proceed(2);
			Frames(90);

			Assert.Equal("5", Field(Sent(PROGRESS)[0], "quest_id"));
			// The icon ends on Spot_2, the item on Spot_1 is taken off the map, the tap blocker is
			// lifted and the recovery popup opens.
			Assert.Equal(Shown(MAP + "spotRoot/Spot_2").transform.localPosition, Shown(MAP + "playerIcon").transform.localPosition);
			Assert.False(Active(MAP + "spotRoot/Spot_1/itemContainer"));
			Assert.False(Active(UNIT + "tapBlocker"));
			Assert.False(Active(VIEW + "proceedAreaButton"));
			Assert.True(Active(VIEW + "apRecoveryButton"));
			Assert.NotNull(Find<ActionPointRecovery.ActionPointRecoveryPopupController>());
		}

		/// <summary>Proceeds to a stop short of the goal, where the AP recovery popup opens, and uses the item.</summary>
		void UseApItem(string item, string reply)
		{
			StartQuest();
			Proceed(2);
			Frames(90);
			Reply(AP, reply);
			// The row is chosen by its item name label, and Tap presses its Button_Use.
			Transform row = GameObject.Find(AP_POPUP + "panelUseItem/mainScroll/Grid").transform.Cast<Transform>().First(r => r.Find("Label_ItemName").GetComponent<UILabel>().text == item);
			Tap(row.Find("Button_Use"));
		}

		[Fact]
		public void AnItemUsedInTheApPopupRecoversApAndPutsProceedBack()
		{
			// The reply reuses the progress example's quest_common with stamina 13 and a cost of
			// 4, so the status reads AP 13/50 and proceed reads AP 4 afterwards.
			LitJson.JsonData common = Example(PROGRESS)["data"]["quest_common"];
			common["user_data"]["quest_stamina"] = 13;
			common["current_area_info"]["consume_stamina"] = 4;
			UseApItem("AP drink", Ok("{\"result\":true,\"name\":\"AP drink\",\"before_item_number\":2,\"after_item_number\":1,\"before_quest_stamina\":3,\"quest_common\":" + common.ToJson() + "}"));

			GameServer.ReceivedRequest sent = Assert.Single(Sent(AP));
			// The AP drink row sends type 1 and the quest id 5.
			Assert.Equal("1", Field(sent, "use_item_type_id"));
			Assert.Equal("5", Field(sent, "use_quest_id"));
			Assert.Equal("AP before: 3", Text(AP_POPUP + "panelRecovery/panelSuccess/labelBpBefore"));
			Assert.Equal("AP after: 13", Text(AP_POPUP + "panelRecovery/panelSuccess/labelBpAfter"));
			// Name, count before and count after, joined with spaces, give "AP drink held 2 1".
			Assert.Equal("AP drink held 2 1", Text(AP_POPUP + "panelRecovery/panelSuccess/panelItmePanel/labelHaveItemName") + " " + Text(AP_POPUP + "panelRecovery/panelSuccess/panelItmePanel/labelHaveCountBefore") + " " + Text(AP_POPUP + "panelRecovery/panelSuccess/panelItmePanel/labelHaveCountAfter"));
			Assert.Equal("AP 13/50", Text(UNIT + "questStaminaLabel"));
			Assert.Equal("Proceed (AP 4)", Text(VIEW + "proceedAreaButton/consumeStaminaLabel"));
			Assert.True(Active(VIEW + "proceedAreaButton"));

			Click(AP_POPUP + "panelRecovery/panelSuccess/buttonSuccessClose");
			Assert.Null(Find<ActionPointRecovery.ActionPointRecoveryPopupController>());
		}

		[Fact]
		public void AFailedApRecoveryShowsTheErrorAndItsShopButtonLeadsToTheShop()
		{
			// A result of false with err_str shows the error panel instead of the success panel.
			UseApItem("Crystals", Ok("{\"result\":false,\"err_str\":\"Not enough crystals.\"}"));

			// The Crystals row sends type 26.
			Assert.Equal("26", Field(Assert.Single(Sent(AP)), "use_item_type_id"));
			Assert.True(Active(AP_POPUP + "panelRecovery/panelError"));
			Assert.False(Active(AP_POPUP + "panelRecovery/panelSuccess"));
			Assert.Equal("Not enough crystals.", Text(AP_POPUP + "panelRecovery/panelError/labelErrorMessage"));

			// The error panel's shop button loads SHOP.
			Click(AP_POPUP + "panelRecovery/panelError/buttonShopRecovery");
			Assert.Equal("SHOP", Application.loadedLevelName);
		}

		[Fact]
		public void AGoalOpensTheAreaClearRewardsAndTheLotteryPopupWithItsBoxesDrinksAndTicket()
		{
			const string POPUP = VIEW + "eventQuestAreaClearView/rewardPopup/";
			StartQuest();

			// Spot 3 is the goal: after the walk the area clear popup shows first, then its button
			// leads to the lottery popup.
			Proceed(3);
			Frames(120);
			Assert.Equal("Area clear", PopupText("TitleLabel"));
			Assert.Equal("Gems x5", PopupText("BodyLabel"));

			Click("Button_1");
			Frames(240);
			// Each box and its background sprite are named from the rarity in the reply: rare 3
			// with a shine for the first box, then 1 and 2.
			Assert.Equal("object_battle_treasure_box_rare_3", Shown(POPUP + "spriteFirstTresureBox").GetComponent<UISprite>().spriteName);
			Assert.Equal("object_battle_treasure_box_shine_rare_3", Shown(POPUP + "spriteFirstBg").GetComponent<UISprite>().spriteName);
			Assert.Equal("object_battle_treasure_box_rare_1", Shown(POPUP + "spriteSecondTresureBox").GetComponent<UISprite>().spriteName);
			Assert.Equal("object_battle_treasure_box_rare_2", Shown(POPUP + "spriteThirdTresureBox").GetComponent<UISprite>().spriteName);
			Assert.True(Fetched("1001_thumb_square.png"));
			Assert.True(Fetched("gem.png"));
			Assert.True(Fetched("31_accessory.png"));
			Assert.True(Fetched("drink.png"));
			Assert.True(Fetched("craft_7.png"));
			Assert.Equal(2, Shown(POPUP + "grid_reward").transform.childCount);
			Assert.Equal("Queen ticket x1", Text(POPUP + "getQueenTicketLabe"));
			Assert.Equal("Limited: 30 players", Text(POPUP + "limitedMemberCountLabel"));
			Assert.Equal("Effect: x2", Text(POPUP + "limitedEffectDetailLabel"));

			// Closing the lottery popup hides it and the Complete popup follows.
			Click(POPUP + "okButton");
			Assert.False(Active(POPUP));
			Assert.Equal("Complete", PopupText("TitleLabel"));
		}

		[Fact]
		public void WithoutLotteryTheClearPopupsEndWithTheBonusAreaAndTheTopReloads()
		{
			StartQuest();

			// With no lottery, drink or ticket reward the lottery popup is skipped; the limited
			// bonus area adds its player limit and extra time to the last popup.
			Proceed(3, data =>
			{
				data["result_reward_info"]["lot_reward"] = null;
				data["result_reward_info"]["drink_reward"] = null;
				data["result_reward_info"]["queen_ticket_reward"] = null;
				data["bonus_area_info"]["limited_flag"] = true;
				data["bonus_area_info"]["limited_member_count"] = 50;
				data["bonus_area_info"]["limited_add_time"] = "1h";
			});
			Frames(120);
			Click("Button_1");
			Assert.Equal("Complete", PopupText("TitleLabel"));
			Click("Button_1");
			Assert.Equal("Bonus area", PopupText("TitleLabel"));
			// The limit line is built from limited_member_count 50 and limited_add_time "1h".
			Assert.Equal("The bonus area is open. Time: 24h\nLimited to 50 players, +1h", PopupText("BodyLabel"));
			// The top is not reloaded until the last popup is closed.
			Assert.Equal(1, Sent(TOP).Count);

			Click("Button_1");

			Assert.Null(Popup());
			Assert.Equal(2, Sent(TOP).Count);
			Assert.False(Active(VIEW + "eventQuestAreaClearView"));
		}

		[Fact]
		public void AClosedQuestShowsTheEventEndPopupThatReloadsOrLeavesForHome()
		{
			StartQuest();

			// Status 2 shows the end popup; its OK reloads the top, and the served top puts the
			// icon back on Spot_0.
			Proceed(2, data => data["quest_common"]["quest_open_status"] = 2);
			Assert.Equal("Event over", PopupText("TitleLabel"));
			Assert.Equal("This quest event has ended.", PopupText("BodyLabel"));
			Click("Button_1");
			Assert.Equal(2, Sent(TOP).Count);
			Assert.Equal(Shown(MAP + "spotRoot/Spot_0").transform.localPosition, Shown(MAP + "playerIcon").transform.localPosition);

			// Status 3 shows the popup again, but its OK leaves for HOME.
			Proceed(2, data => data["quest_common"]["quest_open_status"] = 3);
			Click("Button_1");
			Assert.Equal("HOME", Application.loadedLevelName);
		}

		[Fact]
		public void TheAreaListShowsItsCellsAndConfirmSelectsTheArea()
		{
			// area_list_display_flag is set so the select button opens the area list.
			StartQuest(data => data["area_list_display_flag"] = true);

			Click(VIEW + "selectAreaButton");
			Transform grid = Shown(LIST + "listGrid").transform;
			Transform forest = grid.GetChild(0), harbor = grid.GetChild(1);
			// Each cell shows number, name and AP cost, a clear or new mark, and one ornament in
			// its grid.
			Assert.Equal("1", Label(forest, "areaNumberLabel"));
			Assert.Equal("Forest", Label(forest, "areaNameLabel"));
			Assert.Equal("5", Label(forest, "areaConsumeStaminaLabel"));
			Assert.True(forest.Find("clearMark").gameObject.activeSelf);
			Assert.False(forest.Find("newMark").gameObject.activeSelf);
			Assert.Equal(1, forest.Find("ornamentGrid").childCount);
			Assert.True(harbor.Find("newMark").gameObject.activeSelf);
			Assert.False(harbor.Find("clearMark").gameObject.activeSelf);

			// The select button opens a confirm popup for that area; OK sends the select request,
			// closes the list and reloads the top.
			Tap(harbor.Find("selectButton"));
			Assert.Equal("Area 2", Text(LIST + "areaConfirmPopup/areaNumberLabel"));
			Assert.Equal("Harbor", Text(LIST + "areaConfirmPopup/areaNameLabel"));
			Serve("quest_area_select_api");
			Click(LIST + "areaConfirmPopup/okButton");
			Frames(10);

			// The area id sent, 12, comes from the reply and is not the displayed area number 2.
			Assert.Equal("12", Field(Sent("quest_area_select_api")[0], "area_id"));
			Assert.Equal("5", Field(Sent("quest_area_select_api")[0], "quest_id"));
			Assert.False(Active(LIST));
			Assert.Equal(2, Sent(TOP).Count);
		}

		[Fact]
		public void TheGroupButtonSendsTheQuestAndShowsTheGroups()
		{
			StartQuest(data => data["area_list_display_flag"] = true);
			Click(VIEW + "selectAreaButton");
			Serve("quest_area_group_list_api");

			// The group button sends the quest id and fills a grid with AreaGroup_n rows.
			Click(LIST + "areaGroupButton");

			Assert.Equal("5", Field(Sent("quest_area_group_list_api")[0], "quest_id"));
			Assert.Equal("Chapter 1", Text(LIST + "areaGroupController/listGrid/AreaGroup_1/Label_GroupName"));
			Assert.Equal("Chapter 2", Text(LIST + "areaGroupController/listGrid/AreaGroup_2/Label_GroupName"));
		}

		[Fact]
		public void TheBackButtonClosesTheAreaListBeforeLeavingForHome()
		{
			StartQuest(data => data["area_list_display_flag"] = true);
			Click(VIEW + "selectAreaButton");

			// The first back press closes only the open list; the second leaves for HOME.
			Click(UNIT + "headerView/backButton");
			Assert.False(Active(LIST));
			Assert.Equal("EVENT_QUEST_TOP", Application.loadedLevelName);

			Click(UNIT + "headerView/backButton");
			Assert.Equal("HOME", Application.loadedLevelName);
		}

		[Fact]
		public void TheStatusAndHeaderShowTheCommonDataAndTheTicketsFollowThePage()
		{
			StartQuest();

			// The early reward timer accepts 1:00:00 down to 0:59:40, leaving room for seconds
			// spent loading.
			Assert.Matches("^(1:00:00|0:59:[45]\\d)$", Text(STATUS + "earlyRewardContainer/earlyRewardRestTimer/timeLabel"));
			Assert.Equal("2", Text(STATUS + "currentAreaNumber"));
			Assert.Equal("Harbor", Text(STATUS + "currentAreaName"));
			Assert.Equal("AP recovery: 12", Text(STATUS + "currentApRecoveryLabel"));
			Assert.Equal("Tickets: 3", Text(STATUS + "currentVoteTicketLabel"));
			Assert.Equal("Team: Main team", Text(STATUS + "currentTeamLabel"));
			Assert.Equal("4", Text(STATUS + "countOrnamentType1"));
			Assert.Equal("1", Text(STATUS + "countOrnamentType2"));
			Assert.True(Active(STATUS + "teamSettingButton"));
			Assert.Equal("Open: 5/1 - 5/14", Text(UNIT + "headerView/eventDateLabel"));
			Assert.True(Fetched("quest_title_top.png"));

			// The vote page reports a ticket count through an EventQuest message, and the status
			// label follows it.
			Click(VIEW + "voteButton");
			Find<WebViewObject>().ReceiveMessage("EventQuest&ticket_count=7");
			Assert.Equal("Tickets: 7", Text(STATUS + "currentVoteTicketLabel"));
		}

		[Fact]
		public void TheTeamPopupListsTheDecksAndOkSelectsTheChosenOne()
		{
			const string TEAM = STATUS + "teamSettingController/";
			const string DECKS = TEAM + "selfDeckController/deckGrid/";
			StartQuest();

			// Deck_1 starts selected; choosing Deck_2 moves the selection and shows its name and
			// leader skill, and OK sends deck 2 and closes the popup.
			Click(STATUS + "teamSettingButton");
			Assert.Equal("Main team", Text(DECKS + "Deck_1/Label_DeckName"));
			Assert.Equal("Total HP 900", Text(DECKS + "Deck_2/Label_TotalHp"));
			Assert.True(Active(DECKS + "Deck_1/Sprite_Selected"));

			Click(DECKS + "Deck_2");
			Assert.Equal("Second team", Text(TEAM + "selfDeckController/deckNameLabel"));
			Assert.Equal("Guard", Text(TEAM + "selfDeckController/leaderSkillLabel"));
			Assert.False(Active(DECKS + "Deck_1/Sprite_Selected"));
			Serve("quest_deck_select_api");
			Click(TEAM + "okButton");

			Assert.Equal("2", Field(Sent("quest_deck_select_api")[0], "deck_id"));
			Assert.Equal("5", Field(Sent("quest_deck_select_api")[0], "quest_id"));
			Assert.False(Active(TEAM));
		}

		[Fact]
		public void TheMapShowsEachSpotTypeItsItemAndLinesBetweenTheSpots()
		{
			StartQuest(data =>
			{
				data["quest_bonus_info"]["bonus_flag"] = false;
				// An item_type 2 item shows a treasure box without a count label, and its image is
				// fetched.
				data["area_info"]["area_spot_list"][2]["item_info"] = LitJson.JsonMapper.ToObject("{\"item_type\":2,\"item_num\":1,\"image_file_name\":\"box.png\"}");
			});

			// Spot bases follow the spot's type: start, normal, boss and goal here.
			Assert.True(Active(MAP + "spotRoot/Spot_0/spotStartBase"));
			Assert.False(Active(MAP + "spotRoot/Spot_0/spotNormalBase"));
			Assert.True(Active(MAP + "spotRoot/Spot_1/spotNormalBase"));
			Assert.True(Active(MAP + "spotRoot/Spot_2/spotBossBase"));
			Assert.True(Active(MAP + "spotRoot/Spot_3/spotGoalBase"));
			Assert.True(Active(MAP + "spotRoot/Spot_1/itemContainer/itemTexture"));
			Assert.False(Active(MAP + "spotRoot/Spot_1/itemContainer/treasureBoxTexture"));
			Assert.True(Active(MAP + "spotRoot/Spot_2/itemContainer/treasureBoxTexture"));
			Assert.False(Active(MAP + "spotRoot/Spot_2/itemContainer/itenNumLabel"));
			Assert.True(Fetched("box.png"));
			Assert.Equal(new Vector3(360, 120, 0), Shown(MAP + "spotRoot/Spot_3").transform.localPosition);
			Assert.Equal(120, Shown(MAP + "lineRoot/Line_1/line").GetComponent<UISprite>().height);
			Assert.Equal(169, Shown(MAP + "lineRoot/Line_2/line").GetComponent<UISprite>().height);
			// Line_2 sits at Spot_1, so each line starts at the spot before it, and its sprite
			// height follows the distance to the next spot.
			Assert.Equal(Shown(MAP + "spotRoot/Spot_1").transform.localPosition, Shown(MAP + "lineRoot/Line_2").transform.localPosition);
		}

		[Fact]
		public void TheBannerCarouselMovesToTheNextBanner()
		{
			const string BANNER = VIEW + "bannerController/";
			// A second banner gives two carousel dots, the first one on.
			StartQuest(data => data["banner_info"].Add(LitJson.JsonMapper.ToObject("{\"image_path\":\"banner2.png\",\"transit_url\":\"\"}")));
			Assert.Equal("object_carousel_on", Shown(BANNER + "carouselGrid/0").GetComponent<UISprite>().spriteName);
			Assert.Equal("object_carousel_off", Shown(BANNER + "carouselGrid/1").GetComponent<UISprite>().spriteName);

			// After 110 frames the carousel has moved: the second dot is on and its banner image
			// is fetched.
			Frames(110);

			Assert.Equal("object_carousel_off", Shown(BANNER + "carouselGrid/0").GetComponent<UISprite>().spriteName);
			Assert.Equal("object_carousel_on", Shown(BANNER + "carouselGrid/1").GetComponent<UISprite>().spriteName);
			Assert.True(Fetched("banner2.png"));
		}

		static string Label(Transform cell, string name)
		{
			return cell.Find(name).GetComponent<UILabel>().text;
		}

		/// <summary>
		/// Names of the children under the shown object, in child order.
		/// </summary>
		static string[] Children(string path)
		{
			Transform parent = Shown(path).transform;
			return Enumerable.Range(0, parent.childCount).Select(i => parent.GetChild(i).name).ToArray();
		}
	}
}
