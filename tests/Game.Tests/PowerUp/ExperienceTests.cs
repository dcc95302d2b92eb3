/*
 * Tests the training (experience) panel. Tapping materials adds their exp and cost to a preview of
 * the level and the exp bar. Confirm opens a popup, and the popup's confirm button posts
 * card_experience_api, plays the effect and reloads the page. ReplyAfterTraining must be called
 * before that last tap, because it sets both the experience reply and the EXPERIENCE_TOP reply the
 * reload reads. Further tests cover the level cap, too few points, unselect all and the automatic
 * choice with its error messages.
 */
using System.Linq;
using CardPowerUp;
using UnityEngine;
using Xunit;

namespace Game.Tests.PowerUp
{
	public class ExperienceTests : PowerUpTest
	{
		const string API = "card_experience_api";

		CardExperiencePanelController Panel { get { return Page.cardExperiencePanelController; } }

		Component Materials { get { return Panel.materialCardListController; } }

		/// <summary>
		/// The bar sits on the shared power-up panel, not on the experience panel, and shows the
		/// preview.
		/// </summary>
		float ExpBar { get { return Page.cardPowerUpPanelController.transform.Find("expBar").GetComponent<UIProgressBar>().value; } }

		UIButton Button(string name) { return Panel.transform.Find(name).GetComponent<UIButton>(); }

		string Confirm(string label) { return Text(Panel.experienceConfirmPopupController, label); }

		/// <summary>The experience reply and the top reply after it: card 101 at Lv.19 with HP 400.</summary>
		void ReplyAfterTraining(int level = 19, int exp = 3400, string skill = "1")
		{
			string trained = Card(101, 1001, level, exp, 40, 5, "\"hp\":400,\"skill_level\":" + skill);
			Reply(API, Ok("{\"card_list\":{\"collect\":{" + trained + "," + Cards[4] + "}},\"experience\":{\"collect_id\":101,\"card_id\":1001}}",
				"{\"tutorial\":99,\"appli_point\":800}"));
			Reply(EXPERIENCE_TOP, Top(new[] { trained, Cards[4] }, appliPoint: 800));
		}

		[Fact]
		public void SelectingMaterialsAddsTheirExpAndCostAndConfirmTrainsWithThem()
		{
			Choose("Experience", 101);

			TapCard(Materials, 102);
			Assert.Equal("Cost 100", Text(Panel, "needPowerUpPoint"));
			Assert.Equal("Lv.12", Text(Panel, "level"));
			// One material takes 101 from Lv.10 to Lv.12, and the bar must equal 190/230 to 3
			// decimal places.
			Assert.Equal(190f / 230f, ExpBar, 3);
			TapCard(Materials, 104);
			TapCard(Materials, 103);
			// This second tap on 102 removes it again, leaving 104 and 103 at 100 each: Cost 200
			// and Points 1000 -> 800.
			TapCard(Materials, 102);
			Assert.Equal("Cost 200", Text(Panel, "needPowerUpPoint"));
			Assert.Equal("Lv.18", Text(Panel, "level"));
			Assert.True(Button("buttonConfirm").isEnabled);

			Tap(Button("buttonConfirm").gameObject);
			Assert.Equal("Lv.10", Confirm("baseCardLevelBefore"));
			Assert.Equal("[39c300]Lv.18[-]", Confirm("baseCardLevelAfter"));
			Assert.Equal("Cost 200", Confirm("consumePoint"));
			Assert.Equal("Points 1000 -> 800", Confirm("havePoint"));
			ReplyAfterTraining();
			Tap(Panel.experienceConfirmPopupController.transform.Find("confirmButton").gameObject);

			GameServer.ReceivedRequest sent = Assert.Single(Sent(API));
			Assert.Equal("101", Field(sent, "target_collect_id"));
			// The ids go out in the order they were selected, 104 before 103.
			Assert.Equal(new[] { "104", "103" }, Values(sent, "material_collect_ids[]"));
			GameObject effect = EffectShown();
			Assert.Equal("Lv.10", Text(effect.transform, "_label_Lv_before"));
			Assert.Equal("19", Text(effect.transform, "_label_Lv_after"));
			Assert.Equal("320", Text(effect.transform, "_label_HP_before"));
			// The reply's hp of 400 is shown as 420 after training.
			Assert.Equal("420", Text(effect.transform, "_label_HP_after"));
		}

