/*
 * Tests the raid top scene and its sub-views: the area list, encounter, encounter effect, rescue
 * list, battle confirm popup, header and status panel. StartRaid saves a user id in PlayerPrefs,
 * serves the top reply with an optional edit, and loads the scene with raid_id 4 added to any
 * scene parameters. That id and user id come back in the request fields and web view URLs that the
 * tests check. Tests serve the replies for the requests a click will send before making the click,
 * then check request fields, labels and which objects are shown. The path constants build
 * hierarchy paths under the top unit.
 */
using System.Collections.Generic;
using System.Linq;
using LitJson;
using UnityEngine;
using Xunit;

namespace Game.Tests.Events
{
	public class EventRaidTests : EventTest
	{
		const string TOP_API = "raid_top_api";
		const string PLAY_API = "raid_battle_play_api";
		/// <summary>
		/// Each path ends in a slash so that a child name can be added directly, and TOP, STATUS
		/// and HEADER all build on UNIT.
		/// </summary>
		const string UNIT = "UI Root/EventRaidTopUnit/";
		const string TOP = UNIT + "topView/";
		const string STATUS = UNIT + "BaseUiPanel/EventRaidCommonStatusView/";
		const string HEADER = UNIT + "BaseUiPanel/EventRaidHeaderView/";

		void StartRaid(System.Action<JsonData> change = null, Dictionary<string, object> sceneParams = null)
		{
			// This uid comes back as the ns query value in the web view URLs checked below.
			PlayerPrefs.SetString("dlap_uid", "4711");
			Serve(TOP_API, change);
			// A null argument becomes an empty dictionary. A dictionary the caller passes in is
			// changed in place, with its raid_id set to "4".
			sceneParams = sceneParams ?? new Dictionary<string, object>();
			sceneParams["raid_id"] = "4";
			Load("EVENT_RAID_TOP", sceneParams);
		}

		static bool Active(string path)
		{
			// A path counts as active exactly when Shown returns something for it.
			return Shown(path) != null;
		}

		[Fact]
		public void TheTopSendsTheRaidAndShowsPointsBossesBannersAndButtons()
		{
			StartRaid();

			Assert.Equal("4", Field(Sent(TOP_API)[0], "raid_id"));
			Assert.Equal("Research pt to exchange", Text(TOP + "pointNameLabel"));
			Assert.Equal("35", Text(TOP + "gachaPointLabel"));
			Assert.True(Fetched("1001_chara_full.png"));
			Assert.True(Fetched("raid_bg.png"));
			// The background must also be written under DataPath, not only requested.
			Assert.True(System.IO.File.Exists(System.IO.Path.Combine(DataPath, "raid_bg.png")));
			Assert.True(Active(TOP + "rescueBadge"));
			Assert.Equal("Dr. Vile", Text(TOP + "myBossView/bossNameLabel"));
			Assert.Equal("Dr. Grim", Text(TOP + "rescuingCellListView/cellGrid/RescuingBoss_0/bossNameLabel"));
			Assert.True(Active(TOP + "bannerController"));
			Assert.True(Active(TOP + "restartBattleButton"));
			Assert.False(Active(TOP + "recoverBpButton"));
			Assert.False(Active(TOP + "selectAreaButton"));
			Assert.True(Active(TOP + "specialRescueButton"));
			Assert.True(Active(TOP + "howToPlayButton"));
			Assert.True(Active(TOP + "rescueListButton"));
			Assert.False(Active(TOP + "eventFriendButton"));
		}

		[Fact]
		public void TheTopDownloadsItsImagesOnceAndAMissingImageGivesOnePopup()
		{
			StartRaid();
			// Only one request for the background is made during the first load.
			Assert.Equal(1, Server.Received.Count(r => r.Path.EndsWith("raid_bg.png")));

			// Pointing the background at a file that does not exist must give exactly one error
			// popup, not one per failed step.
			StartRaid(data => data["raid_common"]["bg_image_file_name"] = "/raid_bg_missing.webp");
			Assert.Single(Object.FindObjectsOfType<ScriptPopupController>());
			Assert.Equal("Connection error", PopupText("TitleLabel"));
		}

