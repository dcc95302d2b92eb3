/*
 * Profile text editor popup: OpenPopup fills the input and binds OK and Cancel; OK trims the text
 * and checks it with the NGWordChecker on this object before sending, and the reply closes the
 * popup and raises OnFinishEditProfile with the text sent. evnentFriendFlag chooses the raid
 * variant of the save API.
 */
using System;
using UnityEngine;

namespace Friend
{
	/// <summary>
	/// Popup that edits the player's own profile text. OK trims the text, refuses NG words, saves it
	/// and reports the saved text through OnFinishEditProfile; Cancel only closes.
	/// </summary>
	[RequireComponent(typeof(NGWordChecker))]
	public class FriendEditProfileController : AttachUnitChildBehaviour
	{
		#region Inspector
		[SerializeField, Header("Popup")] private GameObject popup;
		[SerializeField, Header("Input")] private UIInput profileInput;
		[SerializeField, Header("Labels")] private UILabel errorLabel;
		[SerializeField, Header("Buttons")] private UIButton executeButton;
		[SerializeField] private UIButton cancelButton;
		#endregion Inspector

		public event Action<string> OnFinishEditProfile;

		private void Awake()
		{
			popup.SetActive(false);
		}

		#region Public Methods
		public void OpenPopup(string profileText, bool evnentFriendFlag, long raidId)
		{
			profileInput.value = profileText;
			errorLabel.text = string.Empty;

			// Set replaces the handler bound by any earlier OpenPopup, so OK always uses this
			// call's flag and raidId.
			EventDelegate.Set(executeButton.onClick, new EventDelegate.Callback(() => {
				string text = profileInput.value.Trim();
				// The trimmed text is written back so the input shows exactly what is checked and
				// saved.
				profileInput.value = text;
				// On an NG word the popup stays open, the error label is set and no request is
				// sent.
				if (GetComponent<NGWordChecker>().ContainsNGWord(text)) {
					errorLabel.text = SingletonBehaviour<ExternalTextController>.Instance.GetText("friend_popup_label_edit_profile_ng_word");
					return;
				}
				string apiName = evnentFriendFlag ? FriendEditProfileRequestData.RAID_API_NAME : FriendEditProfileRequestData.API_NAME;
				DoRequest(apiName, new FriendEditProfileRequestData(text, raidId), (ApiRequest.Response response) => {
					ClosePopup();
					if (OnFinishEditProfile != null) {
						// Listeners get the trimmed text, not the text the popup was opened with.
						OnFinishEditProfile(text);
					}
				});
			}));
			EventDelegate.Set(cancelButton.onClick, new EventDelegate.Callback(ClosePopup));

			popup.SetActive(true);
		}

		public void ClosePopup()
		{
			popup.SetActive(false);
		}
		#endregion Public Methods
	}

	/// <summary>
	/// Body of the profile save. Field names are the keys sent.
	/// </summary>
	public class FriendEditProfileRequestData
	{
		public static readonly string API_NAME = "mate_introduction_edit_api";
		public static readonly string RAID_API_NAME = "raid_mate_introduction_edit_api";

		public string introduction_str;
		public long raid_id;

		public FriendEditProfileRequestData(string introductionStr, long raidId)
		{
			introduction_str = introductionStr;
			raid_id = raidId;
		}
	}
}
