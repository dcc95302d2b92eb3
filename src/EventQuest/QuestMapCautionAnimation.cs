/*
 * Plays a caution effect on the map. StartAnimation stops any run still in progress, whose
 * callback is then never called. The coroutine rewinds the alpha and scale tweens, waits 0.1
 * seconds, plays a sound, starts both tweens and calls the callback 0.7 seconds later. The icon
 * starts fully transparent.
 */
using System.Collections;
using System;
using UnityEngine;
using Sound;

namespace EventQuest
{
	public class QuestMapCautionAnimation : MonoBehaviour
	{
		[SerializeField]
		private UISprite cautionIcon;

		[SerializeField]
		private TweenAlpha tweenAlpha;
		
		[SerializeField]
		private TweenScale tweenScale;
		
		private IEnumerator coroutine;
		private Action       callback;
		
		void Start()
		{
			cautionIcon.alpha = 0f;
		}
		
		public void StartAnimation(Action onAnimationFinished)
		{
			if (this.coroutine != null) { StopCoroutine(this.coroutine); }

			this.callback = onAnimationFinished;
			this.coroutine = this.AnimationCoroutine();
			
			StartCoroutine(this.coroutine);
		}
		
		public void Reset()
		{
			tweenAlpha.ResetToBeginning();
			tweenScale.ResetToBeginning();
		}
		
		private IEnumerator AnimationCoroutine()
		{
			this.Reset();
			
			yield return new WaitForSeconds(0.1f);
			
			SceneSoundManager.instance.SetSE("SE_quest_area_caution");
			
			tweenAlpha.PlayForward();
			tweenScale.PlayForward();
			
			yield return new WaitForSeconds(0.7f);
			
			if (this.callback != null) { this.callback(); }
		}
	}
}
