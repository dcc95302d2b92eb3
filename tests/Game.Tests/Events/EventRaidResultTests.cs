/*
 * Tests the raid boss result screen. Each test plays a result battle from the raid top with the
 * boss hp set to 0, then drives the result unit by tapping, clicking and advancing frames.
 * PlayResult lets a test edit the play reply, and Plain strips the effect flags, level-up info and
 * reward list so that Skip reaches the exit buttons at once. The tests check the labels, the order
 * of the reward popups, and the scene and request each exit leads to.
 */
using System.Collections.Generic;
using EventRaidBattle;
using LitJson;
using UnityEngine;
using Xunit;

namespace Game.Tests.Events
{
	public class EventRaidResultTests : EventTest
	{
		/// <summary>
		/// The same name is used to serve the play reply and to read back the request that was
		/// sent.
		/// </summary>
		const string PLAY_API = "raid_battle_play_api";

		/// <summary>From the raid top, a defeated boss's result battle is played.</summary>
		void PlayResult(System.Action<JsonData> change = null)
		{
			// The top reply reports the enemy hp as 0, so the boss counts as defeated when the top
			// loads.
			Serve("raid_top_api", data => data["enemy_info"]["hp"] = 0);
			Load("EVENT_RAID_TOP", new Dictionary<string, object> { { "raid_id", "4" } });
			// The play reply is set up before the click that sends the play request, and change is
			// passed on as given, null included.
			Serve(PLAY_API, change);
			Click("UI Root/EventRaidTopUnit/topView/restartBattleButton");
		}

		static string Text(Transform result, string child)
		{
			// Transform.Find returns null for a missing child, so a wrong path throws here and
			// fails the test.
			return result.Find(child).GetComponent<UILabel>().text;
		}

		static bool On(Transform result, string child)
		{
			// activeInHierarchy is false when any parent is inactive, so this checks whether the
			// child is actually shown, not only its own flag.
			return result.Find(child).gameObject.activeInHierarchy;
		}

		[Fact]
		public void TheResultRevealsThePointsLevelsUpAndWalksThroughItsRewardsToTheExits()
		{
			PlayResult();
			// The restart button on the top sends play_type 4, unlike the 1 and 2 sent from the
			// battle confirm popup in the other tests.
			Assert.Equal("4", Field(Sent(PLAY_API)[0], "play_type"));
			// The labels below are checked only after 260 frames have run.
			Frames(260);
			Transform result = Find<EventRaidBossResultUnit>().transform;

			Assert.Equal("Dr. Vile", Text(result, "labelTitle"));
			Assert.Equal("Research pt earned", Text(result, "pointNameLabel"));
			Assert.Equal("Damage 1500", Text(result, "labelTotalDamage"));
			Assert.Equal("Damage bonus 100", Text(result, "labelDamage"));
			Assert.Equal("50 pt", Text(result, "labelDiscoverer"));
			Assert.False(On(result, "objectTotalCrush"));
			Assert.Equal("Defeat bonus 200", Text(result, "labelCrush"));
			// The total of 350 equals 50 + 100 + 200 from the three bonus labels above.
			Assert.Equal("350 pt", Text(result, "labelTotalPoint"));
			Assert.Equal("EXP +40", Text(result, "label_exp"));
			// The third argument compares to 3 decimal places, so small float drift in the bar
			// value still passes.
			Assert.Equal(0.4f, result.Find("bar_exp").GetComponent<UIProgressBar>().value, 3);
			Assert.Equal("20", Text(result, "Label_Level"));
			Assert.Equal("-> 21", Text(result, "Label_Level_Rise"));
			Assert.Equal("48", Text(result, "Label_DeckCost"));
			Assert.Equal("", Text(result, "Label_DeckNumber_Rise"));

			// The rewards open one at a time: the level-up reward, then the raid reward, each
			// closed with OK before the next appears.
			Tap(result.Find("TouchScreen"));
			Assert.Equal("Level gems", Text("UI Root/GetItemEffect/labelName"));
			Click("UI Root/GetItemEffect/buttonOk");
			Frames(20);
			Assert.Equal("Raid reward", Text("UI Root/GetItemEffect/labelTitle"));
			Assert.Equal("Aya", Text("UI Root/GetItemEffect/labelName"));
			Click("UI Root/GetItemEffect/buttonOk");
			Frames(120);
			Assert.True(On(result, "memberPowerupPopup"));
			Tap(result.Find("TouchScreen"));
			Frames(120);
			// Each later tap on TouchScreen moves past one popup, with 120 frames between taps for
			// it to appear.
			Assert.Equal("BP drink", Text(result, "dropRewardPopup/rewardPopupController/rewardGrid/DropReward_0/Label_ItemName"));
			Tap(result.Find("TouchScreen"));

			// Once the last drop reward is tapped away, the win panel offers the exits for the
			// current area.
			Assert.True(On(result, "panelWin"));
			Assert.Equal("Lab 2", Text(result, "labelAreaName"));
			Serve("raid_area_select_api");
			Tap(result.Find("buttonBossSearch"));
			Assert.Equal("EVENT_RAID_TOP", Application.loadedLevelName);
			// Boss search sends the area id of the current area and reloads the raid top straight
			// into the encounter effect.
			Assert.Equal("2", Field(Sent("raid_area_select_api")[0], "area_id"));
			Assert.NotNull(Shown("UI Root/EventRaidTopUnit/encounterEffectView"));
		}

