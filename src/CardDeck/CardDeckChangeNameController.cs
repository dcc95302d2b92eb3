/*
 * Runs the rename-deck dialog. OpenPopup activates it, and Initialize loads the chosen deck's name
 * into the input, labels the deck with its 1-based number, and wires execute and cancel. Execute
 * trims the input. An unchanged name is reported back without a request. A changed name is first
 * checked for empty or over-long text and then for NG words, and either failure shows an error
 * popup. Only a name that passes both checks is sent to the server, and the name the server
 * returns is reported through OnFinishChangeName.
 */
using UnityEngine;
using System;
using DataHolder;

namespace CardDeck
{
    /// <summary>
    /// [編成名変更]ダイアログのController
    /// </summary>
    public class CardDeckChangeNameController : AttachUnitChildBehaviour
    {
        #region private

        /// <summary>
        /// チーム名で入力できる最大長
        /// </summary>
        const int TEAM_MAX_LENGTH = 15;

        /// <summary>
        /// 選択したデッキの番号を表示するラベル
        /// </summary>
        [SerializeField, Header("Labels")]
        UILabel deckIndexNameLabel;

        /// <summary>
        /// 変更後の名前を入力するインプット
        /// </summary>
        [SerializeField, Header("Inputs")]
        UIInput deckNameInput;

        /// <summary>
        /// 実行ボタン
        /// </summary>
        [SerializeField, Header("Buttons")]
        UIButton executeButton;

        /// <summary>
        /// キャンセルボタン
        /// </summary>
        [SerializeField]
        UIButton cancelButton;


        /// <summary>
        /// 編成名が変更された時のイベント
        /// </summary>
        public Action<int, string> OnFinishChangeName;

        /// <summary>
        /// キャンセルボタンが押された時のイベント
        /// </summary>
        public Action OnTapCancelButton;

        
        /// <summary>
        /// 現在選択されているデッキの番号
        /// </summary>
        int currentDeckIndex;

        /// <summary>
        /// デッキのデータ
        /// </summary>
        DeckEntity currentDeckData;

        /// <summary>
        /// NGワードチェックに使うクラス
        /// </summary>
        NGWordChecker ngWordChecker;

        #endregion private

        #region public

        /// <summary>
        /// ポップアップの表示
        /// </summary>
        /// <param name="selectedDeckIndex">Selected deck index.</param>
        public void OpenPopup(int selectedDeckIndex)
        {
            gameObject.SetActive(true);

            Initialize(selectedDeckIndex);
        }

        /// <summary>
        /// ポップアップを閉じる
        /// </summary>
        public void ClosePopup()
        {
            gameObject.SetActive(false);
        }

        #endregion public

