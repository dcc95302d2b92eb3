/*
 * Tests the limit over panel. Choosing base 101 first posts card_limit_over_select_api, whose
 * reply lists the materials, each with the levels it adds and its point cost. Confirm then posts
 * card_limit_over_api and plays the effect. ChooseBase sets the select reply before Choose, so
 * every test calls it first. The preview adds the chosen materials' counts to the cap, stops at
 * the last limit over, and greys what no longer fits.
 */
using System.Linq;
using CardPowerUp;
using UnityEngine;
using Xunit;

namespace Game.Tests.PowerUp
{
	public class LimitOverTests : PowerUpTest
	{
		const string SELECT = "card_limit_over_select_api";
		const string API = "card_limit_over_api";

		CardLimitOverPanelController Panel { get { return Page.cardLimitOverPanelController; } }

		Component Materials { get { return Panel.materialCardListController; } }

		string Status { get { return Text(Panel, "levelUpStatusLabel"); } }

		string Confirm(string label) { return Text(Panel.limitOverConfirmPopupController, label); }

		/// <summary>Base 101 (Lv.40 of 40, limit over to 50) with its materials: 106 and 109 (Aois, +5 for 200 points) and 108 (a limit doll, +2 for 50).</summary>
		void ChooseBase()
		{
			// The extra card list names 101 as target and three materials, each with its
			// up_limit_over_count and use_appli_point.
			string materials = ",\"target_collect\":{" + Cards[0] + "},\"material_collect\":{"
				+ Card(106, 1001, 1, 0, 40, 3, "\"up_limit_over_count\":5,\"use_appli_point\":200") + ","
				+ Card(108, 5001, 1, 0, 1, 2, "\"up_limit_over_count\":2,\"use_appli_point\":50") + ","
				+ Card(109, 1001, 1, 0, 40, 1, "\"up_limit_over_count\":5,\"use_appli_point\":200") + "}";
			Reply(SELECT, Top(new[] { Cards[0] }, extraCardList: materials));
			Choose("LimitOver", 101);
		}

		[Fact]
		public void MaterialsRaiseTheCapAndOkLimitsOverWithThem()
		{
			ChooseBase();
			Assert.Equal("101", Field(Assert.Single(Sent(SELECT)), "target_collect_id"));
			Assert.True(Panel.gameObject.activeSelf);
			Assert.Equal(new long[] { 106, 108, 109 }, Ids(Materials).OrderBy(id => id));

			TapCard(Materials, 106);
			// 106 adds 5 to the cap of 40, giving Max Lv.45. 108 adds 2 more for Max Lv.47, at a
			// cost of 200 + 50 = 250.
			Assert.Equal("Max Lv.45 [39c300](+5)[-]", Status);
			TapCard(Materials, 108);
			Assert.Equal("Max Lv.47 [39c300](+7)[-]", Status);
			Assert.Equal("Cost 250", Text(Panel, "needPowerUpPoint"));

			Tap(Panel.transform.Find("buttonConfirm").gameObject);
			Assert.Equal("40", Confirm("baseCardLevelBefore"));
			Assert.Equal("47", Confirm("baseCardLevelAfter"));
			Assert.Equal("0", Confirm("baseCardLimitBefore"));
			Assert.Equal("[39c300]7[-]", Confirm("baseCardLimitAfter"));
			// 1000 points less the cost of 250.
			Assert.Equal("Points 1000 -> 750", Confirm("havePoint"));
			Reply(API, Ok("{\"card_list\":{\"collect\":{" + Card(101, 1001, 40, 15210, 47, 5, "\"limit_over_count\":7") + "}},"
				+ "\"limit_over\":{\"collect_id\":101,\"card_id\":1001,\"before_limit_over_count\":0,\"after_limit_over_count\":7,"
				+ "\"before_limit_over_max_level\":40,\"after_limit_over_max_level\":47}}"));
			Tap(Panel.limitOverConfirmPopupController.transform.Find("confirmButton").gameObject);

			GameServer.ReceivedRequest sent = Assert.Single(Sent(API));
			Assert.Equal("101", Field(sent, "target_collect_id"));
			// Only the two selected materials are sent, in selection order.
			Assert.Equal(new[] { "106", "108" }, Values(sent, "material_collect_ids[]"));
			Assert.Equal("Limit Over +7: Max Lv.40 -> 47", Text(EffectShown().transform, "_label_Lv"));
		}

		[Fact]
		public void TheCapStopsAtTheLastLimitOverAndLocksTheRestUntilItDropsBelow()
		{
			ChooseBase();

			TapCard(Materials, 106);
			TapCard(Materials, 108);
			TapCard(Materials, 109);
			// 5 + 2 + 5 would make +12, but the cap stops at 50 (+10) and the colour changes.
			Assert.Equal("Max Lv.50 [f40783](+10)[-]", Status);
			Tap(Panel.transform.Find("buttonConfirm").gameObject);
			Assert.Equal("50", Confirm("baseCardLevelAfter"));
			Assert.Equal("[f40783]10[-]", Confirm("baseCardLimitAfter"));
			// Cancel closes the popup without posting, as the empty Sent check below confirms.
			Tap(Panel.limitOverConfirmPopupController.transform.Find("cancelButton").gameObject);

			// With 108 removed, 106 and 109 still give +10, so the cap stays at 50 and 108 is
			// greyed. Removing 106 then drops to +5 and clears the grey.
			TapCard(Materials, 108);
			Assert.Equal("Max Lv.50 [f40783](+10)[-]", Status);
			Assert.True(Greyed(Tile(Materials, 108)));
			TapCard(Materials, 106);
			Assert.Equal("Max Lv.45 [39c300](+5)[-]", Status);
			Assert.DoesNotContain(Tiles(Materials), Greyed);
			Assert.Empty(Sent(API));

			TapCard(Materials, 106);
			// Choosing 101 again resets the preview to +0, even though 106 was still selected.
			Click("rechoiceButton");
			TapCard(Page.baseCardListPanelController, 101);
			Assert.Equal("Max Lv.40 [39c300](+0)[-]", Status);
		}

		[Fact]
		public void BackFromTheLimitOverPanelListsAllCardsAgain()
		{
			ChooseBase();

			Click("rechoiceButton");

			Assert.True(Page.baseCardListPanelController.gameObject.activeSelf);
			// After leaving the panel, the base list shows all five cards again.
			Assert.Equal(new long[] { 101, 102, 103, 104, 105 }, Ids(Page.baseCardListPanelController).OrderBy(id => id));
		}
	}
}
