using System;
using UnityEngine;

namespace EventRaidTop
{
    /// <summary>
    /// 研究員セル: one boss (name, level, HP, finder, time left) or, without one, the empty state.
    /// A tap reports the boss, whether there is one, and its time left.
    /// </summary>
    public class EventRaidTopMyBossCell : MonoBehaviour
    {
        [SerializeField, HeaderAttribute("Container")]
        private GameObject bossContainer; // 研究員がいる時の表示

        [SerializeField]
        private GameObject noBossContainer; // 研究員がいない時の表示

        [SerializeField, HeaderAttribute("Boss")]
        private UILabel bossNameLabel;

        [SerializeField]
        private UILabel bossLevelLabel;

        [SerializeField]
        private UILabel hpLabel;

        [SerializeField]
        private UIProgressBar hpBar;

        [SerializeField]
        private UILabel finderNameLabel; // 発見者

        [SerializeField]
        private UITexture bossTexture;

        [SerializeField]
        private GameObject defeatedMark; // 撃破済み

        [SerializeField]
        private CountdownTimer restTimer; // 逃げるまでの残り時間

        [SerializeField, HeaderAttribute("Button")]
        private UIButton selectButton;

        private EventRaidBossInfoEntity bossData;

        /// <summary>タップ時: ボス情報, ボスがいるか, 残り秒数</summary>
        public Action<EventRaidBossInfoEntity, bool, float> OnSelected;

        public bool ExistBossFlag { get; private set; }

        public void Initialize()
        {
            // The handler reads the cell's data at tap time, so it reports the latest SetData.
            EventDelegate.Set(this.selectButton.onClick, () =>
            {
                if (this.OnSelected != null)
                {
                    this.OnSelected(this.bossData, this.ExistBossFlag, this.restTimer.RestSecond);
                }
            });

            this.SetData(null);
        }

        /// <summary>
        /// A null boss shows the empty state.
        /// </summary>
        public void SetData(EventRaidBossInfoEntity bossData)
        {
            this.bossData = bossData;
            this.ExistBossFlag = (bossData != null);

            this.bossContainer.SetActive(this.ExistBossFlag);
            this.noBossContainer.SetActive(!this.ExistBossFlag);

            if (bossData == null)
            {
                this.restTimer.SetRestSecond(0f, false);
                return;
            }

            var ect = ExternalTextController.Instance;
            this.bossNameLabel.text = bossData.enemy_name;
            this.bossLevelLabel.text = string.Format(ect.GetText("eventraid_top_template_boss_level"), bossData.level);
            this.hpLabel.text = string.Format(ect.GetText("statusbar_template_par"), bossData.hp, bossData.max_hp);
            this.hpBar.value = bossData.max_hp > 0 ? (float)bossData.hp / bossData.max_hp : 0f;
            this.finderNameLabel.text = string.Format(ect.GetText("eventraid_top_template_finder_name"), bossData.finder_name);
            this.defeatedMark.SetActive(bossData.hp == 0);
            this.restTimer.SetRestSecond(bossData.rest_time, true);

            if (bossData.card_id != 0)
            {
                ImageLoader.Instance.LoadCardImage(ImageLoader.CardImageType.THUMB_SQUARE, this.bossTexture, bossData.card_id);
            }
        }

        public void SetTapEnabled(bool isEnabled)
        {
            this.selectButton.isEnabled = isEnabled;
        }
    }
}
