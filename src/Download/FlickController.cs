/*
 * Turns a quick press and release on the carousel into a left or right page change. A press stores
 * the pointer position and opens a 0.2 second window, after which FlickOff closes it. A release
 * inside the window compares horizontal and vertical movement; mostly horizontal movement calls
 * the carousel through DownloadUnit.
 */
using UnityEngine;

namespace Download
{
	public class FlickController : MonoBehaviour {
		
		private Vector3 touchStartPos;
		private Vector3 touchEndPos;
		private bool isFlick = false;
		private bool isClick = false;
		private int direction;

		public void OnPress(bool isDown)
		{
			if (isDown) {
				isFlick = true;
				touchStartPos = new Vector3(Input.mousePosition.x, Input.mousePosition.y, Input.mousePosition.z);
				// A release after 0.2 seconds finds the window closed and is ignored.
				Invoke ("FlickOff", 0.2f);
			} else {
				touchEndPos = new Vector3(Input.mousePosition.x, Input.mousePosition.y, Input.mousePosition.z);

				if (IsFlick ()) {
					float dx = touchEndPos.x - touchStartPos.x;
					float dy = touchEndPos.y - touchStartPos.y;

					// With dx 30 and dy 10 the flick goes right; with dx -30 it goes left; mostly
					// vertical movement does nothing.
					if (Mathf.Abs (dy) < Mathf.Abs (dx)) {
						if (0 < dx) {
							DownloadUnit.downloadUnit.carouselController.OnFlickRight ();
						} else {
							DownloadUnit.downloadUnit.carouselController.OnFlickLeft ();
						}
					} else if( !(Mathf.Abs (dx) < Mathf.Abs (dy)) )   {
						FlickOff();
					}
				}
			}
		}

		public void FlickOff( )
		{
			isFlick = false;
		}

		public bool IsFlick()
		{
			return isFlick;
		}
	}
}
