/*
 * Tests the evolution panel. Choosing base 101 shows the evolved card, the needed material and the
 * cost. The confirm button then posts card_evolution_api and plays the effect. The reply is set
 * before the tap so the request receives it, and the evolved card in that reply fills the effect
 * labels. Confirm stays disabled, with its label giving the reason, when materials or points fall
 * short.
 */
using System.Linq;
using CardPowerUp;
using UnityEngine;
using Xunit;

namespace Game.Tests.PowerUp
{
	public class EvolutionTests : PowerUpTest
	{
		const string API = "card_evolution_api";

		CardEvolutionPanelController Panel { get { return Page.cardEvolutionPanelController; } }

		UIButton ConfirmButton { get { return Panel.transform.Find("buttonConfirm").GetComponent<UIButton>(); } }

		/// <summary>Aoi (101) evolves into Aoi+ with two Mikas (card 2001) and 300 points.</summary>
		[Fact]
		public void TheEvolutionTakesTheMaterialsItNeedsAndPlaysItsEffect()
		{
			// 106 is a third Mika, at Lv.5, yet the request below names only 102 and 103.
			Choose("Evolution", 101, Top(Cards.Append(Card(106, 2001, 5, 160, 20, 0))));

			Assert.Equal("Aoi+", Text(Panel, "afterCardName"));
			Assert.Equal("Mika 2/2", Text(Panel, "materialLabel"));
			Assert.Equal("Cost 300", Text(Panel, "needPowerUpPoint"));
			Assert.True(ConfirmButton.isEnabled);
			Reply(API, Ok("{\"card_list\":{\"collect\":{" + Card(101, 1002, 1, 0, 60, 5, "\"hp\":500") + "}},"
				+ "\"evolution\":{\"collect_id\":101,\"before_card_id\":1001,\"after_card_id\":1002}}"));

			Tap(ConfirmButton.gameObject);

			GameServer.ReceivedRequest sent = Assert.Single(Sent(API));
			Assert.Equal("101", Field(sent, "target_collect_id"));
			// Sorted because the order of the materials is not part of the check.
			Assert.Equal(new[] { "102", "103" }, Values(sent, "material_collect_ids[]").OrderBy(id => id));
			GameObject effect = EffectShown();
			Assert.Equal("Lv.1", Text(effect.transform, "_label_Level"));
			// The reply gives hp 500 for the evolved card, and the effect shows 520.
			Assert.Equal("520", Text(effect.transform, "_label_HP"));
			// The expected label has a full-width space between the skill name and the level, and
			// it must match exactly.
			Assert.Equal("Blue Flash　Lv.1", Text(effect.transform, "_label_SkillNameAndLevel"));
		}

		[Fact]
		public void ASkipWhileTheEffectFadesInLeavesTheMaterialsHidden()
		{
			Choose("Evolution", 101, Top(Cards.Append(Card(106, 2001, 5, 160, 20, 0))));
			Reply(API, Ok("{\"card_list\":{\"collect\":{" + Card(101, 1002, 1, 0, 60, 5, "\"hp\":500") + "}},"
				+ "\"evolution\":{\"collect_id\":101,\"before_card_id\":1001,\"after_card_id\":1002}}"));
			Tap(ConfirmButton.gameObject);
			// RunUntil steps the loop until the skip target exists, with 300 as its limit; a false
			// result fails the test.
			Assert.True(EngineLoop.RunUntil(() => GameObject.Find("Effect_Root/TapScreen_Skip") != null, 300));

			Tap(GameObject.Find("Effect_Root/TapScreen_Skip"));
			GameObject effect = EffectShown();
			// Steps on past the skip; the material panel must still be hidden afterwards.
			EngineLoop.Step(150);

			Assert.False(effect.GetComponent<CardPowerUp.Effect.EffectController_Awake>()._MaterialCardPanel.activeSelf);
		}

		/// <summary>103 locked, or the only other Mika in a deck, or too few points: the evolution cannot start.</summary>
		[Theory]
		[InlineData("\"is_protect\":1", "[101,105,0]", 1000, "Mika 1/2", "Not enough materials")]
		[InlineData("\"is_protect\":0", "[101,103,0]", 1000, "Mika 1/2", "Not enough materials")]
		[InlineData("\"is_protect\":0", "[101,105,0]", 200, "Mika 2/2", "Not enough points")]
		public void MissingMaterialsOrPointsKeepConfirmShut(string lockedMika, string deck, int points, string material, string button)
		{
			// Each row swaps in its own 103, deck and points. In the first row 103 is locked, in
			// the second 103 sits in the deck, and in the third 200 points are below the cost of
			// 300.
			string top = Top(new[] { Cards[0], Cards[1], Card(103, 2001, 1, 0, 20, 3, lockedMika), Cards[3], Cards[4] },
				"[{\"deck_num\":1,\"deck_name\":\"Deck 1\",\"deck_card_list\":" + deck + "}]", points);
			Choose("Evolution", 101, top);

			Assert.Equal(material, Text(Panel, "materialLabel"));
			Assert.Equal(button, Text(Panel, "buttonConfirm"));
			Assert.False(ConfirmButton.isEnabled);
		}
	}
}
