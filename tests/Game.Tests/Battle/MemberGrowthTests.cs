/*
 * Checks the member growth popup on a training result. Three growth entries give rows for the
 * grown cards, which fill in turn or all at once with the skip button, after which a tap on the
 * touch screen closes the popup.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests.Battle
{
	public class MemberGrowthTests : BattleTest
	{
		const string Popup = Result + "/memberPowerupPopup";
		const string Rows = Popup + "/memberPowerupPopupController/grid";

		static string Member(int card, bool levelUp, int level)
		{
			return "{'card_id':" + card + ",'level_up_flag':" + (levelUp ? "true" : "false") + ",'level':" + level + ",'max_level':40,'hp':320,'hp_add':12,'pow':150,'pow_add':5,"
				+ "'tec':140,'tec_add':4,'spd':130,'spd_add':3,'exp':40,'max_exp':200,'exp_add':90}";
		}

		void Grow()
		{
			TrainingResult(Play(",'perform_effects_flag_data':{'member_growth_flag':true},'member_growth_data':["
				+ Member(103, false, 5) + "," + Member(0, false, 0) + "," + Member(104, true, 8) + "]"));
			Until(() => Shown(Popup), "the growth popup");
		}

		static void AssertRows()
		{
			Transform grid = GameObject.Find(Rows).transform;
			// There are two rows, named 0 and 2 after their place in the list, so the empty entry
			// keeps its index.
			Assert.Equal(2, grid.childCount);
			Assert.Equal("Lv 5", Text(Rows + "/0/labelLevel"));
			Assert.Equal("[ffffff]HP 320[-]", Text(Rows + "/0/labelHp"));
			Assert.False(Shown(Rows + "/0/labelHpRise"));
			Assert.False(Shown(Rows + "/0/Levelup"));
			Assert.Equal("Lv 8", Text(Rows + "/2/labelLevel"));
			Assert.Equal("/40", Text(Rows + "/2/labelLevelMax"));
			// A level-up row's stats are green ([00ff06]), while the first row, which has no level
			// up, stays white.
			Assert.Equal("[00ff06]HP 320[-]", Text(Rows + "/2/labelHp"));
			Assert.Equal("[00ff06]+12[-]", Text(Rows + "/2/labelHpRise"));
			Assert.Equal("[00ff06]EXP +90[-]", Text(Rows + "/2/labelExp"));
			// 0.2 is exp 40 out of max_exp 200.
			Assert.Equal(0.2f, GameObject.Find(Rows + "/2/barSprite").GetComponent<UISprite>().fillAmount);
			Assert.True(Shown(Rows + "/2/Levelup"));
		}

		[Fact]
		public void OneRowPerGrownCardPlaysInTurnAndItsEndLetsTheTapClose()
		{
			Grow();
			Assert.True(Shown(Popup + "/skipMember"));

			Until(() => !Shown(Popup + "/skipMember"), "the end of the rows");
			AssertRows();
			Until(() => Shown(Result + "/Panel_TouchScreen"), "the tap screen");
			Click(Result + "/Panel_TouchScreen/TouchScreen");
			Assert.False(Shown(Popup));
		}

		[Fact]
		public void SkipFillsEveryRowAtOnce()
		{
			Grow();

			Host.Program.Click(Popup + "/skipMember");

			AssertRows();
			Assert.False(Shown(Popup + "/skipMember"));
		}
	}
}
