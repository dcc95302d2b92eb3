using System.Collections.Generic;
using UnityEngine;

namespace EventRaidGacha
{
    /// <summary>
    /// Shared part of the normal and premium raid gacha controllers: it keeps the series of its
    /// kind, asks for confirmation with the raid points held, and draws.
    /// </summary>
    public abstract class EventRaidGachaControllerBase : MonoBehaviour
    {
        protected List<RaidGachaListTypeData> gachaList = new List<RaidGachaListTypeData>();

        // 最後に引いたガチャのタイトル（もう一度引く時に使う）
        private string lastTitle = string.Empty;

        protected abstract RaidGachaCategory Category { get; }

        /// <summary>
        /// Fills the confirm popup with the texts of this kind of gacha.
        /// </summary>
        protected abstract void SetPopupLabel(EventRaidGachaPopupController popup, string title, int playCount, int needCount, int haveCount);

        public void SetGachaListData(List<RaidGachaListTypeData> list)
        {
            gachaList = list ?? new List<RaidGachaListTypeData>();
        }

        /// <summary>
        /// ガチャボタン押下時（一覧から）
        /// </summary>
        public void OnGachaPlay(int index, int patternIndex)
        {
            RaidGachaListTypeData data = gachaList[index];
            lastTitle = data.title;
            ShowConfirmPopup(data.title, data.play_pattern[patternIndex]);
        }

        /// <summary>
        /// もう一度引くボタン押下時（結果画面から）
        /// </summary>
        public void OnGachaPlayAgain(RaidGachaPlayPattern playPattern)
        {
            ShowConfirmPopup(lastTitle, playPattern);
        }

        private void ShowConfirmPopup(string title, RaidGachaPlayPattern playPattern)
        {
            EventRaidGachaUnit unit = EventRaidGachaUnit.raidGachaUnit;
            // Too few raid points: no confirmation, only the shortage notice.
            if (playPattern.use_item_count > unit.raidPt)
            {
                EventRaidGachaPopupUtility.ShowShortagePointPopup();
                return;
            }
            EventRaidGachaPopupController popup = unit.popupController;
            popup.OnPositive += () =>
            {
                unit.PlayGacha(playPattern, Category);
            };
            SetPopupLabel(popup, title, playPattern.play_count, playPattern.use_item_count, unit.raidPt);
        }
    }
}
