/*
 * Tests the sort and filter popups of the card lists. Each test opens the popup, presses sort or
 * filter buttons, fixes the choice and compares the ids shown. The sort type is kept in the
 * SortCard pref and read on the next Start. Filters are not kept and start over when the training
 * panel opens again. Sortable supplies five cards whose stats rank them differently for each sort
 * type.
 */
using System.Linq;
using CardPowerUp;
using UnityEngine;
using Xunit;

namespace Game.Tests.PowerUp
{
	public class CardListSortTests : PowerUpTest
	{
		const string BASE_LIST = "UI Root/CardPowerUpPageUnit/baseCardListPanelController/cardListController/";
		const string MATERIAL_LIST = "UI Root/CardPowerUpPageUnit/cardExperiencePanelController/materialCardListController/";

		/// <summary>Stats that order the cards differently for each stat; 101 has HP +20 from its accessory.</summary>
		static readonly string[] Sortable =
		{
			Card(101, 1001, 10, 900, 40, 5),
			Card(102, 2001, 1, 0, 20, 4, "\"hp\":500,\"pow\":10,\"tec\":90,\"spd\":20"),
			Card(103, 2001, 1, 0, 20, 3, "\"hp\":100,\"pow\":70,\"tec\":10,\"spd\":60"),
			Card(104, 2002, 1, 0, 30, 2, "\"hp\":200,\"pow\":30,\"tec\":60,\"spd\":90"),
			Card(105, 3001, 50, 24010, 50, 1, "\"hp\":400,\"pow\":90,\"tec\":20,\"spd\":10"),
		};

		Component List { get { return Page.baseCardListPanelController; } }

		/// <summary>
		/// Open, choose and fix must happen in this order; after fix the popup is gone, as the
		/// theory checks.
		/// </summary>
		void Sort(string list, string button)
		{
			Click(list + "showSortPopupButton");
			Click(list + "sortPopupPrefab/" + button);
			Click(list + "sortPopupPrefab/fixButton");
		}

		/// <summary>
		/// Worked case for HP_HIGH: the hp values 500 (102), 400 (105), 200 (104) and 100 (103)
		/// give 102,105 first and 104,103 last, with 101 placed between 105 and 104.
		/// </summary>
		[Theory]
		[InlineData("latestGetButton", SortType.LATEST_GET, "101,102,103,104,105")]
		[InlineData("rarityHighButton", SortType.RARITY_HIGH, "105,101,104,102,103")]
		[InlineData("rarityLowButton", SortType.RARITY_LOW, "103,102,104,101,105")]
		[InlineData("costHighButton", SortType.COST_HIGH, "105,101,104,102,103")]
		[InlineData("costLowButton", SortType.COST_LOW, "103,102,104,101,105")]
		[InlineData("levelHighButton", SortType.LEVEL_HIGH, "105,101,104,102,103")]
		[InlineData("hpHighButton", SortType.HP_HIGH, "102,105,101,104,103")]
		[InlineData("powHighButton", SortType.POW_HIGH, "105,103,101,104,102")]
		[InlineData("tecHighButton", SortType.TEC_HIGH, "102,104,101,105,103")]
		[InlineData("spdHighButton", SortType.SPD_HIGH, "104,103,101,102,105")]
		public void EachSortButtonOrdersTheListAndIsKept(string button, SortType sortType, string order)
		{
			// The pref starts on a sort other than latest, and the first Sort resets the list to
			// latest. Every case therefore starts from the same order, and the stored value must
			// change to the button's type.
			PlayerPrefs.SetInt("SortCard", (int)SortType.SPD_HIGH);
			Start("Experience", Top(Sortable));
			Sort(BASE_LIST, "latestGetButton");
			Assert.Equal("101,102,103,104,105", string.Join(",", Ids(List)));

			Sort(BASE_LIST, button);

			Assert.Equal(order, string.Join(",", Ids(List)));
			Assert.Equal((int)sortType, PlayerPrefs.GetInt("SortCard"));
			Assert.False(GameObject.Find(BASE_LIST + "sortPopupPrefab"));
		}