		[Fact]
		public void AnEventClosedForAllShowsTheEndPopupAndGoesHome()
		{
			// Open status 3 ends the event for everyone, and the popup's single button leads to
			// HOME.
			StartRaid(data => data["raid_common"]["raid_open_status"] = 3);

			Assert.Equal("Event over", PopupText("TitleLabel"));
			Assert.Equal("This raid event has ended.", PopupText("BodyLabel"));
			Click("Button_1");

			Assert.Equal("HOME", Application.loadedLevelName);
		}

		[Fact]
		public void AnAutomaticStoryPlaysBeforeTheTopAndComesBackToIt()
		{
			// story holds the parameters the top passes to STORY_ENGINE.
			var story = Capture("STORY_ENGINE");

			// Story play type 99 runs the story as soon as the top loads, before any view is
			// shown.
			StartRaid(data => data["story_info"] = JsonMapper.ToObject("{\"story_play_type\":99,\"special_story_id\":7}"));

			Assert.Equal(7, story["story_id"]);
			Assert.Equal(1, story["story_type"]);
			Assert.Equal("EVENT_RAID_TOP", story["next_scene"]);
			// The return parameters carry raid_id as the long 4, not the string "4" that StartRaid
			// put into the scene parameters.
			Assert.Equal(4L, ((Dictionary<string, object>)story["next_scene_params"])["raid_id"]);
		}

		[Fact]
		public void WithoutABossTheAreaButtonPlaysTheAreaListStoryAndComesBackToTheList()
		{
			var story = Capture("STORY_ENGINE");
			StartRaid(data =>
			{
				// With no enemy the restart button is hidden. Story play type 1 ties the story to
				// the area button, and its return parameters reopen the area list.
				data["enemy_info"] = null;
				data["story_info"] = JsonMapper.ToObject("{\"story_play_type\":1,\"special_story_id\":8}");
			});
			Assert.False(Active(TOP + "restartBattleButton"));

			Click(TOP + "selectAreaButton");

			Assert.Equal(8, story["story_id"]);
			var back = (Dictionary<string, object>)story["next_scene_params"];
			Assert.Equal("areaList", back["view"]);
			Assert.Equal(4L, back["raid_id"]);
		}

		[Fact]
		public void TheViewParameterOpensTheAreaListTheEncounterTheEffectOrAWebPage()
		{
			Serve("raid_area_list_api");
			StartRaid(null, new Dictionary<string, object> { { "view", "areaList" } });
			Assert.Equal("4", Field(Sent("raid_area_list_api")[0], "raid_id"));
			// The areaList view goes straight to the area list: no top request is sent and topView
			// stays hidden.
			Assert.Empty(Sent(TOP_API));
			Assert.False(Active(TOP));
			Assert.Equal("Lab 1", Text(UNIT + "areaListView/listGrid/Area_1/Label_AreaName"));

			Serve("raid_boss_list_api");
			StartRaid(null, new Dictionary<string, object> { { "view", "encounter" }, { "enemyUserId", "9001" } });
			Assert.Equal("9001", Field(Sent("raid_boss_list_api")[0], "enemy_user_id"));
			// Opening an encounter by enemy id sends first_encount_flag as False.
			Assert.Equal("False", Field(Sent("raid_boss_list_api")[0], "first_encount_flag"));
			Assert.Equal("Dr. Vile", Text(UNIT + "encounterView/bossNameLabel"));

			Serve("raid_area_select_api");
			StartRaid(null, new Dictionary<string, object> { { "view", "encounterEffect" }, { "areaId", "2" } });
			Assert.Equal("2", Field(Sent("raid_area_select_api")[0], "area_id"));
			Assert.True(Active(UNIT + "encounterEffectView"));

			// The webview view keeps the top shown and builds the page URL from the relative url,
			// the saved uid and pfid 2.
			StartRaid(null, new Dictionary<string, object> { { "view", "webview" }, { "url", "webview/raid_news.php" } });
			Assert.True(Active(TOP));
			Assert.Equal("https://game.example/webview/raid_news.php?ns=4711&pfid=2", WebViewUrl());
		}

