/*
 * Drives a training battle to its result screen with replies built by Points, then checks what the
 * result unit shows: the win or lose sign, the earned points and EXP, the EXP bar, the level-up
 * and class-up popups, the reward popup and the layout of the drops. Each test hands
 * TrainingResult a reply. It then waits frame by frame with Until for the next stage, because the
 * screen advances through timed steps that Skip and the touch screen can move on.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests.Battle
{
	public class BattleResultTests : BattleTest
	{
		const string Touch = Result + "/Panel_TouchScreen/TouchScreen";
		const string Skip = Result + "/Panel_Skip/Skip";
		const string Got = "UI Root/GetItemEffect";

		/// <summary>Points 30, 10, 0 and 120 EXP; 20 of a 100 rank before the battle.</summary>
		static string Points(string extra = "", int result = 1)
		{
			// The part of extra before '|' is spliced into result_display_info, and the part after
			// it goes at the top level after level_up_info. The default empty reward list is left
			// out when extra brings its own get_reward_list. For example, Points("|,'a':1") adds
			// nothing inside result_display_info and puts ,'a':1 at the end.
			return "{" + Report(result) + ",'result_display_info':{'result':" + result + ",'battle_name':'Training','get_appli_point':30,'get_gacha_point':10,'get_mission_point':0,"
				+ "'get_experience':120" + (extra.Contains("get_reward_list") ? "" : ",'get_reward_list':[]") + extra.Split('|')[0] + "},"
				+ "'level_up_info':{'before_change_experience':20,'before_change_next_rank_experience':80,'level_number':13,'level_rise_number':1,'reward_list':[{'item_type':'item','item_name':'Gem'}]}"
				+ (extra.Contains("|") ? extra.Split('|')[1] : "") + "}";
		}

		static float ExpBar()
		{
			return GameObject.Find(Result + "/parent_result/parent_exp/bar_exp").GetComponent<UIProgressBar>().value;
		}

		static string Sign()
		{
			return GameObject.Find(Result + "/Panel_Result/Sprite_Result").GetComponent<UISprite>().spriteName;
		}

		[Fact]
		public void AWonBattleRevealsItsSignPointsAndExpBar()
		{
			TrainingResult(Points());
			Assert.Equal("object_char_result_win", Sign());
			Assert.NotNull(GameObject.Find(Result + "/textureBackGround").GetComponent<UITexture>().mainTexture);

			Until(() => Shown(Result + "/parent_result/parent_exp/label_exp") && Text(Result + "/parent_result/parent_exp/label_exp") == "+120 EXP", "the exp");
			Assert.Equal("+30", Text(Result + "/parent_result/label_appli_point"));
			Assert.Equal("+10", Text(Result + "/parent_result/label_offer_point"));
			Assert.Equal("0", Text(Result + "/parent_result/label_mission_point"));
			// Waiting for the touch screen means the result has run to its end, so the bar holds
			// its final value: 0.4 agrees with Menu's 40 held out of 40 + 60.
			Until(() => Shown(Touch), "the end");
			Assert.Equal(0.4f, ExpBar(), 3);
		}

		[Fact]
		public void ALostBattleShowsTheLoseSign()
		{
			TrainingResult(Points(result: 2));

			Assert.Equal("object_char_result_lose", Sign());
		}

		[Fact]
		public void ALevelUpShowsItsPopupAndRewardThenTheClassUpAndSkipEndsAStepAtOnce()
		{
			TrainingResult(Points("|,'perform_effects_flag_data':{'up_level_flag':true,'up_class_flag':true},'battle_class_up_info':{'before_class':'C','after_class':'B','reward_list':[]}"));

			// Skip finishes the running step at once, so the EXP label and bar show their final
			// values right after the click.
			ClickShown(Skip);
			Assert.Equal("+120 EXP", Text(Result + "/parent_result/parent_exp/label_exp"));
			Assert.Equal(0.4f, ExpBar(), 3);

			Until(() => Shown(Result + "/LevelUpPopup"), "the level-up popup");
			Assert.Equal("12", Text(Result + "/LevelUpPopup/Label_Level"));
			Assert.Equal("-> 13", Text(Result + "/LevelUpPopup/Label_Level_Rise"));
			Click(Touch);
			Assert.Equal("Special bonus!", Text(Got + "/labelTitle"));
			Assert.Equal("Gem", Text(Got + "/labelName"));
			Click(Got + "/buttonOk");

			Until(() => Shown(Result + "/ClassUpPopup"), "the class-up popup");
			Assert.Equal("Class up! C -> B", Text(Result + "/ClassUpPopup/Label_Class"));
			Click(Touch);
			Assert.False(Shown(Result + "/ClassUpPopup"));
		}

		[Fact]
		public void DropsLieInRowsOfFiveAndANewCardShowsItsPopupAndDetail()
		{
			string items = string.Concat(Enumerable.Range(0, 6).Select(i => "{'item_type':'item','item_name':'Drop " + i + "'},"));
			TrainingResult(Points(",'get_reward_list':[" + items + "{'item_type':'card','card_id':210,'collect_id':55,'chara_comment':'Hello!'}]|"
				+ ",'card_detail_list':{'collect':{'55':{'collect_id':55,'card_id':210,'level':1,'total_current_level':40}},'items':{'210':{'card_id':210,'name':'Mio in blue','rare':4}},"
				+ "'battle_options':{'55':{'is_new_mark':true}}}"));
			ClickShown(Skip);

			Until(() => Shown(Got), "the new card");
			Transform panel = GameObject.Find(Result + "/panel_reward").transform;
			// There are seven rewards: the six drops and the card. X steps by 120 from -202 and
			// wraps after five, so the sixth and seventh start a second row 110 lower. X is
			// rounded because the layout gives floats.
			Assert.Equal(new[] { -202f, -82f, 38f, 158f, 278f, -202f, -82f }, panel.Cast<Transform>().Select(t => Mathf.Round(t.localPosition.x)));
			Assert.Equal(new[] { 47f, 47f, 47f, 47f, 47f, -63f, -63f }, panel.Cast<Transform>().Select(t => t.localPosition.y));
			Assert.True(panel.Cast<Transform>().All(t => t.Find("Item_Img_under").gameObject.activeSelf));
			// Only the card, which is marked is_new_mark in battle_options, shows the new icon.
			Assert.Equal(new[] { false, false, false, false, false, false, true }, panel.Cast<Transform>().Select(t => t.Find("Item_Img_under/New_Icon").gameObject.activeSelf));
			Assert.Equal("You got a card!", Text(Got + "/labelTitle"));
			Assert.Equal("Mio in blue", Text(Got + "/labelName"));
			Assert.Equal("Hello!", Text(Got + "/labelComment"));

			Click(Got + "/buttonOk");
			Assert.True(Shown("UI Root/CardDetailUnit/detailRoot"));
			Assert.Equal("Mio in blue", Text("UI Root/CardDetailUnit/detailRoot/nameLabel"));
			Click("UI Root/CardDetailUnit/detailRoot/closeButton");
			Until(() => Shown(Touch), "the end of the drops");
		}
	}
}
