using System.Collections.Generic;

namespace Gacha
{
    /// <summary>
    /// The ticket gacha tab: its series are the reply's ticket_gacha, each drawn with its own
    /// tickets.
    /// </summary>
    public class TicketGachaController : GachaControllerBase
    {
        /// <summary>
        /// The tickets held for the series drawn last; a ticket draw's reply brings the count left.
        /// </summary>
        public int ticketCount;

        public override void SetResponseData(GachaTopApiResponse resData)
        {
            // A kind the reply leaves out has no list.
            gachaTypeObjectTicketList = resData.gacha_list.ticket_gacha ?? new List<GachaListTypeTicketData>();
        }

        public override void OnGachaPlay(int index, int playPattern)
        {
            ticketCount = gachaTypeObjectTicketList[index].ticket_info.ticket_count;
            PlayWithJudgement(gachaTypeObjectTicketList[index].title, gachaTypeObjectTicketList[index].play_pattern[playPattern], ticketCount);
        }

        public override void OnGachaPlayAgain(PlayPattern playPatternData)
        {
            PlayWithJudgement(playTitle, playPatternData, ticketCount);
        }

        public override void ShowConfirmPopup(string title, int count, int needCost, bool extra)
        {
            GachaUnit.gachaUnit.popupController.SetTicketPopupLabel(title, needCost, ticketCount, extra);
        }

        public override void OnConfirmPositive()
        {
            GachaUnit.gachaUnit.PlayGacha(playingPattern, GachaCategory.Ticket);
        }
    }
}
