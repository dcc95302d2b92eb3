/*
 * Checks the card detail view of the power-up page. A long tap on a material opens the view, and
 * its lock button posts card_protect_api. The server's protect value then decides the lock mark,
 * the material list and the stored card's is_protect. Detail is found anew on each use, and Shown
 * and Part read labels and objects below its detailRoot.
 */
using System.Linq;
using CardDetail;
using CardPowerUp;
using UnityEngine;
using Xunit;

namespace Game.Tests.PowerUp
{
	public class CardDetailTests : PowerUpTest
	{
		const string API = "card_protect_api";

		static CardDetailUnit Detail { get { return Object.FindObjectOfType<CardDetailUnit>(); } }

		static string Shown(string label) { return Text(Detail.transform.Find("detailRoot"), label); }

		static GameObject Part(string name) { return Detail.transform.Find("detailRoot/" + name).gameObject; }

		[Fact]
		public void ALongTapShowsTheCardAndLockingItTakesItOutOfTheMaterials()
		{
			Choose("Experience", 101);
			// Kept as a reference so the same list can be read again after the lock.
			Component materials = Page.cardExperiencePanelController.materialCardListController;

			LongTapCard(materials, 102);
			Assert.True(Detail.transform.Find("detailRoot").gameObject.activeSelf);
			Assert.Equal("Mika", Shown("nameLabel"));
			Assert.Equal("Lv.1/20", Shown("levelLabel"));
			Assert.True(Part("lockButton").activeSelf);
			Assert.False(Part("lockedMark").activeSelf);
			Reply(API, Ok("{\"protect\":1}"));

			Tap(Part("lockButton"));

			GameServer.ReceivedRequest sent = Assert.Single(Sent(API));
			Assert.Equal("1", Field(sent, "protect"));
			Assert.Equal(new[] { "102" }, Values(sent, "target_collect_ids[]"));
			Assert.True(Part("lockedMark").activeSelf);
			// Once locked, 102 leaves the material list. The remaining ids are sorted because list
			// order is not what this test checks.
			Assert.Equal(new long[] { 103, 104 }, Ids(materials).OrderBy(id => id));
			Assert.Equal(1, Share.cardDataHolder.GetCardByCollectId(102).Collect.is_protect);

			// The server keeps the lock: the reply's value stands, not the one sent.
			Tap(Part("lockButton"));
			Assert.Equal("0", Field(Sent(API)[1], "protect"));
			Assert.True(Part("lockedMark").activeSelf);
		}
	

		[Fact]
		public void AMaterialTappedInTheConfirmPopupShowsWithoutTheLock()
		{
			Choose("Experience", 101);
			CardExperiencePanelController panel = Page.cardExperiencePanelController;
			TapCard(panel.materialCardListController, 104);
			Tap(panel.transform.Find("buttonConfirm").gameObject);

			// The confirm popup's own copy of the list opens the same detail view, but there the
			// lock button is hidden.
			TapCard(panel.experienceConfirmPopupController.transform.Find("materialCardListController"), 104);

			Assert.Equal("Rin", Shown("nameLabel"));
			Assert.False(Part("lockButton").activeSelf);
			Click("closeButton");
			Assert.False(Detail.transform.Find("detailRoot").gameObject.activeSelf);
		}
	}
}
