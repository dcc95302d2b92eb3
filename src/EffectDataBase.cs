using UnityEngine;

/// <summary>
/// Common base, so EffectManager can fetch the data of any effect prefab with a single GetComponent
/// call.
/// </summary>
public class EffectDataBase : MonoBehaviour
{
    /// <summary>
    /// 各エフェクトアニメーションに設定することで、攻撃を通知する.
    /// </summary>
    bool _isNotifyAttack;
    /// <summary>
    /// 各エフェクトアニメーションに設定することで、必殺技終了を通知する.
    /// </summary>
    bool _isNotifyFinish;

    /// <summary>
    /// イベントハンドラ
    /// </summary>
    public delegate void CustomEventHandler();
}
