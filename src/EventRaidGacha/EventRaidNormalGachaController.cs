/*
 * Specializes the shared raid gacha controller base for the normal category and sends popup text
 * to the popup's normal label setter.
 */
using System.Collections.Generic;

namespace EventRaidGacha
{
    /// <summary>
    /// 通常レイドPt交換ガチャ コントローラ
    /// </summary>
    public class EventRaidNormalGachaController : EventRaidGachaControllerBase
    {
        /// <summary>
        /// Returns the base's gachaList reference itself, so changes made through it reach the
        /// base.
        /// </summary>
        public List<RaidGachaListTypeData> normalObjectList
        {
            get { return gachaList; }
        }

        protected override RaidGachaCategory Category
        {
            get { return RaidGachaCategory.Normal; }
        }

        protected override void SetPopupLabel(EventRaidGachaPopupController popup, string title, int playCount, int needCount, int haveCount)
        {
            popup.SetNormalPopupLabel(title, playCount, needCount, haveCount);
        }
    }
}
