/*
 * Tests the girls battle select screen, which is reached from the battle top with the girls battle
 * button. The tests cover the opponent rows and the chosen opponent, the start that needs an
 * unlocked opponent and enough BP, the BP recovery popup and its item use, the long-tap card
 * detail, and the deck change popup. Open and UseBpItem queue the list and play replies before the
 * scene loads. The tests read the requests sent to the server to check the ids the screen chose.
 */
using System.Linq;
using BattlePointRecovery;
using UnityEngine;
using Xunit;

namespace Game.Tests.Battle
{
	public class GirlsBattleSelectTests : BattleTest
	{
		const string API = "battle_girls_play_api";
		const string Rows = Select + "/enemySelectController/gridEnemy";
		const string Chosen = Select + "/enemyDeckInfoController";
		const string Popup = Select + "/deckChangePopupController";
		const string BP = "battle_strength_recovery_api";
		const string BpPopup = "UI Root/BattlePointRecoveryPopup";

		void Open(int cost = 2)
		{
			// The list's battle_girls_cost is cost, set against User's battle_stamina of 10, so a
			// cost of 11 is more BP than the player has.
			ReplyOk("battle_girls_list_api", GirlsList(cost));
			ReplyOk(API, Play());
			LoadBattle();
			Click(Top + "/girlsBattleButton");
		}

		[Fact]
		public void TheRowsShowTheOpponentsAndATapChoosesOneForTheStart()
		{
			Open();
			Assert.Equal("Kana", Text(Rows + "/0/labelUserName"));
			Assert.Equal("Kana Team", Text(Rows + "/0/labelTeamName"));
			Assert.Equal("1000", Text(Rows + "/0/labelHp"));
			// 'Weak' and 'Rewards x1.5' come from Kana's enemy_type 1 and reward_effect_rate
			// '1.5'.
			Assert.Equal("Weak", Text(Rows + "/0/labelEnemyGenre"));
			Assert.Equal("Rewards x1.5", Text(Rows + "/0/labelEnemyRewardEffect"));
			Assert.Equal("Blaze", Text(Rows + "/0/labelSkillName"));
			Assert.False(Shown(Rows + "/0/panelLock"));
			Assert.True(Shown(Rows + "/1/panelLock"));
			Assert.Equal("Reach class B", Text(Rows + "/1/labelLockDetail"));
			// Second Team is shown because the list's last_choose_deck_no is 12.
			Assert.Equal("Second Team", Text(Select + "/labelSelfDeckName"));

			Tap(Rows + "/0");
			// The tapped row is hidden once it is chosen, and its team fills the chosen panel.
			Assert.False(Shown(Rows + "/0"));
			Assert.Equal("Kana Team", Text(Chosen + "/labelTeamName"));
			Assert.Equal("Total HP 1000", Text(Chosen + "/labelHp"));
			Click(Select + "/startButton");

			GameServer.ReceivedRequest sent = Assert.Single(Sent(API));
			Assert.Equal("12", Field(sent, "self_deck_id"));
			Assert.Equal("701", Field(sent, "enemy_user_id"));
		}

		[Fact]
		public void StartNeedsAnUnlockedOpponentAndEnoughBp()
		{
			Open(cost: 11);

			// A locked opponent stops the start before the BP check, so no recovery popup opens.
			Tap(Rows + "/1");
			Click(Select + "/startButton");
			Assert.Null(Object.FindObjectOfType<BattlePointRecoveryPopupController>());

			Tap(Rows + "/0");
			Click(Select + "/startButton");
			Assert.Empty(Sent(API));
			Assert.NotNull(Object.FindObjectOfType<BattlePointRecoveryPopupController>());
		}

		/// <summary>With too little BP, the start opens the BP recovery popup, where the item is used.</summary>
		void UseBpItem(string item, string reply, string user)
		{
			// The list gains a BP drink (m_item_id 8, one held) and crystal category 27. The user
			// has 3 of 10 BP and 250 crystals, so the start with cost 11 opens the recovery popup.
			ReplyOk("battle_girls_list_api", GirlsList(11).Replace("'recovery_count':[],'recovery_crystal_category_id':0", "'recovery_count':[{'m_item_id':8,'item_name':'BP drink','have_count':1}],'recovery_crystal_category_id':27"),
				"{'tutorial':99,'exchange_coin':250,'battle_stamina':3,'battle_stamina_max':10}");
			LoadBattle();
			Click(Top + "/girlsBattleButton");
			Tap(Rows + "/0");
			Click(Select + "/startButton");
			Transform[] items = GameObject.Find(BpPopup + "/panelUseItem/mainScroll/Grid").transform.Cast<Transform>().ToArray();
			// Crystals come first, then the listed items.
			Assert.Equal(new[] { "Crystals Held: 250", "BP drink Held: 1" }, items.Select(r => Label(r, "Label_ItemName") + " " + Label(r, "Label_Count")));

			ReplyOk(BP, reply, user);
			// The click is sent as a message straight to the chosen item's own use button, after
			// its reply is queued.
			items.First(r => Label(r, "Label_ItemName") == item).Find("Button_Use").SendMessage("OnClick");
			Host.Program.Settle();
		}

