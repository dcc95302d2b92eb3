using System.Collections;
using UnityEngine;
using Sound;

namespace EventQuest
{
	/// <summary>
	/// One lottery box of the area clear reward popup: the box pops in, then opens to show its
	/// reward. Each step is a coroutine the popup waits on.
	/// </summary>
	public class EventQuestRewardAnimationController : MonoBehaviour
	{
		private const float BOX_ANIMATION_TIME = 0.4f;
		private const float REWARD_ANIMATION_TIME = 0.5f;

		/// <summary>宝箱（背景の光を含む）</summary>
		[SerializeField]
		private GameObject boxObject;

		/// <summary>報酬画像</summary>
		[SerializeField]
		private GameObject rewardObject;

		/// <summary>
		/// The box grows from nothing to full size; the reward stays hidden.
		/// </summary>
		public IEnumerator DisplayAnimationBox()
		{
			rewardObject.SetActive(false);
			boxObject.SetActive(true);
			boxObject.transform.localScale = Vector3.zero;
			TweenScale.Begin(boxObject, BOX_ANIMATION_TIME, Vector3.one);
			SceneSoundManager.instance.SetSE("SE_quest_treasure_box");

			yield return new WaitForSeconds(BOX_ANIMATION_TIME);
		}

		/// <summary>
		/// The box opens: it is hidden and the reward grows in its place.
		/// </summary>
		public IEnumerator DisplayAnimationReward()
		{
			boxObject.SetActive(false);
			rewardObject.SetActive(true);
			rewardObject.transform.localScale = Vector3.zero;
			TweenScale.Begin(rewardObject, REWARD_ANIMATION_TIME, Vector3.one);
			SceneSoundManager.instance.SetSE("SE_quest_treasure_box_open");

			yield return new WaitForSeconds(REWARD_ANIMATION_TIME);
		}
	}
}
