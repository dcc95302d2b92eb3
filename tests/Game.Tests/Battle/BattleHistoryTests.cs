/*
 * Tests of the training history: its list, one battle's detail, the skill list and replay. Open
 * arranges the girls list and history replies, loads the battle and presses the history button.
 * List and Side build the history JSON by hand: one won battle with a helper and skills, and one
 * lost battle with neither. The tests act on the active list rows, walk the panels forward and
 * back with Back_Button, and check which panel shows and what a replay or friend request sends.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests.Battle
{
	public class BattleHistoryTests : BattleTest
	{
		const string API = "battle_training_history_list_api";
		const string Detail = History + "/Result_List_Panel";

		static string Side(string name, int card, string skill)
		{
			// Single-quoted JSON for one side. Only the name, card and leader skill vary, and an
			// empty leader skill is expected to show as None.
			return "{'player_name':'" + name + "','level':12,'card_id':" + card + ",'total_hp':1500,'leader_skill_name':'" + skill + "','exec_card_skill_number':2,'exec_deck_skill_number':1}";
		}

		/// <summary>
		/// Two turns. The first holds two own skills, the second of them with a two-card card_list.
		/// The second turn holds one enemy skill.
		/// </summary>
		const string Skills = "[{'turn_name':'Before the battle','skill_detail':["
			+ "{'skill_type':3,'side_type':1,'skill_name':'Green Wind','skill_effect':'Avoid up','card_id':103,'card_list':[]},"
			+ "{'skill_type':2,'side_type':1,'skill_name':'Trio Step','skill_effect':'Power up','exec_condition':'Three emerald cards','card_list':[{'card_id':103},{'card_id':104}]}]},"
			+ "{'turn_name':'Turn 1','skill_detail':[{'skill_type':1,'side_type':2,'skill_name':'Blaze','skill_effect':'Fire','card_id':301,'card_list':[]}]}]";

		static string List()
		{
			// Row 0 is battle 9001: three turns, helper Rin and the skills above. Row 1 is battle
			// 9002: five turns, no help_info and no exec_skill_list.
			return "{'battle_training_history_list':["
				+ "{'battle_date':'12/01 20:15','battle_result_type':1,'card_id':301,'help_use_flag':true,'self_info':" + Side("Mio", 103, "Green Wind") + ",'enemy_info':" + Side("Kana", 301, "")
				+ ",'help_info':{'player_name':'Rin','level':15,'card_id':202,'leader_skill_name':'Swift','is_friend_flag':true},'battle_detail':{'battle_training_detail_id':9001,'total_turn_number':3},'exec_skill_list':" + Skills + "},"
				+ "{'battle_date':'11/30 08:02','battle_result_type':2,'card_id':303,'help_use_flag':false,'self_info':" + Side("Mio", 101, "") + ",'enemy_info':" + Side("Yuna", 303, "Night")
				+ ",'battle_detail':{'battle_training_detail_id':9002,'total_turn_number':5}}]}";
		}

		void Open(string data)
		{
			ReplyOk("battle_girls_list_api", GirlsList());
			ReplyOk(API, data);
			LoadBattle();
			Click(Top + "/historyButton");
		}

		static BattleHistoryListObjectController[] Rows()
		{
			// Inactive rows are left out, so only rows on screen are counted and indexed.
			return Object.FindObjectsOfType<BattleHistoryListObjectController>().Where(r => r.gameObject.activeInHierarchy).ToArray();
		}

		static void Choose(int row)
		{
			// OnClick is sent straight to the row, and the program then settles so the detail
			// panel is up before the next check.
			Rows()[row].SendMessage("OnClick");
			Host.Program.Settle();
		}

		[Fact]
		public void TheListOpensABattleWithBothSidesAndReplaySendsIt()
		{
			Open(List());
			Assert.Single(Sent(API));
			// Each row shows the enemy's name: Kana for row 0 and Yuna for row 1.
			Assert.Equal(new[] { "Kana", "Yuna" }, Rows().Select(r => r.transform.Find("userName").GetComponent<UILabel>().text));
			Assert.False(Shown(History + "/labelNoData"));

			Choose(0);
			Assert.False(Shown(History + "/History_Table_Panel"));
			Assert.Equal("3 turns", Text(Detail + "/Label_Turn"));
			Assert.True(Shown(Detail + "/Result_Win"));
			Assert.Equal("Mio", Text(Detail + "/Label_User_Name"));
			Assert.Equal("Green Wind", Text(Detail + "/Label_User_Leader_Skill"));
			Assert.Equal("Rin", Text(Detail + "/Label_Support_Name"));
			Assert.Equal("Kana", Text(Detail + "/Label_Enemy_Name"));
			Assert.Equal("None", Text(Detail + "/Label_Enemy_Leader_Skill"));

			ReplyOk("battle_training_history_replay_api", Play());
			Click(Detail + "/Replay_Button");
			// Replay must send the chosen battle's detail id, 9001.
			Assert.Equal("9001", Field(Assert.Single(Sent("battle_training_history_replay_api")), "battle_training_detail_id"));
			Assert.NotNull(Object.FindObjectOfType<BattlePlay.BattleGameUnit>());
		}

		[Fact]
		public void WithoutDataTheNoDataLabelShows()
		{
			Open("null");

			Assert.True(Shown(History + "/labelNoData"));
			Assert.Empty(Rows());
		}

		[Fact]
		public void TheSkillListLaysOutEachTurnAndBackWalksThePhasesToTheTop()
		{
			Open(List());
			Choose(0);

			Click(Detail + "/Skill_Button");
			Transform grid = GameObject.Find(History + "/Skill_List_Panel/grid").transform;
			// A turn header starts each turn, and a line row follows each own skill but not the
			// enemy's, giving seven rows.
			Assert.Equal(new[] { "turnTmp", "cardSkillSelfTmp", "lineTmp", "deckSkillSelfTmp", "lineTmp", "turnTmp", "cardSkillEnemyTmp" },
				grid.Cast<Transform>().Select(t => t.name.Replace("(Clone)", "")));
			// The steps between rows are uneven, such as -35 to -122 but -469 to -509, so each
			// row's y depends on the rows above it.
			Assert.Equal(new[] { -35f, -122f, -199f, -334f, -469f, -509f, -596f }, grid.Cast<Transform>().Select(t => t.localPosition.y));
			// Child 3 is the Trio Step row. Its inner grid holds one entry per card in card_list,
			// two here.
			Assert.Equal("Trio Step", grid.GetChild(3).Find("skillName").GetComponent<UILabel>().text);
			Assert.Equal(2, grid.GetChild(3).Find("grid").childCount);
			Assert.False(Shown(Detail));

			// Each Back goes one level up: the skill list closes with its grid emptied, then the
			// table returns, then the girls battle top.
			Click(History + "/Back_Button");
			Assert.True(Shown(Detail));
			Assert.Equal(0, grid.childCount);
			Click(History + "/Back_Button");
			Assert.True(Shown(History + "/History_Table_Panel"));
			Click(History + "/Back_Button");
			Assert.NotNull(Object.FindObjectOfType<GirlsBattle.GirlsBattleTopUnit>());
		}

		[Fact]
		public void ABattleWithoutSkillsOpensAnEmptySkillList()
		{
			Open(List());
			// Row 1 has no exec_skill_list, so the skill panel opens with an empty grid.
			Choose(1);

			Click(Detail + "/Skill_Button");

			Assert.True(Shown(History + "/Skill_List_Panel"));
			Assert.Equal(0, GameObject.Find(History + "/Skill_List_Panel/grid").transform.childCount);
		}

		[Fact]
		public void TheExampleHelperWhoIsNoFriendGetsARequestWithItsName()
		{
			ReplyOk("battle_girls_list_api", GirlsList());
			Reply(API, System.IO.File.ReadAllText(System.IO.Path.Combine(Events.EventTest.Examples, API + ".json")));
			LoadBattle();
			Click(Top + "/historyButton");
			Choose(0);

			Click(Detail + "/Friend_Button");
			// The name label is expected to end with a space, and uid 502 is expected to come from
			// the example file.
			Assert.Equal("Rin ", Text("UI Root/FriendPopupUnit/popupPanel/beforeActionView/friendInfoView/nameLabel"));
			Click("UI Root/FriendPopupUnit/popupPanel/beforeActionView/executeButton");
			Assert.Equal("502", Field(Assert.Single(Sent("mate_request_api")), "target_dlap_uid"));
		}

		[Fact]
		public void ReplayAfterOpeningASecondBattleSendsOnlyThatOne()
		{
			Open(List());
			Choose(0);
			Click(History + "/Back_Button");

			Choose(1);
			// Row 1 has no helper, so Support_History stays hidden. The replay must send only
			// 9002, not the 9001 opened earlier.
			Assert.False(Shown(Detail + "/Support_History"));
			Assert.True(Shown(Detail + "/Result_Lose"));
			ReplyOk("battle_training_history_replay_api", Play());
			Click(Detail + "/Replay_Button");

			Assert.Equal("9002", Field(Assert.Single(Sent("battle_training_history_replay_api")), "battle_training_detail_id"));
		}
	}
}
