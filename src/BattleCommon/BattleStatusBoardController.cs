/*
 * Fills a status board with a BP bar and recovery countdown, an EXP bar, and class, level and
 * story point labels. Start takes a snapshot from the battle manager's top response and from
 * StatusBarUnit, then pushes it to the two bar controllers and the labels. Each frame, Update
 * rereads the BP values from StatusBarUnit, redraws the BP bar, and shows or hides the countdown.
 */
using System;
using DataHolder;
using StatusBar;
using UnityEngine;
using Battle;

namespace BattleCommon
{
	public class BattleStatusBoardController : MonoBehaviour
	{
		/// <summary>
		/// Set in Awake, so it refers to the most recently awakened board.
		/// </summary>
		internal static BattleStatusBoardController battleStatusBoardController;
		
		[SerializeField]
		[Header ("Controller")]
		private BattleBpBarController battleBpBarController;

		[SerializeField]
		private BattleExpBarController battleExpBarController;

		[SerializeField]
		[Header ("GameObject")]
		private GameObject BpBar;

		[SerializeField]
		private GameObject ExpBar;

		[SerializeField]
		[Header ("Label")]
		private UILabel classLabel;

		[SerializeField]
		private UILabel nextClassLabel;

		[SerializeField]
		private UILabel pointLabel;
		
		[SerializeField]
		private UILabel timeLabel;
		
		[SerializeField]
		private UILabel levelLabel;

		private int currentBp;
		private int maxBp;
		private int bpAllRecoveryTime;
		private float bpRemainTime;
		private bool bpRecoveryFlag;
		private int currentExp;
		private int nextRankExp;
		private int user_level;
		private int story_point_now;
		
		private BattleSelfData battleSelfData = new BattleSelfData ();
		
		private void Awake ()
		{
			battleStatusBoardController = this;
		}

		public void Start ()
		{
			// GetAllCommonData must run first, because SetAllCommonData and SetLabel only copy the
			// fields it fills.
			GetAllCommonData ();
			SetAllCommonData ();
			SetLabel ();
		}
		
		private void Update ()
		{
			GetBattlePointData ();
			SetBpData ();
			
			// At or above the maximum there is nothing to recover, so the countdown is hidden.
			if (maxBp <= currentBp) {
				timeLabel.gameObject.SetActive (false);
			} else {
				timeLabel.gameObject.SetActive (true);
				// GetBattlePointData has just reloaded bpRemainTime, so this subtraction only
				// shifts the current frame's value by its delta.
				bpRemainTime -= Time.deltaTime;
				// The added second rounds the display up: 59.3 seconds left becomes 60.3, shown as
				// 01:00. Only the Minutes and Seconds parts are printed, so hours are not shown.
				TimeSpan ts = TimeSpan.FromSeconds (bpRemainTime + 1);
				timeLabel.text = string.Format ("{0:D2}:{1:D2}", ts.Minutes, ts.Seconds);
			}
		}

		private void SetLabel ()
		{
			classLabel.text = battleSelfData.player_battle_class;
			levelLabel.text = user_level.ToString ();
			pointLabel.text = string.Format (SingletonBehaviour<ExternalTextController>.Instance.GetText ("trainingtop_label_nextmission_point"), story_point_now);
		}

		public void OnDestroy ()
		{
			if (gameObject != null) {
				GameObject.Destroy (gameObject);
			}
		}

		private void RecoveryBp ()
		{
			// The increment stays in this field; the next Update overwrites currentBp from
			// StatusBarUnit.
			currentBp = StatusBarUnit.statusBarUnit.GetCurrentBp ();
			UserEntity user = SingletonBehaviour<GlobalData>.Instance.apiCommon.GetUserData ();

			if (currentBp < user.battle_stamina_max) {
				currentBp++;
				SetBpData ();
			}
		}
		
		private void SetAllCommonData ()
		{
			SetBpData ();
			SetExpData ();
		}

		private void SetBpData ()
		{
			battleBpBarController.SetBp (currentBp, maxBp);
		}

		private void SetExpData ()
		{
			battleExpBarController.SetExp (currentExp, nextRankExp);
		}

		private void GetAllCommonData ()
		{
			battleSelfData = BattleManagerUnit.battleManager.battleTopResponseData.battle_self_data;
			GetBattlePointData ();
			user_level = BattleManagerUnit.battleManager.menuEntity.player_info.player_rank;
			story_point_now = BattleManagerUnit.battleManager.battleTopResponseData.story_mission_info.story_point_now;
			currentExp = StatusBarUnit.statusBarUnit.GetCurrentExp ();
			nextRankExp = StatusBarUnit.statusBarUnit.GetNextRankExp (); 
		}

		private void GetBattlePointData ()
		{
			currentBp = StatusBarUnit.statusBarUnit.GetCurrentBp ();
			maxBp = StatusBarUnit.statusBarUnit.GetMaxBp ();
			bpRemainTime = StatusBarUnit.statusBarUnit.GetBpRemainTime ();
		}
	}
}
