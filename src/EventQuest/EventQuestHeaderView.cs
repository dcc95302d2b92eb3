/*
 * Quest screen header. It shows the title logo, loaded by file name from external text at Start,
 * and the open period text that SetData formats from the common response. Back button taps are
 * forwarded to whatever OnTapBackButton holds at the moment of the tap.
 */
using System;
using UnityEngine;

namespace EventQuest
{
    /// <summary>
    /// ヘッダービュー
    /// </summary>
    public class EventQuestHeaderView : AttachUnitChildBehaviour
    {
        /// <summary>戻るボタン/退場ボタン</summary>
        [SerializeField]
        private UIButton backButton;

        /// <summary>クエストのロゴを表示させるテクスチャ</summary>
        [SerializeField]
        private UITexture titleTexture;

        /// <summary>クエスト配信期間</summary>
        [SerializeField]
        private UILabel eventDateLabel;

        /// <summary>戻るボタン/退場ボタンタップ時に呼ばれるアクション</summary>
        public Action OnTapBackButton { private get; set; }

        /// <summary>
        /// The handler is registered once in Awake and reads OnTapBackButton only when tapped. The
        /// action can therefore be assigned or replaced later, and a null one ignores the tap.
        /// </summary>
        private void Awake()
        {
            EventDelegate.Set(backButton.onClick, () =>
            {
                if (OnTapBackButton != null)
                {
                    OnTapBackButton();
                }
            });
        }

        /// <summary>
        /// The logo file name comes from an external text key. An empty or missing name skips the
        /// load and leaves the texture as it is.
        /// </summary>
        private void Start()
        {
            var titleFileName = ExternalTextController.Instance.GetText("quest_title_top_image");
            if (!string.IsNullOrEmpty(titleFileName))
            {
                ImageLoader.Instance.LoadGeneralImage(titleTexture, titleFileName, null, ImageLoader.SaveDirectoryType.PERSISTENT);
            }
        }

        /// <summary>
        /// APIの共通レスポンスを元に、画面の各箇所に情報を設定する
        /// </summary>
        /// <param name="commonData"></param>
        public void SetData(EventQuestCommonEntity commonData)
        {
            // A null response keeps the previous period text.
            if (commonData == null)
            {
                return;
            }

            var externalText = ExternalTextController.Instance;
            // quest_open_period is inserted as given into the template.
            eventDateLabel.text = string.Format(externalText.GetText("quest_top_template_open_date"), commonData.quest_open_period);
        }

        public void SetVisible(bool visible)
        {
            // 手前側の画面によって隠してあったものを、一応表示させる。（復帰時用）
            this.gameObject.SetActive(true);
        }
    }
}
