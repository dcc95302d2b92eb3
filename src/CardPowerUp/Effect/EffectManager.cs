/*
 * Plays card power-up effects by loading one of three effect scenes additively, and loads textures
 * from a URL for them. Singleton returns the scene's EffectManager or builds a new one on its own
 * object together with a dummyDataSetter.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace CardPowerUp.Effect
{
    public class EffectManager : MonoBehaviour
    {
		E_EFFECT_TYPE	_effectType;		//コールバックするイベント種別
        internal static dummyDataSetter _dummyDataSetter;

        public EffectManager() { }
        private static EffectManager _Instance;

        /// <summary>
        /// Looks for an existing instance first, so one already in the scene is reused before a new
        /// object is created.
        /// </summary>
        public static EffectManager Singleton()
        {
            if (_Instance == null)
            {
                _Instance = FindObjectOfType<EffectManager>();
            }

            if (_Instance == null)
            {
                _Instance = Make();
            }

            return _Instance;
        }
        /// <summary>
        /// Creates the manager's object; _dummyDataSetter is set only here, so it stays null when
        /// the instance came from the scene.
        /// </summary>
        private static EffectManager Make()
        {
            GameObject namedObj = new GameObject("EffectManager");
            EffectManager _buf = namedObj.AddComponent<EffectManager>();

            if (namedObj.GetComponent<dummyDataSetter>() == null)
            {
                _dummyDataSetter = namedObj.AddComponent<dummyDataSetter>();
            }
            return _buf;
        }

		/**
		 * @fn	LoadEffect
		 */
        public void LoadEffect(E_EFFECT_TYPE type)
		{
			_effectType = type;

			// Default used for any type not matched below.
			string sceneName = "Card_PowerUp_Experience";

            switch (_effectType)
            {
                case E_EFFECT_TYPE.Ikusei:
                    sceneName = "Card_PowerUp_Experience";
                    break;
                case E_EFFECT_TYPE.Kakusei:
                    sceneName = "Card_PowerUp_Evolution";
                    break;
                case E_EFFECT_TYPE.LimitOver:
                    sceneName = "Card_PowerUp_LimitOver";
                    break;
                default:
                    break;
            }

			StartCoroutine(LoadAsync(sceneName));
		}

		private IEnumerator LoadAsync(string effect_scene_name)
		{
			// Additive loading keeps the current scene open beneath the effect scene.
			AsyncOperation async = SceneManager.LoadSceneAsync(effect_scene_name, LoadSceneMode.Additive);
			yield return async;

			yield break;
		}

        /**
		 * @fn	GetTexture
		 */
        public IEnumerator GetTexture(string localUrl, Action<Texture> result)
        {
            // Must run as a coroutine; result is invoked only when the download succeeds, and
            // errors are only logged, so the caller gets no call on failure.
            WWW www = new WWW(localUrl);
            yield return www;

            while (!www.isDone)
            {
                yield return null;
            }

            if (www.error != null)
            {
                Debug.Log("CardPowerUpEffect:EffectManager:SetTexture[Error]" + www.error);
            }
            else
            {
                result.Invoke(www.texture);
            }

            // The request is disposed whether it succeeded or failed.
            www.Dispose();
            www = null;
        }
    }
}
