/*
 * Deck selection popup opened from the status view. SetData stores the deck list and current deck
 * id from the server, ShowDeckSetting passes them to the deck controller and shows the popup, and
 * OK reads the controller's chosen deck id and asks the quest unit to select it before closing.
 * Initialize must run before the first OK tap, because it stores the unit and wires the button.
 */
using EventQuest;
using System.Collections.Generic;
using UnityEngine;

namespace EventQuest
{
    /// <summary>
    /// クエストで使用する編成リスト選択
    /// （クエストトップのEventQuestCommonStatusView）から利用されます。
    /// </summary>
    public class EventQuestSelectTeamPopup : MonoBehaviour
    {
        /// <summary>
        /// Holds the deck chosen while the popup is open, and is read back on OK.
        /// </summary>
        [Header("Controller")] [SerializeField]
        private EventQuestSelfDeckController selfDeckController;

        /// <summary>閉じるボタン</summary>
        [SerializeField]
        private UIButton okButton;

        /// <summary>
        /// Set by Initialize. It receives the deck selection request.
        /// </summary>
        private EventQuestTopUnit questUnit_;
        /// <summary>
        /// Stored by SetData and used only when the popup is next shown.
        /// </summary>
        private List<EventQuestUserCardDeckList> deck_Info;
        private int firstDeckId;
        /// <summary>
        /// Last deck id confirmed with OK.
        /// </summary>
        private int selectedTeamId;

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="questUnit_"></param>
        public void Initialize(EventQuestTopUnit questUnit_)
        {
            this.questUnit_ = questUnit_;

            EventDelegate.Set(okButton.onClick, () =>
            {
                // 現在の一時保持IDが選択されたIDなので、それをコールバックに送る
                selectedTeamId = selfDeckController.GetSelectDeckId();
                // The popup closes only through OK, which always sends the chosen deck to the
                // unit.
                OnSelectedDeck(selectedTeamId);
            });
        }

        private void OnSelectedDeck(int deckId)
        {
            // The unit call comes before the popup is hidden.
            questUnit_.ExecuteDeckSelect(deckId);
            // 編成画面を閉じる
            this.gameObject.SetActive(false);
        }

        /// <summary>
        /// 編成画面を表示させる
        /// </summary>
        public void ShowDeckSetting()
        {
            // The controller starts from the data of the last SetData, with that call's deck id as
            // the first one selected.
            selfDeckController.OnStart(deck_Info, firstDeckId);

            // 編成画面を表示させる
            this.gameObject.SetActive(true);
        }

        /// <summary>
        /// サーバーから取得した情報をセット
        /// </summary>
        /// <param name="deck_Info"></param>
        /// <param name="firstDeckId"></param>
        public void SetData(List<EventQuestUserCardDeckList> deck_Info, int firstDeckId)
        {
            // Only stores the values. An open popup is not updated until ShowDeckSetting runs
            // again.
            this.deck_Info = deck_Info;
            this.firstDeckId = firstDeckId;
        }
    }
}
