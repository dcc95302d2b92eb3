/*
 * Tweens a particle renderer's lengthScale from _beforeLengthScale to _afterLengthScale with
 * iTween, starting after _delay and lasting _changeTime seconds, with the chosen ease.
 */
using UnityEngine;

public class ParticleRenderSiceAnimation : MonoBehaviour
{
    public iTween.EaseType _easeType;
    public ParticleSystemRenderer _ParticleSystemRenderer;
    public float _beforeLengthScale;
    public float _afterLengthScale;
    public float _delay;
    public float _changeTime;

    // Use this for initialization
    void Start()
    {
        // Each eased value arrives through OnUpdate, which iTween looks up by name.
        iTween.ValueTo(gameObject, iTween.Hash("from", _beforeLengthScale, "to", _afterLengthScale, "time", _changeTime, "delay", _delay, "easetype", _easeType, "onupdate", "OnUpdate"));
    }

    /// <summary>
    /// Stops all iTweens on this object when it is destroyed.
    /// </summary>
    void OnDestroy()
    {
        iTween.Stop(gameObject);
    }

    void OnUpdate(float k_value)
    {
        _ParticleSystemRenderer.lengthScale = k_value;
    }
}
