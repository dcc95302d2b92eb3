/*
 * Checks that each event download scene fetches only the DLC files of its own download group and
 * then opens its event top scene with the id it was given. The constructor serves two files and
 * lists raid.txt in group 2 and quest.txt in group 4, so a test can tell which group was fetched
 * by which file lands under Data. LoadUntilSent loads a scene with one parameter and steps frames
 * until the next scene has sent its top request.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests.Downloads
{
	public class EventDownloadTests : DownloadsTest
	{
		public EventDownloadTests()
		{
			Serve("dlc/raid.txt", "raid");
			Serve("dlc/quest.txt", "quest");
			// Each entry's md5 is that of its served content, so a file already saved matches its
			// entry; the second-run test depends on this.
			DlcList("[]", Dlc("raid.txt", Md5("raid"), 2), Dlc("quest.txt", Md5("quest"), 4));
		}

		/// <summary>Loads the scene and runs it until the next scene has sent its first request.</summary>
		void LoadUntilSent(string scene, string key, object value, string api, int count = 1)
		{
			Host.Scenes.Load(scene, new Dictionary<string, object> { { key, value } });
			// Sent keeps requests from earlier runs, so after a Restart the caller passes count 2
			// to wait for the second top request.
			WaitFor(() => Sent(api).Count == count, api + " was not sent");
		}

		[Fact]
		public void TheEventFriendsBackFetchesTheRaidGroupAndOpensTheRaidTopWithItsRaid()
		{
			Reply("raid_mate_list_api", Ok("{\"mate_list\":[],\"mate_count\":0,\"mate_count_max\":50}"));
			// The raid id goes in as the string "77" here, while LoadUntilSent passes a long; both
			// reach the request as "77".
			Host.Scenes.Load("FRIEND", new Dictionary<string, object> { { "evnent_friend_flag", "true" }, { "raid_id", "77" } });
			Host.Program.Settle();

			Click("backButton");
			WaitFor(() => Sent("raid_top_api").Count == 1, "the raid top was not asked for");

			Assert.Equal("raid", Saved("Data/raid.txt"));
			Assert.Null(Saved("Data/quest.txt"));
			Assert.Equal("EVENT_RAID_TOP", Application.loadedLevelName);
			Assert.Equal("77", Field(Sent("raid_top_api")[0], "raid_id"));
		}

		[Fact]
		public void ASecondRunWithTheFilesInPlaceFetchesNothingAndMovesOn()
		{
			LoadUntilSent("EVENT_RAID_DL", "raid_id", 77L, "raid_top_api");
			// Restart keeps saved files, so the second load finds raid.txt already under Data.
			Restart();

			LoadUntilSent("EVENT_RAID_DL", "raid_id", 78L, "raid_top_api", 2);

			// One fetch across both runs: the second run used the saved file.
			Assert.Equal(1, Fetched("/dlc/raid.txt"));
			Assert.Equal("78", Field(Sent("raid_top_api")[1], "raid_id"));
		}

		[Fact]
		public void TheQuestDownloadFetchesTheQuestGroupAndOpensTheQuestTopWithItsQuest()
		{
			LoadUntilSent("EVENT_QUEST_DL", "quest_id", 5L, "quest_top_api");

			Assert.Equal("quest", Saved("Data/quest.txt"));
			Assert.Null(Saved("Data/raid.txt"));
			Assert.Equal("EVENT_QUEST_TOP", Application.loadedLevelName);
			Assert.Equal("5", Field(Sent("quest_top_api")[0], "quest_id"));
		}
	}
}
