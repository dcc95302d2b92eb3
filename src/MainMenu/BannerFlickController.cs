/*
 * Turns a press and release on the banner into a slide or a tap. A press records the pointer
 * position and sets the carousel's isScrollFlag to pause automatic rotation. On release, the code
 * compares horizontal and vertical movement. A mostly horizontal move past 35 pixels slides, a
 * smaller horizontal move or a short vertical one counts as a tap, and a long vertical drag is
 * ignored. Release always ends with FlickOff.
 */
using UnityEngine;

namespace MainMenu
{
    public class BannerFlickController : MonoBehaviour
    {
        bool isFlick;
        bool isClick;
        Vector3 touchStartPos;
        Vector3 touchEndPos;
        int direction;

        public void OnPress( bool isDown )
        {
            if( isDown )
            {
                isFlick = true;
                touchStartPos = new Vector3( Input.mousePosition.x, Input.mousePosition.y, Input.mousePosition.z );
                MainMenuUnit.mainMenuUnit.bannerController.isScrollFlag = true;
            }
            else
            {
                touchEndPos = new Vector3( Input.mousePosition.x, Input.mousePosition.y, Input.mousePosition.z );
                // isFlick is set only by a press, so a release without a recorded press skips the
                // gesture check.
                if( IsFlick() )
                {
                    // Example: a press at (100, 200) and release at (160, 210) give x = 60 and y =
                    // 10. The move is mostly horizontal and x exceeds 35, so OnArrowLeft shows the
                    // previous banner.
                    var x = ( touchEndPos.x - touchStartPos.x );
                    var y = ( touchEndPos.y - touchStartPos.y );

                    if( ( Mathf.Abs( x ) ) > ( Mathf.Abs( y ) ) )
                    {
                        if( x > 35 )
                        {
                            MainMenuUnit.mainMenuUnit.bannerController.OnArrowLeft();
                        }
                        else if( x < -35 )
                        {
                            // Dragging left past 35 pixels brings in the next banner.
                            MainMenuUnit.mainMenuUnit.bannerController.OnArrowRight();
                        }
                        else
                        {
                            MainMenuUnit.mainMenuUnit.OnBannerButton();
                        }
                    }
                    else if( ( Mathf.Abs( y ) ) > ( Mathf.Abs( x ) ) )
                    {
                        if( -35 < y && y < 35 )
                        {
                            MainMenuUnit.mainMenuUnit.OnBannerButton();
                        }
                        else
                        {
                            MainMenuUnit.mainMenuUnit.bannerController.isScrollFlag = false;
                        }
                    }
                    else
                    {
                        // Equal horizontal and vertical movement, including none at all, is
                        // treated as a tap.
                        MainMenuUnit.mainMenuUnit.OnBannerButton();
                    }
                }
                FlickOff();
            }
        }

        /// <summary>
        /// Clears the carousel's flag as well, so automatic rotation can resume after any release.
        /// </summary>
        public void FlickOff()
        {
            isFlick = false;
            MainMenuUnit.mainMenuUnit.bannerController.isScrollFlag = false;
        }

        public bool IsFlick()
        {
            return isFlick;
        }
    }
}
