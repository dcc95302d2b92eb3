/*
 * Watches an effect's Animator and turns its state changes into static events. The first
 * FixedUpdate in which layer 0 is in the Attack state raises OnStartAttack, and the first in the
 * Finish state raises OnFinish. OnDamage relays to OnDamageFunction when something has subscribed.
 * Because the events are static, every instance raises them to the same subscribers.
 */
using UnityEngine;

public class EffectDatas : EffectDataBase
{
    /// <summary>
    /// イベントハンドラ
    /// </summary>
    public delegate void CustomEventHandler();

    /// <summary>
    /// このアニメーションはカメラＵＩのアニメーション.
    /// </summary>
    public AnimationClip _CameraUI_DamagedClip;

    /// <summary>
    /// このアニメーションは相手側のスキル発動時のアニメーション.
    /// </summary>
    public AnimationClip _EnemyDeck_DamagedClip;

    /// <summary>
    /// このアニメーションは自分側のスキル発動時のアニメーション.
    /// </summary>
    public AnimationClip _MyDeck_DamagedClip;

    /// <summary>
    /// 攻撃します.
    /// </summary>
    public static event EffectDatas.CustomEventHandler OnStartAttack;
    /// <summary>
    /// 必殺技が終わります.
    /// </summary>
    public static event EffectDatas.CustomEventHandler OnFinish;
    /// <summary>
    /// エフェクトからの、ダメージ計算.
    /// </summary>
    public static event EffectDatas.CustomEventHandler OnDamageFunction;

    public Animator _animator;

    /// <summary>
    /// 各エフェクトアニメーションに設定することで、攻撃を通知する.
    /// </summary>
    bool _isNotifyAttack = false;
    /// <summary>
    /// 各エフェクトアニメーションに設定することで、必殺技終了を通知する.
    /// </summary>
    bool _isNotifyFinish = false;

    /// <summary>
    /// 更新処理.
    /// </summary>
    void FixedUpdate()
    {
        // Once both notices have gone out, the animator is no longer read. The flags are never
        // reset here, so each event fires at most once per instance.
        if (false == _isNotifyAttack || false == _isNotifyFinish)
        {
            if (_animator)
            {
                AnimatorStateInfo animatorStateInfo = _animator.GetCurrentAnimatorStateInfo(0);

                if (false == _isNotifyAttack)
                {
                    if (animatorStateInfo.IsName("Attack"))
                    {
                        //攻撃モーションへ.
                        _isNotifyAttack = true;

                        OnStartAttack();
                    }
                }

                if (false == _isNotifyFinish)
                {
                    if (animatorStateInfo.IsName("Finish"))
                    {
                        _isNotifyFinish = true;

                        OnFinish();
                    }
                }
            }
        }
    }

    /// <summary>
    /// エフェクト用、ダメージ処理.
    /// </summary>
    public void OnDamage()
    {
        // Without a subscriber the call does nothing.
        if (OnDamageFunction != null)
        {
            OnDamageFunction();
        }
    }
}
