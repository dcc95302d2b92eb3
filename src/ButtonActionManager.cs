/*
 * Gives an NGUI button press feedback and a short input lock. OnPress shrinks, bounces or moves
 * the target with TweenScale, TweenPosition and TweenRotation, and plays at most one sound effect
 * per press. Each click then sets the UI camera's event mask to zero for a short time, so no
 * button gets events. The release branch of OnPress and a PlayTapSE call delayed by 0.1 s share
 * the isSounded flag to decide which of them plays the sound. The lock counter and the saved mask
 * are static, so every instance shares one lock, and locking does nothing unless Awake found a UI
 * camera.
 */
using UnityEngine;
using Sound;
using System.Collections;

public class ButtonActionManager : MonoBehaviour
{
    [SerializeField]
    [Header("■アニメーション設定")]
    Transform tweenTarget;

    /// <summary>
    /// Base scale of tweenTarget, captured once in Start. Every scale and Story position target is
    /// multiplied componentwise by it, so a button authored at 2x keeps its proportions.
    /// </summary>
    Vector3 mScale;
    /// <summary>
    /// Multipliers applied to mScale: big is the bounce peak, middle the rest size and small the
    /// pressed size. For example, mScale (2,2,1) shrinks to (1.8,1.8,0.9).
    /// </summary>
    Vector3 big = new Vector3(1.2f, 1.2f, 1.2f);
    Vector3 middle = new Vector3(1.0f, 1.0f, 1.0f);
    Vector3 small = new Vector3(0.9f, 0.9f, 0.9f);

    /// <summary>
    /// Story-button rest and pressed positions, also multiplied by mScale. With mScale (1,1,1) a
    /// press moves the target from (-52,-331) to (-65,-340).
    /// </summary>
    Vector3 story_position = new Vector3(-52f, -331f, 0);
    Vector3 story_position_press = new Vector3(-65f, -340f, 0);
    Vector3 story_scale_press = new Vector3(1.1f, 1.1f, 1.1f);

    /// <summary>
    /// Length in seconds of every tween started by this component.
    /// </summary>
    float duration = 0.2f;

    [SerializeField]
    AnimationType animationType;
    private enum AnimationType
    {
        Bound, // 弾力
        Scale, // 縮小
        None,  // なし
        Story,  // ストーリーボタン
    }

    [SerializeField]
    [Header("■該当するSE音がない場合はこちらで設定.")]
    AudioClip audioClip;
    /// <summary>
    /// Set by Start so the one-time setup runs once, even when OnPress calls Start before Unity
    /// does.
    /// </summary>
    bool mStarted = false;
    /// <summary>
    /// Shared by the release branch of OnPress and the delayed PlayTapSE. Whichever runs first
    /// plays the sound and sets the flag; the other sees true, clears it and stays silent.
    /// </summary>
    bool isSounded = false;

    /// <summary>
    /// Shared by all instances: the number of Lock calls not yet matched by an Unlock.
    /// </summary>
    private static int LockCount = 0;

    private UIButton uiButton;
    private UICamera uiCamera;
    /// <summary>
    /// Camera event mask saved by the first Lock and restored by the Unlock that brings the count
    /// to zero. Null means no lock is active.
    /// </summary>
    private static int? defaultLayerMask = null;

    private Vector3 touchStartPos;
    private Vector3 touchEndPos;

    [SerializeField]
    [Header("■連打対応")]
    bool repeatButtonFlag = true;

    /// <summary>ボタン連打阻止用時間</summary>
    [SerializeField]
    [Header("■連打で押せない時間の設定")]
    float ButtonInhibitTime = 0.3f;

    [SerializeField]
    [Header("■SE音設定")]
    float volume = 1.0f;

    [SerializeField]
    float pitch = 1.0f;

    [SerializeField]
    SoundType soundType = SoundType.Positive;

