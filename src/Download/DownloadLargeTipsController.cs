using System.Collections.Generic;
using UnityEngine;

namespace Download
{
	/// <summary>
	/// Shows the large tips images during a download; the carousel pages through them.
	/// </summary>
	public class DownloadLargeTipsController : MonoBehaviour
	{
		[SerializeField] private GameObject largeTipsObject;

		public void SetLoadingTexture(List<string> imagePaths)
		{
			largeTipsObject.SetActive(true);
			DownloadUnit.downloadUnit.carouselController.SetPages(imagePaths);
		}
	}
}
