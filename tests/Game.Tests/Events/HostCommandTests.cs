/*
 * Exercises the host program's text commands and its screen dump on scenes loaded from the example
 * replies that EventTest serves. Each command goes through Command, which lets the program settle
 * before the answer is read. What the host logs during a command is captured with Logged and
 * matched for local-push and error lines.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests.Events
{
	/// <summary>The host's commands and screen: what the device and the web page do, as a player types them.</summary>
	public class HostCommandTests : EventTest
	{
		static string Command(string line)
		{
			// The line is split on spaces into at most three parts, and the last part keeps any
			// further spaces, so "click UI Root/EventRaidTopUnit/noSuchButton" reaches the host as
			// "click", "UI" and "Root/EventRaidTopUnit/noSuchButton".
			string answer = Host.Program.Command(line.Split(new[] { ' ' }, 3));
			Host.Program.Settle();
			return answer;
		}

		[Fact]
		public void TheScreenShowsTheBgmOfTheRaidTopsTableAndTheVolumes()
		{
			PlayerPrefs.SetString("dlap_uid", "4711");
			Serve("raid_top_api");
			Load("EVENT_RAID_TOP", new Dictionary<string, object> { { "raid_id", "4" } });

			Assert.Contains("[bgm] bgm_event_raid.mp3, volume bgm 1 se 1", Host.Program.Screen());
		}

		[Fact]
		public void AClickOnAPathThatNamesNothingUnderTheUnitFindsNothing()
		{
			Serve("raid_top_api");
			Load("EVENT_RAID_TOP", new Dictionary<string, object> { { "raid_id", "4" } });
			Assert.Equal("> nothing to click there", Command("click UI Root/EventRaidTopUnit/noSuchButton"));
		}

		[Fact]
		public void AVolumeSetOnTheSettingPageIsSavedForTheNextStartWhenTheInputEnds()
		{
			// Main reads its commands from standard input, so this one page command is followed by
			// the end of input, and the saved preferences are read back after that.
			System.Console.SetIn(new System.IO.StringReader("page Setting&soundValue=0.4\n"));
			Host.Program.Main(new[] { "HOME", Examples, "initial_webview_url=https://portal.example/settings" });
			// The 0.4 from the page query is expected under bgm_volume in playerprefs.json,
			// compared to three decimal places.
			Assert.Equal(0.4, (double)LitJson.JsonMapper.ToObject(System.IO.File.ReadAllText(System.IO.Path.Combine(DataPath, "playerprefs.json")))["bgm_volume"], 3);
		}

		[Fact]
		public void PauseStoresTheTimeAndReservesTheReturnPushWhichResumeCancels()
		{
			LitJson.JsonData reply = Example("quest_top_api");
			// The return push delay is taken from the user section of the reply, so 86400 here
			// shows up in the log as "in 86400s".
			reply["user"]["revival_push_date"] = 86400;
			Reply("quest_top_api", reply.ToJson());
			Load("EVENT_QUEST_TOP", new Dictionary<string, object> { { "quest_id", "5" } });

			Assert.EndsWith("local push 1 in 86400s: " + ExternalTextController.Instance.GetText("local_push_label_return_user"), Logged(() => Command("pause")).Trim());
			Assert.InRange((System.DateTime.Now - System.DateTime.Parse(PlayerPrefs.GetString("pauseTime"))).TotalSeconds, 0, 5);

			Assert.Contains("local push 1 cancelled", Logged(() => Command("resume")));
		}

		[Fact]
		public void ThePopupButtonsOfTheNameEntryPlayTheirSoundWithoutAnError()
		{
			Serve("user_name_regist_api");
			Load("NAME", null);
			string errors = Logged(() =>
			{
				// Escape is pressed and settled first, so Button_1 is clicked on whatever popup
				// that key brought up.
				Input.Press(KeyCode.Escape);
				Host.Program.Settle();
				Click("Button_1");
			});
			Assert.Null(Popup());
			Assert.DoesNotContain("Exception", errors);
		}
	}
}
