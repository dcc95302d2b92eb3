/*
 * Plays a mission-clear animation and reports its end through a callback. StartAnimation stops any
 * run in progress and starts a coroutine that plays a sound, sets and sizes the text sprite,
 * stores the callback and plays the Animator state. OnAnimationEnd then calls that callback once.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Home {
    public class HomeMissionClearAnimation : MonoBehaviour {
        public UISprite _TextSprite;
        public Animator _Animator;
        private Action _animationEndCB;
        private IEnumerator coroutine;

        public void StartAnimation(Action onAnimationFinished) {
            // Stopping the earlier run keeps only one going at a time.
            if (coroutine != null) {
                StopCoroutine(coroutine);
            }

            coroutine = AnimationCoroutine(onAnimationFinished);
            StartCoroutine(coroutine);
        }

        public void Reset() {
        }

        /// <summary>
        /// Waits animation finish.
        /// </summary>
        private IEnumerator AnimationCoroutine(Action onAnimationFinished) {
            yield return new WaitForSeconds(0.1f);
            Sound.SceneSoundManager.instance.SetSE("SE_storymap_clear_mission", 1.0f);
            
            yield return new WaitForSeconds(0.2f);

            string setString = string.Empty;
            setString = "object_storymap_char_mission_clear";

            _TextSprite.spriteName = setString;
            UISpriteData data = _TextSprite.GetAtlasSprite();

            UIWidget rect = _TextSprite.GetComponent<UIWidget>();
            Vector3 tmpPos = rect.transform.localPosition;
            if (data != null) {
                // SetRect also moves the widget, so the saved position is written back; if no
                // atlas sprite data is found, the size is left unchanged.
                rect.SetRect(0, 0, data.width, data.height);
            }

            rect.transform.localPosition = tmpPos;
            _animationEndCB = onAnimationFinished;
            _Animator.Play("MissionClear");
        }

        public void OnAnimationEnd() {
            _Animator.Stop();

            if (_animationEndCB != null) {
                _animationEndCB();
            }

            // Cleared after the call so a later OnAnimationEnd does not run it again.
            _animationEndCB = null;
            Reset();
        }
    }
}
