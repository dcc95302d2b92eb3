/*
 * Runs the battle confirm popup for one boss. Initialize wires the four buttons once and hides the
 * popup. OpenPopup stores the header and boss, fills the labels from the status bar's BP and
 * starts the countdown. The battle buttons then pass the stored boss and deck to the top unit's
 * battle play view, and ClosePopup resets the timer before hiding.
 */
using UnityEngine;
using EventRaidHeader;

namespace EventRaidTop
{
    /// <summary>
    /// バトル確認ポップアップ: the boss, its time left and the BP each battle needs. Normal and
    /// full power battles are enabled by the current BP; a defeated boss plays its result battle.
    /// The detail button, when shown, opens the boss's encounter view.
    /// </summary>
    public class EventRaidTopBattleConfirmPopup : AttachUnitChildBehaviour
    {
        [SerializeField, HeaderAttribute("Boss")]
        private UILabel bossNameLabel;

        [SerializeField]
        private UILabel bossLevelLabel;

        [SerializeField]
        private UILabel hpLabel;

        [SerializeField]
        private CountdownTimer restTimer;

        [SerializeField, HeaderAttribute("BP")]
        private UILabel needBpLabel;

        [SerializeField]
        private UILabel fullPowerNeedBpLabel;

        [SerializeField]
        private UILabel currentBpLabel;

        [SerializeField, HeaderAttribute("Buttons")]
        private UIButton normalBattleButton;

        [SerializeField]
        private UIButton fullPowerBattleButton;

        [SerializeField]
        private UIButton detailButton;

        [SerializeField]
        private UIButton closeButton;

        /// <summary>
        /// Set only by OpenPopup and read by the button handlers, so a press acts on the boss that
        /// was last shown.
        /// </summary>
        private EventRaidTopUnit topUnit;
        private EventRaidHeaderEntity headerData;
        private EventRaidBossInfoEntity bossData;

        public void Initialize(EventRaidTopUnit topUnit)
        {
            this.topUnit = topUnit;

            EventDelegate.Set(this.normalBattleButton.onClick, () =>
            {
                this.StartBattle(EventRaidBattlePlayType.NOMAL);
            });

            EventDelegate.Set(this.fullPowerBattleButton.onClick, () =>
            {
                this.StartBattle(EventRaidBattlePlayType.FULL_POWER);
            });

            EventDelegate.Set(this.detailButton.onClick, () =>
            {
                long enemyUserId = this.bossData.enemy_user_id;
                this.ClosePopup();
                this.topUnit.ShowEncounterViewWithBattleId(enemyUserId);
            });

            EventDelegate.Set(this.closeButton.onClick, () =>
            {
                this.ClosePopup();
            });

            // The popup stays hidden until the first OpenPopup.
            this.gameObject.SetActive(false);
        }

        /// <summary>
        /// headerData gives the deck to battle with; without it deck 0 is sent.
        /// </summary>
        public void OpenPopup(EventRaidHeaderEntity headerData, EventRaidBossInfoEntity bossData, float restSeconds, bool showDetailButtonFlag)
        {
            // A null boss returns before anything is stored or shown, leaving the popup as it was.
            if (bossData == null)
            {
                return;
            }

            this.headerData = headerData;
            this.bossData = bossData;

            var ect = ExternalTextController.Instance;
            // The current BP is read once, at opening; the button states are not updated while the
            // popup stays open.
            int currentBp = this.ParentUnit.Controller.statusBar.GetCurrentBp();

            this.bossNameLabel.text = bossData.enemy_name;
            this.bossLevelLabel.text = string.Format(ect.GetText("eventraid_top_template_boss_level"), bossData.level);
            // For example, hp 300 and max_hp 1000 are passed as the two values of
            // statusbar_template_par.
            this.hpLabel.text = string.Format(ect.GetText("statusbar_template_par"), bossData.hp, bossData.max_hp);
            this.restTimer.SetRestSecond(restSeconds, true);

            this.needBpLabel.text = string.Format(ect.GetText("eventraid_top_template_need_bp"), bossData.need_bp);
            this.fullPowerNeedBpLabel.text = string.Format(ect.GetText("eventraid_top_template_need_bp"), bossData.full_power_need_bp);
            this.currentBpLabel.text = string.Format(ect.GetText("eventraid_top_template_current_bp"), currentBp);

            // A defeated boss needs no BP: the normal button then shows its result battle.
            bool defeated = (bossData.hp == 0);
            // For example, need_bp 10 with 8 BP disables the button unless hp is 0; with 10 BP it
            // is enabled, because hasBpToBattle compares with >=.
            this.normalBattleButton.isEnabled = defeated || bossData.hasBpToBattle(currentBp);
            this.fullPowerBattleButton.gameObject.SetActive(!defeated);
            // The full power button's enabled state is set even for a defeated boss, but the
            // button is hidden in that case.
            this.fullPowerBattleButton.isEnabled = currentBp >= bossData.full_power_need_bp;
            this.detailButton.gameObject.SetActive(showDetailButtonFlag);

            this.gameObject.SetActive(true);
        }

        public void ClosePopup()
        {
            // The timer is reset to zero with its flag off before the popup hides.
            this.restTimer.SetRestSecond(0f, false);
            this.gameObject.SetActive(false);
        }

        private void StartBattle(EventRaidBattlePlayType playType)
        {
            if (this.bossData == null)
            {
                return;
            }

            // For a defeated boss the pressed button does not matter: both normal and full power
            // become REPLAY.
            if (this.bossData.hp == 0)
            {
                playType = EventRaidBattlePlayType.REPLAY;
            }

            long selfDeckId = this.headerData != null ? this.headerData.self_deck_id : 0;
            // The play type is passed to the top unit as its int value, together with the boss's
            // enemy_user_id and enemy_type.
            this.topUnit.ShowBattlePlayView(this.bossData.enemy_user_id, selfDeckId, (int)playType, this.bossData.enemy_type);
        }
    }
}
