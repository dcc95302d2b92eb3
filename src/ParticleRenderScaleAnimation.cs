/*
 * Each time the object is enabled, iTween tweens a value from _beforeLengthScale to
 * _afterLengthScale after _delay, over _changeTime, with _easeType. OnUpdate writes each value to
 * the renderer's lengthScale, and OnDestroy stops this object's tweens.
 */
using UnityEngine;

public class ParticleRenderScaleAnimation : MonoBehaviour {
    public iTween.EaseType _easeType;
    public ParticleSystemRenderer _ParticleSystemRenderer;

    public float _beforeLengthScale;
    public float _afterLengthScale;

    public float _delay;
    public float _changeTime;

    void OnEnable () {
        iTween.ValueTo(gameObject, iTween.Hash("from", _beforeLengthScale, "to", _afterLengthScale, "time", _changeTime, "delay", _delay, "easetype", _easeType, "onupdate", "OnUpdate")); 
    }

    void OnDestroy (){
        iTween.Stop (gameObject);
    }

    void OnUpdate(float k_value) {
        _ParticleSystemRenderer.lengthScale = k_value;
    }
}