		static string Label(Transform parent, string child)
		{
			return parent.Find(child).GetComponent<UILabel>().text;
		}

		[Fact]
		public void AnItemUsedInTheBpPopupRecoversBpAndShowsBeforeAfterAndTheBar()
		{
			UseBpItem("BP drink", "{'result':true,'name':'BP drink','before_item_number':1,'after_item_number':0}",
				"{'tutorial':99,'exchange_coin':250,'battle_stamina':8,'battle_stamina_max':10}");

			// The item type sent is the drink's m_item_id 8; for crystals it is the category 27.
			Assert.Equal("8", Field(Assert.Single(Sent(BP)), "use_item_type_id"));
			Assert.Equal("BP recovered.", Text(BpPopup + "/panelRecovery/panelSuccess/labelInfoRecovery"));
			Assert.Equal("BP before: 3", Text(BpPopup + "/panelRecovery/panelSuccess/labelBpBefore"));
			Assert.Equal("BP after: 8", Text(BpPopup + "/panelRecovery/panelSuccess/labelBpAfter"));
			// 0.8 is the 8 BP after recovery out of the maximum of 10.
			Assert.Equal(0.8f, GameObject.Find(BpPopup + "/panelRecovery/panelSuccess/barSprite").GetComponent<UISprite>().fillAmount);
			// Held 1 before and 0 after come from before_item_number and after_item_number.
			Assert.Equal("BP drink held 1 0", Text(BpPopup + "/panelRecovery/panelSuccess/panelItmePanel/labelHaveItemName") + " " + Text(BpPopup + "/panelRecovery/panelSuccess/panelItmePanel/labelHaveCountBefore") + " " + Text(BpPopup + "/panelRecovery/panelSuccess/panelItmePanel/labelHaveCountAfter"));
		}

		[Fact]
		public void AFailedBpRecoveryShowsTheErrorAndItsCloseButtonClosesThePopup()
		{
			UseBpItem("Crystals", "{'result':false,'err_str':'Not enough crystals.'}", User);

			Assert.Equal("27", Field(Assert.Single(Sent(BP)), "use_item_type_id"));
			Assert.True(Shown(BpPopup + "/panelRecovery/panelError"));
			Assert.Equal("Not enough crystals.", Text(BpPopup + "/panelRecovery/panelError/labelErrorMessage"));
			Click(BpPopup + "/panelRecovery/panelError/buttonErrorClose");
			Assert.Null(Object.FindObjectOfType<BattlePointRecoveryPopupController>());
		}

		[Fact]
		public void ALongTapOnAnOpponentShowsItsLeaderInTheCardDetail()
		{
			Open();
			ReplyOk("battle_card_detail_api", "{'collect':{'0':{'collect_id':0,'card_id':801,'level':10,'total_current_level':40,'hp':300}},'items':{'801':{'card_id':801,'name':'Kana in red'}}}");

			// The hold command long-presses the row and answers '> held'.
			Assert.Equal("> held", Host.Program.Command(new[] { "hold", Rows + "/0" }));
			Host.Program.Settle();

			GameServer.ReceivedRequest sent = Assert.Single(Sent("battle_card_detail_api"));
			// 801 is Kana's leader card: Enemy gives user 701 the card 701 + 100.
			Assert.Equal("1", Field(sent, "user_type"));
			Assert.Equal("801", Field(sent, "card_id"));
			Assert.Equal("701", Field(sent, "user_id"));
			Assert.Equal("Kana in red", Text("UI Root/CardDetailUnit/detailRoot/nameLabel"));
		}

		[Fact]
		public void TheDeckChangePopupHandsBackTheDeckChosenInIt()
		{
			Open();

			Click(Select + "/deckChangeButton");
			Assert.Equal("Second Team", Text(Popup + "/selfDeckController/labelName"));
			// A flick to the right moves the popup's deck from Second Team to First Team (deck
			// 11), which the start then sends.
			Host.Program.Command(new[] { "flick", Popup + "/selfDeckController/mainScroll", "right" });
			Click(Popup + "/okButton");

			Assert.False(Shown(Popup));
			Assert.Equal("First Team", Text(Select + "/labelSelfDeckName"));
			Tap(Rows + "/0");
			Click(Select + "/startButton");
			Assert.Equal("11", Field(Assert.Single(Sent(API)), "self_deck_id"));
		}
	}
}
