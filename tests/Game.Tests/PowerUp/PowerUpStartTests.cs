/*
 * Tests entering the power-up page in each mode. It checks which top API is sent with which
 * scene_type, the member count and points, the title, and which cards are greyed or left out.
 * Start takes the mode and an optional top reply, and a null mode behaves like Experience. A page
 * with no deck shows a popup that leads HOME.
 */
using System.Linq;
using CardPowerUp;
using UnityEngine;
using Xunit;

namespace Game.Tests.PowerUp
{
	public class PowerUpStartTests : PowerUpTest
	{
		BaseCardListPanelController List { get { return Page.baseCardListPanelController; } }

		[Theory]
		[InlineData("Experience", "card_top_experience_api", "1", "Members you can train", "titleExperience")]
		[InlineData("Evolution", "card_top_evolution_api", "2", "Members you can evolve", "titleEvolution")]
		[InlineData("LimitOver", "card_limit_over_list_api", "6", "Members you can train", "titleLimitOver")]
		[InlineData(null, "card_top_experience_api", "1", "Members you can train", "titleExperience")]
		public void EachModeSendsItsTopApiAndListsTheOwnedCards(string mode, string api, string sceneType, string title, string titleSprite)
		{
			Start(mode);

			Assert.Equal(sceneType, Field(Assert.Single(Sent(api)), "scene_type"));
			Assert.Equal("Members [ffd300]5[-]/100", Text(List, "haveMember"));
			Assert.Equal("Training points 1000", Text(List, "havePowerUpPoint"));
			Assert.Equal(title, Text(List, "haveMemberTitle"));
			// Exactly one of the three title objects is active: the one for the mode.
			Assert.Equal(new[] { titleSprite }, new[] { "titleExperience", "titleEvolution", "titleLimitOver" }.Where(t => Page.transform.Find(t).gameObject.activeSelf));
			Assert.Contains(101L, Ids(List));
		}

		[Fact]
		public void WithoutADeckThePopupSendsThePlayerHome()
		{
			Start("Experience", Top(Cards, decks: "[]"));

			Assert.Equal("You have no deck. Returning to Home.", PopupText("BodyLabel"));
			Click("Button_1");
			Assert.Equal("HOME", Application.loadedLevelName);
			Assert.Null(Object.FindObjectOfType<CardPowerUpPageUnit>());
		}

		[Fact]
		public void TheCountLeavesOutItemCardsAndTurnsPinkAboveTheLimit()
		{
			// Seven cards with one item card (106) count as 6. With the cap lowered to 5, the
			// count shows over the limit in pink.
			string top = Top(Cards.Append(Card(106, 4001, 1, 0, 1, 0)).Append(Card(107, 1001, 1, 0, 40, 0))).Replace("\"card_count_max\":100", "\"card_count_max\":5");

			Start("Experience", top);

			Assert.Equal("Members [ff00b1]6[-]/5", Text(List, "haveMember"));
		}

		[Fact]
		public void ATapOnACardThatCanTrainOpensTheTrainingPanelWithItsStats()
		{
			Start("Experience");
			// 105 is greyed, and a tap on it opens nothing; 101 then opens the training panel.
			Assert.True(Greyed(Tile(List, 105)));
			TapCard(List, 105);
			Assert.False(Page.cardPowerUpPanelController.gameObject.activeSelf);

			TapCard(List, 101);

			CardPowerUpPanelController panel = Page.cardPowerUpPanelController;
			Assert.False(List.gameObject.activeSelf);
			Assert.True(Page.cardExperiencePanelController.gameObject.activeSelf);
			Assert.Equal("Aoi", Text(panel, "cardName"));
			Assert.Equal("Lv.10/40", Text(panel, "level"));
			Assert.Equal("320", Text(panel, "hp"));
			Assert.Equal("55", Text(panel, "pow"));
			Assert.Equal("Blue Flash Lv.1/5", Text(panel, "skill"));
			// 90/190 checked to 3 decimal places.
			Assert.Equal(90f / 190f, panel.transform.Find("expBar").GetComponent<UIProgressBar>().value, 3);
			Assert.Equal(new long[] { 102, 103, 104 }, Ids(Page.cardExperiencePanelController.materialCardListController));
		}

		/// <summary>105: Lv and skill full, Lv cap at the last limit over; 106: Lv full, skill not; 107: evolvable,
		/// Lv and skill full, limit over left; 102 to 104: no evolution, no limit over.</summary>
		[Theory]
		[InlineData("Experience", "101,102,103,104,106", "105,107")]
		[InlineData("Evolution", "101,107", "")]
		[InlineData("LimitOver", "101,107", "102,103,104,105,106")]
		public void EachModeGreysOrLeavesOutTheCardsItCannotPowerUp(string mode, string selectable, string greyed)
		{
			// 106 and 107 are added to the base cards, and both sets of ids are compared sorted.
			Start(mode, Top(Cards.Append(Card(106, 3001, 50, 24010, 50, 0, "\"skill_level\":4")).Append(Card(107, 1001, 40, 15210, 40, 0, "\"skill_level\":5"))));

			Assert.Equal(Set(selectable), Tiles(List).Where(t => !Greyed(t)).Select(t => t.cardData.Collect.collect_id).OrderBy(id => id));
			Assert.Equal(Set(greyed), Tiles(List).Where(Greyed).Select(t => t.cardData.Collect.collect_id).OrderBy(id => id));
		}

		/// <summary>
		/// Parses comma-separated ids into a sorted array; an empty string gives an empty array, as
		/// the Evolution row needs.
		/// </summary>
		static long[] Set(string ids)
		{
			return ids.Split(',', System.StringSplitOptions.RemoveEmptyEntries).Select(long.Parse).OrderBy(id => id).ToArray();
		}
	}
}
