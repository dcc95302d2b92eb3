/*
 * Plays a girls battle through the select screen to its result, then follows the result's panels:
 * the girl with her balloon, then class, story points and the other points. Each panel moves on by
 * time until the last one, which waits for taps. Girls builds the play reply and GirlsBattleResult
 * plays it. The tests wait with Until and Run on the engine's frames to catch each stage,
 * including the class-up and level-up popups, unknown bonuses and the drops grid.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests.Battle
{
	public class GirlsBattleResultTests : BattleTest
	{
		const string Touch = GirlsResult + "/Panel_TouchScreen/TouchScreen";
		const string Class = GirlsResult + "/Panel_Result_Class/Controller_ResultClass";
		const string Story = GirlsResult + "/Panel_Result_StoryPt/Controller_ResultStoryPt";
		const string Other = GirlsResult + "/Panel_Result_Other/Controller_ResultOther";

		static string Girls(string extra = "", int result = 1)
		{
			// Fields in extra land at the top level after level_up_info. To change the reward
			// list, a test replaces the empty get_reward_list string instead.
			return "{" + Report(result) + ",'result_display_info':{'result':" + result + ",'get_appli_point':30,'get_gacha_point':10,'get_mission_point':5,'get_experience':120,"
				+ "'battle_class':'C','next_class_condition':'Win 3 times','next_class_win_count':'3','get_story_point':5,'story_point_now':8,'story_point_to_open':10,'get_reward_list':[]},"
				+ "'level_up_info':{'before_change_experience':20,'before_change_next_rank_experience':80,'level_number':13,'level_rise_number':1}" + extra + "}";
		}

		void GirlsBattleResult(string play)
		{
			ReplyOk("battle_girls_list_api", GirlsList(), User, Menu);
			ReplyOk("battle_girls_play_api", play, User, Menu);
			LoadBattle();
			Click(Top + "/girlsBattleButton");
			// Tap is used rather than Click, so the press and release are sent before the click.
			Tap(Select + "/enemySelectController/gridEnemy/0");
			Click(Select + "/startButton");
			Click(Game + "/BGFrontRoot/Skip");
		}

		[Fact]
		public void TheResultShowsTheGirlAndEachPanelInTurnAdvancingOnItsOwnUntilTheLastTaps()
		{
			GirlsBattleResult(Girls(",'display_card_info':{'m_card_item_id':210,'comment':'Well done!'}"));
			Assert.Equal("Well done!", Text(GirlsResult + "/Object_Balloon/Label_Balloon"));
			Assert.NotNull(GameObject.Find(GirlsResult + "/Texture_Chara").GetComponent<UITexture>().mainTexture);
			Assert.Equal("object_char_result_win", GameObject.Find(GirlsResult + "/Sprite_Result").GetComponent<UISprite>().spriteName);

			Until(() => Shown(Touch), "the class panel");
			Assert.Equal("C", Text(Class + "/labelClass"));
			Assert.Equal("3 more wins to the next class", Text(Class + "/labelNextWinCount"));

			// 3.1 seconds is 93 frames at the 30 frames a second that Run uses, which is enough
			// for the class panel to give way to the story point panel on its own.
			Run(3.1f);
			Assert.True(Shown(Story));
			Assert.Equal("+5", Text(Story + "/labelGetStoryPoint"));
			Assert.Equal("8 / 10", Text(Story + "/labelStoryPoint"));
			UIProgressBar bar = GameObject.Find(Story + "/barStoryPoint").GetComponent<UIProgressBar>();
			// 0.8 is the 8 of 10 story points held.
			Until(() => bar.value == 0.8f, "the story point bar");

			Until(() => Shown(Other) && Text(Other + "/labelMissionPoint") == "+5", "the points", 900);
			Assert.Equal("+120 EXP", Text(Other + "/labelExp"));
			Until(() => Shown(Touch), "the last screen");
			// The last screen does not move on by time: after 3.1 more seconds it still waits for
			// a tap.
			Run(3.1f);
			Assert.True(Shown(Touch));

			// Three taps lead out of the result to the training top, with type Training in the
			// next scene's parameters.
			Click(Touch);
			Click(Touch);
			Click(Touch);
			Assert.Equal("Training", NextSceneParams()["type"]);
			Assert.NotNull(Object.FindObjectOfType<TrainingTop.TrainingTopUnit>());
		}

		[Fact]
		public void AClassUpShowsItsPopupThenTheNewClass()
		{
			GirlsBattleResult(Girls(",'perform_effects_flag_data':{'up_class_flag':true},'battle_class_up_info':{'before_class':'C','after_class':'B','reward_list':[]}"));

			Until(() => Shown(Class + "/classUpPopup"), "the class-up popup");
			Assert.Equal("C", Text(Class + "/labelClass"));
			Assert.Equal("Class up! C -> B", Text(Class + "/classUpPopup/labelClassUp"));

			Until(() => Shown(Touch), "the new class");
			Assert.Equal("B", Text(Class + "/labelClass"));
			Assert.False(Shown(Class + "/classUpPopup"));
		}

		[Fact]
		public void ALevelUpWaitsForItsPopupToClose()
		{
			GirlsBattleResult(Girls(",'perform_effects_flag_data':{'up_level_flag':true}"));

			Until(() => Shown(Other + "/levelUpPopup"), "the level-up popup", 900);
			Assert.Equal("12", Text(Other + "/levelUpPopup/labelLevel"));
			Assert.Equal("-> 13", Text(Other + "/levelUpPopup/labelLevelRise"));
			// Four seconds (120 frames) pass with the popup open while the points still read
			// '---', so the panel waits for the popup to close.
			Run(4);
			Assert.Equal("---", Text(Other + "/labelAppliPoint"));

			Click(Other + "/levelUpPopup/buttonLevelUpClose");
			Until(() => Text(Other + "/labelAppliPoint") == "+30", "the points");
		}

		[Fact]
		public void ALostBattleWithoutACommentShowsTheLoseSignAndNoBalloon()
		{
			GirlsBattleResult(Girls(result: 2));

			Assert.Equal("object_char_result_lose", GameObject.Find(GirlsResult + "/Sprite_Result").GetComponent<UISprite>().spriteName);
			Assert.False(Shown(GirlsResult + "/Object_Balloon"));
		}

		[Fact]
		public void ABonusOfAnUnknownKindLeavesNoPopupBehind()
		{
			// A 'title' bonus has no popup of its own, and none is left open when the class panel
			// comes.
			GirlsBattleResult(Girls(",'perform_effects_flag_data':{'get_first_clear_reword_flag':true},'first_cleared_reword_info':[{'item_type':'title','item_name':'Unknown'}]"));

			Until(() => Shown(Touch), "the class panel");
			Assert.False(Shown("UI Root/GetItemEffect"));
		}
	
		[Fact]
		public void DropsAreRevealedOneByOneInRowsOfFive()
		{
			string drops = string.Join(",", System.Linq.Enumerable.Range(0, 6).Select(i => "{'item_type':'item','item_name':'Drop " + i + "'}"));
			GirlsBattleResult(Girls().Replace("'get_reward_list':[]", "'get_reward_list':[" + drops + "]"));
			Until(() => Shown(Other + "/gridReward"), "the drops panel", 900);
			Transform grid = GameObject.Find(Other + "/gridReward").transform;
			// The grid gets all six children first and reveals them one at a time, so the first
			// shows while the second is still hidden.
			Until(() => grid.childCount == 6 && grid.GetChild(0).Find("Item_Img_under").gameObject.activeSelf, "the first drop", 900);
			Assert.False(grid.GetChild(1).Find("Item_Img_under").gameObject.activeSelf);
			// The sixth drop wraps to a new row under the first.
			Assert.Equal(grid.GetChild(0).localPosition.x, grid.GetChild(5).localPosition.x);
			Assert.True(grid.GetChild(5).localPosition.y < grid.GetChild(4).localPosition.y);
			Assert.Equal(grid.GetChild(0).localPosition.y, grid.GetChild(4).localPosition.y);

			Until(() => grid.GetChild(5).Find("Item_Img_under").gameObject.activeSelf, "the last drop");
			Until(() => Shown(Touch), "the tap screen");
		}
	}
}
