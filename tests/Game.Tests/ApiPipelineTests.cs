/*
 * Tests of the API request path from reply to screen. In most tests an endpoint is given a reply
 * or none, scene NAME is loaded, and the test checks what the reply leaves behind: common sections
 * in the global holder, an error popup and where its button leads, or the retry buttons. The last
 * test drives ApiRequest directly, running its coroutine on an empty component, to check that an
 * encrypted call posts one field and decodes its reply.
 */
using System.Collections;
using System.Linq;
using System.Text;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class ApiPipelineTests : GameTest
	{
		const string API = "user_name_regist_api";

		[Fact]
		public void TheCommonSectionsOfAReplyReachGlobalData()
		{
			// Next to data, the reply carries user, system, popup and menu sections, and the
			// asserts expect the user values and the single popup entry to land in apiCommon.
			Reply(API, "{\"result\":true,\"data\":{},\"user\":{\"tutorial\":7,\"battle_stamina\":12},\"system\":{\"pending_flag\":false},"
				+ "\"popup\":[{\"title\":\"News\"}],\"menu\":{}}");

			Load("NAME");

			DataHolder.APICommonDataHolder common = SingletonBehaviour<DataHolder.GlobalData>.Instance.apiCommon;
			Assert.Equal(7, common.GetUserData().tutorial);
			Assert.Equal(12, common.GetUserData().battle_stamina);
			Assert.Equal("News", Assert.Single(common.GetPopupData()).title);
		}

		[Fact]
		public void AServerErrorCodeShowsThePopupItsCodeIsHandledWith()
		{
			Reply(API, Error((int)Config.ERROR_CODE.TRANSFER_USER_ERROR));

			Load("NAME");

			Assert.Equal("Account moved", PopupText("TitleLabel"));
			Click("Button_1");
			Assert.Equal("BOOT", Application.loadedLevelName);
		}

		[Fact]
		public void AnUnknownErrorCodeShowsTheErrorTemplate()
		{
			Reply(API, Error(777));

			Load("NAME");

			Assert.Equal("An error occurred. (code 777)", PopupText("BodyLabel"));
		}

		[Fact]
		public void AnUnknownErrorCodeKeepsTheSceneOnHoldBehindItsPopup()
		{
			Reply(API, Error(777));
			Load("NAME");

			// Escape must not close the popup or leave the scene: after settling, exactly one
			// popup controller is left and its body text is unchanged.
			Input.Press(KeyCode.Escape);
			Host.Program.Settle();

			Assert.Single(Object.FindObjectsOfType<ScriptPopupController>());
			Assert.Equal("An error occurred. (code 777)", PopupText("BodyLabel"));
		}

		[Fact]
		public void AFailedCallOffersRetryThenRetryAndReportAfterThreeRetries()
		{
			// No reply is set up, so every send is expected to fail. The first send plus three
			// retries through Button_1 make four sends, and each retry carries is_retry=1. Only
			// after the third retry does the popup offer Retry and Report.
			Load("NAME");

			for (int i = 0; i < 3; i++)
			{
				Assert.Equal("Connection error", PopupText("TitleLabel"));
				Assert.Equal("OK", ButtonText(1));
				Click("Button_1");
				Assert.Equal("1", Field(Sent(API).Last(), "is_retry"));
			}

			Assert.Equal(4, Sent(API).Count);
			Assert.Equal("Retry", ButtonText(1));
			Assert.Equal("Report", ButtonText(2));
		}

		[Fact]
		public void TheEncryptedCallPostsOneFieldAndDecryptsTheReply()
		{
			Reply("enc_test_2_api", Crypt.EncryptAESBase64(Ok("{\"answer\":42}")));
			var request = new ApiRequest("");
			request.AddPreRequest("enc_test_2_api", null, new EncRequest { question = "q" });
			int answer = 0;
			request.ResultReceived += (e) => { answer = (int)e.ResponseData.data["answer"]; return Nothing(); };
			MonoBehaviour runner = new GameObject("runner").AddComponent<Runner>();

			// StartCoroutine needs a MonoBehaviour, which is the only role of the empty Runner.
			runner.StartCoroutine(request.SendRequests());
			Host.Program.Settle();

			string body = Sent("enc_test_2_api")[0].Body;
			// The body is "d=" followed by base64 cipher text, so Substring(2) drops the prefix
			// before decrypting.
			Assert.StartsWith("d=", body);
			Assert.Contains("\"question\":\"q\"", Crypt.DecryptBase64AES(body.Substring(2)));
			Assert.Equal(42, answer);
		}

		/// <summary>
		/// Returns null when the label is inactive, so a hidden button reads as null. First throws
		/// if no label has that name.
		/// </summary>
		static string ButtonText(int n)
		{
			string name = "Button_" + n + "_Text";
			UILabel label = Popup().GetComponentsInChildren<UILabel>(true).First(l => l.name == name);
			return label.gameObject.activeInHierarchy ? label.text : null;
		}

		class EncRequest
		{
			public string question;
		}

		class Runner : MonoBehaviour
		{
		}

		/// <summary>
		/// Empty enumerator that satisfies the IEnumerator return type of the ResultReceived
		/// handler.
		/// </summary>
		static IEnumerator Nothing()
		{
			yield break;
		}
	}
}
