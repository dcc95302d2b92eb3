/*
 * Tests of where a battle result leads after its last taps. A result can return to the training
 * top, pass through a friend popup, go to the story map with or without a route, go home with a
 * web view, or go back to the history after a replay. Each test reaches the result through
 * BattleTest helpers and leaves it with TapToLeave. It then checks the loaded scene, the next
 * scene's parameters, the calls sent or a saved preference.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests.Battle
{
	public class BattleResultExitTests : BattleTest
	{
		const string Touch = Result + "/Panel_TouchScreen/TouchScreen";

		/// <summary>Taps the final screens until the scene or phase changes.</summary>
		static void TapToLeave(int taps = 2)
		{
			// Each tap waits for the tap screen, since it appears only after the result has
			// played. The default of two taps reaches the exit.
			for (int i = 0; i < taps; i++)
			{
				Until(() => Shown(Touch), "the tap screen");
				Click(Touch);
			}
		}

		[Fact]
		public void AfterTheLastTapsATrainingResultReturnsToTheTrainingTop()
		{
			TrainingResult(Play());

			TapToLeave();

			Assert.Equal("Training", NextSceneParams()["type"]);
			// Two girls list calls are expected: one at the battle load and one for the training
			// top on return.
			Assert.Equal(2, Sent("battle_girls_list_api").Count);
			Assert.NotNull(Object.FindObjectOfType<TrainingTop.TrainingTopUnit>());
		}

		[Fact]
		public void AFriendOfferOpensTheApplyPopupAndAfterItTheTapLeaves()
		{
			TrainingResult(Play(",'perform_effects_flag_data':{'can_be_friend_flag':true},'friend_request_info':{'dlap_uid':502,'last_name':'Rin'}"));
			Until(() => Shown(Touch), "the tap screen");

			// With a friend offer, the first tap opens the apply popup and hides the tap screen.
			// After Cancel, only one more tap is needed to leave.
			Click(Touch);
			Assert.True(Shown("UI Root/FriendPopupUnit/popupPanel/beforeActionView"));
			Assert.False(Shown(Touch));

			Click("UI Root/FriendPopupUnit/popupPanel/beforeActionView/cancelButton");
			Assert.Null(GameObject.Find("beforeActionView"));
			TapToLeave(1);
			Assert.Equal(2, Sent("battle_girls_list_api").Count);
		}

		[Fact]
		public void AClearedStoryBossLeavesForTheMapAtTheClearedRoute()
		{
			// Route 4 and spot 9 from clear_mission_info reach the map as routeId and spotId, with
			// view set to map.
			BossResult("StoryBoss", "battle_boss_play_api", Play(), "{'clear_mission_info':{'route_id':4,'spot_id':9}}");
			Assert.Equal("object_char_result_clear", GameObject.Find(Result + "/Panel_Result/Sprite_Result").GetComponent<UISprite>().spriteName);

			TapToLeave();

			Assert.Equal("STORY_MAP", Application.loadedLevelName);
			Dictionary<string, object> param = NextSceneParams();
			Assert.Equal("map", param["view"]);
			Assert.Equal(4, param["routeId"]);
			Assert.Equal(9, param["spotId"]);
		}

		[Fact]
		public void LeavingTheBattleThrowsNothing()
		{
			// Logged gathers what is written to the log during the whole flow, and that text must
			// not mention an Exception.
			string log = Logged(() =>
			{
				BossResult("StoryBoss", "battle_boss_play_api", Play(), "{'clear_mission_info':{'route_id':4,'spot_id':9}}");
				TapToLeave();
			});

			Assert.Equal("STORY_MAP", Application.loadedLevelName);
			Assert.DoesNotContain("Exception", log);
		}

		[Fact]
		public void AClearedStoryBossWithoutARouteKeepsItsSpotForTheMap()
		{
			// Without clear_mission_info, the map gets no parameters. story_info is saved instead
			// as JSON under PermanentMemory.MissionClearReleaseSpot.
			BossResult("StoryBoss", "battle_boss_play_api", Play(",'story_info':{'chapter_id':3,'spot_id':7}"), "{'x':0}");

			TapToLeave();

			Assert.Equal("STORY_MAP", Application.loadedLevelName);
			Assert.Null(NextSceneParams());
			Assert.Equal("{\"chapter_id\":3,\"spot_id\":7}", PlayerPrefs.GetString("PermanentMemory.MissionClearReleaseSpot"));
		}

		[Fact]
		public void AGuerrillaBossSentHomeTakesItsWebView()
		{
			// next_transit_scene selects HOME, and next_webview_url is passed on as
			// initial_webview_url.
			BossResult("GuerrillaBoss", "battle_guerrilla_play_api", Play(",'next_transit_scene':'HOME','next_webview_url':'https://game.example/event'"));

			TapToLeave();

			Assert.Equal("HOME", Application.loadedLevelName);
			Assert.Equal("https://game.example/event", NextSceneParams()["initial_webview_url"]);
		}

		[Fact]
		public void AReplayedBattleReturnsToTheHistory()
		{
			// All three replies share User and Menu. The history list is expected to be sent again
			// when the replay returns to it, still in the BATTLE scene.
			ReplyOk("battle_girls_list_api", GirlsList(), User, Menu);
			ReplyOk("battle_training_history_list_api", "{'battle_training_history_list':[{'battle_date':'12/01','battle_result_type':1,'self_info':{'player_name':'Mio'},'enemy_info':{'player_name':'Kana'},"
				+ "'battle_detail':{'battle_training_detail_id':9001,'total_turn_number':3}}]}", User, Menu);
			ReplyOk("battle_training_history_replay_api", Play(), User, Menu);
			LoadBattle();
			Click(Top + "/historyButton");
			Object.FindObjectOfType<BattleHistoryListObjectController>().SendMessage("OnClick");
			Click(History + "/Result_List_Panel/Replay_Button");
			Click(Game + "/BGFrontRoot/Skip");

			TapToLeave();

			Assert.Equal(2, Sent("battle_training_history_list_api").Count);
			Assert.NotNull(Object.FindObjectOfType<BattleHistoryUnit>());
			Assert.Equal("BATTLE", Application.loadedLevelName);
		}
	}
}
