/*
 * Turns a short press and release into a horizontal flick, which is announced through two static
 * events after a slide sound plays.
 */
using System;
using Battle;
using Sound;
using UnityEngine;

namespace BattleCommon
{
	public class FlickController : MonoBehaviour
	{
		public delegate void EventHandler ();

		public static event EventHandler OnFrickStartRight;
		public static event EventHandler OnFrickStartLeft;
		
		private bool isFlick = false;
		private bool isClick = false;
		private Vector3 touchStartPos;
		private Vector3 touchEndPos;
		private int direction;

		public FlickController flickController;

		public void OnPress (bool isDown)
		{
			if (isDown) {
				isFlick = true;
				touchStartPos = new Vector3 (Input.mousePosition.x, Input.mousePosition.y, Input.mousePosition.z);
				// A release counts only within 0.2 seconds of the press; after that, FlickOff
				// clears the flag.
				Invoke ("FlickOff", 0.2f);
			} else {
				touchEndPos = new Vector3 (Input.mousePosition.x, Input.mousePosition.y, Input.mousePosition.z);

				if (IsFlick () == true) {
					float vectorX = touchEndPos.x - touchStartPos.x;
					float vectorY = touchEndPos.y - touchStartPos.y;

					// Horizontal movement must dominate and exceed 35 pixels. Moving from x 100 to
					// 160 gives +60 and raises OnFrickStartLeft; moving to x 40 raises
					// OnFrickStartRight. Equal magnitudes clear the flag, and vertical moves do
					// nothing.
					if (Mathf.Abs (vectorY) < Mathf.Abs (vectorX)) {
						if (35 < vectorX) {
							SceneSoundManager.instance.SetSE ("SE_slide", 1.0f);
							OnFrickStartLeft ();
						} else if (-35 > vectorX) {
							SceneSoundManager.instance.SetSE ("SE_slide", 1.0f);
							OnFrickStartRight ();
						}
					} else if (!(Mathf.Abs (vectorX) < Mathf.Abs (vectorY))) {
						FlickOff ();
					}
				}
			}
		}
		
		public void FlickOff ()
		{
			isFlick = false;
		}
		
		public bool IsFlick ()
		{
			return isFlick;
		}
	}
}
