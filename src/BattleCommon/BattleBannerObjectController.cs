/*
 * Holds one banner slot: SetData records its index and link and loads its image, and OnBanner
 * navigates to the stored link. The image URL comes from filling the external text template with
 * the banner's image path.
 */
using UnityEngine;
using Battle;
using System;

namespace BattleCommon
{
	public class BattleBannerObjectController : MonoBehaviour
	{
		public int index;
		public string detail;

		[Header("Texture")]
		[SerializeField] private UITexture bannerImage;

		public void Init()
		{
			// Clearing the link here matters, because SetData keeps the previous link when the new
			// banner has none.
			detail = null;
			bannerImage.mainTexture = null;
		}


		public void SetData(int dataIndex, BannerInfo data)
		{
			// Null data returns before index, link or image change.
			if (data == null) return;
			index = dataIndex;

			// Set detail url
			if ((data.transit_url != null) && (data.transit_url != string.Empty))
			{
				detail = data.transit_url;
			}

			string url = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText("common_template_banner_path"), data.image_path);
			SingletonBehaviour<ImageLoader>.Instance.LoadGeneralImage(bannerImage, url, null, ImageLoader.SaveDirectoryType.PERSISTENT);
		}

		public void OnBanner(Action<string> callback, Action closeCallback)
		{
			SingletonBehaviour<TransitionController>.Instance.GotoURL(detail, callback, closeCallback);
		}

	}
}
