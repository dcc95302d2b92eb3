/*
 * Opens the training lobby and checks its three carousels and the play request. The player's deck,
 * the helper and the enemy are chosen independently. Start waits for an enemy, then sends all
 * three, and leaves the helper fields out after No helper.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests.Battle
{
	public class TrainingTests : BattleTest
	{
		const string API = "battle_training_play_api";

		/// <summary>
		/// Both replies are queued up front: the girls list is asked for on load and the play
		/// request on Start.
		/// </summary>
		void Open()
		{
			ReplyOk("battle_girls_list_api", GirlsList());
			ReplyOk(API, Play());
			LoadBattle();
		}

		[Fact]
		public void TheLobbyCentresTheLastDeckAndStartSendsTheChosenDeckHelperAndEnemy()
		{
			Open();
			Assert.Equal("Second Team", Text(Training + "/selfDeckController/labelName"));
			Assert.Equal("Aoi", Text(Training + "/supportListController/Grid_Support/0/Label_Name"));
			Assert.Equal("Kana", Text(Training + "/enemyListController/Grid_Enemy/0/Label_Name"));

			Click(Training + "/supportListController/Grid_Support/1");
			Assert.Equal("Rin", Text(Training + "/supportDeckController/support_deck/Label_Name"));
			Click(Training + "/enemyListController/Grid_Enemy/0");
			Assert.Equal("Kana Team", Text(Training + "/enemyDeckController/Enemy_Name"));
			Click(Training + "/startButton");

			GameServer.ReceivedRequest sent = Assert.Single(Sent(API));
			// Helper row 1 (Rin) gives deck 62 and user 502, and enemy row 0 (Kana) gives user
			// 701, while the player's deck stays 12, Second Team.
			Assert.Equal("12", Field(sent, "self_deck_id"));
			Assert.Equal("62", Field(sent, "help_deck_id"));
			Assert.Equal("502", Field(sent, "help_user_id"));
			Assert.Equal("701", Field(sent, "enemy_user_id"));
		}

		[Fact]
		public void StartWaitsForAnEnemyAndNoHelperSendsNoHelperIds()
		{
			Open();
			Click(Training + "/supportListController/Grid_Support/0");

			// A helper alone is not enough: with no enemy chosen, Start sends nothing.
			Click(Training + "/startButton");
			Assert.Empty(Sent(API));

			Click(Training + "/noSupportButton");
			Assert.Equal("No helper", Text(Training + "/supportDeckController/support_deck/Label_Name"));
			Click(Training + "/enemyListController/Grid_Enemy/1");
			Click(Training + "/startButton");

			GameServer.ReceivedRequest sent = Assert.Single(Sent(API));
			// After No helper, the two helper fields are absent from the request, not empty.
			Assert.Null(Field(sent, "help_deck_id"));
			Assert.Null(Field(sent, "help_user_id"));
			Assert.Equal("702", Field(sent, "enemy_user_id"));
		}

		[Fact]
		public void TheArrowsMoveTheCarouselWithinItsDecks()
		{
			Open();
			// The left arrow is held here because GameObject.Find does not find inactive objects,
			// and this arrow is hidden after the first click.
			GameObject left = GameObject.Find(Training + "/selfDeckController/arrowLeft");
			// The right arrow is hidden at the start because Second Team is the last deck.
			Assert.False(Shown(Training + "/selfDeckController/arrowRight"));

			Click(Training + "/selfDeckController/arrowLeft");
			Assert.Equal("First Team", Text(Training + "/selfDeckController/labelName"));
			Assert.False(left.activeSelf);
			Click(Training + "/selfDeckController/arrowRight");
			Assert.Equal("Second Team", Text(Training + "/selfDeckController/labelName"));
			Assert.False(Shown(Training + "/selfDeckController/arrowRight"));

			Click(Training + "/selfDeckController/arrowLeft");
			Click(Training + "/enemyListController/Grid_Enemy/0");
			Click(Training + "/startButton");
			// Moving back to First Team changes the sent self_deck_id from 12 to 11.
			Assert.Equal("11", Field(Assert.Single(Sent(API)), "self_deck_id"));
		}
	}
}
