/*
 * Drives the boss lobby that LoadBattle opens for the StoryBoss and GuerrillaBoss types by
 * replying to its list request, then reads labels, sprites and the requests sent. The type picks
 * the request family: battle_boss_* or battle_guerrilla_*. Start either sends the play request or
 * opens BP recovery, depending on the boss cost. Back takes its scene from the load parameters or
 * from return fields in the list reply; a guerrilla boss with neither reopens the battle top.
 */
using BattlePointRecovery;
using UnityEngine;
using Xunit;

namespace Game.Tests.Battle
{
	public class StoryBossTests : BattleTest
	{
		[Fact]
		public void TheLobbyShowsItsBossAndStartWithEnoughBpSendsTheBossPlay()
		{
			// The only difference from the next test is cost 10 against 11, so the BP check falls
			// between those two costs.
			ReplyOk("battle_boss_list_api", BossList(cost: 10));
			LoadBattle("type=StoryBoss");

			Assert.Equal("object_char_boss_battle", GameObject.Find(Boss + "/Sprite_Title").GetComponent<UISprite>().spriteName);
			Assert.Equal("Second Team", Text(Boss + "/Self_Deck/labelName"));
			Assert.Equal("HP 3750", Text(Boss + "/Label_Enemy_HP"));
			Assert.Equal(0.75f, GameObject.Find(Boss + "/barSprite").GetComponent<UISprite>().fillAmount);
			Assert.Equal("1:02:04 left", Text(Boss + "/Label_Enemy_LimitTime"));
			// Run(2) takes the countdown from 1:02:04 to 1:02:02, so the label is refreshed as
			// time passes rather than written once at load.
			Run(2);
			Assert.Equal("1:02:02 left", Text(Boss + "/Label_Enemy_LimitTime"));

			Click(Boss + "/Start_Button");

			GameServer.ReceivedRequest sent = Assert.Single(Sent("battle_boss_play_api"));
			// The three ids come from the lobby's reply: the player's deck 12, and the boss's user
			// 801 and deck 91.
			Assert.Equal("12", Field(sent, "self_deck_id"));
			Assert.Equal("801", Field(sent, "enemy_user_id"));
			Assert.Equal("91", Field(sent, "enemy_deck_id"));
		}

		[Fact]
		public void StartWithTooLittleBpOpensTheRecoveryPopupInstead()
		{
			ReplyOk("battle_boss_list_api", BossList(cost: 11));
			LoadBattle("type=StoryBoss");

			Click(Boss + "/Start_Button");

			Assert.Empty(Sent("battle_boss_play_api"));
			Assert.NotNull(Object.FindObjectOfType<BattlePointRecoveryPopupController>());
		}

		[Fact]
		public void TheExampleLobbySavesItsBannerInTheBossFolder()
		{
			Reply("battle_boss_list_api", System.IO.File.ReadAllText(System.IO.Path.Combine(Events.EventTest.Examples, "battle_boss_list_api.json")));
			LoadBattle("type=StoryBoss");

			// The banner is written some time after the load, so the test polls for the file
			// instead of checking once.
			Until(() => System.IO.File.Exists(System.IO.Path.Combine(DataPath, "boss", "banner_801.png")), "the banner in boss/");
		}

		[Fact]
		public void BackFromAStoryBossReturnsToItsSpotOnTheMap()
		{
			ReplyOk("battle_boss_list_api", BossList());
			LoadBattle("type=StoryBoss", "chapter_id=3", "spot_id=4");

			Click(Boss + "/Back_Button");

			Assert.Equal("STORY_MAP", Application.loadedLevelName);
			var param = NextSceneParams();
			Assert.Equal("StoryBoss", param["back_from"]);
			// chapter_id and spot_id go in as text and come back as long values.
			Assert.Equal(3L, param["chapter_id"]);
			Assert.Equal(4L, param["spot_id"]);
		}

		[Fact]
		public void AGuerrillaBossStartSendsTheGuerrillaPlay()
		{
			ReplyOk("battle_guerrilla_list_api", BossList());
			LoadBattle("type=GuerrillaBoss");

			Click(Boss + "/Start_Button");

			Assert.Single(Sent("battle_guerrilla_play_api"));
			Assert.Empty(Sent("battle_boss_play_api"));
		}

		[Fact]
		public void BackFromAGuerrillaBossWithoutAReturnSceneReopensTheBattleTop()
		{
			ReplyOk("battle_guerrilla_list_api", BossList());
			// Back with no return scene reopens the battle top, which asks for the girls list, so
			// that reply must be queued too.
			ReplyOk("battle_girls_list_api", GirlsList());
			LoadBattle("type=GuerrillaBoss");

			Click(Boss + "/Back_Button");

			Assert.Single(Sent("battle_girls_list_api"));
			Assert.NotNull(Object.FindObjectOfType<TrainingTop.TrainingTopUnit>());
		}

		[Fact]
		public void AGuerrillaBossReturningHomeHandsOverItsWebView()
		{
			ReplyOk("battle_guerrilla_list_api", BossList(extra: ",'return_transit_scene':'HOME','return_webview_url':'https://game.example/event'"));
			LoadBattle("type=GuerrillaBoss");

			Click(Boss + "/Back_Button");

			Assert.Equal("HOME", Application.loadedLevelName);
			Assert.Equal("https://game.example/event", NextSceneParams()["initial_webview_url"]);
		}
	}
}
