/*
 * Shows the arena battle result screen. Initialize fills the labels and background and wires the
 * next button. SetData then clears any earlier pairs and starts a coroutine that adds one battle
 * pair per result, shows the total win or loss with its counts, and only then reveals the next
 * button. A tap hides the button and passes control to the result unit's popup chain. The click
 * handler is set in Initialize, so Initialize has to run before the button can appear.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Sound;

namespace EventArena
{
    /// <summary>
    /// 個別バトルリザルトのトップ画面. Both players, then each battle pair one after another, then
    /// the total result; the next button starts the popup chain of the unit.
    /// </summary>
    public class EventArenaResultTopView : MonoBehaviour
    {
        /// <summary>Time between two battle pairs appearing.</summary>
        private const float PAIR_INTERVAL = 0.3f;

        #region Inspector

        [SerializeField, Header("Background")]
        UITexture backgroundTexture;
        [SerializeField] GameObject feverMark;          // フィーバー中表示

        [SerializeField, Header("Labels")]
        UILabel openPeriodLabel;                        // 開催期間
        [SerializeField] UILabel selfPlayerNameLabel;   // プレイヤー名
        [SerializeField] UILabel enemyPlayerNameLabel;  // 対戦相手名
        [SerializeField] UILabel winLoseCountLabel;     // 勝敗数

        [SerializeField, Header("Result")]
        UISprite totalResultImage;                      // 勝利／敗北

        [SerializeField, Header("Battle Pairs")]
        UIGrid pairGrid;
        [SerializeField] GameObject pairPrefab;         // ResultBattlePairView を持つPrefab

        [SerializeField, Header("Buttons")]
        UIButton nextButton;

        #endregion

        EventArenaResultUnit resultUnit;
        /// <summary>
        /// Holds the pairs the coroutine created, so the next SetData can remove them.
        /// </summary>
        readonly List<ResultBattlePairView> pairViews = new List<ResultBattlePairView>();

        /// <summary>
        /// 初期化. A fever background name, when given, replaces the usual background.
        /// </summary>
        public void Initialize(EventArenaResultUnit resultUnit, string openPeriod, string backgroundImageFileName, string feverBackgroundImageFileName, string selfPlayerName, string enemyPlayerName)
        {
            this.resultUnit = resultUnit;

            openPeriodLabel.text = openPeriod;
            selfPlayerNameLabel.text = selfPlayerName;
            enemyPlayerNameLabel.text = enemyPlayerName;
            winLoseCountLabel.text = string.Empty;

            // A non-empty fever name alone decides fever mode: it turns on the fever mark and is
            // used instead of the normal background.
            bool isFever = !string.IsNullOrEmpty(feverBackgroundImageFileName);
            feverMark.SetActive(isFever);
            string backgroundName = isFever ? feverBackgroundImageFileName : backgroundImageFileName;
            // With both names empty, no image is loaded and the texture keeps what it had.
            if (!string.IsNullOrEmpty(backgroundName))
            {
                SingletonBehaviour<ImageLoader>.Instance.LoadGeneralImage(backgroundTexture, backgroundName);
            }

            // Both stay hidden until the pair coroutine ends, so the popup chain cannot start
            // before every pair is shown.
            totalResultImage.gameObject.SetActive(false);
            nextButton.gameObject.SetActive(false);
            // EventDelegate.Set replaces earlier handlers, so calling Initialize again does not
            // stack clicks.
            EventDelegate.Set(nextButton.onClick, () =>
            {
                // Hidden at once, so the chain is started only once.
                nextButton.gameObject.SetActive(false);
                this.resultUnit.StartShowPopup();
            });
        }

        /// <summary>
        /// 対戦詳細を表示. The pairs appear in battle order.
        /// </summary>
        public void SetData(List<CardBattleResultInfo> cardBattleResultList, TotalBattleResultInfo totalBattleResult)
        {
            // Detaching first takes each old pair out of the grid at once, because Destroy only
            // takes effect at the end of the frame.
            foreach (var pairView in pairViews)
            {
                pairView.transform.parent = null;
                Destroy(pairView.gameObject);
            }
            pairViews.Clear();

            // SetData returns at once; the coroutine builds the pairs and the total over time.
            StartCoroutine(ShowBattlePairs(cardBattleResultList, totalBattleResult));
        }

        IEnumerator ShowBattlePairs(List<CardBattleResultInfo> cardBattleResultList, TotalBattleResultInfo totalBattleResult)
        {
            for (int i = 0; i < cardBattleResultList.Count; i++)
            {
                // The wait comes before each pair, so with 3 results the pairs appear at 0.3, 0.6
                // and 0.9 s and the total at 1.2 s; with no results only the total appears, after
                // 0.3 s.
                yield return new WaitForSeconds(PAIR_INTERVAL);

                var info = cardBattleResultList[i];
                var pairObject = NGUITools.AddChild(pairGrid.gameObject, pairPrefab);
                pairObject.name = "BattlePair_" + (i + 1);
                var pairView = pairObject.GetComponent<ResultBattlePairView>();
                pairView.Init();
                pairView.SetData(i, info.battle_result, info.self_card_id, info.enemy_card_id, info.motion_type,
                                 SkillCountText(info.self_skill_count), info.self_critical_flag,
                                 SkillCountText(info.enemy_skill_count), info.enemy_critical_flag,
                                 info.self_leader_flag, info.enemy_leader_flag);
                pairViews.Add(pairView);
                // Repositioning after every add places each new pair in the grid as soon as it
                // appears.
                pairGrid.Reposition();
                SceneSoundManager.instance.SetSE("SE_arena_result_battle");
            }

            yield return new WaitForSeconds(PAIR_INTERVAL);

            // トータル結果
            totalResultImage.spriteName = totalBattleResult.battle_result == (int)EventArenaResultUnit.TotalBattleResultType.VICTORY
                ? "object_char_arena_result_win"
                : "object_char_arena_result_lose";
            // The sprite chosen above is the lose sprite for any battle_result other than VICTORY,
            // for example 2 or an unknown 0.
            totalResultImage.gameObject.SetActive(true);
            // win_count fills the template's first placeholder and lose_count fills its second.
            winLoseCountLabel.text = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText("arena_result_template_win_lose_count"),
                                                   totalBattleResult.win_count, totalBattleResult.lose_count);

            // The player can only move on from this point.
            nextButton.gameObject.SetActive(true);
        }

        /// <summary>
        /// Skill count as shown on a card, e.g. "×2"; "×0" hides the count.
        /// </summary>
        string SkillCountText(int skillCount)
        {
            // There is no range check, so 0 gives "×0" and -1 gives "×-1".
            return "×" + skillCount;
        }
    }
}
