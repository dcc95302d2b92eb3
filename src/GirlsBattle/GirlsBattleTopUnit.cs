/*
 * Subscribes to BattleManagerUnit's top-start event only while enabled, and on each event fills
 * the screen from the battle manager's stored top response: the shared status board, the banners,
 * the fever popup when its flag is set, the mission labels and the button handlers. Leaving
 * through the girls battle or history button hides the shared status board and then asks the
 * battle manager for the new phase. The static girlsBattleTop is set on enable and on start, and
 * is cleared only when that same instance is destroyed.
 */
using UnityEngine;
using Battle;
using BattleCommon;
using BattleConfig;

namespace GirlsBattle
{
	/// <summary>
	/// Top screen of the battle scene: the status board, the banner carousel, the fever popup and
	/// the buttons to the girls battle and the battle history. The training lobby is built beside
	/// it by TrainingManager on the same start event.
	/// </summary>
	public class GirlsBattleTopUnit : MonoBehaviour
	{
		internal static GirlsBattleTopUnit girlsBattleTop;

		[SerializeField][Header("Controller")]
		public BattleBannerController battleBannerController;

		[SerializeField][Header("Object")]
		private GameObject statusBoardParent;
		[SerializeField]
		private GameObject feverPopupParent;

		[SerializeField][Header("Button")]
		private UIButton girlsBattleButton;
		[SerializeField]
		private UIButton historyButton;
		[SerializeField]
		private UIButton singleBannerButton;

		[SerializeField][Header("Label")]
		private UILabel labelStoryMission;
		[SerializeField]
		private UILabel labelMemberMission;

		private void OnEnable()
		{
			girlsBattleTop = this;
			BattleManagerUnit.OnGirlsBattleTopStart += OnStart;
		}

		private void OnDisable()
		{
			BattleManagerUnit.OnGirlsBattleTopStart -= OnStart;
		}

		private void OnDestroy()
		{
			// Clears the static only while it still points here, so a newer instance that has
			// taken it over keeps it.
			if (girlsBattleTop == this)
			{
				girlsBattleTop = null;
			}
		}

		private void OnStart()
		{
			// Set again here because another instance may have taken the static between this one's
			// OnEnable and the start event.
			girlsBattleTop = this;
			BattleTopResponseData data = BattleManagerUnit.battleManager.battleTopResponseData;

			// The status board is created once and shared by the battle screens.
			BattleCommonUnit.battleCommonUnit.SetStatusBoard(statusBoardParent, Vector3.zero);
			BattleCommonUnit.battleCommonUnit.ActiveStatusBoard();

			battleBannerController.SetInitData(data.carousel_banner_info, data.banner_info);
			battleBannerController.Init();
			battleBannerController.isStartFlag = true;

			// fever_info may be missing from the response; the popup needs both the object and its
			// start flag.
			if (data.fever_info != null && data.fever_info.fever_start_flag)
			{
				BattleCommonUnit.battleCommonUnit.CreateFeverPopup(feverPopupParent);
			}

			// With no mission info the label keeps whatever text it already had.
			if (data.story_mission_info != null)
			{
				labelStoryMission.text = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText("battletop_label_story_mission"), data.story_mission_info.story_point_now, data.story_mission_info.story_point_to_open);
			}
			if (data.member_mission_info != null)
			{
				labelMemberMission.text = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText("battletop_label_member_mission"), data.member_mission_info.rank_now, data.member_mission_info.rank_to_open);
			}

			// EventDelegate.Set replaces the click list rather than appending, so repeated start
			// events leave one handler per button.
			EventDelegate.Set(girlsBattleButton.onClick, OnTapGirlsBattle);
			EventDelegate.Set(historyButton.onClick, OnTapHistory);
			EventDelegate.Set(singleBannerButton.onClick, OnTapSingleBanner);
		}

		private void OnTapGirlsBattle()
		{
			// The board is shared by the battle screens, so it is hidden before the phase change.
			BattleCommonUnit.battleCommonUnit.InActiveStatusBoard();
			BattleManagerUnit.battleManager.ChangeBattlePhase(BattlePlayType.GIRLS);
		}

		private void OnTapHistory()
		{
			BattleCommonUnit.battleCommonUnit.InActiveStatusBoard();
			BattleManagerUnit.battleManager.ChangeBattlePhase(BattlePlayType.BATTLE_HISTORY);
		}

		private void OnTapSingleBanner()
		{
			battleBannerController.OnTapSingleBanner();
		}
	}
}
