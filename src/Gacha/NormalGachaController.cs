/*
 * Point gacha tab: its series come from the top reply, and a draw or redraw goes through the base
 * judgement with the user's gacha points as the balance. Confirming sends the draw under the
 * Normal category.
 */
using System.Collections.Generic;

namespace Gacha
{
    /// <summary>
    /// The point gacha tab: its series are the reply's normal_gacha, drawn with gacha points.
    /// </summary>
    public class NormalGachaController : GachaControllerBase
    {
        public override void SetResponseData(GachaTopApiResponse resData)
        {
            // A kind the reply leaves out has no list.
            gachaTypeObjectList = resData.gacha_list.normal_gacha ?? new List<GachaListTypeData>();
        }

        public override void OnGachaPlay(int index, int playPattern)
        {
            // index picks the series and playPattern the button within it, both bound by
            // GachaTypeManager when it made the button.
            PlayWithJudgement(gachaTypeObjectList[index].title, gachaTypeObjectList[index].play_pattern[playPattern], UserPoint);
        }

        public override void OnGachaPlayAgain(PlayPattern playPatternData)
        {
            // The result view passes in the reply's first play pattern.
            PlayWithJudgement(playTitle, playPatternData, UserPoint);
        }

        public override void ShowConfirmPopup(string title, int count, int needCost, bool extra)
        {
            GachaUnit.gachaUnit.popupController.SetNormalPopupLabel(title, count, needCost, UserPoint, extra);
        }

        public override void OnConfirmPositive()
        {
            // Normal makes the unit hand this controller to the result view and skip the ticket
            // count update.
            GachaUnit.gachaUnit.PlayGacha(playingPattern, GachaCategory.Normal);
        }

        int UserPoint
        {
            // Read again on each use, so every check sees the current balance.
            get { return DataHolder.GlobalData.Instance.apiCommon.GetUserData().gacha_point; }
        }
    }
}
