using System.Collections.Generic;
using System.Linq;
using EventQuest;
using UnityEngine;
using Xunit;

namespace Game.Tests.Events
{
	public class EventQuestTests : EventTest
	{
		const string TOP = "quest_top_api";
		const string PROGRESS = "quest_area_progress_api";
		const string UNIT = "UI Root/EventQuestTopUnit/";
		const string VIEW = UNIT + "topView/";
		const string MAP = VIEW + "mapManager/";
		const string STATUS = UNIT + "commonStatusView/";
		const string LIST = UNIT + "areaListView/";

		void StartQuest(System.Action<LitJson.JsonData> change = null)
		{
			PlayerPrefs.SetString("dlap_uid", "4711");
			Serve(TOP, change);
			Load("EVENT_QUEST_TOP", new Dictionary<string, object> { { "quest_id", "5" } });
		}

		void Proceed(int toSpot, System.Action<LitJson.JsonData> change = null)
		{
			Serve(PROGRESS, data => { data["current_spot_number"] = toSpot; if (change != null) change(data); });
			Click(VIEW + "proceedAreaButton");
		}

		static bool Active(string path)
		{
			return Shown(path) != null;
		}

		[Fact]
		public void TheTopShowsTheMapBonusBannerAndProceedWithItsStamina()
		{
			StartQuest();

			Assert.Equal("5", Field(Sent(TOP)[0], "quest_id"));
			Assert.True(Fetched("jewel.png"));
			Assert.True(Fetched("limited.png"));
			Assert.Equal(new[] { "Spot_0", "Spot_1", "Spot_2", "Spot_3" }, Children(MAP + "spotRoot"));
			Assert.Equal(new[] { "Line_1", "Line_2", "Line_3" }, Children(MAP + "lineRoot"));
			Assert.Equal("x2", Text(MAP + "spotRoot/Spot_1/itenNumLabel"));
			Assert.False(Active(VIEW + "bonusAreaLockSprite"));
			Assert.Matches("^(2:00:00|1:59:[45]\\d)$", Text(VIEW + "restTimer/timeLabel"));
			Assert.True(Active(VIEW + "bannerController"));
			Assert.Equal("Proceed (AP 10)", Text(VIEW + "consumeStaminaLabel"));
			Assert.False(Active(VIEW + "selectAreaButton"));
			Assert.False(Active(VIEW + "apRecoveryButton"));
			Assert.False(Active(VIEW + "endEventContainer"));
			Assert.Equal("AP 40/50", Text(UNIT + "questStaminaLabel"));

			Click(VIEW + "voteButton");
			Assert.Equal("https://game.example/webview/quest_vote_list.php?ns=4711&pfid=2", WebViewUrl());
		}

		static string[] Children(string path)
		{
			Transform parent = Shown(path).transform;
			return Enumerable.Range(0, parent.childCount).Select(i => parent.GetChild(i).name).ToArray();
		}
	}
}