		/// <summary>
		/// Turns off the boss battle flag and removes the level-up info and reward list, so no
		/// level or reward popups appear after Skip.
		/// </summary>
		static void Plain(JsonData data)
		{
			data["perform_effects_flag_data"] = JsonMapper.ToObject("{\"boss_battle_flag\":false}");
			data["level_up_info"] = null;
			data["result_info"]["reward_list"] = null;
		}

		[Fact]
		public void SkipGoesStraightToTheWinExitsWithAFullBarWhenNoExpIsKnown()
		{
			PlayResult(Plain);
			Transform result = Find<EventRaidBossResultUnit>().transform;

			Tap(result.Find("Skip"));
			Assert.Equal("350 pt", Text(result, "labelTotalPoint"));
			// level_up_info is null, so the exp bar is shown full at exactly 1.
			Assert.Equal(1f, result.Find("bar_exp").GetComponent<UIProgressBar>().value);
			Assert.Equal("Lab 2", Text(result, "labelAreaName"));
			Serve("raid_area_list_api");
			Tap(result.Find("buttonArea"));

			Assert.Equal("4", Field(Sent("raid_area_list_api")[0], "raid_id"));
			Assert.Equal("Lab 1", Text("UI Root/EventRaidTopUnit/areaListView/listGrid/Area_1/Label_AreaName"));
		}

		[Fact]
		public void ALostBattleLeadsBackToTheRaidTop()
		{
			// A result of 2 makes the battle lost, and the mob buttons are shown in place of the
			// win exits.
			PlayResult(data => { Plain(data); data["result_info"]["result"] = 2; });
			Transform result = Find<EventRaidBossResultUnit>().transform;

			Tap(result.Find("Skip"));
			Tap(result.Find("buttonPositiveMob"));

			Assert.Equal("EVENT_RAID_TOP", Application.loadedLevelName);
			// Index 1 is the reload, because PlayResult already sent the first top request.
			Assert.Equal("4", Field(Sent("raid_top_api")[1], "raid_id"));
			Assert.NotNull(Shown("UI Root/EventRaidTopUnit/topView"));
		}

		[Fact]
		public void ABossBattleListsTheHelpersAndARareBossLeadsToItsEncounter()
		{
			PlayResult(data =>
			{
				// With both flags set, the helpers are listed and the rare boss encounter is
				// offered after Skip.
				data["perform_effects_flag_data"] = JsonMapper.ToObject("{\"boss_battle_flag\":true,\"rare_boss_flag\":true}");
				data["level_up_info"] = null;
				data["result_info"]["reward_list"] = null;
			});
			Transform result = Find<EventRaidBossResultUnit>().transform;
			Assert.Equal("Yui", Text(result, "supportController/supportGrid/Support_0/Label_UserName"));
			Assert.Equal("Damage 700", Text(result, "supportController/supportGrid/Support_0/Label_Damage"));
			Assert.False(On(result, "Label_NoSupport"));

			Tap(result.Find("Skip"));
			Assert.True(On(result, "touchScreen"));
			Assert.False(On(result, "panelFinish"));
			// The rare boss effect shows its name and level while the scene is still BATTLE. The
			// boss list reply has to be served before the frames run, because the top sends that
			// request once it has loaded.
			Tap(result.Find("buttonPositiveUnder"));
			Assert.Equal("Dr. Rare", Text(result, "resultEffect/bossNameLabel"));
			Assert.Equal("Lv.30", Text(result, "resultEffect/bossLevelLabel"));
			Assert.Equal("BATTLE", Application.loadedLevelName);
			Serve("raid_boss_list_api");
			Frames(160);

			Assert.Equal("EVENT_RAID_TOP", Application.loadedLevelName);
			Assert.Equal("9100", Field(Sent("raid_boss_list_api")[0], "enemy_user_id"));
			Assert.Equal("Dr. Vile", Text("UI Root/EventRaidTopUnit/encounterView/bossNameLabel"));
		}
	}
}