		[Fact]
		public void TheAreaListLocksClosedAreasAndASearchPlaysTheEffectThenTheEncounter()
		{
			const string LIST = UNIT + "areaListView/listGrid/";
			Serve("raid_area_list_api");
			StartRaid(null, new Dictionary<string, object> { { "view", "areaList" } });
			Assert.False(Active(LIST + "Area_1/Sprite_Lock"));
			Assert.True(Active(LIST + "Area_2/Sprite_Lock"));
			// A locked area shows its lock sprite and has its button disabled, so it cannot be
			// clicked.
			Assert.False(Shown(LIST + "Area_2").GetComponent<UIButton>().isEnabled);
			Serve("raid_area_select_api");
			Serve("raid_boss_list_api");

			Click(LIST + "Area_1");
			Assert.Equal("1", Field(Sent("raid_area_select_api")[0], "area_id"));
			Assert.Equal("Lab 2", Text(UNIT + "encounterEffectView/areaNameLabel"));
			// Once the effect has run its 100 frames, the encounter is requested with enemy id 0
			// and first_encount_flag True, unlike the encounter opened by parameter.
			Frames(100);

			Assert.Equal("0", Field(Sent("raid_boss_list_api")[0], "enemy_user_id"));
			Assert.Equal("True", Field(Sent("raid_boss_list_api")[0], "first_encount_flag"));
			Assert.Equal("Dr. Vile", Text(UNIT + "encounterView/bossNameLabel"));
			Assert.False(Active(UNIT + "encounterEffectView"));
		}

		[Fact]
		public void ASearchThatFindsNoBossSaysSoAndReopensTheAreaList()
		{
			// A null encounter in the area select reply means the search found nothing.
			Serve("raid_area_select_api", data => data["encount_enemy_info"] = null);
			StartRaid(null, new Dictionary<string, object> { { "view", "encounterEffect" }, { "areaId", "2" } });
			Serve("raid_area_list_api");

			Click(UNIT + "encounterEffectView/skipButton");
			Assert.Equal("Nothing found", PopupText("TitleLabel"));
			Click("Button_1");

			// Closing that popup sends the area list request once, and no boss list request is
			// sent.
			Assert.Single(Sent("raid_area_list_api"));
			Assert.True(Active(UNIT + "areaListView"));
			Assert.Empty(Sent("raid_boss_list_api"));
		}

		[Fact]
		public void TheRescueListShowsTheRescuesAndACellOpensTheBattleConfirm()
		{
			StartRaid();
			Serve("raid_help_list_api");

			Click(TOP + "rescueListButton");

			Assert.Equal("4", Field(Sent("raid_help_list_api")[0], "raid_id"));
			Assert.Equal("Dr. Grim", Text(UNIT + "rescueListView/listGrid/RescueBoss_0/bossNameLabel"));
			Assert.False(Active(UNIT + "rescueListView/noRescueObject"));
			// Selecting a rescue cell opens the battle confirm for that boss, with its detail
			// button shown.
			Click(UNIT + "rescueListView/listGrid/RescueBoss_0/selectButton");
			Assert.Equal("Dr. Grim", Text(UNIT + "battleConfirmPopup/bossNameLabel"));
			Assert.True(Active(UNIT + "battleConfirmPopup/detailButton"));
		}

		[Fact]
		public void BattleStartSendsThePlayAndGoesToTheBattleWithTheReply()
		{
			StartRaid();
			Serve("raid_boss_list_api");
			Click(TOP + "restartBattleButton");
			Click(UNIT + "encounterView/battleButton");
			Assert.Equal("Your BP 3", Text(UNIT + "battleConfirmPopup/currentBpLabel"));
			Serve(PLAY_API);

			// A normal battle sends play_type 1 with deck 7 and the enemy id. The BATTLE scene is
			// then built from the play reply, and the result unit is placed under BattleManager.
			Click(UNIT + "battleConfirmPopup/normalBattleButton");

			GameServer.ReceivedRequest sent = Sent(PLAY_API)[0];
			Assert.Equal("7", Field(sent, "self_deck_id"));
			Assert.Equal("9001", Field(sent, "enemy_user_id"));
			Assert.Equal("1", Field(sent, "play_type"));
			Assert.Equal("4", Field(sent, "raid_id"));
			Assert.Equal("BATTLE", Application.loadedLevelName);
			Assert.Equal("Dr. Vile", Text("UI Root/BattleManager/parentObject/EventRaidBossResultUnit/labelTitle"));
		}