    public enum SoundType
    {
        None,       // なし
        Tap,        // 画面のタップ（黒画面） app_se_01
        Positive,   // 肯定系 app_se_02
        Negative,   // 否定系 app_se_03
        Decide,     // 決定系 app_se_04
        Result,     // 結果演出 app_se_05
        Slide,      // スライド系 app_se_06
    }

    /// <summary>
    /// Registers onClick with the button and looks up the UI camera, first by its hierarchy path
    /// and then as any UICamera in the scene. Without a camera, Lock and Unlock leave input alone.
    /// </summary>
    private void Awake()
    {
        uiButton = this.gameObject.GetComponent<UIButton>();
        if (uiButton != null)
        {
            EventDelegate.Add(uiButton.onClick, onClick);
        }

        // ボタンの連続押しするとクラッシュする問題.カメラを取得しておく.
        GameObject cameraObject = GameObject.Find("UI Root/Camera");
        if (cameraObject != null)
        {
            uiCamera = cameraObject.GetComponent<UICamera>();
        }
        else
        {
            uiCamera = FindObjectOfType<UICamera>();
        }

        isSounded = false;
    }

    void Start()
    {
        // OnPress can reach Start before Unity does, so this flag keeps tweenTarget, mScale and
        // this method's click registration from being set up twice.
        if (!mStarted)
        {
            mStarted = true;
            // With no target assigned, the button animates itself.
            if (tweenTarget == null)
            {
                tweenTarget = this.transform;
            }
            mScale = tweenTarget.localScale;

            uiButton = this.gameObject.GetComponent<UIButton>();
            if (uiButton != null)
            {
                EventDelegate.Add(uiButton.onClick, onClick);
            }
        }
    }

    /// <summary>
    /// ロックしてフリーズさせる
    /// </summary>
    public void onClick()
    {
        // Unity can't start a coroutine on an inactive GameObject, so the lock is skipped if the
        // button is hidden by the time the click arrives.
        if (repeatButtonFlag && this.gameObject.activeInHierarchy)
        {
            StartCoroutine(LockDisplay());
        }
    }

    public void OnEnable()
    {
        // Unity calls OnEnable before Start, and ResetScale does nothing until Start has run, so
        // the first enable leaves the scale as authored.
        ResetScale();
    }

    public void OnDisable()
    {
        // Snaps the target back to mScale so a button hidden while pressed doesn't come back
        // shrunk. Unlock follows because deactivating the object stops a running LockDisplay
        // before it reaches its own Unlock.
        ResetScale();

        // 押下できなくなる対策。念のため解除。
        Unlock();
    }

    /// <summary>
    /// Called with true on press and false on release. On a quick tap the release comes first,
    /// plays the sound and sets isSounded; PlayTapSE then clears the flag at 0.1 s. On a long press
    /// PlayTapSE runs first and sets the flag, and the release clears it silently.
    /// </summary>
    public void OnPress(bool isPressed)
    {
        if (enabled)
        {
            if (!mStarted)
                Start();  // ensure that we have started

            if (isPressed)
            {
                // 座標取得処理の重さを考慮して
                // 確定時に座標を取得しない
                touchStartPos = new Vector3(Input.mousePosition.x, Input.mousePosition.y, Input.mousePosition.z);

                // 確定
                this.Invoke("PlayTapSE", 0.1f);

                PlayTouchAnimation();
            }
            else
            {
                PlayReleaseAnimation();

                if (isSounded)
                {
                    isSounded = false;
                    return;
                }
                // ドラッグを防ぐ
                PlayButtonSE();

                isSounded = true;
            }
        }
    }

    /// <summary>
    /// タップをOnPressで行わない処理
    /// </summary>
    private void PlayTapSE()
    {
        if (isSounded)
        {
            isSounded = false;
            return;
        }
        isSounded = true;

        touchEndPos = new Vector3(Input.mousePosition.x, Input.mousePosition.y, Input.mousePosition.z);

        float distX = touchEndPos.x - touchStartPos.x;
        float distY = touchEndPos.y - touchStartPos.y;

        // Plays the sound only if the pointer stayed within 25 px on each axis during the first
        // 0.1 s. For example, start (100,200) and now (130,205) give dx 30, so nothing plays, and
        // the later release is silent too because isSounded is already set.
        if (Mathf.Abs(distX) < 25.0f && Mathf.Abs(distY) < 25.0f)
        {
            PlayButtonSE();
        }
    }

