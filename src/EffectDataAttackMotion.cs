/*
 * Effect data carrying an attack motion clip for EffectManager to apply.
 */
using UnityEngine;

public class EffectDataAttackMotion : EffectDataBase
{
    /// <summary>
    /// 攻撃モーション.
    /// </summary>
    public AnimationClip _AttackMotionClip;
}
