/*
 * Name registration screen. PreRequest fetches the stored names through the name API and fills
 * both the labels and the inputs. OnPressConfim trims and checks the entered names and opens
 * ConfirmDialog, whose OK calls OnUpdateName to post the names to the same API. On success, the
 * screen either plays the post-registration tutorial story or returns home, depending on the
 * tutorial step read from global user data. OnChangeInput strips control characters as the user
 * types.
 */
#pragma warning disable 0649

using LitJson;
using System;
using System.Text.RegularExpressions;
using UnityEngine;

namespace Name
{
    /// <summary>
    /// RequireComponent guarantees the NGWordChecker that Start caches for the forbidden-word
    /// check.
    /// </summary>
    [RequireComponent(typeof(NGWordChecker))]
    public class NameUnit : AttachUnitBehaviour
    {
        private const string NAME_API = "user_name_regist_api";
        /// <summary>
        /// Inclusive upper bound on each trimmed name: 5 characters pass and 6 fail.
        /// </summary>
        private const int MAX_LENGTH = 5;

        public UILabel FirstName; 
        public UIInput FirstNameInput; 
        public UILabel LastName; 
        public UIInput LastNameInput; 

        private NGWordChecker ngWordChecker;

        private int tutorialStep;

        /// <summary>
        /// Request body; PreRequest sends an empty instance, and OnUpdateName sends a filled one.
        /// </summary>
        private class NameApiRequest
        {
            public string last_name;
            public string first_name;
        }

        /// <summary>
        /// The response echoes the name fields and adds regist_status: 1 means registered, 0 and 2
        /// map to specific error texts, and any other value gives an empty message.
        /// </summary>
        private class NameApiResponse : NameApiRequest
        {
            public int regist_status;

            public bool IsRegistered()
            {
                return regist_status == 1;
            }

            public string GetErrorMessage()
            {
                switch (regist_status)
                {
                    case 0:
                        return GetExternalText("name_no_string");
                    case 2:
                        return GetExternalText("name_fail_to_register");
                }

                return string.Empty;
            }
        }

        protected static string GetExternalText(string key)
        {
            return SingletonBehaviour<ExternalTextController>.Instance.GetText(key);
        }

#region UnityEngine

        private void Awake()
        {
            base.Awake();
        }

        private void Start()
        {
            base.Start();

            // Hides the main menu while this screen is shown.
            this.controller.mainMenu.SetVisible(false);

            var userData = SingletonBehaviour<DataHolder.GlobalData>.Instance.apiCommon.GetUserData();
            // Initial tutorial step; OnUpdateName reads it again in its response callback before
            // choosing where to go.
            tutorialStep = userData.tutorial;

            if (null == ngWordChecker)
            {
                ngWordChecker = gameObject.GetComponent<NGWordChecker>();
            }
        }

#endregion

#region BaseClass

        public override void PreRequest(ApiRequest request)
        {
            this.AddPreRequest(request,
                NAME_API, new NameApiRequest(), (response) =>
                {
                    // Converts response.data back to JSON so LitJson can map it onto
                    // NameApiResponse.
                    var responseData = JsonMapper.ToObject<NameApiResponse>(response.data.ToJson());

                    LastName.text = responseData.last_name;
                    LastNameInput.value = responseData.last_name;
                    
                    FirstName.text = responseData.first_name;
                    FirstNameInput.value = responseData.first_name;
                    
                }
            );
        }

        public override void OnExclusion()
        {
            base.OnExclusion();

            this.OffExclusion();
        }
#endregion

        public void OnPressConfim()
        {
            // Reads the labels, not the inputs; the trimmed values are written back to the inputs
            // only.
            var lastName = LastName.text;
            var firstName = FirstName.text;

            if (!string.IsNullOrEmpty(lastName))
            {
                lastName = lastName.Trim();
                LastNameInput.value = lastName;
            }
            
            if (!string.IsNullOrEmpty(firstName))
            {
                firstName = firstName.Trim();
                FirstNameInput.value = firstName;
            }

            // Empty or null names also count as over length, so a blank field shows the length
            // error. The length check runs before the forbidden-word check.
            if (IsOverLength(lastName) || IsOverLength(firstName))
            {
                ConfirmDialog.Singleton().ShowError(lastName, firstName, GetExternalText("name_label_over"));
                return;
            }

            if (ngWordChecker.ContainsNGWord(firstName) || ngWordChecker.ContainsNGWord(lastName))
            {
                ConfirmDialog.Singleton().ShowError(lastName, firstName, GetExternalText("name_label_forbidden"));
                return;
            }

            // Only names that pass both checks reach the confirm dialog, whose OK calls
            // OnUpdateName.
            ConfirmDialog.Singleton().Show(
                lastName,
                firstName,
                OnUpdateName);
        }

        private void OnUpdateName()
        {
            // Sends the current label texts to the same API that PreRequest used to load them.
            this.DoRequest(NAME_API,
                new NameApiRequest
                {
                    last_name = LastName.text,
                    first_name = FirstName.text,
                },
                response =>
                {

                    var userData = SingletonBehaviour<DataHolder.GlobalData> .Instance.apiCommon.GetUserData();
                    // Read again here instead of relying on the value from Start, so the branch
                    // below uses whatever step global data holds when the response arrives.
                    tutorialStep = userData.tutorial;
                    
                    var responseData = JsonMapper.ToObject<NameApiResponse>(response.data.ToJson());

                    // Any status other than 1 shows an OK-only popup and stays on this screen.
                    if (!responseData.IsRegistered())
                    {
                        PopupUtility.ShowOKOnlyMessagePopup(GetExternalText("name_label_error"), responseData.GetErrorMessage(),null,true);
                        return;
                    }

                    // 名前登録画面が出る時はチュートリアル中なので
                    // チュートリアルが21であれば
                    // チュートリアル2のストーリー再生、そうでなければホームに戻る
                    if (tutorialStep == 21)
                    {
                        UseSdk.SdkUtility.AdjustTrackEventSdkText("adjust_name_registration");
                        this.controller.GotoStoryPlay(TutorialConfig.NAME_REGISTERED_STORY_ID);
                    }
                    else
                    {
                        this.controller.GotoScene(SceneNameType.HOME, null, true, SceneTransition.FadeAnimationType.FADE_BLACK);
                    }
                }
            );
        }

        public void OnChangeInput()
        {
            if (UIInput.current == null)
            {
                return;
            }

            UIInput uiInput = UIInput.current;
            // Empty input is left as it is; otherwise runs of CR, LF and tab are removed, so
            // "Ta\r\nro" becomes "Taro".
            if (uiInput.value.Length == 0)
            {
                return;
            }

            var regex = new Regex("[\r\n\t]+");
            uiInput.value = regex.Replace(uiInput.value, string.Empty);
        }

        private bool IsOverLength(string text)
        {
            // Returning true here makes null or empty names fail the same check as names that are
            // too long.
            if (string.IsNullOrEmpty(text))
            {
                return true;
            }
            
            return text.Length > MAX_LENGTH;
        }
    }
}