    /// <summary>
    /// Press-side dispatch: Bound and Scale both shrink to 0.9x, and any value outside the four
    /// named types falls back to the shrink.
    /// </summary>
    private void PlayTouchAnimation()
    {
        switch (animationType)
        {
            case AnimationType.Bound:
                PlayScaleSmallAnimation();
                break;
            case AnimationType.Scale:
                PlayScaleSmallAnimation();
                break;
            case AnimationType.Story:
                PlayStoryButtonAnimation();
                break;
            case AnimationType.None:
                break;
            default:
                PlayScaleSmallAnimation();
                break;
        }
    }

    /// <summary>
    /// Release-side dispatch: Bound overshoots and then settles, Scale returns to 1.0x, and Story
    /// restores rotation, position and scale.
    /// </summary>
    private void PlayReleaseAnimation()
    {
        switch (animationType)
        {
            case AnimationType.Bound:
                StartCoroutine(PlayBoundAnimation());
                break;
            case AnimationType.Scale:
                PlayScaleMiddleAnimation();
                break;
            case AnimationType.Story:
                PlayStoryButtonResetAnimation();
                break;
            case AnimationType.None:
                break;
            default:
                PlayScaleMiddleAnimation();
                break;
        }
    }

    private void PlayScaleSmallAnimation()
    {
        TweenScale.Begin(tweenTarget.gameObject, duration, Vector3.Scale(mScale, small)).method
            = UITweener.Method.EaseInOut;
    }

    /// <summary>
    /// Starts a grow toward 1.2x, then 0.1 s into that 0.2 s tween starts a second tween that ends
    /// at mScale.
    /// </summary>
    private IEnumerator PlayBoundAnimation()
    {
        TweenScale.Begin(tweenTarget.gameObject, duration, Vector3.Scale(mScale, big)).method
            = UITweener.Method.EaseInOut;
        yield return new WaitForSeconds(0.1f);
        TweenScale.Begin(tweenTarget.gameObject, duration, Vector3.Scale(mScale, middle)).method
            = UITweener.Method.EaseInOut;

    }

    private void PlayScaleMiddleAnimation()
    {
        TweenScale.Begin(tweenTarget.gameObject, duration, Vector3.Scale(mScale, middle)).method
            = UITweener.Method.EaseInOut;
    }
    
    /// <summary>
    /// Press pose for the Story type: turns 45° about Z while moving and growing to 1.1x of mScale,
    /// with the three tweens running at the same time.
    /// </summary>
    private void PlayStoryButtonAnimation()
    {
        TweenRotation.Begin(tweenTarget.gameObject, duration, Quaternion.AngleAxis(45.0f, Vector3.forward)).method
            = UITweener.Method.EaseInOut;

        TweenPosition.Begin(tweenTarget.gameObject, duration, Vector3.Scale(mScale, story_position_press)).method
            = UITweener.Method.EaseInOut;

        TweenScale.Begin(tweenTarget.gameObject, duration, Vector3.Scale(mScale, story_scale_press)).method
            = UITweener.Method.EaseInOut;
 
     }

    /// <summary>
    /// Undoes the Story press pose; the scale goes back to mScale, since middle is 1.
    /// </summary>
    private void PlayStoryButtonResetAnimation()
    {
        TweenRotation.Begin(tweenTarget.gameObject, duration, Quaternion.AngleAxis(0f, Vector3.forward)).method
            = UITweener.Method.EaseInOut;

        TweenPosition.Begin(tweenTarget.gameObject, duration, Vector3.Scale(mScale, story_position)).method
            = UITweener.Method.EaseInOut;

        TweenScale.Begin(tweenTarget.gameObject, duration, Vector3.Scale(mScale, middle)).method
            = UITweener.Method.EaseInOut;
    }
    
