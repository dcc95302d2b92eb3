/*
 * Shows one banner slide: Init clears its image and link, SetData stores the index, keeps the link
 * only when it is non-empty and loads the image from a path built with an external text template,
 * and OnBanner opens the stored link.
 */
using UnityEngine;

/// <summary>
/// バナーオブジェクト　操作
/// </summary>
namespace EventQuest
{
	public class BannerObjectController : MonoBehaviour
	{
		[Header("Texture")]
		[SerializeField]
		private UITexture bannerImage;

		public int index;
		public string detail;

		public void Init()
		{
			detail = null;
			bannerImage.mainTexture = null;
		}

		public void SetData(int dataIndex, BannerInfoData data)
		{
			index = dataIndex;

			if (data.transit_url != null && data.transit_url != string.Empty)
			{
				detail = data.transit_url;
			}

			var path = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText("common_template_banner_path"), data.image_path);
			SingletonBehaviour<ImageLoader>.Instance.LoadGeneralImage(this.bannerImage, path);
		}

		public void OnBanner()
		{
			SingletonBehaviour<TransitionController>.Instance.GotoURL(detail);
		}
	}
}
