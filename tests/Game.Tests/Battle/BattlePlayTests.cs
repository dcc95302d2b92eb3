/*
 * Tests of battle playback. They cover a training battle started from the enemy list, the two skip
 * buttons, a failed turn check for each boss type, and the battle_skip preference. The main test
 * follows the report with Until from the start to the result screen, checking HP labels, the
 * damage pop-up and the gauge on the way. Its waits are met in the order the report plays.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests.Battle
{
	public class BattlePlayTests : BattleTest
	{
		const string Self = Effect + "/_BattleController/selfTeamContloller";
		const string Foe = Effect + "/_BattleController/enemyTeamContloller";

		/// <summary>
		/// Picks enemy 0 and presses start. The play argument is the reply for
		/// battle_training_play_api.
		/// </summary>
		void StartTraining(string play)
		{
			ReplyOk("battle_girls_list_api", GirlsList());
			ReplyOk("battle_training_play_api", play);
			LoadBattle();
			Click(Training + "/enemyListController/Grid_Enemy/0");
			Click(Training + "/startButton");
		}

		static string Hp(string team)
		{
			return Text(team + "/_HpContloller/_HP_Count");
		}

		/// <summary>The digits of the damage pop-up on the team, as shown.</summary>
		static string Damage(string team)
		{
			Transform root = GameObject.Find(team + "/_DamageContloller").transform;
			// Each digit sits in its own NumJump label, so the labels are joined in child order to
			// read "400".
			return string.Concat(root.gameObject.GetComponentsInChildren<NumJump>().Select(n => n.GetComponent<UILabel>().text));
		}

		[Fact]
		public void TheReportPlaysStepByStepWithGaugesAndDamageAndEndsInTheResult()
		{
			StartTraining(Play());
			Assert.Equal("Mio", Text(Effect + "/labelSelfUserName"));
			Assert.Equal("Kana Team", Text(Effect + "/labelEnemyDeckName"));

			// Worked numbers: the foe goes from 1000 to 600, giving a 400 pop-up and a gauge of
			// 600 / 1000 = 0.6, checked to three places. The own side goes from 1500 to 1200,
			// giving a 300 pop-up.
			Until(() => Shown(Self + "/_HpContloller/_HP_Count") && Hp(Self) == "1500", "the start");
			Assert.Equal("1000", Hp(Foe));
			Until(() => Shown(Effect + "/skillCutInContloller/_skillNameText"), "the leader skill");
			Until(() => Hp(Foe) == "600", "the own attack");
			Assert.Equal("Turn 1", Text(Effect + "/labelTurn"));
			Assert.Equal("400", Damage(Foe));
			Assert.Equal(0.6f, GameObject.Find(Foe + "/_HpContloller/_HP_Gauge").GetComponent<UISprite>().fillAmount, 3);
			Until(() => Hp(Self) == "1200", "the enemy attack");
			Assert.Equal("300", Damage(Self));
			UISprite sign = GameObject.Find(Effect + "/spriteResult").GetComponent<UISprite>();
			Until(() => sign.spriteName == "object_char_result_win", "the result sign");
			// The result sign must show before the result screen loads, and once the screen loads
			// the game unit is gone.
			Assert.Null(UnityEngine.Object.FindObjectOfType<BattleResult.BattleResultUnit>());

			Until(() => UnityEngine.Object.FindObjectOfType<BattleResult.BattleResultUnit>() != null, "the result screen");
			Assert.Null(UnityEngine.Object.FindObjectOfType<BattlePlay.BattleGameUnit>());
		}

		[Fact]
		public void SkipEndsThePlayAtOnceAndTheVsSkipOnlyTheVs()
		{
			StartTraining(Play());

			// The Skip under BGFront only ends the intro, so HP still reads its starting 1500 and
			// no result exists. The Skip under BGFrontRoot then ends the play.
			Click(Game + "/BGFront/Skip");
			Assert.Equal("1500", Hp(Self));
			Assert.Null(UnityEngine.Object.FindObjectOfType<BattleResult.BattleResultUnit>());

			Click(Game + "/BGFrontRoot/Skip");
			Assert.NotNull(UnityEngine.Object.FindObjectOfType<BattleResult.BattleResultUnit>());
		}

		[Fact]
		public void AFailedTurnCheckOfAGuerrillaBossShowsItsPopupAndLeavesForTheReturnScene()
		{
			ReplyOk("battle_guerrilla_list_api", BossList());
			// The play reply holds only the failed turn check and return_transit_scene. Button_1
			// on the popup is expected to load that scene, HOME.
			ReplyOk("battle_guerrilla_play_api", "{'turm_check':{'turm_result':false,'err_string':'The boss has gone.'},'return_transit_scene':'HOME'}");
			LoadBattle("type=GuerrillaBoss");

			Click(Boss + "/Start_Button");
			Assert.Equal("The battle cannot start", PopupText("TitleLabel"));
			Assert.Equal("The boss has gone.", PopupText("BodyLabel"));
			Assert.Null(UnityEngine.Object.FindObjectOfType<BattleResult.BattleResultUnit>());

			Click("Button_1");
			Assert.Equal("HOME", Application.loadedLevelName);
		}

		[Fact]
		public void AFailedTurnCheckOfAStoryBossPlaysOn()
		{
			ReplyOk("battle_boss_list_api", BossList());
			// The same failed check on a story boss gives no popup, and the battle screen comes up
			// as usual.
			ReplyOk("battle_boss_play_api", Play(",'turm_check':{'turm_result':false,'err_string':'x'}"));
			LoadBattle("type=StoryBoss");

			Click(Boss + "/Start_Button");

			Assert.Null(Popup());
			Assert.Equal("Mio", Text(Effect + "/labelSelfUserName"));
		}

		[Fact]
		public void WithBattleSkipSetAGirlsBattleGoesStraightToItsResult()
		{
			// With battle_skip set to "true", the play call is still sent exactly once, and the
			// result unit appears without playback.
			PlayerPrefs.SetString("battle_skip", "true");
			ReplyOk("battle_girls_list_api", GirlsList());
			ReplyOk("battle_girls_play_api", Play());
			LoadBattle();
			Click(Top + "/girlsBattleButton");
			Tap(Select + "/enemySelectController/gridEnemy/0");

			Click(Select + "/startButton");

			Assert.Single(Sent("battle_girls_play_api"));
			Assert.NotNull(UnityEngine.Object.FindObjectOfType<GirlsBattleResultUnit>());
		}
	}
}