    /// <summary>
    /// Disables any TweenScale on the target and writes mScale straight into it, so the base size
    /// shows at once instead of after a tween.
    /// </summary>
    private void ResetScale()
    {
        if (mStarted && tweenTarget != null)
        {
            TweenScale tween = tweenTarget.GetComponent<TweenScale>();

            if (tween != null)
            {
                tween.value = mScale;
                tween.enabled = false;
            }
        }
    }

    /// <summary>
    /// 再生するボタンSEを切り替える
    /// </summary>
    /// <param name="type"></param>
    public void SetPlayButtonSE(SoundType type)
    {
        // PlayButtonSE reads this only while audioClip is null. Once a clip is loaded or assigned,
        // that clip keeps playing.
        soundType = type;
    }

    /// <summary>
    /// ボタンSEを再生.
    /// </summary>
    private void PlayButtonSE()
    {
        // Loads the clip for soundType from Resources and keeps it in audioClip for later presses.
        // A clip assigned in the Inspector is used instead of soundType.
        if (audioClip == null)
        {
            switch (soundType)
            {
                case SoundType.Tap:
                    audioClip = Resources.Load("Audio/SE/app_se_01") as AudioClip;
                    break;
                case SoundType.Positive:
                    audioClip = Resources.Load("Audio/SE/app_se_02") as AudioClip;
                    break;
                case SoundType.Negative:
                    audioClip = Resources.Load("Audio/SE/app_se_03") as AudioClip;
                    break;
                case SoundType.Decide:
                    audioClip = Resources.Load("Audio/SE/app_se_04") as AudioClip;
                    break;
                case SoundType.Result:
                    audioClip = Resources.Load("Audio/SE/app_se_05") as AudioClip;
                    break;
                case SoundType.Slide:
                    audioClip = Resources.Load("Audio/SE/app_se_06") as AudioClip;
                    break;
                case SoundType.None:
                    audioClip = null;
                    break;
            }
        }

        // Final volume is the scene's SE master volume times this button's volume, for example 0.5
        // × 0.8 = 0.4. SoundType None leaves no clip, so nothing plays.
        if (audioClip)
        {
            float seVolume = SceneSoundManager.instance.seMasterVolume;

            NGUITools.PlaySound(audioClip, seVolume * this.volume, this.pitch);
        }
    }

    //ボタン操作不可（ロック）用
    private IEnumerator LockDisplay()
    {
        // Blocks all UI events for ButtonInhibitTime seconds (0.3 by default) after a click.
        Lock();
        yield return new WaitForSeconds(ButtonInhibitTime);
        Unlock();
    }

    //ボタン操作不可（モーダル）用
    private void Lock()
    {

        if (uiCamera == null)
        {
            return;
        }

        // Counting lets locks overlap: two clicks give a count of 2, the first Unlock leaves input
        // blocked, and the second restores the mask.
        LockCount++;

        // 一回目
        if (defaultLayerMask == null)
        {
            // Only the first lock saves the real mask. A later one would otherwise save 0 and
            // restore a camera that receives nothing.
            defaultLayerMask = (int)uiCamera.eventReceiverMask;
            uiCamera.eventReceiverMask = 0;
        }
    }

    private void Unlock()
    {
        if (uiCamera == null)
        {
            // With no camera nothing was blocked, so the counter is simply cleared.
            LockCount = 0;
            return;
        }

        LockCount--;

        // The mask is restored once the count reaches zero or below, and the count is then pinned
        // at 0.
        if (LockCount <= 0)
        {
            if (defaultLayerMask != null)
            {
                uiCamera.eventReceiverMask = (int)defaultLayerMask;
                defaultLayerMask = null;
                LockCount = 0;
            }
        }
    }
}
