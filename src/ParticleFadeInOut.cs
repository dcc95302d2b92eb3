/*
 * After a _startTime delay, lerps the particle system's start color from _startColor to
 * _changeColor over _changeTime seconds; this runs once, from Start.
 */
using System.Collections;
using UnityEngine;

public class ParticleFadeInOut : MonoBehaviour {
	public ParticleSystem _particleSysytem;
	public Color _startColor;
	public Color _changeColor;
	public float _startTime;
	public float _changeTime;

	void Start (){
		StartCoroutine(ColorChange());
	}

	IEnumerator ColorChange () {
		float timer = 0;
		float elapedTime = 0;
		Color tmpColor = _startColor;

		// Waits out the delay frame by frame before the fade; if _changeTime is zero or less, the
		// fade loop never runs.
		while(timer < _startTime) {
			timer += Time.deltaTime;
			yield return null; 
		}

		while(elapedTime < _changeTime) {
			tmpColor = Color.Lerp(_startColor, _changeColor, elapedTime / _changeTime);
			_particleSysytem.startColor = tmpColor;

			elapedTime += Time.deltaTime;
			yield return null; 
		}
	}
}
