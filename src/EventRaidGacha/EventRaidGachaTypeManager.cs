/*
 * One row of the gacha list: Init blanks the labels and banner and hides both buttons, and
 * SetListData fills the title and banner and wires one button per play pattern. A click is routed
 * to the premium or normal controller of the top screen. It passes the row's index and the
 * pattern's index into play_pattern, which that controller uses to find the data again.
 */
using UnityEngine;

namespace EventRaidGacha
{
    /// <summary>
    /// レイドガシャ選択ボタン（一覧の1行）
    /// The single-draw pattern goes on the left button and the multiple draw on the right; each
    /// shows its cost in raid points and is disabled when the pattern is not playable.
    /// </summary>
    public class EventRaidGachaTypeManager : MonoBehaviour
    {
        [Header("Label")]
        [SerializeField]
        private UILabel titleLabel;
        [SerializeField]
        private UILabel leftLabel;
        [SerializeField]
        private UILabel rightLabel;

        [Header("Texture")]
        [SerializeField]
        private UITexture bannerTexture;

        [Header("Button")]
        [SerializeField]
        private UIButton leftButton;
        [SerializeField]
        private UIButton rightButton;

        // 一覧内の位置（カテゴリ別）
        private int index;
        private RaidGachaCategory gachaCategory;

        /// <summary>
        /// 初期化
        /// </summary>
        public void Init()
        {
            titleLabel.text = null;
            leftLabel.text = null;
            rightLabel.text = null;
            bannerTexture.mainTexture = null;
            leftButton.gameObject.SetActive(false);
            rightButton.gameObject.SetActive(false);
        }

        /// <summary>
        /// データセット
        /// </summary>
        public void SetListData(int dataIndex, RaidGachaListTypeData data, RaidGachaCategory category)
        {
            index = dataIndex;
            gachaCategory = category;
            titleLabel.text = data.title;
            SingletonBehaviour<ImageLoader>.Instance.LoadGeneralImage(bannerTexture, data.introduction_image_path);

            // With no patterns both buttons stay as they were, hidden if Init ran first.
            if (data.play_pattern == null)
            {
                return;
            }
            for (int i = 0; i < data.play_pattern.Count; i++)
            {
                // Any pattern with a count other than 1 goes right. With two such patterns, the
                // later one sets the right button's label, state and handler, and its index is the
                // one sent.
                if (data.play_pattern[i].play_count == 1)
                {
                    SetButton(leftButton, leftLabel, data.play_pattern[i], i);
                }
                else
                {
                    SetButton(rightButton, rightLabel, data.play_pattern[i], i);
                }
            }
        }

        private void SetButton(UIButton button, UILabel label, RaidGachaPlayPattern playPattern, int patternIndex)
        {
            button.gameObject.SetActive(true);
            // A pattern that is not playable is still shown, but its button is disabled.
            button.isEnabled = playPattern.is_playable;
            // A cost of 0 shows the free label instead of a count.
            if (playPattern.use_item_count != 0)
            {
                label.text = string.Format(ExternalTextController.Instance.GetText("gacha_template_item_count"), playPattern.use_item_count);
            }
            else
            {
                label.text = ExternalTextController.Instance.GetText("gacha_label_item_count_free");
            }
            // patternIndex is captured per button and Set replaces the click handler, so a reused
            // row never fires an old pattern.
            EventDelegate.Set(button.onClick, () =>
            {
                OnPlayButton(patternIndex);
            });
        }

        private void OnPlayButton(int patternIndex)
        {
            EventRaidGachaTopController topController = EventRaidGachaUnit.raidGachaUnit.topController;
            // Categories other than Premium and Normal do nothing on click.
            switch (gachaCategory)
            {
                case RaidGachaCategory.Premium:
                    topController.premiumGachaController.OnGachaPlay(index, patternIndex);
                    break;
                case RaidGachaCategory.Normal:
                    topController.normalGachaController.OnGachaPlay(index, patternIndex);
                    break;
            }
        }
    }
}
