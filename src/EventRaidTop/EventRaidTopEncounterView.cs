/*
 * Fills the encounter screen from a boss list reply and sends both buttons through the top unit.
 * SetData keeps the reply's header and boss, switches between the boss and no-boss containers, and
 * fills the labels, HP bar, timer and image. The battle button reads the stored boss on each press
 * and uses its hp to choose a replay battle or the confirm popup.
 */
using UnityEngine;
using EventRaidHeader;

namespace EventRaidTop
{
    /// <summary>
    /// 研究員詳細（エンカウント画面）: the boss of the boss list reply with its HP and time left.
    /// The battle button opens the battle confirm popup; a defeated boss shows its result battle
    /// instead. Without a boss only the way back is left.
    /// </summary>
    public class EventRaidTopEncounterView : AttachUnitChildBehaviour
    {
        [SerializeField, HeaderAttribute("Container")]
        private GameObject bossContainer;

        [SerializeField]
        private GameObject noBossContainer; // 研究員が逃げた／いない

        [SerializeField, HeaderAttribute("Boss")]
        private UILabel bossNameLabel;

        [SerializeField]
        private UILabel bossLevelLabel;

        [SerializeField]
        private UILabel hpLabel;

        [SerializeField]
        private UIProgressBar hpBar;

        [SerializeField]
        private UILabel finderNameLabel;

        [SerializeField]
        private UITexture bossTexture;

        [SerializeField]
        private CountdownTimer restTimer;

        [SerializeField, HeaderAttribute("Buttons")]
        private UIButton battleButton;

        [SerializeField]
        private UIButton backButton;

        /// <summary>
        /// Set by SetData and read by the battle button; a null reply leaves the earlier values in
        /// place.
        /// </summary>
        private EventRaidTopUnit topUnit;
        private EventRaidBossInfoEntity bossData;
        private EventRaidHeaderEntity headerData;

        public void Initialize(EventRaidTopUnit topUnit)
        {
            this.topUnit = topUnit;

            EventDelegate.Set(this.battleButton.onClick, () =>
            {
                if (this.bossData == null)
                {
                    return;
                }

                // 撃破済みなら結果バトルへ
                if (this.bossData.hp == 0)
                {
                    // Deck 0 is sent when the reply had no raid_common.
                    long selfDeckId = this.headerData != null ? this.headerData.self_deck_id : 0;
                    this.topUnit.ShowBattlePlayView(this.bossData.enemy_user_id, selfDeckId, (int)EventRaidBattlePlayType.REPLAY, this.bossData.enemy_type);
                }
                else
                {
                    // The timer's remaining seconds are passed on, so the popup continues the same
                    // countdown; false hides the popup's detail button, whose handler opens an
                    // encounter view.
                    this.topUnit.ShowBattleConfirmPopupWithBossData(this.bossData, this.restTimer.RestSecond, false);
                }
            });

            EventDelegate.Set(this.backButton.onClick, () =>
            {
                this.topUnit.ShowTopView();
            });
        }

        public void SetData(EventRaidBossListResponseData responseData)
        {
            // A null reply changes nothing, so the previous boss, header and display stay.
            if (responseData == null)
            {
                return;
            }

            this.headerData = responseData.raid_common;
            this.bossData = responseData.enemy_info;

            bool existBoss = (this.bossData != null);
            this.bossContainer.SetActive(existBoss);
            this.noBossContainer.SetActive(!existBoss);
            this.battleButton.gameObject.SetActive(existBoss);

            if (!existBoss)
            {
                // With no boss to time, the timer is reset to zero with its flag off, the same
                // call the confirm popup makes on closing.
                this.restTimer.SetRestSecond(0f, false);
                return;
            }

            var ect = ExternalTextController.Instance;
            this.bossNameLabel.text = this.bossData.enemy_name;
            this.bossLevelLabel.text = string.Format(ect.GetText("eventraid_top_template_boss_level"), this.bossData.level);
            this.hpLabel.text = string.Format(ect.GetText("statusbar_template_par"), this.bossData.hp, this.bossData.max_hp);
            // The fill is hp divided by max_hp: for example, 250 of 1000 gives 0.25. A max_hp of 0
            // gives 0 instead of a division by zero.
            this.hpBar.value = this.bossData.max_hp > 0 ? (float)this.bossData.hp / this.bossData.max_hp : 0f;
            this.finderNameLabel.text = string.Format(ect.GetText("eventraid_top_template_finder_name"), this.bossData.finder_name);
            this.restTimer.SetRestSecond(this.bossData.rest_time, true);

            // A card_id of 0 skips the load, so bossTexture keeps whatever image it had.
            if (this.bossData.card_id != 0)
            {
                ImageLoader.Instance.LoadCardImage(ImageLoader.CardImageType.CHARA_FULL, this.bossTexture, this.bossData.card_id);
            }
        }
    }
}