		[Fact]
		public void TheKeptSortOrdersTheNextVisitAndAnUnknownOneFallsBackToLatest()
		{
			PlayerPrefs.SetInt("SortCard", (int)SortType.HP_HIGH);
			Start("Experience", Top(Sortable));
			Assert.Equal("102,105,101,104,103", string.Join(",", Ids(List)));

			// 99 is not a SortType, so the list falls back to latest and the pref is overwritten
			// with LATEST_GET.
			PlayerPrefs.SetInt("SortCard", 99);
			Start("Experience", Top(Sortable));
			Assert.Equal("101,102,103,104,105", string.Join(",", Ids(List)));
			Assert.Equal((int)SortType.LATEST_GET, PlayerPrefs.GetInt("SortCard"));
		}

		[Fact]
		public void SortingTheEvolutionListKeepsOnlyCardsThatCanEvolve()
		{
			// 107 and 101 share card 1001 and are the only cards kept. Level high puts 107 (Lv.12)
			// before 101 (Lv.10).
			Start("Evolution", Top(Sortable.Append(Card(107, 1001, 12, 1300, 40, 0))));

			Sort(BASE_LIST, "levelHighButton");

			Assert.Equal("107,101", string.Join(",", Ids(List)));
		}

		/// <summary>Materials for base 101 (Aoi, type 1): 106 exp doll, 107 an Aoi at Lv.5, 108 a limit doll (never a
		/// training material), 109 Rin at Lv.3, 110 Aoi+ (rare 4), 111 an evolution doll.</summary>
		[Theory]
		[InlineData("", "102,103,104,106,107,109,110,111")]
		[InlineData("filterSameAttr", "104,106,107,109,110,111")]
		[InlineData("filterSkillUp", "107,110")]
		[InlineData("filterLvOne", "102,103,104,106,110,111")]
		[InlineData("filterRarelityThree", "102,103,104,106,107,109,111")]
		[InlineData("filterExperienceItem", "106")]
		[InlineData("filterNotEvolutionItem", "102,103,104,106,107,109,110")]
		[InlineData("filterSameAttr,filterLvOne", "104,106,110,111")]
		[InlineData("filterSameAttr,allRemove", "102,103,104,106,107,109,110,111")]
		public void EachFilterNarrowsTheMaterialList(string buttons, string shown)
		{
			// Cards is the base set; the six extra cards are the ones the summary above describes.
			string top = Top(Cards.Concat(new[]
			{
				Card(106, 4001, 1, 0, 1, 0), Card(107, 1001, 5, 160, 40, 0), Card(108, 5001, 1, 0, 1, 0),
				Card(109, 2002, 3, 40, 30, 0), Card(110, 1002, 1, 0, 60, 0), Card(111, 6001, 1, 0, 1, 0),
			}));
			Choose("Experience", 101, top);

			Click(MATERIAL_LIST + "showSortPopupButton");
			// RemoveEmptyEntries turns the empty case into no clicks. The last row shows allRemove
			// undoing filterSameAttr.
			foreach (string button in buttons.Split(',', System.StringSplitOptions.RemoveEmptyEntries)) Click(MATERIAL_LIST + "sortPopupPrefab/" + button);
			Click(MATERIAL_LIST + "sortPopupPrefab/fixButton");

			Assert.Equal(shown, string.Join(",", Ids(Page.cardExperiencePanelController.materialCardListController).OrderBy(id => id)));
		}

		[Fact]
		public void TheFiltersStartOverWhenTheTrainingPanelOpensAgain()
		{
			Choose("Experience", 101);
			Click(MATERIAL_LIST + "showSortPopupButton");
			Click(MATERIAL_LIST + "sortPopupPrefab/filterSameAttr");
			Click(MATERIAL_LIST + "sortPopupPrefab/fixButton");
			Assert.Equal("104", string.Join(",", Ids(Page.cardExperiencePanelController.materialCardListController)));

			// Going back and choosing 101 again reopens the panel with no filter, so all three
			// materials return.
			Click("rechoiceButton");
			TapCard(Page.baseCardListPanelController, 101);

			Assert.Equal("102,103,104", string.Join(",", Ids(Page.cardExperiencePanelController.materialCardListController).OrderBy(id => id)));
		}
	}
}
