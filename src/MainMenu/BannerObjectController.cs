/*
 * Shows one banner. SetData records its index and link and starts loading its image from a path
 * built from external text. Init clears the link and texture for reuse. OnBanner opens the stored
 * link through TransitionController.
 */
using UnityEngine;
using System;

namespace MainMenu
{
	public class BannerObjectController : MonoBehaviour
	{
		[HeaderAttribute( "Texture" )]
		[SerializeField]
		UITexture bannerImage;

		public int index;
		public string detail;

		public void Init()
		{
			detail = null;
			bannerImage.mainTexture = null;
		}

		public void SetData(int dataIndex, DataHolder.MenuBannerEntity data)
		{
			// Null data leaves the index, link and image as they were.
			if( data == null ) return;
			
			this.index = dataIndex;
			// A null or empty transit_url leaves detail unchanged, so only a prior Init keeps an
			// earlier banner's link from carrying over.
			if( data.transit_url != null && data.transit_url != string.Empty ) {
				this.detail = data.transit_url;
			}
			var extText = SingletonBehaviour<ExternalTextController>.Instance;
			// image_path fills {0} of the external path template.
			string path = string.Format( extText.GetText("common_template_banner_path"), data.image_path );

			var imgLoader = SingletonBehaviour<ImageLoader>.Instance;
			imgLoader.LoadGeneralImage( bannerImage, path, null, ImageLoader.SaveDirectoryType.PERSISTENT );
		}

		public void OnBanner( Action<string> callback, Action closeCallback ) {
			// detail is null when the shown banner has no link or SetData had null data.
			SingletonBehaviour<TransitionController>.Instance.GotoURL( detail, callback, closeCallback );
		}
	}
}
