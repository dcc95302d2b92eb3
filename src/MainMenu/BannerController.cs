/*
 * Runs the main menu banner carousel. SetInitData rebuilds the banner list and one indicator
 * sprite per banner, and Init resets positions and shows the first banner. Two
 * BannerObjectController instances take turns. On each slide the hidden one is filled with the
 * target banner and placed one slide width to the side, then both are tweened. When the tween
 * ends, the indicator is updated and the two references are swapped. While isStartFlag is set,
 * Update advances every three seconds unless a touch has set isScrollFlag.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace MainMenu
{
    public class BannerController : MonoBehaviour
    {
        const string ICON_POSITIVE = "object_carousel_on";
        const string ICON_NEGATIVE = "object_carousel_off";

        [HeaderAttribute( "Components" )]
        [SerializeField]
        BannerObjectController bannerObjectController;
        [SerializeField]
        BannerObjectController singleBannerObjectController;
        //バナー全体のボタン
        [SerializeField]
        UIButton singleBannerButton;

        [HeaderAttribute( "Objects" )]
        [SerializeField]
        UIGrid carouselGrid;
        [SerializeField]
        GameObject carouselPrefab;
        [SerializeField]
        GameObject arrowObject;

        /// <summary>
        /// bannerList and carouselList are filled together, so one index addresses both a banner
        /// and its indicator dot.
        /// </summary>
        List<DataHolder.MenuBannerEntity> bannerList = new List<DataHolder.MenuBannerEntity>();
        List<UISprite> carouselList = new List<UISprite>();

        int currentIndex;
        /// <summary>
        /// Created in Init as a clone of the first banner object and reused for every slide
        /// afterwards.
        /// </summary>
        BannerObjectController nextBannerObjectController;

        public bool isStartFlag;

        /// <summary>
        /// Set true by the flick controller while a touch is held, which stops AutoChange from
        /// sliding.
        /// </summary>
        public bool isScrollFlag;
        /// <summary>
        /// True from the start of an automatic slide until its tween finishes; the arrow handlers
        /// ignore taps while it is set.
        /// </summary>
        bool isAutoScrollFlag;

        float autoChangeTimer;
        /// <summary>
        /// Both banner objects move this far on each slide: the outgoing one to -203 or +203, the
        /// incoming one from there to 0.
        /// </summary>
        static readonly float SLIDE_CONTENT_DISTANCE = 203f;
        DataHolder.MenuBannerEntity singleBannerInfo;

        public void SetInitData( List<DataHolder.MenuBannerEntity> bannerInfo, DataHolder.MenuBannerEntity singleBannerInfo )
        {
            if( bannerList.Count > 0 )
            {
                bannerList.Clear();
            }
            for( var i = 0; i < carouselList.Count; i++ )
            {
                // DestroyImmediate removes the old dots at once, so the grid's Reposition below
                // does not lay them out alongside the new ones.
                DestroyImmediate( carouselList[i].gameObject );
            }
            carouselList.Clear();

            // With null or empty input, the method returns before storing singleBannerInfo, so the
            // single banner keeps its previous data.
            if( bannerInfo == null || bannerInfo.Count <= 0 )
            {
                return;
            }
            for( var i = 0; i < bannerInfo.Count; i++ )
            {
                bannerList.Add( bannerInfo[i] );
                var carouselObject = NGUITools.AddChild( carouselGrid.gameObject, carouselPrefab );
                carouselObject.name = i.ToString();
                carouselList.Add( carouselObject.GetComponent<UISprite>() );
            }
            if( bannerInfo.Count > 5 )
            {
                // Integer division spreads the dots over about 90 units: 6 banners give 90/5 = 18,
                // and 8 banners give 90/7 = 12. Five or fewer use a fixed 20.
                carouselGrid.cellWidth = 90 / ( bannerInfo.Count - 1 );
            }
            else
            {
                carouselGrid.cellWidth = 20f;
            }
            carouselGrid.Reposition();
            // The arrow is only hidden here, for a single banner; this class does not set it
            // active again.
            if( null != arrowObject && bannerList.Count == 1 )
            {
                arrowObject.SetActive( false );
            }
            this.singleBannerInfo = singleBannerInfo;
        }

        public void Init()
        {
            // Set replaces the tap handler, so repeated Init calls keep a single handler.
            EventDelegate.Set( this.singleBannerButton.onClick, () => {
                MainMenuUnit.mainMenuUnit.OnSingleBannerButton();
            } );

            // Stops any tween in flight and puts both objects back at rest: the current one at 0,
            // the spare one a slide width to the right.
            if( null != bannerObjectController )
            {
                iTween.Stop( bannerObjectController.gameObject );
                bannerObjectController.transform.localPosition = Vector3.zero;
            }
            if( null != nextBannerObjectController )
            {
                iTween.Stop( nextBannerObjectController.gameObject );
                nextBannerObjectController.transform.localPosition = new Vector3( SLIDE_CONTENT_DISTANCE, 0, 0 );
            }

            if( null == nextBannerObjectController )
            {
                // The clone shares the original's parent, so positions set on both are in the same
                // local space.
                var nextObject = NGUITools.AddChild( bannerObjectController.transform.parent.gameObject, bannerObjectController.gameObject );
                nextBannerObjectController = nextObject.GetComponent<BannerObjectController>();
                nextBannerObjectController.transform.localPosition = new Vector3( SLIDE_CONTENT_DISTANCE, 0, 0 );
                nextBannerObjectController.gameObject.SetActive( false );
            }

            // Every Init restarts from the first banner and a zero timer.
            currentIndex = 0;
            bannerObjectController.Init();
            nextBannerObjectController.Init();
            singleBannerObjectController.Init();
            autoChangeTimer = 0;

            isScrollFlag = false;
            isAutoScrollFlag = false;
            // ChangeIcon indexes carouselList, so it runs only when at least one banner exists.
            if( bannerList != null && bannerList.Count > 0 )
            {
                bannerObjectController.SetData( currentIndex, bannerList[currentIndex] );
                ChangeIcon();
            }
            // SetData returns early on null data, leaving the single banner blank after its Init.
            singleBannerObjectController.SetData( 0, singleBannerInfo );
        }

        void OnDestroy()
        {
            if( bannerObjectController )
            {
                iTween.Stop( bannerObjectController.gameObject );
            }
            if( nextBannerObjectController )
            {
                iTween.Stop( nextBannerObjectController.gameObject );
            }
        }

        void Update()
        {
            if( !isStartFlag )
            {
                return;
            }

            // Time.deltaTime accumulates until it reaches 3 seconds, then resets and tries an
            // automatic slide.
            if( autoChangeTimer < 3.0f )
            {
                autoChangeTimer += Time.deltaTime;
            }
            else
            {
                autoChangeTimer = 0;
                AutoChange();
            }
        }

        void AutoChange()
        {
            // Skipped while a touch holds isScrollFlag or when there is only one banner.
            if( isScrollFlag == false && bannerList.Count > 1 )
            {
                isAutoScrollFlag = true;
                StartAnimation( 1 );
                autoChangeTimer = 0;
            }
        }

        public void OnArrowRight()
        {
            if( isAutoScrollFlag )
            {
                return;
            }
            StartAnimation( 1 );
            autoChangeTimer = 0;
            // Clears the touch flag so automatic rotation can resume after a manual slide.
            isScrollFlag = false;
        }

        public void OnArrowLeft()
        {
            if( isAutoScrollFlag )
            {
                return;
            }
            StartAnimation( -1 );
            autoChangeTimer = 0;
            isScrollFlag = false;
        }

        /// <summary>
        /// +1 brings in the next banner from the right and -1 the previous one from the left.
        /// </summary>
        void StartAnimation( int slideIndex )
        {
            if( slideIndex == 0 )
            {
                return;
            }
            if( bannerList.Count <= 1 )
            {
                return;
            }

            // Wraps at both ends: with 4 banners, index 3 + 1 gives 4, which becomes 0, and index
            // 0 - 1 gives -1, which becomes 3.
            currentIndex += slideIndex;
            if( currentIndex < 0 )
            {
                currentIndex = GetIndex();
            }
            else if( currentIndex > GetIndex() )
            {
                currentIndex = 0;
            }

            // Init clears the previous link and texture first, so a banner without a transit_url
            // does not inherit the last one's.
            nextBannerObjectController.Init();
            nextBannerObjectController.gameObject.SetActive( true );
            nextBannerObjectController.SetData( currentIndex, bannerList[currentIndex] );

            var slideSign = Math.Sign( slideIndex );
            // The incoming banner starts on the side it slides in from, at +203 going forward and
            // -203 going back.
            nextBannerObjectController.transform.localPosition = new Vector3( slideSign * SLIDE_CONTENT_DISTANCE, 0, 0 );

            iTween.MoveTo( bannerObjectController.gameObject, iTween.Hash(
                "x", -1 * slideSign * SLIDE_CONTENT_DISTANCE,
                "time", 0.4f,
                "isLocal", true,
                "easeType", iTween.EaseType.easeOutQuad
            ) );
            iTween.MoveTo( nextBannerObjectController.gameObject, iTween.Hash(
                "x", 0f,
                "time", 0.4f,
                "isLocal", true,
                "easeType", iTween.EaseType.easeOutQuad,
                "oncomplete", "OnAnimationFinished",
                "oncompletetarget", this.gameObject
            ) );
        }

        void OnAnimationFinished()
        {
            ChangeIcon();
            // After the swap, bannerObjectController again refers to the visible banner that taps
            // act on; the other one rests off to the side.
            Utility.Swap( ref bannerObjectController, ref nextBannerObjectController );
            isAutoScrollFlag = false;
        }

        void ChangeIcon()
        {
            var carouselCount = carouselList.Count;
            for( var i = 0; i < carouselCount; i++ )
            {
                carouselList[i].spriteName = ICON_NEGATIVE;
            }
            carouselList[currentIndex].spriteName = ICON_POSITIVE;
        }

        /// <summary>
        /// Returns the last valid index, which is -1 for an empty list.
        /// </summary>
        int GetIndex()
        {
            var indexNum = bannerList.Count;
            indexNum = indexNum - 1;
            return indexNum;
        }

        public void OnTap( Action<string> callback, Action closeCallback )
        {
            bannerObjectController.OnBanner( callback, closeCallback );
            // Clears the touch flag so automatic rotation resumes after a tap.
            isScrollFlag = false;
        }

        public void OnTapSingleBanner( Action<string> callback, Action closeCallback )
        {
            singleBannerObjectController.OnBanner( callback, closeCallback );
        }
    }
}