		[Fact]
		public void SkippingTheEffectShowsTheResultAtOnce()
		{
			Choose("Experience", 101);
			TapCard(Materials, 104);
			Tap(Button("buttonConfirm").gameObject);
			ReplyAfterTraining();
			Tap(Panel.experienceConfirmPopupController.transform.Find("confirmButton").gameObject);
			Assert.True(EngineLoop.RunUntil(() => GameObject.Find("Effect_Root/_tapScreen_Skip") != null, 300));
			float start = Time.time;

			// Each tap settles past the second that a skip locks the input for.
			for (int i = 0; i < 3 && GameObject.Find("Effect_Root/_tapScreen_Skip") != null; i++)
				Tap(GameObject.Find("Effect_Root/_tapScreen_Skip"));

			GameObject effect = EffectShown();
			Assert.True(Time.time - start < 8f, "the skipped effect took " + (Time.time - start) + " s");
			Assert.Equal("19", Text(effect.transform, "_label_Lv_after"));
		}

		[Fact]
		public void AfterTheEffectTheCardsReloadAndTheSameCardStaysChosen()
		{
			Choose("Experience", 101);
			TapCard(Materials, 102);
			Tap(Button("buttonConfirm").gameObject);
			ReplyAfterTraining();
			Tap(Panel.experienceConfirmPopupController.transform.Find("confirmButton").gameObject);

			FinishEffect();

			// Two top requests: one on entering the page and one for the reload after the effect.
			Assert.Equal(2, Sent(EXPERIENCE_TOP).Count);
			Assert.True(Panel.gameObject.activeSelf);
			// After the reload 101 is still the chosen card, and the panel shows its new level
			// with no materials selected.
			Assert.Equal(101, Share.cardData.Collect.collect_id);
			Assert.Equal("Lv.19/40", Text(Page.cardPowerUpPanelController, "level"));
			Assert.Equal("420", Text(Page.cardPowerUpPanelController, "hp"));
			Assert.Equal("Lv.19", Text(Panel, "level"));
			Assert.Equal("Cost 0", Text(Panel, "needPowerUpPoint"));
		}

		[Fact]
		public void ACardTrainedToItsCapsGoesBackToTheList()
		{
			Choose("Experience", 101);
			TapCard(Materials, 102);
			Tap(Button("buttonConfirm").gameObject);
			// Lv.40 of 40 with skill level 5 leaves nothing to train, so the card returns to the
			// base list greyed.
			ReplyAfterTraining(40, 15210, "5");
			Tap(Panel.experienceConfirmPopupController.transform.Find("confirmButton").gameObject);

			FinishEffect();

			Assert.True(Page.baseCardListPanelController.gameObject.activeSelf);
			Assert.False(Panel.gameObject.activeSelf);
			Assert.True(Greyed(Tile(Page.baseCardListPanelController, 101)));
		}

		/// <summary>101 at Lv.39 needs 770 exp to its cap of 40; 106 and 107 are Aois (rare 3) that can still raise its skill.</summary>
		[Fact]
		public void AtTheLevelCapOnlyCardsThatRaiseTheSkillStaySelectable()
		{
			string top = Top(new[] { Card(101, 1001, 39, 14440, 40, 5), Cards[1], Cards[2], Cards[3], Cards[4], Card(106, 1001, 1, 0, 40, 0), Card(107, 1002, 1, 0, 60, 0) });
			Choose("Experience", 101, top);

			// 104 alone fills the 770 exp, so the preview reaches Lv.40 with a full bar. 102 and
			// 103 then grey out, while the Aois stay selectable.
			TapCard(Materials, 104);
			Assert.Equal("Lv.40", Text(Panel, "level"));
			Assert.Equal(1f, ExpBar);
			Assert.Equal(new long[] { 102, 103 }, Tiles(Materials).Where(Greyed).Select(t => t.cardData.Collect.collect_id).OrderBy(id => id));
			// The tap on greyed 102 is ignored, so the cost stays at 104's 100. Adding 106 then
			// raises it to 200.
			TapCard(Materials, 102);
			Assert.Equal("Cost 100", Text(Panel, "needPowerUpPoint"));
			TapCard(Materials, 106);
			Assert.Equal("Cost 200", Text(Panel, "needPowerUpPoint"));

			// Removing 104 and 106 drops the preview below the cap and clears every grey. Unselect
			// all does the same below.
			TapCard(Materials, 104);
			TapCard(Materials, 106);
			Assert.Equal("Lv.39", Text(Panel, "level"));
			Assert.DoesNotContain(Tiles(Materials), Greyed);

			TapCard(Materials, 104);
			Tap(Panel.transform.Find("buttonUnSelectAll").gameObject);
			Assert.DoesNotContain(Tiles(Materials), Greyed);
			TapCard(Materials, 104);
			Assert.Equal(new long[] { 102, 103 }, Tiles(Materials).Where(Greyed).Select(t => t.cardData.Collect.collect_id).OrderBy(id => id));
		}

