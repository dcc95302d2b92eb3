/*
 * Each time the object is enabled, fades a named color property on the mesh material from
 * _startColor toward _changeColor over _changeTime seconds, one step per frame.
 */
using System.Collections;
using UnityEngine;

namespace Gacha.Effect {
    public class MeshColorChanger : MonoBehaviour {
        public float _changeTime;
        public MeshRenderer _meshRenderer;
        public Color _startColor;
        public Color _changeColor;
        public string _propertyName;

        void OnEnable (){
            StartCoroutine(ColorChange());
        }

        IEnumerator ColorChange () {
            float elapedTime = 0;
            Color tmpColor = _startColor;
            // The blend factor is elapsed/_changeTime, e.g. 0.5 s of 2 s gives 0.25; a zero or
            // negative _changeTime skips the loop.
            while(elapedTime < _changeTime) {
                tmpColor = Color.Lerp(_startColor, _changeColor, elapedTime / _changeTime);
                _meshRenderer.material.SetColor(_propertyName, tmpColor);

                elapedTime += Time.deltaTime;
                yield return null; 
            }
        }
    }
}
