/*
 * Tweens a particle system's emission rate from _beforeRate to _afterRate with iTween, starting
 * after _delay and lasting _changeTime seconds, with the chosen ease.
 */
using UnityEngine;

public class ParticleEmissionRateAnimation : MonoBehaviour
{
    public iTween.EaseType _easeType;
    public ParticleSystem _ParticleSystem;
    public float _beforeRate;
    public float _afterRate;
    public float _delay;
    public float _changeTime;

    // Use this for initialization
    void Start()
    {
        // iTween calls OnUpdate by name with each eased value.
        iTween.ValueTo(gameObject, iTween.Hash("from", _beforeRate, "to", _afterRate, "time", _changeTime, "delay", _delay, "easetype", _easeType, "onupdate", "OnUpdate"));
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
        _ParticleSystem.emissionRate = k_value;
    }
}