		[Fact]
		public void ACostAboveThePointsDisablesConfirmAndUnselectAllClearsTheChoice()
		{
			Choose("Experience", 101, Top(Cards, appliPoint: 150));

			TapCard(Materials, 102);
			TapCard(Materials, 103);
			// Two materials cost 200 against 150 points: confirm is off and its label says why,
			// while unselect all stays on.
			Assert.False(Button("buttonConfirm").isEnabled);
			Assert.Equal("Not enough points", Text(Panel, "buttonConfirm"));
			Assert.True(Button("buttonUnSelectAll").isEnabled);

			Tap(Button("buttonUnSelectAll").gameObject);
			Assert.Equal("Cost 0", Text(Panel, "needPowerUpPoint"));
			Assert.Equal("Lv.10", Text(Panel, "level"));
			Assert.False(Button("buttonConfirm").isEnabled);
			Assert.Empty(Panel.materialCardListController.GetSelectedCardDataList());
		}

		/// <summary>Left out: 103 in the arena deck, 105 in a deck, 106 an exp item, 107 rare 3, 108 locked, 109 at Lv.3,
		/// 110 with an accessory. 104 (rare 2, 1500 exp) comes before 102 (rare 1, 500 exp).</summary>
		[Theory]
		[InlineData(1000, 10, 900, "102,104", "[39c300]Lv.18[-]", "Cost 200")]
		[InlineData(150, 10, 900, "104", "[39c300]Lv.16[-]", "Cost 100")]
		[InlineData(1000, 39, 15000, "104", "[f40783]Lv.40[-]", "Cost 100")]
		public void AutoChoiceTakesTheRarestFreeLevelOneCardsWhileExpAndPointsLast(int points, int level, int exp, string taken, string after, string cost)
		{
			// The Replace moves the single card_collect_id pointing at 101 onto 110, which makes
			// 110 the card with the accessory.
			string top = Top(new[]
			{
				Card(101, 1001, level, exp, 40, 5), Cards[1], Cards[2], Cards[3], Cards[4], Card(106, 4001, 1, 0, 1, 0),
				Card(107, 1001, 1, 0, 40, 0), Card(108, 2001, 1, 0, 20, 0, "\"is_protect\":1"), Card(109, 2002, 3, 40, 30, 0), Card(110, 2002, 1, 0, 30, 0),
			}, appliPoint: points, arena: "[103]").Replace("\"card_collect_id\":101", "\"card_collect_id\":110");
			Choose("Experience", 101, top);

			// With 1000 points both free cards fit. With 150 only one fits and the rarer 104 is
			// taken. At Lv.39 one card already reaches the cap, shown in the cap colour.
			Tap(Panel.transform.Find("autoChoice").gameObject);

			Assert.Equal(taken, string.Join(",", Ids(Panel.experienceConfirmPopupController.transform.Find("materialCardListController")).OrderBy(id => id)));
			Assert.Equal(after, Confirm("baseCardLevelAfter"));
			Assert.Equal(cost, Confirm("consumePoint"));
		}
	

		/// <summary>No card here can be a material: 105 is in a deck, 106 is an exp item. 113 is at its level cap.</summary>
		[Theory]
		[InlineData(1000, 113, "This member is already at max level.")]
		[InlineData(50, 101, "You do not have enough training points.")]
		[InlineData(1000, 101, "No partner member could be chosen.")]
		public void AutoChoiceWithNothingToTakeShowsWhy(int points, long baseId, string message)
		{
			// 113 at Lv.40 of 40 gives the max level message, and 50 points gives the points
			// message. With 101 and 1000 points, no card can be a material, which gives the last
			// message.
			Choose("Experience", baseId, Top(new[] { Cards[0], Cards[4], Card(106, 4001, 1, 0, 1, 0), Card(113, 1001, 40, 15210, 40, 0) }, appliPoint: points));

			Tap(Panel.transform.Find("autoChoice").gameObject);

			Assert.Equal("Error", PopupText("TitleLabel"));
			Assert.Equal(message, PopupText("BodyLabel"));
			// On every error the confirm popup stays closed.
			Assert.False(Panel.experienceConfirmPopupController.gameObject.activeSelf);
		}
	}
}
