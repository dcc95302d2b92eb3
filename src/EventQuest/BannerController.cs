/*
 * Runs a looping banner carousel. SetInitData copies the banner list and builds one indicator
 * sprite per banner under the grid. Init resets both slide objects and shows banner 0. Two
 * BannerObjectController instances take turns: one is on screen, the other is cloned at Init as
 * the incoming slide, and they swap roles after each slide finishes. Once isStartFlag is set,
 * Update triggers an automatic forward slide roughly every three seconds, while the arrow handlers
 * slide by one in either direction. SetInitData must run before Init so that Init finds the
 * banners to show.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// バナー　操作
/// </summary>
namespace EventQuest
{
	public class BannerController : MonoBehaviour
	{
		[SerializeField]
		[Header("Components")]
		private BannerObjectController bannerObjectController;

		[Header("Objects")]
		[SerializeField]
		private UIGrid carouselGrid;

		[SerializeField]
		private GameObject carouselPrefab;

		/// <summary>
		/// Sprite names for the indicator of the banner on screen and for all the others;
		/// ChangeIcon applies them.
		/// </summary>
		private const string ICON_POSITIVE = "object_carousel_on";
		private const string ICON_NEGATIVE = "object_carousel_off";

		/// <summary>
		/// Horizontal offset in local units at which the incoming slide waits and to which the
		/// outgoing slide moves.
		/// </summary>
		private readonly static float SLIDE_CONTENT_DISTANCE = 230f;

		public List<BannerInfoData> bannerList = new List<BannerInfoData>();
		public List<UISprite>	carouselList = new List<UISprite>();

		/// <summary>
		/// Index into bannerList of the banner being shown or slid in; StartAnimation wraps it at
		/// both ends.
		/// </summary>
		private int currentIndex;

		/// <summary>
		/// Second slide, cloned from bannerObjectController in Init the first time it is null and
		/// reused afterwards; after every finished slide the two fields swap.
		/// </summary>
		private BannerObjectController nextBannerObjectController;
		private bool initialized = false;

		public bool isStartFlag = false;
		public bool isScrollFlag = false;
		/// <summary>
		/// Set while an automatic slide runs, so the arrow handlers ignore input until
		/// OnAnimationFinished clears it.
		/// </summary>
		private bool isAutoScrollFlag;

		/// <summary>
		/// Seconds since the last slide; every manual or automatic slide resets it.
		/// </summary>
		private float autoChangeTimer = 0f;

		/// <summary>
		/// データセット
		/// </summary>
		/// <param name="bannerInfo"></param>
		public void SetInitData(List<BannerInfoData> bannerInfo)
		{
			if (bannerList.Count > 0)
			{
				bannerList.Clear();
			}

			// DestroyImmediate removes the old indicators right away, rather than at the end of
			// the frame, before the new ones are added and the grid repositioned.
			for (var i = 0; i < carouselList.Count; i++)
			{
				UnityEngine.GameObject.DestroyImmediate(carouselList[i].gameObject);
			}
			carouselList.Clear();

			// A null or empty list leaves the carousel with no banners and no indicators.
			if (bannerInfo == null || 0 >= bannerInfo.Count)
			{
				return;
			}

			for (var i = 0; i < bannerInfo.Count; i++)
			{
				bannerList.Add(bannerInfo[i]);
				// Each indicator is named by its index, e.g. the third banner gives a child named
				// "2".
				var carouselObject = NGUITools.AddChild(carouselGrid.gameObject, carouselPrefab);
				carouselObject.name = i.ToString();
				carouselList.Add(carouselObject.GetComponent<UISprite>());
			}
			carouselGrid.Reposition();
		}

		/// <summary>
		/// 初期化
		/// </summary>
		public void Init()
		{
			if (initialized)
			{
				return;
			}

			initialized = true;

			// Any slide tween still running is stopped, and both slides go back to their resting
			// places: the current one at the origin and the next one off to the right.
			if (null != bannerObjectController)
			{
				iTween.Stop(bannerObjectController.gameObject);
				bannerObjectController.transform.localPosition = UnityEngine.Vector3.zero;
			}

			if (null != nextBannerObjectController)
			{
				iTween.Stop(nextBannerObjectController.gameObject);
				nextBannerObjectController.transform.localPosition = new UnityEngine.Vector3(SLIDE_CONTENT_DISTANCE, 0f, 0f);
			}

			// The incoming slide is made once by cloning the current one into the same parent,
			// then hidden until a slide starts.
			if (null == nextBannerObjectController)
			{
				var nextObject = NGUITools.AddChild(bannerObjectController.transform.parent.gameObject, bannerObjectController.gameObject);
				nextBannerObjectController = nextObject.GetComponent<BannerObjectController>();
				nextBannerObjectController.transform.localPosition = new UnityEngine.Vector3(SLIDE_CONTENT_DISTANCE, 0f, 0f);
				nextBannerObjectController.gameObject.SetActive(false);
			}

			currentIndex = 0;

			// Both slides drop their texture and link before the first banner is loaded into the
			// current slide.
			bannerObjectController.Init();
			nextBannerObjectController.Init();

			autoChangeTimer = 0f;
			isScrollFlag = false;
			isAutoScrollFlag = false;

			// ChangeIcon indexes carouselList at currentIndex, so it only runs when there is at
			// least one banner.
			if (null != bannerList && 0 < bannerList.Count)
			{
				bannerObjectController.SetData(currentIndex, bannerList[currentIndex]);
				ChangeIcon();
			}

			initialized = false;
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
			// Nothing runs until isStartFlag is set; EventQuestTopView sets it after calling
			// SetInitData and Init.
			if (!isStartFlag)
			{
				return;
			}

			// 自動スクロール
			if (autoChangeTimer < 3f)
			{
		    	// Time accumulates while below three seconds; the first frame at or above that
		    	// resets the timer and calls AutoChange, so slides come about every three seconds
		    	// plus one frame.
		    	autoChangeTimer = autoChangeTimer + UnityEngine.Time.deltaTime;
			}
		    else
			{
		        autoChangeTimer = 0f;
				AutoChange();
		    }
		}

		/// <summary>
		/// 自動スクロール
		/// </summary>
		private void AutoChange()
		{
			// Skipped while isScrollFlag is set or with fewer than two banners; Update has already
			// reset the timer, so it simply counts again.
			if (!isScrollFlag && 1 < bannerList.Count)
			{
				isAutoScrollFlag = true;
				StartAnimation(1);
				autoChangeTimer = 0f;
			}
		}

		public void OnArrowRight()
		{
			// Arrow input is ignored while an automatic slide runs; resetting the timer afterwards
			// delays the next automatic slide by a full three seconds.
			if (isAutoScrollFlag)
			{
				return;
			}

			StartAnimation(1);
			autoChangeTimer = 0f;
			isScrollFlag = false;
		}

		public void OnArrowLeft()
		{
			if (isAutoScrollFlag)
			{
				return;
			}

			StartAnimation(-1);
			autoChangeTimer = 0f;
			isScrollFlag = false;
		}

		/// <summary>
		/// スクロールアニメーション開始
		/// </summary>
		/// <param name="slideIndex"></param>
		void StartAnimation(int slideIndex)
		{
			if (slideIndex == 0)
			{
				return;
			}

			// With one banner or none there is nothing to slide to.
			if (1 >= bannerList.Count)
			{
				return;
			}

			// Wraps around: with three banners, index 2 moving by 1 gives 3, which is above
			// GetIndex() of 2, so it becomes 0; index 0 moving by -1 gives -1, so it becomes 2.
			currentIndex += slideIndex;
			if (currentIndex < 0)
			{
				currentIndex = GetIndex();
			}
			else if (currentIndex > GetIndex())
			{
				currentIndex = 0;
			}

			// The incoming slide is cleared, shown and loaded with the new banner before it moves.
			nextBannerObjectController.Init();
			nextBannerObjectController.gameObject.SetActive(true);
			nextBannerObjectController.SetData(currentIndex, bannerList[currentIndex]);

			// Only the sign of slideIndex sets placement: for +1 the new slide starts at x 230 and
			// the current one leaves toward -230, and -1 is the mirror image; both tweens last 0.4
			// seconds.
			int step = Math.Sign(slideIndex);
			nextBannerObjectController.transform.localPosition = new UnityEngine.Vector3(step * SLIDE_CONTENT_DISTANCE, 0f, 0f);
			iTween.MoveTo(bannerObjectController.gameObject, iTween.Hash(
				"x", -1 * step * SLIDE_CONTENT_DISTANCE,
				"time", 0.4f,
				"isLocal", true,
				"easeType", iTween.EaseType.easeOutQuad));
			// Only the incoming tween calls back, so OnAnimationFinished runs once per slide, on
			// this object.
			iTween.MoveTo
				(nextBannerObjectController.gameObject, iTween.Hash(
				"x", 0f,
				"time", 0.4f,
				"isLocal", true,
				"easeType", iTween.EaseType.easeOutQuad,
				"oncomplete", "OnAnimationFinished",
				"oncompletetarget", this.gameObject));
		}

		/// <summary>
		/// スクロールアニメーション終了
		/// </summary>
		void OnAnimationFinished()
		{
			// currentIndex already points at the new banner, so the indicators update here; the
			// swap then makes the slide now on screen the current one for the next slide.
			ChangeIcon();
			Utility.Swap<BannerObjectController>(ref bannerObjectController, ref nextBannerObjectController);
			isAutoScrollFlag = false;
		}

		/// <summary>
		/// スクロール用アイコン変更
		/// </summary>
		void ChangeIcon()
		{
			var carouselNum = carouselList.Count;

			for (var i = 0; i < carouselNum; i++)
			{
				// All indicators are set off, then the one at currentIndex is set on, which
				// requires carouselList to hold an entry at that index.
				carouselList[i].spriteName = ICON_NEGATIVE;
			}
			carouselList[currentIndex].spriteName = ICON_POSITIVE;
		}


		int GetIndex()
		{
			// Last valid index of bannerList, or -1 when the list is empty.
			var index = bannerList.Count;
			index = index - 1;
			return index;
		}

		public void OnTap()
		{
			// Opens the link of whichever slide is current.
			bannerObjectController.OnBanner();
			isScrollFlag = false;
		}
	}
}