		[Fact]
		public void TimeUpCrushedAndOtherStatusesShowTheirPopupAndReloadTheTop()
		{
			StartRaid();
			Serve("raid_boss_list_api");
			Click(TOP + "restartBattleButton");
			// Each pair holds a request_status value and the popup title expected for it.
			var statuses = new[] { ("TIME_UP", "Time up"), ("CRUSH", "Defeated"), ("7", "Rescue full") };
			for (int i = 0; i < statuses.Length; i++)
			{
				Click(UNIT + "encounterView/battleButton");
				Serve(PLAY_API, data => data["request_status"] = statuses[i].Item1);
				Click(UNIT + "battleConfirmPopup/fullPowerBattleButton");
				// Every full power battle sends play_type 2, and each pass sends one play request,
				// so index i is the request from this pass.
				Assert.Equal("2", Field(Sent(PLAY_API)[i], "play_type"));
				Assert.Equal(statuses[i].Item2, PopupText("TitleLabel"));
				Click("Button_1");
				Assert.False(Active(UNIT + "battleConfirmPopup"));
				Assert.True(Active(TOP));
				// The initial load plus one reload per pass gives i + 2 top requests, so 2 after
				// the first pass.
				Assert.Equal(i + 2, Sent(TOP_API).Count);
				// Reopens the encounter for the next pass, because the popup sent the view back to
				// the top.
				Click(TOP + "restartBattleButton");
			}
		}

		[Fact]
		public void TheTopButtonsLeadToFriendsGachaSpecialRescueAndHelp()
		{
			StartRaid();
			Assert.False(Active(TOP + "eventFriendButton"));

			// display_mate_button adds the friend button, and this reply also hides the restart
			// button.
			StartRaid(data => data["display_mate_button"] = true);
			Assert.False(Active(TOP + "restartBattleButton"));
			Serve("raid_mate_list_api");
			Click(TOP + "eventFriendButton");
			Assert.Equal("FRIEND", Application.loadedLevelName);
			Assert.Equal("4", Field(Sent("raid_mate_list_api")[0], "raid_id"));

			StartRaid();
			Serve("raid_gacha_top_api");
			Click(TOP + "eventGachaButton");
			Assert.Equal("4", Field(Sent("raid_gacha_top_api")[0], "raid_id"));

			StartRaid();
			Serve("card_top_deck_api");
			Click(TOP + "specialRescueButton");
			Assert.Equal("CARD_DECK", Application.loadedLevelName);
			var deck = Find<AttachSceneController>().SceneParamSet;
			// The deck scene receives raid_only_deck as the string "true", cost_free as an empty
			// string and raid_id as the long 4.
			Assert.Equal("true", deck["raid_only_deck"]);
			Assert.Equal("", deck["cost_free"]);
			Assert.Equal(4L, deck["raid_id"]);

			StartRaid();
			Click(TOP + "howToPlayButton");
			Assert.Equal("https://game.example/webview/raid_user_setting_help.php?ns=4711&pfid=2&raid_id=4", WebViewUrl());
		}

