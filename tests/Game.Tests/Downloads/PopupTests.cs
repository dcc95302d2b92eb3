/*
 * Checks the scripted popup: how the helpers fill the title, body and button labels, choose button
 * sprites per layout, route a button press to the callback and close the popup, plus the tutorial
 * popup and the sliding auto popup. The constructor loads the quiet download scene so a UI root
 * exists for the popups. Callbacks are pressed.Add, so pressed records every button reported, in
 * order. The helpers reach into the open popup through Popup() and find parts by child names such
 * as Button_n_Text.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests.Downloads
{
	public class PopupTests : DownloadsTest
	{
		readonly List<ScriptPopupButton> pressed = new List<ScriptPopupButton>();

		public PopupTests()
		{
			LoadQuietScene();
		}

		static Transform Panel { get { return Popup().transform.Find("ScriptPopupPanel"); } }

		static GameObject ButtonTextObject(int n)
		{
			// Passing true includes inactive children, which is needed because unused buttons have
			// their text objects switched off.
			return Popup().GetComponentsInChildren<Transform>(true).First(t => t.name == "Button_" + n + "_Text").gameObject;
		}

		static UILabel ButtonText(int n)
		{
			return ButtonTextObject(n).GetComponent<UILabel>();
		}

		static string Sprite(string layout, int n)
		{
			// The layout, such as Small_2 or Middle_4, is the child under ButtonArea holding that
			// set of buttons; its sprite name shows the positive or negative style.
			return Panel.Find("ButtonArea/" + layout + "/Button_" + n).GetComponent<UISprite>().spriteName;
		}

		[Fact]
		public void AYesNoPopupShowsItsTextsAndStylesAndAPressReachesTheCallbackAndCloses()
		{
			PopupUtility.ShowYesNoMessagePopup("Delete", "Delete this deck?", pressed.Add);
			Host.Program.Settle();

			Assert.Equal("Delete", PopupText("TitleLabel"));
			Assert.Equal("Delete this deck?", PopupText("BodyLabel"));
			Assert.Equal("Yes", ButtonText(1).text);
			Assert.Equal("No", ButtonText(2).text);
			Assert.False(ButtonTextObject(3).activeSelf);
			Assert.Equal("button_positive_sliced", Sprite("Small_2", 1));
			Assert.Equal("button_negative_sliced", Sprite("Small_2", 2));

			Click("Button_2");
			// Exactly one press, Button_2, reached the callback, and the popup is gone without
			// further frames.
			Assert.Equal(new[] { ScriptPopupButton.Button_2 }, pressed);
			Assert.Null(Popup());
		}

		[Fact]
		public void AnOkOnlyPopupHasOneButtonAndItsBodyAlignment()
		{
			// With false as the last argument the body label ends up left-aligned, as checked
			// below.
			PopupUtility.ShowOKOnlyMessagePopup("Saved", "The deck was saved.", pressed.Add, false);
			Host.Program.Settle();

			Assert.Equal("OK", ButtonText(1).text);
			Assert.False(ButtonTextObject(2).activeSelf);
			Assert.Equal(NGUIText.Alignment.Left, Panel.Find("BodyLabel").GetComponent<UILabel>().alignment);
			Click("Button_1");
			Assert.Equal(new[] { ScriptPopupButton.Button_1 }, pressed);
			Assert.Null(Popup());
		}

		[Fact]
		public void AFourButtonMiddlePopupStylesItsFourthButtonAndTheCloseCallbackRunsOnce()
		{
			int closed = 0;
			// The Positive title color sets the title label's color checked below;
			// closeEndCallBack counts closes to show it runs once.
			var param = new CreatePopupParam { title = "Sort", body = "Sort the cards by", titleColor = ScriptPopupController.TextColor.Positive, callback = pressed.Add, closeEndCallBack = () => closed++ };
			PopupUtility.ShowMiddleButton4Popup(param, "Level", "Rarity", "Cost", "Cancel",
				ScriptPopupController.TextColor.White, ScriptPopupController.TextColor.White, ScriptPopupController.TextColor.White, ScriptPopupController.TextColor.Black,
				ButtonActionManager.SoundType.Tap, ButtonActionManager.SoundType.Tap, ButtonActionManager.SoundType.Tap, ButtonActionManager.SoundType.Negative);
			Host.Program.Settle();

			Assert.Equal("Cancel", ButtonText(4).text);
			Assert.Equal(Color.black, ButtonText(4).color);
			Assert.Equal(new Color(0.886f, 0f, 0.396f, 1f), Panel.Find("TitleLabel").GetComponent<UILabel>().color);
			Assert.Equal("button_negative_sliced", Sprite("Middle_4", 4));

			Click("Button_1");
			Assert.Equal(new[] { ScriptPopupButton.Button_1 }, pressed);
			// One click gives one button callback and exactly one close callback.
			Assert.Equal(1, closed);
			Assert.Null(Popup());
		}

		[Fact]
		public void ATutorialPopupShowsItsTextsAndItsTapRunsTheAction()
		{
			bool ran = false;
			PopupUtility.ShowTutorialPopup("Battle", "Tap a card to attack.", () => ran = true);
			Host.Program.Settle();

			GameObject popup = GameObject.Find("tutorialpopup");
			Assert.Equal("Battle", popup.transform.Find("titleLabel").GetComponent<UILabel>().text);
			Assert.Equal("Tap a card to attack.", popup.transform.Find("messageLabel").GetComponent<UILabel>().text);
			Assert.False(ran);

			// The tap goes to the message label, not a button; the action runs and the popup is
			// destroyed.
			Click("UI Root/tutorialpopup/messageLabel");
			Assert.True(ran);
			Assert.Null(GameObject.Find("tutorialpopup"));
		}

		[Fact]
		public void AnAutoSmallPopupSlidesInAndHidesItselfAfterThreeSeconds()
		{
			bool closed = false;
			GameObject popup = Object.Instantiate((GameObject)Resources.Load("ScriptPopup"));
			popup.transform.SetParent(GameObject.Find("UI Root").transform);
			ScriptPopupController ctrl = popup.GetComponent<ScriptPopupController>();
			// The popup is built by hand with no buttons, then CalcPopup and ShowPopUp are called
			// in this order, as the helpers would.
			ctrl.SetAutoPopup(false, true, ScriptPopupController.ButtonLayout.None, " ", "Saved.");
			ctrl.SetCloseEndCallBack(() => closed = true);
			ctrl.CalcPopup();
			ctrl.ShowPopUp();

			Transform panel = popup.transform.Find("ScriptPopupPanel");
			// The panel starts 125 units up and is back at the origin within 15 frames.
			Assert.Equal(new Vector3(0f, 125f, 0f), panel.localPosition);
			EngineLoop.Step(15);
			Assert.Equal(Vector3.zero, panel.localPosition);
			Assert.Equal("Saved.", PopupText("BodyLabel"));

			// At 75 frames in the popup is still open; by 105 it has closed itself and run the
			// close callback.
			EngineLoop.Step(60);
			Assert.NotNull(Popup());
			EngineLoop.Step(30);
			Assert.Null(Popup());
			Assert.True(closed);
		}
	}
}
