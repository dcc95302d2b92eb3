/*
 * Runs a rotating banner carousel with one indicator sprite per banner and a separate single
 * banner. SetInitData fills the parallel bannerList and carouselList, and Init must follow it to
 * reset positions and show the first banner. Two BattleBannerObjectController slots take turns:
 * StartAnimation loads the next banner into the spare slot and slides both slots.
 * OnAnimationFinished then swaps them, so bannerObjectController always names the centred slot.
 * While isStartFlag is set, Update advances the carousel every three seconds. isScrollFlag, set
 * from outside while the banner is held, pauses this, and isAutoScrollFlag blocks the arrows
 * during an automatic slide.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Battle;

namespace BattleCommon
{
	public class BattleBannerController : MonoBehaviour
	{
		/// <summary>
		/// Horizontal local offset where the incoming slot waits before sliding in, and where the
		/// outgoing slot ends up.
		/// </summary>
		private static readonly float SLIDE_CONTENT_DISTANCE = 203.0f;


		/// <summary>
		/// Index i of bannerList and index i of carouselList describe the same banner, because
		/// SetInitData adds to both in one loop.
		/// </summary>
		private List<BannerInfo> bannerList = new List<BannerInfo>();
		private List<UISprite> carouselList = new List<UISprite>();

		private const string ICON_POSITIVE = "object_banner_carousel_on";
		private const string ICON_NEGATIVE = "object_banner_carousel_off";

		public static BattleBannerController battleBanner;

		[SerializeField]
		[Header("Components")]
		BattleBannerObjectController bannerObjectController;
		[SerializeField] BattleBannerObjectController singleBannerObjectController;
		[SerializeField] UIButton singleBannerButton;
		[SerializeField]
		[Header("Objects")]
		UIGrid carouselGrid;
		[SerializeField] GameObject carouselPrefab;
		[SerializeField] GameObject arrowObject;

		private int currentIndex = 0;
		private BattleBannerObjectController nextBannerObjectController;
		public bool isStartFlag = false;
		public bool isScrollFlag = false;
		private bool isAutoScrollFlag = false;
		private float autoChangeTimer = 0.0f;

		private BannerInfo singleBannerInfo;

		public void SetInitData(List<BannerInfo> bannerInfo, BannerInfo singleBannerInfo)
		{
			// Old data and indicators are removed first, so calling this again replaces the
			// carousel rather than adding to it.
			if (bannerList.Count > 0) bannerList.Clear();

			for (int i = 0; i < carouselList.Count; i++)
			{
				// DestroyImmediate removes the children at once, so the Reposition below lays out
				// only the new indicators.
				DestroyImmediate(carouselList[i].gameObject);
			}
			carouselList.Clear();

			// A null or empty list returns here, after clearing, with singleBannerInfo left
			// unchanged.
			if (bannerInfo == null || bannerInfo.Count <= 0) return;

			for (int i = 0; i < bannerInfo.Count; i++)
			{
				bannerList.Add(bannerInfo[i]);

				GameObject obj = NGUITools.AddChild(carouselGrid.gameObject, carouselPrefab);
				obj.name = i.ToString();
				carouselList.Add(obj.GetComponent<UISprite>());
			}
			if (bannerInfo.Count > 5)
			{
				// Integer division: 7 banners give 90 / 6 = 15, and 8 give 90 / 7 = 12, so the
				// whole row keeps roughly the same width.
				carouselGrid.cellWidth = 90 / (bannerInfo.Count - 1);
			}
			else
			{
				carouselGrid.cellWidth = 20.0f;
			}
			carouselGrid.Reposition();

			if (null != arrowObject && bannerList.Count == 1)
			{
				arrowObject.SetActive(false);
			}
			this.singleBannerInfo = singleBannerInfo;
		}


		public void Init()
		{
			// シーン遷移時、まれにアニメーションが止まっていない場合が有るので、停止させる
			if (null != bannerObjectController)
			{
				iTween.Stop(bannerObjectController.gameObject);
				bannerObjectController.transform.localPosition = Vector3.zero;
			}
			if (null != nextBannerObjectController)
			{
				iTween.Stop(nextBannerObjectController.gameObject);
				nextBannerObjectController.transform.localPosition = new Vector3((SLIDE_CONTENT_DISTANCE), 0.0f, 0.0f);
			}


			if (null == nextBannerObjectController)
			{
				// The spare slot is a clone of the first under the same parent, kept off to the
				// side and inactive until the first slide.
				var object_tmp = NGUITools.AddChild(bannerObjectController.transform.parent.gameObject, bannerObjectController.gameObject);
				nextBannerObjectController = object_tmp.GetComponent<BattleBannerObjectController>();
				nextBannerObjectController.transform.localPosition = new Vector3((SLIDE_CONTENT_DISTANCE), 0.0f, 0.0f);
				nextBannerObjectController.gameObject.SetActive(false);
			}

			currentIndex = 0;

			bannerObjectController.Init();
			nextBannerObjectController.Init();

			autoChangeTimer = 0f;
			isScrollFlag = false;
			isAutoScrollFlag = false;

			if (null != bannerList && bannerList.Count > 0)
			{
				bannerObjectController.SetData(currentIndex, bannerList[currentIndex]);
				ChangeIcon();
			}

			// SetData returns without change when singleBannerInfo is null.
			singleBannerObjectController.SetData(0, singleBannerInfo);
		}


		void OnDestroy()
		{
			if (bannerObjectController)
			{
				iTween.Stop(bannerObjectController.gameObject);
			}
			if (nextBannerObjectController)
			{
				iTween.Stop(nextBannerObjectController.gameObject);
			}
		}

		void Update()
		{
			if (!isStartFlag) return;
			// The timer keeps counting while scrolling is paused, so AutoChange may fire as soon
			// as the pause ends.
			if (autoChangeTimer < 3.0f)
			{
				autoChangeTimer += Time.deltaTime;
			}
			else
			{
				autoChangeTimer = 0.0f;

				AutoChange();
			}
		}


		void AutoChange()
		{
			if (!isScrollFlag && bannerList.Count > 1)
			{
				isAutoScrollFlag = true;
				StartAnimation(1);
				autoChangeTimer = 0.0f;
			}
		}

		/// <summary>
		/// Resetting the timer gives a full three seconds before the next automatic slide.
		/// </summary>
		public void OnArrowRight()
		{
			if (isAutoScrollFlag) return;
			StartAnimation(1);
			autoChangeTimer = 0.0f;
			isScrollFlag = false;
		}
		public void OnArrowLeft()
		{
			if (isAutoScrollFlag) return;
			StartAnimation(-1);
			autoChangeTimer = 0.0f;
			isScrollFlag = false;
		}


		void StartAnimation(int slideIndex)
		{
			if (slideIndex == 0) return;
			if (1 >= bannerList.Count) return;

			// With 3 banners, index 2 plus 1 gives 3, which wraps to 0, and index 0 minus 1 gives
			// -1, which wraps to GetIndex() = 2.
			currentIndex += slideIndex;
			if (currentIndex < 0)
			{
				currentIndex = GetIndex();
			}
			else if (currentIndex > GetIndex())
			{
				currentIndex = 0;
			}
			nextBannerObjectController.Init();
			nextBannerObjectController.gameObject.SetActive(true);
			nextBannerObjectController.SetData(currentIndex, bannerList[currentIndex]);

			int dir = System.Math.Sign(slideIndex);

			// The incoming slot starts on the side the slide comes from, and the current slot
			// moves the opposite way, both over 0.4 s.
			nextBannerObjectController.transform.localPosition = new Vector3((dir * SLIDE_CONTENT_DISTANCE), 0.0f, 0.0f);

			iTween.MoveTo(bannerObjectController.gameObject, iTween.Hash(
			  "x", -1 * dir * SLIDE_CONTENT_DISTANCE,
			  "time", 0.4f,
			  "isLocal", true,
			  "easeType", iTween.EaseType.easeOutQuad));

			// Only this tween reports completion, through OnAnimationFinished on this object, so
			// the icon update and the swap happen once per slide.
			iTween.MoveTo(nextBannerObjectController.gameObject, iTween.Hash(
			  "x", 0.0f,
			  "time", 0.4f,
			  "isLocal", true,
			  "easeType", iTween.EaseType.easeOutQuad,
			  "oncomplete", "OnAnimationFinished",
			  "oncompletetarget", this.gameObject));
		}

		void OnAnimationFinished()
		{
			// currentIndex already points at the new banner, so the indicator changes only when
			// the slide ends.
			ChangeIcon();
			// After the swap the slot that moved away becomes the spare, and StartAnimation
			// repositions it before its next use.
			Utility.Swap(ref bannerObjectController, ref nextBannerObjectController);
			isAutoScrollFlag = false;
		}

		void ChangeIcon()
		{
			int count = carouselList.Count;
			for (int i = 0; i < count; i++)
			{
				carouselList[i].spriteName = ICON_NEGATIVE;
			}
			// This needs a non-empty carouselList, and Init calls it only when bannerList has
			// entries.
			carouselList[currentIndex].spriteName = ICON_POSITIVE;
		}


		int GetIndex()
		{
			int endIndex = bannerList.Count;
			endIndex -= 1;

			return endIndex;
		}


		public void OnTap(Action< string > callback = null, Action closeCallback = null )
		{
			bannerObjectController.OnBanner( callback, closeCallback );
			isScrollFlag = false;
		}

		public void OnTapSingleBanner(Action< string > callback = null, Action closeCallback = null )
		{
			singleBannerObjectController.OnBanner( callback, closeCallback );
		}

	}
}
