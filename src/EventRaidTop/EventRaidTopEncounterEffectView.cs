/*
 * Plays the area search effect as a timed coroutine, then hands control back to the top unit.
 * PlayEffect stores the boss found (or null), shows the search effect, lowers the BGM and restarts
 * the coroutine. After the search wait, a found boss is shown for the appear wait. The coroutine's
 * end and the skip button both lead to Finish, which opens either the encounter view or a
 * not-found popup.
 */
using System.Collections;
using UnityEngine;
using EventRaidHeader;
using Sound;

namespace EventRaidTop
{
    /// <summary>
    /// エリア探索演出: the search runs, then the boss found appears and the encounter view opens.
    /// When no boss was found, a popup says so and the area list opens again. The skip button ends
    /// the effect at once.
    /// </summary>
    public class EventRaidTopEncounterEffectView : AttachUnitChildBehaviour
    {
        private const float SEARCH_TIME = 1.5f;
        private const float APPEAR_TIME = 1.5f;

        [SerializeField, HeaderAttribute("Effect")]
        private GameObject searchEffect; // 探索中

        [SerializeField]
        private GameObject appearEffect; // 研究員出現

        [SerializeField, HeaderAttribute("Label")]
        private UILabel areaNameLabel;

        [SerializeField]
        private UILabel bossNameLabel;

        [SerializeField]
        private UILabel bossLevelLabel;

        [SerializeField, HeaderAttribute("Texture")]
        private UITexture bossTexture;

        [SerializeField, HeaderAttribute("Button")]
        private UIButton skipButton;

        private EventRaidTopUnit topUnit;
        private EventRaidBossInfoEntity encountEnemyInfo;
        /// <summary>
        /// Starts as true, so a skip press before any PlayEffect does nothing.
        /// </summary>
        private bool finished = true;

        public void Initialize(EventRaidTopUnit topUnit)
        {
            this.topUnit = topUnit;

            EventDelegate.Set(this.skipButton.onClick, () =>
            {
                this.Finish();
            });
        }

        public void PlayEffect(EventRaidHeaderEntity headerData, EventRaidBossInfoEntity encountEnemyInfo)
        {
            this.encountEnemyInfo = encountEnemyInfo;
            // Clearing the flag before the coroutine starts lets this effect's Finish go through.
            this.finished = false;

            // Without header data the area name label is left blank.
            this.areaNameLabel.text = headerData != null ? headerData.area_name : string.Empty;
            this.searchEffect.SetActive(true);
            this.appearEffect.SetActive(false);

            // The BGM stays low during the effect; the encounter view sets it back.
            SceneSoundManager.instance.SetBGMVolume(0.3f);
            SceneSoundManager.instance.SetSE("SE_raid_area_search");

            // Stopping any earlier run keeps an old timer from finishing the new effect early.
            this.StopAllCoroutines();
            this.StartCoroutine(this.EffectCoroutine());
        }

        private IEnumerator EffectCoroutine()
        {
            // With the current constants: 1.5 s of search, plus 1.5 s of appearance when a boss
            // was found, so about 3 s in all, or 1.5 s when none was found.
            yield return new WaitForSeconds(SEARCH_TIME);

            this.searchEffect.SetActive(false);
            if (this.encountEnemyInfo != null)
            {
                this.appearEffect.SetActive(true);
                this.bossNameLabel.text = this.encountEnemyInfo.enemy_name;
                this.bossLevelLabel.text = string.Format(ExternalTextController.Instance.GetText("eventraid_top_template_boss_level"), this.encountEnemyInfo.level);
                // A card_id of 0 skips the image load, and bossTexture keeps whatever it showed
                // before.
                if (this.encountEnemyInfo.card_id != 0)
                {
                    ImageLoader.Instance.LoadCardImage(ImageLoader.CardImageType.CHARA_FULL, this.bossTexture, this.encountEnemyInfo.card_id);
                }
                SceneSoundManager.instance.SetSE("SE_raid_boss_appear");

                yield return new WaitForSeconds(APPEAR_TIME);
            }

            this.Finish();
        }

        /// <summary>
        /// Runs once per effect, whether it ends by itself or through the skip button.
        /// </summary>
        private void Finish()
        {
            if (this.finished)
            {
                return;
            }
            this.finished = true;
            // When the skip button calls Finish, this stops the wait that is still running.
            this.StopAllCoroutines();

            if (this.encountEnemyInfo != null)
            {
                this.topUnit.ShowEncounterViewAfterAppearEffect();
            }
            else
            {
                // No encounter view follows here, so the BGM volume is put back before the
                // not-found popup.
                SceneSoundManager.instance.SetBGMVolume(1.0f);
                var ect = ExternalTextController.Instance;
                PopupUtility.ShowOKOnlyMessagePopup(
                    ect.GetText("eventraid_top_label_not_found_popup_title"),
                    ect.GetText("eventraid_top_label_not_found_popup_message"),
                    (button) =>
                    {
                        // The callback ignores which button was pressed; closing the popup always
                        // reopens the area list.
                        this.topUnit.ShowAreaListView();
                    });
            }
        }
    }
}