        #region private methods

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="selectedDeckIndex">Selected deck index.</param>
        void Initialize(int selectedDeckIndex)
        {
            this.currentDeckIndex = selectedDeckIndex;
            // The index is a position in the holder's deck list and must be within its range.
            this.currentDeckData = CardDeckSharedData.Instance.deckDataHolder.GetDeckList()[selectedDeckIndex];
            // One is added so that deck index 0 is shown as deck 1.
            deckIndexNameLabel.text = string.Format(ExternalTextController.Instance.GetText("carddeck_template_deck_change_name"), selectedDeckIndex + 1);
            deckNameInput.value = currentDeckData.deck_name;

            EventDelegate.Set(executeButton.onClick, delegate()
                {
                    string deckName = 	deckNameInput.value;

                    if (!string.IsNullOrEmpty(deckName))
                    {
                        deckName = deckName.Trim ();
                        // The trimmed text is written back so that the input shows the exact name
                        // being validated.
                        deckNameInput.value = deckName;
                    }

                    // The comparison happens after trimming, so " Team " against a stored "Team"
                    // counts as unchanged. OnFinishChangeName then fires with the stored name and
                    // no request is sent.
                    if (deckName.Equals(currentDeckData.deck_name))
                    {
                        if (OnFinishChangeName != null)
                        {
                            OnFinishChangeName(this.currentDeckIndex, currentDeckData.deck_name);
                        }

                        return;
                    }

                    // The length check comes before the NG-word check. Text that is empty after
                    // trimming fails here and shows the length error.
                    if (IsInvalidLength(deckName))
                    {
                        ShowErrorPopup(ExternalTextController.Instance.GetText("carddeck_label_register_error"), ExternalTextController.Instance.GetText("carddeck_label_team_name_over"));

                        return;
                    }

                    if (ngWordChecker.ContainsNGWord(deckName))
                    {
                        ShowErrorPopup(ExternalTextController.Instance.GetText("carddeck_label_register_error"), ExternalTextController.Instance.GetText("carddeck_label_team_forbidden"));

                        return;
                    }

                    DoChangeNameRequest();
                });

            EventDelegate.Set(cancelButton.onClick, delegate()
                {
                    if (OnTapCancelButton != null)
                    {
                        OnTapCancelButton();
                    }
                });



            // The checker is looked up only on the first open. The execute handler uses it only
            // when tapped, so looking it up after the handlers are wired still works.
            if (null == ngWordChecker)
            {
                ngWordChecker = gameObject.GetComponent<NGWordChecker>();
            }
        }

        /// <summary>
        /// 編集内容をサーバに送信する
        /// </summary>
        void DoChangeNameRequest()
        {
            // The request identifies the deck by its deck_num, not by its list index. The name
            // sent is read from the input's label text, not from deckNameInput.value.
            CardDeckChangeNameRequestData sendApi = new CardDeckChangeNameRequestData(this.currentDeckData.deck_num, deckNameInput.label.text);

            DoRequest(CardDeckChangeNameRequestData.API_NAME, sendApi,
                delegate(ApiRequest.Response response)
                {
                    CardDeckChangeNameResponseData result = TryGetJsonToObject<CardDeckChangeNameResponseData>(response.data);
                    // When the response cannot be parsed, no event is raised, so the caller is
                    // never told the rename finished.
                    if (result == null)
                    {
                        return;
                    }

                    if (OnFinishChangeName != null)
                    {
                        // The name reported is the one the server returned, not the text that was
                        // typed.
                        OnFinishChangeName(this.currentDeckIndex, result.deck_name);
                    }
                }
            );
        }

        /// <summary>
        /// 入力値が長すぎないか
        /// </summary>
        /// <returns><c>true</c>, if the input string is invalid length, <c>false</c> otherwise.</returns>
        /// <param name="teamText">チーム名の入力欄の文字.</param>
        bool IsInvalidLength(string teamText)
        {
            if (string.IsNullOrEmpty(teamText))
            {
                return true;
            }
            // For example, 15 characters pass and 16 fail. Length counts UTF-16 code units, so a
            // character outside the Basic Multilingual Plane counts as two.
            return teamText.Length > TEAM_MAX_LENGTH;
        }

        /// <summary>
        /// エラーポップアップを表示する
        /// </summary>
        void ShowErrorPopup(string title, string body)
        {	
            CreatePopupParam popupParam = new CreatePopupParam();

            popupParam.name = "error";
            popupParam.title = title;
            popupParam.body = body;
            popupParam.bodySpaceY = 5;	//	ナンクセ対策 &　かました改行を表現するための苦肉の策
            popupParam.showIcon = true;
            popupParam.panelDepth = 9999;



            popupParam.bottomAnchor = -224;
            popupParam.topAnchorOffset = -195;




            if (null != title)
            {
                // The bordered background is used only when a title is given.
                popupParam.bg = ScriptPopupController.PopupBG.BOADER;
            }

            PopupUtility.ShowMiddleButton1Popup(popupParam, ExternalTextController.Instance.GetText("common_button_ok"), ScriptPopupController.TextColor.White, ButtonActionManager.SoundType.Tap);

        }

        #endregion private methods
    }
}
