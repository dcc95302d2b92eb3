/*
 * Supplies the premium tab's series from the gacha top reply and turns a button tap, a draw-again
 * or a confirm into calls on the shared controller base and the unit. Each judgement and popup
 * gets the crystals held, read fresh through UserCrystal, and a confirmed draw goes to
 * GachaUnit.PlayGacha under GachaCategory.Premium.
 */
using System.Collections.Generic;

namespace Gacha
{
    /// <summary>
    /// The premium gacha tab: its series are the reply's premium_gacha, drawn with crystals.
    /// </summary>
    public class PremiumGachaController : GachaControllerBase
    {
        public override void SetResponseData(GachaTopApiResponse resData)
        {
            // A kind the reply leaves out has no list.
            gachaTypeObjectList = resData.gacha_list.premium_gacha ?? new List<GachaListTypeData>();
        }

        public override void OnGachaPlay(int index, int playPattern)
        {
            // index is the series' place in the list and playPattern the button's place within
            // that series, as GachaTypeManager wires them.
            PlayWithJudgement(gachaTypeObjectList[index].title, gachaTypeObjectList[index].play_pattern[playPattern], UserCrystal);
        }

        public override void OnGachaPlayAgain(PlayPattern playPatternData)
        {
            PlayWithJudgement(playTitle, playPatternData, UserCrystal);
        }

        public override void ShowConfirmPopup(string title, int count, int needCost, bool extra)
        {
            GachaUnit.gachaUnit.popupController.SetPremiumPopupLabel(title, count, needCost, UserCrystal, extra, false);
        }

        public override void OnConfirmPositive()
        {
            GachaUnit.gachaUnit.PlayGacha(playingPattern, GachaCategory.Premium);
        }

        int UserCrystal
        {
            get { return DataHolder.GlobalData.Instance.apiCommon.GetUserData().exchange_coin; }
        }
    }
}
