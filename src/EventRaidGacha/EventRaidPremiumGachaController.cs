/*
 * Specializes the shared raid gacha controller base for the premium category and sends popup text
 * to the popup's premium label setter.
 */
using System.Collections.Generic;

namespace EventRaidGacha
{
    /// <summary>
    /// レイドガチャ コントローラ
    /// </summary>
    public class EventRaidPremiumGachaController : EventRaidGachaControllerBase
    {
        /// <summary>
        /// Returns the base's gachaList reference itself, so changes made through it reach the
        /// base.
        /// </summary>
        public List<RaidGachaListTypeData> premiumObjectList
        {
            get { return gachaList; }
        }

        protected override RaidGachaCategory Category
        {
            get { return RaidGachaCategory.Premium; }
        }

        protected override void SetPopupLabel(EventRaidGachaPopupController popup, string title, int playCount, int needCount, int haveCount)
        {
            popup.SetPremiumPopupLabel(title, playCount, needCount, haveCount);
        }
    }
}
