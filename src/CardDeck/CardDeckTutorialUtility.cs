using UnityEngine;
using DataHolder;

namespace CardDeck
{
    /// <summary>
    /// カードデッキ機能のチュートリアル処理
    /// </summary>
    public static class CardDeckTutorialUtility
    {
        /// <summary>
        /// デッキ編成チュートリアルの状態
        /// </summary>
        public enum TutorialStateType
        {
            /// <summary>チュートリアル中ではない</summary>
            NONE,
            /// <summary>自動編成の実行待ち</summary>
            BEFORE_EDIT,
            /// <summary>自動編成したデッキの保存後</summary>
            AFTER_EDIT,
        }

        /// <summary>
        /// The user's tutorial step while the deck is to be made automatically. Saving that deck
        /// moves the step on to TUTORIAL_STEP_AFTER_EDIT.
        /// </summary>
        const int TUTORIAL_STEP_BEFORE_EDIT = 51;

        const int TUTORIAL_STEP_AFTER_EDIT = 61;

        /// <summary>
        /// ユーザーのチュートリアル進行度から、デッキ編成チュートリアルの状態を返す
        /// </summary>
        public static TutorialStateType GetTutorialStatus()
        {
            UserEntity user = SingletonBehaviour<GlobalData>.Instance.apiCommon.GetUserData();
            switch (user.tutorial)
            {
                case TUTORIAL_STEP_BEFORE_EDIT:
                    return TutorialStateType.BEFORE_EDIT;
                case TUTORIAL_STEP_AFTER_EDIT:
                    return TutorialStateType.AFTER_EDIT;
                default:
                    return TutorialStateType.NONE;
            }
        }

        /// <summary>
        /// 他の吹き出しを全て外してから、ボタンに吹き出しを1つだけ付ける
        /// </summary>
        /// <param name="targetButton">吹き出しを付けるボタン</param>
        /// <param name="offsetX">ボタンからの位置X</param>
        /// <param name="offsetY">ボタンからの位置Y</param>
        /// <param name="angle">吹き出しの傾き（度）</param>
        /// <param name="ballonType">吹き出しの種類</param>
        /// <param name="showMask">ボタン以外へのタップを塞ぐマスクを表示するか</param>
        public static void ShowSingleTutorialBalloon(UIButton targetButton, int offsetX, int offsetY, float angle, Tutorial.TutorialBalloon.BallonType ballonType, bool showMask)
        {
            Tutorial.TutorialBalloon.DetachAll();
            Tutorial.TutorialBalloon.Attach(targetButton.gameObject, new Vector3(offsetX, offsetY, 0f), angle, ballonType, showMask);
        }
    }
}
