using UnityEngine;
using DataHolder;

namespace StatusBar
{
	/// <summary>
	/// The status bar at the top of the screen. It keeps the player's BP from the last reply's
	/// user data and counts its recovery down itself. While shown, the values it hands out change
	/// only in its own Update, so a reply callback still reads the BP from before that reply.
	/// </summary>
	public class StatusBarUnit : MonoBehaviour
	{
		public static StatusBarUnit statusBarUnit;

		/// <summary>While set, SetVisible(false) leaves the bar shown.</summary>
		private bool alwaysVisible;

		/// <summary>The user data the values below were read from.</summary>
		private UserEntity readUser;
		private float readTime;

		private int currentBp;
		private int maxBp;
		private float bpRemainTime;

		private void Awake()
		{
			statusBarUnit = this;
		}

		private void Update()
		{
			UpdateBattlePoint();
		}

		public void SetVisible(bool visible)
		{
			gameObject.SetActive(visible || alwaysVisible);
		}

		/// <summary>
		/// Pins the bar shown (and shows it), or lets SetVisible hide it again.
		/// </summary>
		public void SetAlwaysVisible(bool visible)
		{
			alwaysVisible = visible;
			if (visible)
			{
				gameObject.SetActive(true);
			}
		}

		public int GetCurrentBp()
		{
			ReadBattlePointOutsideUpdate();
			return currentBp;
		}

		public int GetMaxBp()
		{
			ReadBattlePointOutsideUpdate();
			return maxBp;
		}

		/// <summary>
		/// Seconds until the next BP point; 0 when BP is full.
		/// </summary>
		public float GetBpRemainTime()
		{
			ReadBattlePointOutsideUpdate();
			return bpRemainTime;
		}

		public int GetCurrentExp()
		{
			return SingletonBehaviour<GlobalData>.Instance.apiCommon.GetMenuData().player_info.now_experience;
		}

		public int GetNextRankExp()
		{
			return SingletonBehaviour<GlobalData>.Instance.apiCommon.GetMenuData().player_info.next_rank_experience;
		}

		/// <summary>
		/// Reads the values now when Update has not: before the first frame, and while the bar is
		/// hidden.
		/// </summary>
		private void ReadBattlePointOutsideUpdate()
		{
			if (readUser == null || !isActiveAndEnabled)
			{
				UpdateBattlePoint();
			}
		}

		/// <summary>
		/// battle_stamina_recovery_time is the seconds one point takes, and
		/// max_battle_stamina_recovery_time the seconds until BP is full, both as of the reply.
		/// For example, 8 of 10 BP with 300 s a point and 500 s to full gives 8 BP and 200 s to
		/// the next point; 200 s later it gives 9 BP and 300 s.
		/// </summary>
		private void UpdateBattlePoint()
		{
			UserEntity user = SingletonBehaviour<GlobalData>.Instance.apiCommon.GetUserData();
			if (user != readUser)
			{
				readUser = user;
				readTime = Time.time;
			}
			maxBp = user.battle_stamina_max;
			currentBp = user.battle_stamina;
			bpRemainTime = 0f;
			// Without a recovery time the BP stays as the reply gave it.
			if (currentBp >= maxBp || user.max_battle_stamina_recovery_time <= 0)
			{
				return;
			}
			float remainFull = user.max_battle_stamina_recovery_time - (Time.time - readTime);
			if (remainFull <= 0f)
			{
				currentBp = maxBp;
				return;
			}
			float pointTime = user.battle_stamina_recovery_time;
			if (pointTime <= 0f)
			{
				bpRemainTime = remainFull;
				return;
			}
			int missingPoint = Mathf.CeilToInt(remainFull / pointTime);
			currentBp = Mathf.Max(currentBp, maxBp - missingPoint);
			bpRemainTime = remainFull - (missingPoint - 1) * pointTime;
		}
	}
}
