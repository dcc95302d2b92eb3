/*
 * Per-digit flag that NumJumpGenerator polls to learn that this digit's jump has ended.
 * OnAnimationFinish sets it and nothing clears it.
 */
using UnityEngine;

public class NumJump : MonoBehaviour
{
    private bool _IsAnimationFinish = false;

    /// <summary>
    /// アニメーション終了時.
    /// </summary>
    public void OnAnimationFinish()
    {
        _IsAnimationFinish = true;
    }

    /// <summary>
    /// ジャンプアニメーションが終了したかどうか.
    /// </summary>
    /// <returns></returns>
    public bool IsAnimationFinish()
    {
        return _IsAnimationFinish;
    }
}
