using System;
using UnityEngine;

namespace EventArena
{
    /// <summary>
    /// リザルト詳細ポップアップ: the total result and the points it brought; the fever bonus row
    /// while a fever was already running, and the treasure notice when a box is to be opened.
    /// </summary>
    public class ArenaResultDetailPopup : MonoBehaviour
    {
        #region Inspector

        [SerializeField, Header("Labels")]
        UILabel resultLabel;                // 勝利／敗北
        [SerializeField] UILabel getPointLabel;     // 獲得ポイント
        [SerializeField] UILabel winBonusLabel;     // 勝利ボーナス
        [SerializeField] UILabel feverBonusLabel;   // フィーバーボーナス
        [SerializeField] UILabel totalPointLabel;   // 累計ポイント

        [SerializeField, Header("Objects")]
        GameObject feverBonusContainer;
        [SerializeField] GameObject treasureNotice; // 宝箱獲得のお知らせ

        [SerializeField, Header("Buttons")]
        UIButton okButton;

        #endregion

        public void OpenPopup(bool isRewardOpenFlag, int battleResult, ResultRewardInfo resultRewardInfo, bool feverStartFlag, ArenaFeverInfo feverInfo, Action callback)
        {
            var externalText = SingletonBehaviour<ExternalTextController>.Instance;

            gameObject.SetActive(true);

            resultLabel.text = battleResult == (int)EventArenaResultUnit.TotalBattleResultType.VICTORY
                ? externalText.GetText("arena_result_label_victory")
                : externalText.GetText("arena_result_label_lost_game");
            getPointLabel.text = string.Format(externalText.GetText("arena_result_template_point"), resultRewardInfo.get_arena_point);
            winBonusLabel.text = string.Format(externalText.GetText("arena_result_template_point"), resultRewardInfo.win_bonus_point);
            totalPointLabel.text = string.Format(externalText.GetText("arena_result_template_point"), resultRewardInfo.total_arena_point);

            // A fever that starts with this result gave this battle no bonus yet.
            bool showFeverBonus = feverInfo != null && feverInfo.fever_flag && !feverStartFlag;
            feverBonusContainer.SetActive(showFeverBonus);
            if (showFeverBonus)
            {
                feverBonusLabel.text = string.Format(externalText.GetText("arena_result_template_fever_bonus"), resultRewardInfo.fever_bonus_point, feverInfo.fever_bonus_rate);
            }

            treasureNotice.SetActive(isRewardOpenFlag);

            EventDelegate.Set(okButton.onClick, () =>
            {
                if (callback != null)
                {
                    callback();
                }
            });
        }
    }
}
