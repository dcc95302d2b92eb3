/*
 * Draws a map connector between two spots by placing a line sprite and its shadow at the start
 * spot, rotating them toward the end spot and stretching their height to the distance.
 */
using UnityEngine;
using System;

namespace EventQuest
{
	public class QuestMapLine : MonoBehaviour
	{
		[SerializeField]
		private UISprite line;
		
		[SerializeField]
		private UISprite shadow;
		
		public void Connect(Transform from, Transform to)
		{
			var vec = Mathf.Atan2(to.localPosition.y - from.localPosition.y, to.localPosition.x - from.localPosition.x);
			var ang = vec * 180 / Mathf.PI;
			
			var h = (int)Vector3.Distance(from.localPosition, to.localPosition);
			
			this.transform.localPosition = from.localPosition;
			// The sprites are rotated 90 degrees less than the direction angle: from (0,0) to
			// (100,0) gives atan2 of 0, a rotation of -90 and a height of 100; to (0,100) it gives
			// 90 and a rotation of 0.
			this.transform.eulerAngles = new Vector3(0, 0, ang - 90);
			
			this.line.height = h;
			this.shadow.height = h;
		}
		
		public void ConnectWithAnimation(Transform from, Transform to, Action onAnimationFinished, float animationTime = 0.5f)
		{
			this.Connect(from, to);
			// Scale starts at zero on x and y and tweens to one over animationTime, after which
			// the callback runs if one was given.
			this.gameObject.transform.localScale = new Vector3(0f, 0f, 1f);
			
			TweenScale.Begin(
				this.gameObject,
				animationTime,
				Vector3.one).SetOnFinished(() =>
										   {
										   		if (onAnimationFinished != null)
													onAnimationFinished();
										   });
		}
	}
}
