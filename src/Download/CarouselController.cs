using System.Collections.Generic;
using UnityEngine;

namespace Download
{
	/// <summary>
	/// Pages through the large tips images. A flick to the left shows the next image, to the
	/// right the previous one; both wrap around. Images are general images.
	/// </summary>
	public class CarouselController : MonoBehaviour
	{
		[SerializeField] private UITexture pageTexture;
		[SerializeField] private UILabel pageLabel;

		private List<string> pages = new List<string>();
		private int pageIndex = 0;

		public void SetPages(List<string> imagePaths)
		{
			pages = new List<string>(imagePaths);
			pageIndex = 0;
			ShowPage();
		}

		public void OnFlickLeft()
		{
			if (pages.Count == 0) {
				return;
			}
			pageIndex = (pageIndex + 1) % pages.Count;
			ShowPage();
		}

		public void OnFlickRight()
		{
			if (pages.Count == 0) {
				return;
			}
			pageIndex = (pageIndex + pages.Count - 1) % pages.Count;
			ShowPage();
		}

		private void ShowPage()
		{
			if (pages.Count == 0) {
				return;
			}
			pageLabel.text = string.Format("{0}/{1}", pageIndex + 1, pages.Count);
			SingletonBehaviour<ImageLoader>.Instance.LoadGeneralImage(pageTexture, pages[pageIndex]);
		}
	}
}
