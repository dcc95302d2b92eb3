/*
 * Plays the get-item effect on the map by fading and moving the icon; the icon is hidden at start,
 * and StartAnimation cancels any earlier run, whose callback is dropped, before starting a new
 * one.
 */
using System.Collections;
using System;
using UnityEngine;
using Sound;

namespace EventQuest
{
	public class QuestMapGetItemAnimation : MonoBehaviour
	{
		[SerializeField]
		private UISprite          getIcon;
		                         
		[SerializeField]
		private TweenAlpha        tweenAlpha;
		                         
		[SerializeField]
		private TweenPosition     tweenPosition;
		                         
		private IEnumerator       coroutine;
		private Action            callback;
		                         
		void Start()
		{
			this.getIcon.alpha = 0f;
		}
		                         
		public void StartAnimation(Action onAnimationFinished)
		{
			if (this.coroutine != null) { StopCoroutine(this.coroutine); }

			this.callback = onAnimationFinished;
			this.coroutine = this.AnimationCoroutine();
			
			StartCoroutine(this.coroutine);
		}
		                         
		/// <summary>
		/// Rewinds both tweens to their start values; the coroutine also runs this at the start of
		/// each animation.
		/// </summary>
		public void Reset()
		{
			this.tweenAlpha.ResetToBeginning();
			this.tweenPosition.ResetToBeginning();
		}
		                         
		private IEnumerator AnimationCoroutine()
		{
			this.Reset();
			
			yield return new WaitForSeconds(0.1f);

			SceneSoundManager.instance.SetSE("SE_quest_area_get_item");
			
			this.tweenAlpha.PlayForward();
			this.tweenPosition.PlayForward();
			
			// The callback fires 0.7 seconds after the tweens start, about 0.8 seconds after
			// StartAnimation, whether or not the tweens have finished.
			yield return new WaitForSeconds(0.7f);
			
			if (this.callback != null) { this.callback(); }
		}
	}
}
