/*
 * Runs the download scene against a served file list and checks which files are fetched, saved and
 * reported. DlcList sets up the list reply with tips and entries made by Dlc from a name, an MD5
 * and an optional group. LoadDownloadScene runs the scene until it settles, and the tests then
 * read progress labels, saved files, fetch counts and error reports. The retry tests press the
 * dialog's yes button and wait for each new attempt to end.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests.Downloads
{
	public class DownloadSceneTests : DownloadsTest
	{
		const string Tips = "[{\"title\":\"Tip\",\"message\":\"Decks win battles.\"},{\"title\":\"Tip 2\",\"message\":\"Friends help.\"}]";
		const string Bar = "UI Root/DownloadUnit/downloadProgressBarController/";

		/// <summary>
		/// The retry dialog is looked up under UI Root, where it is kept while hidden.
		/// </summary>
		GameObject RetryDialog { get { return GameObject.Find("UI Root").transform.Find("DownloadRetry").gameObject; } }

		/// <summary>
		/// Presses yes on the retry dialog and blocks until the download settles again.
		/// </summary>
		static void Retry()
		{
			Click("ButtonYes");
			WaitFor(DownloadSettled, "the retry did not end");
		}

		[Fact]
		public void MissingFilesAreFetchedWithProgressAndTipsAndTheLocalListIsWritten()
		{
			Serve("dlc/a.txt", "alpha");
			Serve("dlc/b.txt", "beta");
			// b.txt is in group 1 and a.txt uses the default group; both are fetched.
			DlcList(Tips, Dlc("a.txt", Md5("alpha")), Dlc("b.txt", Md5("beta"), 1));

			LoadDownloadScene();

			Assert.Equal("alpha", Saved("Data/a.txt"));
			Assert.Equal("beta", Saved("Data/b.txt"));
			Assert.Equal("2/2 files", Label(Bar + "fileCountLabel"));
			Assert.Equal("100%", Label(Bar + "progressLabel"));
			Assert.Equal("Tip", Label("UI Root/DownloadUnit/downloadSmallTipsController/smallTipsTitle"));
			Assert.Equal("Decks win battles.", Label("UI Root/DownloadUnit/downloadSmallTipsController/smallTipsLabel"));
			// The local file list records the saved paths once every file has arrived.
			Assert.Contains("/Data/b.txt", File.ReadAllText(Path.Combine(DataPath, "dlc_file_list.json")));
		}

		[Fact]
		public void TheLargeTipsOfTheListTurnWithAFlick()
		{
			Serve("dlc/a.txt", "alpha");
			// Two image paths give two carousel pages.
			Reply("dlc_list_api", Ok("{\"dlc_data\":{\"dlc_list\":[" + Dlc("a.txt", Md5("alpha")) + "],\"download_display_info\":{\"image_path\":[\"/tips/1.png\",\"/tips/2.png\"]}}}"));
			LoadDownloadScene();
			Assert.Equal("1/2", Label("UI Root/DownloadUnit/carouselController/pageLabel"));

			Host.Program.Command(new[] { "flick", "carouselController", "left" });

			Assert.Equal("2/2", Label("UI Root/DownloadUnit/carouselController/pageLabel"));
		}

		[Fact]
		public void ASecondRunWithTheSameListFetchesNothingAndOtherGroupsAreLeft()
		{
			Serve("dlc/a.txt", "alpha");
			Serve("dlc/raid.txt", "raid");
			// raid.txt is in group 2, which this scene does not fetch.
			DlcList(Tips, Dlc("a.txt", Md5("alpha")), Dlc("raid.txt", Md5("raid"), 2));
			LoadDownloadScene();

			// Resets the engine loop and scene registry so the scene can run a second time.
			EngineLoop.Reset();
			Host.Scenes.RegisterAll();
			LoadDownloadScene();

			// The second run finds a.txt matching the saved list and fetches it no more.
			Assert.Equal(1, Fetched("/dlc/a.txt"));
			Assert.Equal(0, Fetched("/dlc/raid.txt"));
			Assert.Null(Saved("Data/raid.txt"));
		}

		[Fact]
		public void AnMd5MismatchIsFetchedThreeTimesAndReported()
		{
			Serve("dlc/a.txt", "alpha");
			// This MD5 never matches the served content.
			DlcList(Tips, Dlc("a.txt", "0123456789abcdef0123456789abcdef"));

			LoadDownloadScene();

			// A file that still mismatches after three fetches is reported once, with its path and
			// the MD5 computed locally.
			Assert.Equal(3, Fetched("/dlc/a.txt"));
			string report = Field(Assert.Single(Sent("error_call_api")), "error_text");
			Assert.Contains("MD5 check error", report);
			Assert.Contains("file_name:/Data/a.txt", report);
			Assert.Contains("md5_local:" + Md5("alpha"), report);
			// The file still counts toward the progress shown.
			Assert.Equal("1/1 files", Label(Bar + "fileCountLabel"));
		}

		[Fact]
		public void AFailingFileOpensTheRetryDialogAndYesRetriesFromThatFile()
		{
			Serve("dlc/a.txt", "alpha");
			DlcList(Tips, Dlc("a.txt", Md5("alpha")), Dlc("b.txt", Md5("beta")));
			LoadDownloadScene();

			Assert.True(RetryDialog.activeSelf);
			Assert.Equal("1/2 files", Label(Bar + "fileCountLabel"));
			// b.txt is not served; the list file is not written while a file is still missing.
			Assert.False(File.Exists(Path.Combine(DataPath, "dlc_file_list.json")));

			Serve("dlc/b.txt", "beta");
			Retry();

			Assert.False(RetryDialog.activeSelf);
			Assert.Equal("beta", Saved("Data/b.txt"));
			// The retry resumes at b.txt, so a.txt is not fetched again.
			Assert.Equal(1, Fetched("/dlc/a.txt"));
			Assert.Equal("2/2 files", Label(Bar + "fileCountLabel"));
		}

		[Fact]
		public void TheThirdRetryOffersSupportAndReportsTheUrl()
		{
			DlcList(Tips, Dlc("a.txt", Md5("alpha")));
			LoadDownloadScene();

			// The first failure came from the load; these two retries make three failures.
			Retry();
			Assert.False(RetryDialog.transform.Find("ButtonSupport").gameObject.activeSelf);
			Assert.Empty(Sent("error_call_api"));
			Retry();

			// Only after the third failure does the support button show, and the report names the
			// file's URL.
			Assert.True(RetryDialog.transform.Find("ButtonSupport").gameObject.activeSelf);
			Assert.Contains("url:https://img.game.example/dlc/a.txt", Field(Assert.Single(Sent("error_call_api")), "error_text"));
		}
	}
}
