using System.Collections.Generic;
using UnityEngine;

namespace Gacha
{
    /// <summary>
    /// The gacha scene's unit. It fetches the gacha top, hands it to the controller of each tab,
    /// sends the draws, and holds what the carousel controllers and the result rows share.
    /// </summary>
    public class GachaUnit : AttachUnitBehaviour
    {
        public static GachaUnit gachaUnit;

        /// <summary>
        /// The tab on show; the ticket tab counts the ticket series.
        /// </summary>
        public GachaCategory currentTab;

        /// <summary>
        /// The carousel dots, shared by every tab's controller. The list only grows.
        /// </summary>
        public List<UISprite> carouselList = new List<UISprite>();

        /// <summary>
        /// One controller per tab, at the tab's GachaCategory value.
        /// </summary>
        public GachaControllerBase[] gachaControllers;
        public GachaPopupController popupController;
        public GachaResultViewController gachaResultViewController;

        public GameObject topPanel;
        public GameObject resultPanel;

        /// <summary>
        /// The cards held and the most that can be held, for the card-count check.
        /// </summary>
        public int cardCount;
        public int cardCountMax;

        protected override void Awake()
        {
            base.Awake();
            gachaUnit = this;
        }

        public override void OnExclusion()
        {
            base.OnExclusion();
            topPanel.SetActive(true);
            resultPanel.SetActive(false);
            OffExclusion();
        }

        public override void PreRequest(ApiRequest request)
        {
            AddPreRequest(request, "gacha_top_api", null, (response) =>
            {
                GachaTopApiResponse responseData = TryGetJsonToObject<GachaTopApiResponse>(response.data);
                if (responseData == null)
                {
                    return;
                }
                cardCount = responseData.card_count;
                cardCountMax = responseData.card_count_max;
                foreach (GachaControllerBase gachaController in gachaControllers)
                {
                    gachaController.SetResponseData(responseData);
                }
                ShowTab(currentTab);
            });
        }

        /// <summary>
        /// A tab button: shows that tab's controller alone and lays out its carousel.
        /// </summary>
        public void ShowTab(GachaCategory tab)
        {
            currentTab = tab;
            for (int i = 0; i < gachaControllers.Length; i++)
            {
                gachaControllers[i].gameObject.SetActive(i == (int)tab);
            }
            gachaControllers[(int)tab].Init();
        }

        /// <summary>
        /// Sends the draw; the result view plays the effect of the drawn cards and lists them.
        /// </summary>
        public void PlayGacha(PlayPattern playPattern, GachaCategory category)
        {
            DoRequest("gacha_play_api", new GachaPlayApiRequest(playPattern.play_pattern_id), (response) =>
            {
                GachaPlayApiResponse responseData = TryGetJsonToObject<GachaPlayApiResponse>(response.data);
                if (responseData == null)
                {
                    return;
                }
                cardCount = responseData.card_count;
                cardCountMax = responseData.card_count_max;
                if (category == GachaCategory.Ticket)
                {
                    ((TicketGachaController)gachaControllers[(int)category]).ticketCount = TryGetJsonToObject<GachaTicketPlayApiResponse>(response.data).ticket_info.ticket_count;
                }
                gachaResultViewController.ShowResult(responseData, gachaControllers[(int)category]);
            });
        }
    }
}