		[Fact]
		public void TheRestartAndRecoverButtonsSwapAsBpRecovers()
		{
			JsonData reply = Example(TOP_API);
			// The user block replaces the sample one with 0 of 10 BP and a recovery time of 3, so
			// the top opens with the recover button in place of restart.
			reply["user"] = JsonMapper.ToObject("{\"tutorial\":99,\"battle_stamina\":0,\"battle_stamina_max\":10,\"battle_stamina_recovery_time\":3,\"max_battle_stamina_recovery_time\":30}");
			// The whole edited reply is set up with Reply before the scene loads.
			Reply(TOP_API, reply.ToJson());
			Load("EVENT_RAID_TOP", new Dictionary<string, object> { { "raid_id", "4" } });
			Assert.True(Active(TOP + "recoverBpButton"));
			Assert.False(Active(TOP + "restartBattleButton"));
			Assert.Equal("0/10", Text(STATUS + "bpBarController/barLabel"));
			// The pattern accepts 00:02 to 00:04, which allows for time passing between the reply
			// and the read.
			Assert.Matches("^00:0[234]$", Text(STATUS + "bpBarController/timeLabel"));

			Click(TOP + "recoverBpButton");
			Assert.NotNull(Find<BattlePointRecovery.BattlePointRecoveryPopupController>());

			// After 120 frames the BP has recovered and the two buttons have swapped back.
			Frames(120);
			Assert.True(Active(TOP + "restartBattleButton"));
			Assert.False(Active(TOP + "recoverBpButton"));
		}

		[Fact]
		public void TheHeaderAndStatusShowTheRaidDataAndTheirButtonsWork()
		{
			StartRaid();

			Assert.True(Fetched("eventraid_title_top.png"));
			Assert.Equal("Lab 2", Text(STATUS + "currentAreaLabel"));
			Assert.Equal("Next area reward: Lab 3 at 500 pt", Text(STATUS + "nextAreaRewardLabel"));
			Assert.Equal("80 to next level", Text(STATUS + "expBarController/barLabel"));
			// 80 to the next level matches a fill of 0.6, and BP 3 of 10 gives 3 / 10 = 0.3.
			Assert.Equal(0.6f, Shown(STATUS + "expBarController/barSprite").GetComponent<UISprite>().fillAmount, 3);
			Assert.Equal("3/10", Text(STATUS + "bpBarController/barLabel"));
			Assert.Equal(0.3f, Shown(STATUS + "bpBarController/barSprite").GetComponent<UISprite>().fillAmount, 3);
			Assert.Equal("4", Text(STATUS + "bpRecoveryItemNumLabel"));
			Assert.Equal("420", Text(STATUS + "totalPointLabel"));
			Assert.Equal("1200", Text(STATUS + "userLevelLabel"));
			Assert.Equal("Next reward at 80: Gems x5", Text(STATUS + "nextPointRewardLabel"));
			Assert.Equal("Early reward at 1000", Text(STATUS + "earlyRewardContainer/earlyRewardRestPointLabel"));
			// The early reward timer passes at 1:30:00 or any value down to 1:29:40, so up to 20
			// seconds may have gone by before it is read.
			Assert.Matches("^(1:30:00|1:29:[45]\\d)$", Text(STATUS + "earlyRewardContainer/earlyRewardRestTimer/timeLabel"));
			Assert.True(Active(STATUS + "rewardBadge"));

			Serve("raid_ranking_api");
			Click(HEADER + "rankingButton");
			Assert.Equal("4", Field(Sent("raid_ranking_api")[0], "raid_id"));
			Assert.Equal("Rank 12", Text(UNIT + "BaseUiPanel/EventRaidRankingPopup/selfRankingLabel"));
			Assert.Equal("Mio", Text(UNIT + "BaseUiPanel/EventRaidRankingPopup/rankingGrid/Rank_1/Label_UserName"));
			Click(UNIT + "BaseUiPanel/EventRaidRankingPopup/closeButton");

			Serve("raid_help_list_api");
			Click(TOP + "rescueListButton");
			// The rescue list hides the early reward container, and its text must not appear
			// anywhere on the screen.
			Assert.False(Active(STATUS + "earlyRewardContainer"));
			Assert.DoesNotContain("Early reward", Host.Program.Screen());
			// Back first returns from the rescue list to the top within the same scene, and a
			// second back leaves for HOME.
			Click(HEADER + "backButton");
			Assert.True(Active(TOP));
			Assert.Equal("EVENT_RAID_TOP", Application.loadedLevelName);
			Click(HEADER + "backButton");
			Assert.Equal("HOME", Application.loadedLevelName);
		}
	}
}
