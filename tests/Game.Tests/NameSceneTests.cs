/*
 * Drives the NAME scene against a fake game server. Each test stores a player id and a device id,
 * sets the reply for the name registration API and loads the scene. It then types names, clicks
 * buttons and checks the requests sent, the confirm dialog, the popups and the scene that ends up
 * loaded. The same API serves both the start request and the registration, so a test sets the
 * reply again before ButtonOk to give the second request the registration result. StartScene must
 * run first, because Unit, Dialog and Enter need the loaded scene.
 */
using System.IO;
using Name;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class NameSceneTests : GameTest
	{
		const string API = "user_name_regist_api";

		/// <summary>
		/// Looked up anew on each use, so it finds the unit of whichever scene is loaded at that
		/// moment.
		/// </summary>
		NameUnit Unit { get { return Object.FindObjectOfType<NameUnit>(); } }

		GameObject Dialog { get { return ConfirmDialog.Singleton().gameObject; } }

		/// <summary>
		/// The user argument is the second part of the reply, and its tutorial step decides where
		/// registration leads: 5 goes to HOME and 21 goes to STORY_ENGINE in the tests below. The
		/// prefs are set before Load so the start request carries them.
		/// </summary>
		void StartScene(string user = "{\"tutorial\":5}")
		{
			PlayerPrefs.SetString("dlap_uid", "4711");
			PlayerPrefs.SetString("device_unique_id", "dev-1");
			Reply(API, Ok("{\"last_name\":\"Sato\",\"first_name\":\"Yui\"}", user));
			Load("NAME");
		}

		/// <summary>
		/// Sets both inputs directly and then presses confirm, so validation runs on exactly these
		/// strings.
		/// </summary>
		void Enter(string last, string first)
		{
			Unit.LastNameInput.value = last;
			Unit.FirstNameInput.value = first;
			Click("ButtonConfirm");
		}

		string DialogText(string child)
		{
			return Dialog.transform.Find(child).GetComponent<UILabel>().text;
		}

		[Fact]
		public void StartPostsTheCommonFieldsAndShowsTheStoredName()
		{
			StartScene();

			// Index 0 is the request made when the scene starts; the registration test reads index
			// 1.
			GameServer.ReceivedRequest sent = Sent(API)[0];
			Assert.Equal("4711", Field(sent, "nsid"));
			Assert.Equal("dev-1", Field(sent, "device_uid"));
			Assert.Equal("2", Field(sent, "pfid"));
			Assert.NotNull(Field(sent, "appli_version"));
			Assert.NotNull(Field(sent, "pu_key"));
			Assert.Equal("0", Field(sent, "is_retry"));
			// Only the id, as ns, and the pfid go into the query string; the other values are
			// checked only as fields.
			Assert.Equal("ns=4711&pfid=2", sent.Query);
			Assert.Equal("Sato", Unit.LastNameInput.value);
			// The stored last name fills the editable input, while the first name is read from a
			// label.
			Assert.Equal("Yui", Unit.FirstName.text);
		}

		[Fact]
		public void AValidNameOpensTheConfirmDialogWithBothNames()
		{
			StartScene();

			// The padded last name shows that spaces are trimmed, both in the dialog and back in
			// the input.
			Enter(" Kato ", "Mio");

			Assert.True(Dialog.activeSelf);
			Assert.Equal("Kato", DialogText("LastName/Label"));
			Assert.Equal("Mio", DialogText("FirstName/Label"));
			Assert.Equal("Kato", Unit.LastNameInput.value);
			Assert.True(Dialog.transform.Find("ButtonOk").gameObject.activeSelf);
			Assert.False(Dialog.transform.Find("ButtonError").gameObject.activeSelf);
		}

		[Fact]
		public void AnEmptyOrLongNameShowsTheLengthError()
		{
			StartScene();

			// An empty name and a six-letter one both fail the 1 to 5 rule, and the error and ok
			// buttons swap visibility.
			Enter("", "Mio");
			Assert.Equal("Enter a name of 1 to 5 characters.", DialogText("Message"));
			Assert.True(Dialog.transform.Find("ButtonError").gameObject.activeSelf);
			Assert.False(Dialog.transform.Find("ButtonOk").gameObject.activeSelf);

			Enter("Abcdef", "Mio");
			Assert.Equal("Enter a name of 1 to 5 characters.", DialogText("Message"));
		}

		[Fact]
		public void ANameHoldingAnNGWordShowsTheForbiddenText()
		{
			// The NG word list is copied into DataPath before the scene starts, so the check can
			// read it.
			Directory.CreateDirectory(Path.Combine(DataPath, "Text"));
			File.Copy(Path.Combine(Events.EventTest.Examples, "..", "data", "Text", "ng_word.txt"), Path.Combine(DataPath, "Text", "ng_word.txt"));
			StartScene();

			Enter("Sato", "xzorb");

			Assert.Equal("The name holds a word that cannot be used.", DialogText("Message"));
		}

		[Fact]
		public void OkRegistersTheNameAndGoesHome()
		{
			StartScene();
			Enter("Kato", "Mio");
			// Set after Enter, so this reply answers the registration request rather than the
			// start request.
			Reply(API, Ok("{\"regist_status\":1,\"last_name\":\"Kato\",\"first_name\":\"Mio\"}", "{\"tutorial\":5}"));

			Click("ButtonOk");

			GameServer.ReceivedRequest sent = Sent(API)[1];
			Assert.Equal("Kato", Field(sent, "last_name"));
			Assert.Equal("Mio", Field(sent, "first_name"));
			Assert.Equal("HOME", Application.loadedLevelName);
		}

		[Fact]
		public void RegisteringAtTutorialStep21PlaysTheStory()
		{
			StartScene("{\"tutorial\":21}");
			Enter("Kato", "Mio");
			Reply(API, Ok("{\"regist_status\":1}", "{\"tutorial\":21}"));

			Click("ButtonOk");

			Assert.Equal("STORY_ENGINE", Application.loadedLevelName);
		}

		[Fact]
		public void AFailedRegistrationShowsThePopupAndStays()
		{
			StartScene();
			Enter("Kato", "Mio");
			// A regist_status of 2 counts as a failure: the scene stays on NAME and an error popup
			// opens.
			Reply(API, Ok("{\"regist_status\":2}"));

			Click("ButtonOk");

			Assert.Equal("NAME", Application.loadedLevelName);
			Assert.Equal("Error", PopupText("TitleLabel"));
			Assert.Equal("The name could not be registered.", PopupText("BodyLabel"));
		}

		[Fact]
		public void TheBackKeyShowsTheQuitPopupAndItsFirstButtonResumes()
		{
			StartScene();

			// Settle lets the key press be handled before the popup is checked. Button_1 closes
			// the popup without requesting a quit, and a second press opens it again.
			Input.Press(KeyCode.Escape);
			Host.Program.Settle();
			Assert.Equal("Quit the game?", PopupText("BodyLabel"));

			Click("Button_1");
			Assert.Null(Popup());
			Assert.False(Application.quitRequested);

			Input.Press(KeyCode.Escape);
			Host.Program.Settle();
			Assert.NotNull(Popup());
		}
	}
}
