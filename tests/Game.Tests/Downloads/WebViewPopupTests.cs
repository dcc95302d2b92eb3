/*
 * Checks the web view popup: it opens its URL and acts on messages from the page, whose first
 * &-separated part names a command and whose other parts are key=value parameters. The constructor
 * loads the quiet download scene and opens the popup; Page hands a message to the WebViewObject
 * and settles the program. The tests cover Close, an unknown name, a scene name, Setting,
 * Transfer, SetTimeout and StoryPlay.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests.Downloads
{
	public class WebViewPopupTests : DownloadsTest
	{
		const string Url = "https://portal.example/settings.php";

		public WebViewPopupTests()
		{
			LoadQuietScene();
			PopupUtility.ShowWebViewPopup(Url);
			Host.Program.Settle();
		}

		static WebViewObject WebView { get { return Object.FindObjectOfType<WebViewObject>(); } }

		/// <summary>A message from the page, as the plug-in hands it to the app.</summary>
		static void Page(string message)
		{
			WebView.ReceiveMessage(message);
			Host.Program.Settle();
		}

		[Fact]
		public void TheWebViewOpensItsUrlAndPageCommandsCloseItOrMoveToTheirScene()
		{
			Assert.Equal(Url, WebView.url);
			Assert.True(WebView.visible);
			Assert.Equal("scriptWebViewPopup", Popup().name);

			Page("Close");
			Assert.Null(Popup());

			PopupUtility.ShowWebViewPopup(Url);
			Host.Program.Settle();
			// An unknown command closes the popup and stays in INIT_DL, while a scene name loads
			// that scene.
			Page("NoSuchCommand&a=1");
			Assert.Null(Popup());
			Assert.Equal("INIT_DL", Application.loadedLevelName);

			PopupUtility.ShowWebViewPopup(Url);
			Host.Program.Settle();
			Page("NAME&from=page");
			Assert.Equal("NAME", Application.loadedLevelName);
		}

		[Fact]
		public void SettingSavesTheSoundVolumesAndSendsThePushSetting()
		{
			Reply("user_push_set_api", Ok("{\"result\":true}"));

			// soundValue sets the BGM master and the se_volume pref; pushValue false is sent as
			// "off", stored as "false" once accepted, and the local push with tag 7 is cancelled,
			// as the captured log shows.
			string log = Logged(() => Page("Setting&soundValue=0.3&pushKey=bp_recovery_push&pushValue=false&pushTag=7"));

			Assert.Equal(0.3f, Sound.SceneSoundManager.instance.bgmMasterVolume, 3);
			Assert.Equal(0.3f, PlayerPrefs.GetFloat("se_volume"), 3);
			Assert.Equal("off", Field(Assert.Single(Sent("user_push_set_api")), "bp_recovery_push"));
			Assert.Equal("false", PlayerPrefs.GetString("bp_recovery_push"));
			Assert.Contains("local push 7 cancelled", log);
			Assert.Equal("The BP reminder setting was saved.", PopupText("BodyLabel"));
		}

		[Fact]
		public void ARefusedPushSettingIsNotSavedAndSaysSo()
		{
			Reply("user_push_set_api", Ok("{\"result\":false}"));

			// The server refuses, so the stored value remains "true" although false was asked for.
			Page("Setting&pushKey=bp_recovery_push&pushValue=false");

			Assert.Equal("off", Field(Assert.Single(Sent("user_push_set_api")), "bp_recovery_push"));
			Assert.Equal("true", PlayerPrefs.GetString("bp_recovery_push"));
			Assert.Equal("The BP reminder setting could not be saved.", PopupText("BodyLabel"));
		}

		[Fact]
		public void ASuccessfulTransferStoresTheNewIdClearsTheOtherKeysAndRestarts()
		{
			PlayerPrefs.SetString("dlap_uid", "4711");
			PlayerPrefs.SetString("transfer_code", "old");
			// transfer_status 1 with a new nsid counts as success: dlap_uid becomes 9000,
			// transfer_code is removed, and OK restarts at BOOT.
			Reply("user_transfer_api", Ok("{\"transfer_status\":1,\"new_user_data\":{\"nsid\":\"9000\"}}"));

			Page("Transfer&exec_flag=true&new_ns=9000&transfer_code=ABCD&set_password=pw&input_type=1");

			GameServer.ReceivedRequest sent = Assert.Single(Sent("user_transfer_api"));
			Assert.Equal("ABCD", Field(sent, "transfer_code"));
			Assert.Equal("pw", Field(sent, "set_password"));
			Assert.Equal("9000", PlayerPrefs.GetString("dlap_uid"));
			Assert.False(PlayerPrefs.HasKey("transfer_code"));
			Assert.Equal("The account was moved. The game restarts.", PopupText("BodyLabel"));

			Click("Button_1");
			Assert.Equal("BOOT", Application.loadedLevelName);
		}

		[Fact]
		public void AFailedTransferClearsTheKeysAndShowsTheFailure()
		{
			PlayerPrefs.SetString("dlap_uid", "4711");
			// A null new_user_data counts as failure and removes dlap_uid; OK still goes to BOOT.
			Reply("user_transfer_api", Ok("{\"transfer_status\":1,\"new_user_data\":null}"));

			Page("Transfer&exec_flag=true&new_ns=9000&transfer_code=ABCD");

			Assert.False(PlayerPrefs.HasKey("dlap_uid"));
			Assert.Equal("The account could not be moved.", PopupText("BodyLabel"));
			Click("Button_1");
			Assert.Equal("BOOT", Application.loadedLevelName);
		}

		[Fact]
		public void SetTimeoutKeepsTheTimeoutAndThePageOpen()
		{
			// The timeout is stored as a float under the parameter's key, "to", and the popup
			// stays open.
			Page("SetTimeout&to=12.5");

			Assert.Equal(12.5f, PlayerPrefs.GetFloat("to"));
			Assert.NotNull(Popup());
		}

		[Fact]
		public void StoryPlayPlaysTheStoryFileBeforeTheNextScene()
		{
			// STORY_ENGINE is registered with a scene controller so the test can read the
			// parameters StoryPlay passes on.
			EngineLoop.AddScene("STORY_ENGINE", () => GameObject.Placeholder("UI Root").ChildPlaceholder("SceneController").AddComponent<AttachSceneController>());

			Page("StoryPlay&story_file=event_01.txt&next_scene=GACHA");

			Assert.Equal("STORY_ENGINE", Application.loadedLevelName);
			AttachSceneController story = GameObject.Find("UI Root/SceneController").GetComponent<AttachSceneController>();
			Assert.Equal("event_01.txt", story.SceneParamSet["story_file"]);
			Assert.Equal("GACHA", story.SceneParamSet["next_scene"]);
		}
	}
}
