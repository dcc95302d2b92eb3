/*
 * Tests of the battle top's shared parts: the status board, the fever popup, the banner carousel
 * and the own deck carousel. Open loads the battle with the given user and menu JSON in the girls
 * list reply. The tests then read labels and sprite fill amounts by scene path. Swipes and taps go
 * through Flick, which moves the mouse position around a pair of OnPress messages.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests.Battle
{
	public class BattleCommonTests : BattleTest
	{
		const string Board = Top + "/statusBoardParent/Status_Board(Clone)";
		const string Banner = Top + "/battleBannerController";

		/// <summary>
		/// The extra argument is spliced raw into the girls list JSON, so it must begin with a
		/// comma.
		/// </summary>
		void Open(string user, string menu, string extra = "")
		{
			ReplyOk("battle_girls_list_api", GirlsList(extra: extra), user, menu);
			LoadBattle();
		}

		static float Fill(string path)
		{
			// Throws a NullReferenceException if the path finds no object.
			return GameObject.Find(path).GetComponent<UISprite>().fillAmount;
		}

		[Fact]
		public void TheStatusBoardShowsClassLevelBpWithItsCountdownAndExp()
		{
			Open("{'tutorial':99,'battle_stamina':8,'battle_stamina_max':10,'battle_stamina_recovery_time':3,'max_battle_stamina_recovery_time':5}",
				"{'player_info':{'player_rank':12,'now_experience':120,'next_rank_experience':80}}");

			Assert.Equal("C", Text(Board + "/classLabel"));
			Assert.Equal("12", Text(Board + "/levelLabel"));
			// Worked numbers: 8 of max 10 BP gives a fill of 0.8. Exp of 120 with 80 still to go
			// gives 120 / (120 + 80) = 0.6.
			Assert.Equal("3 pt", Text(Board + "/pointLabel"));
			Assert.Equal("8", Text(Board + "/battleBpBarController/barLabel"));
			Assert.Equal("/10", Text(Board + "/battleBpBarController/barMaxLabel"));
			Assert.Equal(0.8f, Fill(Board + "/battleBpBarController/barSprite"));
			Assert.Equal("80 to next level", Text(Board + "/battleExpBarController/barLabel"));
			Assert.Equal(0.6f, Fill(Board + "/battleExpBarController/barSprite"));
			Assert.Equal("00:02", Text(Board + "/timeLabel"));

			// After 2.1 seconds the point ticks from 8 to 9, and the countdown starts over at
			// 00:03.
			Run(2.1f);
			Assert.Equal("9", Text(Board + "/battleBpBarController/barLabel"));
			Assert.Equal("00:03", Text(Board + "/timeLabel"));
		}

		[Fact]
		public void AtFullBpTheCountdownHidesAndACappedLevelShowsMax()
		{
			// Rank 99 with 0 exp to the next level: the bar reads MAX and is full, and with User's
			// stamina the timer label is expected hidden.
			Open(User, "{'player_info':{'player_rank':99,'now_experience':5000,'next_rank_experience':0}}");

			Assert.False(Shown(Board + "/timeLabel"));
			Assert.Equal("99", Text(Board + "/levelLabel"));
			Assert.Equal("MAX", Text(Board + "/battleExpBarController/barLabel"));
			Assert.Equal(1f, Fill(Board + "/battleExpBarController/barSprite"));
		}

		[Fact]
		public void FeverTimeOpensTheFeverPopupAndOkClosesIt()
		{
			// The menu JSON is filler here. The fever flags arrive through the extra JSON in the
			// girls list.
			Open(User, "{'x':0}", ",'fever_info':{'fever_start_flag':true,'fever_flag':true}");
			const string Fever = Top + "/feverPopupParent/FeverPopup(Clone)";

			Assert.Equal("Fever time!", Text(Fever + "/Label_Time"));
			Click(Fever + "/Button_OK");

			Assert.Null(Object.FindObjectOfType<BattleCommon.FeverPopupController>());
		}

		[Fact]
		public void TheExampleBannersAreSavedInTheBannerFolder()
		{
			Reply("battle_girls_list_api", System.IO.File.ReadAllText(System.IO.Path.Combine(Events.EventTest.Examples, "battle_girls_list_api.json")));
			LoadBattle();

			// The banner files appear some time after the load, so Until waits for a.png, and
			// s.png is then checked directly.
			Until(() => System.IO.File.Exists(System.IO.Path.Combine(DataPath, "banner", "a.png")), "the banner in banner/");
			Assert.True(System.IO.File.Exists(System.IO.Path.Combine(DataPath, "banner", "s.png")));
		}

		[Fact]
		public void TheBannersTurnEveryThreeSecondsAndAFlickOrATapActsOnThem()
		{
			Open(User, "{'x':0}", ",'carousel_banner_info':[{'transit_url':'https://game.example/a','image_path':'a.png'},"
				+ "{'transit_url':'https://game.example/b','image_path':'b.png'},{'transit_url':'https://game.example/c','image_path':'c.png'}]");
			Transform dots = GameObject.Find(Banner + "/carouselGrid").transform;
			Assert.Equal(3, dots.childCount);
			Assert.Equal("object_banner_carousel_on", dots.GetChild(0).GetComponent<UISprite>().spriteName);

			// 3.6 seconds covers one three-second turn: the second dot lights and the first goes
			// off.
			Run(3.6f);
			Assert.Equal("object_banner_carousel_on", dots.GetChild(1).GetComponent<UISprite>().spriteName);
			Assert.Equal("object_banner_carousel_off", dots.GetChild(0).GetComponent<UISprite>().spriteName);

			GameObject banner = GameObject.Find(Banner);
			// A leftward 100-unit swipe moves on to the third banner, and 0.5 seconds lets that
			// turn finish.
			Flick(banner, 200, 100);
			Run(0.5f);
			Assert.Equal("object_banner_carousel_on", dots.GetChild(2).GetComponent<UISprite>().spriteName);

			// A 10-unit move on the third banner is expected to act as a tap and open that
			// banner's link in the web view.
			Flick(banner, 100, 110);
			Assert.Equal("https://game.example/c", Object.FindObjectOfType<WebViewObject>().url);
		}

		[Fact]
		public void AFlickOnTheOwnDeckCarouselTurnsIt()
		{
			Open(User, "{'x':0}");

			// A rightward swipe on the own deck scroll is expected to bring up the deck labelled
			// First Team.
			Flick(GameObject.Find(Training + "/selfDeckController/mainScroll"), 100, 200);

			Assert.Equal("First Team", Text(Training + "/selfDeckController/labelName"));
		}

		/// <summary>A quick swipe from one x to another.</summary>
		static void Flick(GameObject target, float fromX, float toX)
		{
			// The press is at fromX and the release at toX, with one engine step between them, so
			// the two positions fall in different frames. y stays at 300 throughout.
			Input.mousePosition = new Vector3(fromX, 300, 0);
			target.SendMessage("OnPress", true);
			EngineLoop.Step();
			Input.mousePosition = new Vector3(toX, 300, 0);
			target.SendMessage("OnPress", false);
			Host.Program.Settle();
		}
	}
}
