using System.Collections.Generic;
using UnityEngine;

namespace Gacha
{
    /// <summary>
    /// Base class for the gacha carousel controllers. Its virtual methods are empty or return 0
    /// here.
    /// </summary>
    public class GachaControllerBase : MonoBehaviour
    {
        [SerializeField] UIGrid carouselGrid;
        [SerializeField] GameObject showObjectPrefab;
        [SerializeField] GameObject carouselPrefab;
        [SerializeField] GameObject gachaTypePanel;
        [SerializeField] GameObject gachaTypeNothingMessage;


        public List<GachaListTypeData> gachaTypeObjectList = new List<GachaListTypeData>();
        public List<GachaListTypeTicketData> gachaTypeObjectTicketList = new List<GachaListTypeTicketData>();
		
		protected GameObject commonPopupInstance;

		/// <summary>
		/// The series pages made so far; the lists stay for the scene, so a page once made is kept.
		/// </summary>
		int pageCount;

		/// <summary>
		/// The series title and the play pattern of the last draw asked for; draw-again keeps the title.
		/// </summary>
		protected string playTitle;
		protected PlayPattern playingPattern;

		protected enum UseItemType
		{
			Coin = 1,
			Point = 2,
			Ticket = 3,
		}

		#region Initialize
		/// <summary>
		/// The ticket tab counts gachaTypeObjectTicketList; every other tab counts
		/// gachaTypeObjectList. With no entries, the panel is hidden and the empty message is
		/// shown.
		/// Otherwise the panel gets a page per series (made once), and the tabs' one grid a dot each.
		/// </summary>
		public virtual void Init() {
			// カルーセルのリストを初期化
			int listCount = 0; 
			if(GachaUnit.gachaUnit.currentTab != GachaCategory.Ticket)
			{
				listCount = gachaTypeObjectList.Count;
			}
			else
			{
				listCount = gachaTypeObjectTicketList.Count;
			}
			if (listCount == 0) {
				gachaTypePanel.SetActive(false);
				gachaTypeNothingMessage.SetActive(true);
				// The dots' grid is shared by the tabs: the last tab's dots go.
				GachaUnit.gachaUnit.carouselList.ForEach(dot => dot.gameObject.SetActive(false));
				return;
			}
			gachaTypePanel.SetActive(true);
			gachaTypeNothingMessage.SetActive(false);

			// carouselList lives on GachaUnit and only grows. Example: with 5 sprites and 3
			// entries, none are created, all 5 are hidden, and the first 3 are shown; with 7
			// entries, 2 are created and all 7 are shown.
			int carouselListCount = GachaUnit.gachaUnit.carouselList.Count;
			for (int i = carouselListCount; i < listCount; ++i) {
				GameObject newCarousel = NGUITools.AddChild(carouselGrid.gameObject, carouselPrefab);
				GachaUnit.gachaUnit.carouselList.Add(newCarousel.GetComponent<UISprite>());
			}// 一旦全ガチャタイプを非表示
			for (int j = 0; j < carouselListCount; ++j) {
				GachaUnit.gachaUnit.carouselList[j].gameObject.SetActive(false);
			}
			for (int k = 0; k < listCount; ++k) {
				GachaUnit.gachaUnit.carouselList[k].gameObject.SetActive(true);
			}
			// Reposition after the active flags change, so the grid lays out the new set.
			carouselGrid.Reposition();

			// シリーズごとのページ
			for (; pageCount < listCount; ++pageCount) {
				GachaTypeManager page = NGUITools.AddChild(gachaTypePanel, showObjectPrefab).GetComponent<GachaTypeManager>();
				if (GachaUnit.gachaUnit.currentTab != GachaCategory.Ticket)
				{
					GachaListTypeData data = gachaTypeObjectList[pageCount];
					page.SetListData(this, pageCount, data.title, data.introduction_image_path, data.play_pattern);
				}
				else
				{
					GachaListTypeTicketData ticketData = gachaTypeObjectTicketList[pageCount];
					page.SetListData(this, pageCount, ticketData.title, ticketData.introduction_image_path, ticketData.play_pattern);
				}
			}
		}
        #endregion Initialize

        #region Public Methods
        public virtual int GetInitGachaId(int gachaId)
        {
            return 0;
        }

        public virtual void SetResponseData(GachaTopApiResponse resData)
        {
        }

        public virtual void ShowGachaDetails()
        {
        }

        public virtual void OnGachaPlay(int index, int playPattern)
        {

        }

        public virtual void OnGachaPlayAgain(PlayPattern playPatternData)
        {

        }

        public virtual void ShowConfirmPopup(string title, int count, int needCost, bool extra)
        {

        }

        public virtual void ShowLinkPopup()
        {

        }

        public virtual void OnConfirmPositive()
        {

        }
        #endregion Public Methods

        #region judgment
        /// <summary>
        ///	必要なCachaで足りて居るか
        /// </summary>
        /// <param name="needCost"> 必要なcost</param>
        /// <param name="userCost"> ユーザーが保有する cost</param>
        public bool IsJudgementNeedCost(int needCost, int userCost)
        {
            // Equal cost passes: a needCost of 100 with 100 held returns true.
            if (needCost > userCost) return false;
            return true;
        }

        /// <summary>
        /// カードの限界値に達して居ないか
        /// </summary>
        /// <param name="currentCard">現在保有数</param>
        /// <param name="maxCard">上限</param>
        /// <param name="playCount">回したい数</param>
        public bool IsJudgementCardCount(int currentCard, int maxCard, int playCount)
        {
            // Example: 95 held plus 10 plays against a maximum of 100 gives 105 and fails; 90 held
            // passes at exactly 100.
            int calclationCard = currentCard + playCount;
            if (calclationCard > maxCard) return false;
            return true;
        }

        /// <summary>
        /// The draw of a play pattern: too little cost or a full card list shows its notice and
        /// draws nothing; otherwise the kind's confirm popup opens, and its OK runs
        /// OnConfirmPositive.
        /// </summary>
        protected void PlayWithJudgement(string title, PlayPattern playPattern, int userCost)
        {
            playTitle = title;
            playingPattern = playPattern;
            GachaUnit unit = GachaUnit.gachaUnit;
            ExternalTextController text = SingletonBehaviour<ExternalTextController>.Instance;
            if (!IsJudgementNeedCost(playPattern.use_item_count, userCost))
            {
                commonPopupInstance = PopupUtility.ShowOKOnlyMessagePopup(text.GetText("gacha_label_shortage_title"), text.GetText("gacha_label_shortage_message"));
                return;
            }
            if (!IsJudgementCardCount(unit.cardCount, unit.cardCountMax, playPattern.play_count))
            {
                commonPopupInstance = PopupUtility.ShowOKOnlyMessagePopup(text.GetText("gacha_label_card_over_title"),
                    string.Format(text.GetText("gacha_template_card_over_message"), unit.cardCount, unit.cardCountMax));
                return;
            }
            unit.popupController.OnPositive += OnConfirmPositive;
            ShowConfirmPopup(title, playPattern.play_count, playPattern.use_item_count, playPattern.extra_item_flag);
        }

        #endregion judgment
    }
}
