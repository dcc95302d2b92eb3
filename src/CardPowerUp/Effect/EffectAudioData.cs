/*
 * Plays the assigned clip through NGUI at the scene's master sound-effect volume each time its
 * object is enabled.
 */
using UnityEngine;
using Sound;

namespace CardPowerUp.Effect
{
    public class EffectAudioData : MonoBehaviour
    {
        public AudioClip _clip;

        void OnEnable()
        {
            float volume = SceneSoundManager.instance.seMasterVolume;
            NGUITools.PlaySound(_clip, volume);
        }
    }
}
