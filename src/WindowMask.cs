/*
 * Sizes and places four UITexture bars just outside the edges of the parent UIRoot's design area.
 * Start calls ResizeWindowMask, which caches the UIRoot and gives up unless all four bars are set.
 * It then shows the left and right bars under fitHeight and the top and bottom bars under
 * fitWidth. Finally it sizes one pair through SetHeightMask or SetWidthMask, which write through
 * SetPosition and SetSize.
 */
using UnityEngine;

public class WindowMask : AttachUnitBehaviour
{
    /// <summary>
    /// Cached on the first successful find; while none is found, each ResizeWindowMask call
    /// searches the parents again.
    /// </summary>
    private UIRoot uiRoot;

    public UITexture maskTop;
    	public UITexture maskLeft;
    	public UITexture maskRight;
    public UITexture maskBottom;

    public override void OnExclusion()
    {
        base.OnExclusion();

        this.OffExclusion();
    }


    void Start()
    {
        this.ResizeWindowMask();
    }


    void Update()
    {

    }


    /// <summary>
    /// If both fitWidth and fitHeight are on, all four bars show but only top and bottom are sized;
    /// if neither is on, all four hide and none is sized.
    /// </summary>
    public void ResizeWindowMask()
    {
        if ( null == uiRoot )
        {
            uiRoot = NGUITools.FindInParents<UIRoot>( gameObject );
        }

        if ( null == uiRoot )
        {
            return;
        }

        if ( null == maskLeft || null == maskLeft.gameObject )
        {
            return;
        }
        if ( null == maskRight || null == maskRight.gameObject )
        {
            return;
        }
        if ( null == maskTop || null == maskTop.gameObject )
        {
            return;
        }
        if ( null == maskBottom || null == maskBottom.gameObject )
        {
            return;
        }

        maskLeft.gameObject.SetActive( uiRoot.fitHeight );
        maskRight.gameObject.SetActive( uiRoot.fitHeight );
        maskTop.gameObject.SetActive( uiRoot.fitWidth );
        maskBottom.gameObject.SetActive( uiRoot.fitWidth );

        if ( uiRoot.fitWidth )
        {
            this.SetHeightMask();
        }
        else if ( uiRoot.fitHeight )
        {
            this.SetWidthMask();
        }
    }


    /// <summary>
    /// Example with manualWidth 640, manualHeight 960 and a 1080 by 2160 screen: 2160*640/1080 =
    /// 1280, minus 960 is 320, halved to 160, ceiled and doubled to 320 thick. The offset 480+160 =
    /// 640 puts the bars at y -640 and +640, with inner edges on ±480. Abs keeps the thickness
    /// positive when the screen is proportionally shorter than the design.
    /// </summary>
    private void SetHeightMask()
    {
        if ( false == uiRoot.fitWidth )
        {
            return;
        }

        // マスクの横幅
        float curWidth = 2.0f * Mathf.Ceil(Mathf.Abs((Screen.height * uiRoot.manualWidth / Screen.width - uiRoot.manualHeight) * 0.5f));

        if ( 1 == ( (int)curWidth % 2 ) )
        {
            curWidth += 1.0f;
        }

        // Position計算
        float xAbsPosition = uiRoot.manualHeight * 0.5f + ( curWidth * 0.5f );
        Vector3 topPosition = maskTop.transform.localPosition;
        Vector3 bottomPosition = maskBottom.transform.localPosition;

        SetPosition( maskTop, topPosition.x, ( xAbsPosition * -1.0f ), topPosition.z );
        SetPosition( maskBottom, bottomPosition.x, xAbsPosition, bottomPosition.z );
        SetSize( maskTop, uiRoot.manualWidth, curWidth, 1.0f );
        SetSize( maskBottom, uiRoot.manualWidth, curWidth, 1.0f );
    }


    /// <summary>
    /// Same math on the x axis: manualWidth 960, manualHeight 640 and a 2160 by 1080 screen give
    /// 320-wide bars at x -640 and +640, each as tall as the design height.
    /// </summary>
    private void SetWidthMask()
    {
        if ( false == uiRoot.fitHeight )
        {
            return;
        }

        // マスクの横幅
        float curWidth = 2.0f * Mathf.Ceil(Mathf.Abs((Screen.width * uiRoot.manualHeight / Screen.height - uiRoot.manualWidth) * 0.5f));

        if ( 1 == ( (int)curWidth % 2 ) )
        {
            curWidth += 1.0f;
        }

        // Position計算
        float xAbsPosition = uiRoot.manualWidth * 0.5f + ( curWidth * 0.5f );
        Vector3 leftPosition = maskLeft.transform.localPosition;
        Vector3 rightPosition = maskRight.transform.localPosition;

        SetPosition( maskLeft, ( xAbsPosition * -1.0f ), leftPosition.y, leftPosition.z );
        SetPosition( maskRight, xAbsPosition, rightPosition.y, rightPosition.z );
        SetSize( maskLeft, curWidth, uiRoot.manualHeight, 1.0f );
        SetSize( maskRight, curWidth, uiRoot.manualHeight, 1.0f );
    }


    private void SetPosition( UITexture maskObject, float xPosition, float yPosition, float zPosition )
    {
        if ( null == maskObject )
        {
            return;
        }

        maskObject.transform.localPosition = new Vector3( xPosition, yPosition, zPosition );
    }


    private void SetSize( UITexture maskObject, float xScale, float yScale, float zScale )
    {
        if ( null == maskObject )
        {
            return;
        }

        maskObject.width = (int)xScale;
        maskObject.height = (int)yScale;
    }
}
