/*
 * Plays a gacha effect scene stored in an asset bundle. LoadEffect pairs each card entity with the
 * option at the same index and starts LoadAsync. LoadAsync waits for LoadSceneFromAssetBundle to
 * add the scene additively. It then finds the GachaRootController that the scene brings,
 * subscribes EffectComplete to its OnComplete event and hands the card list to EffectController.
 * When that event fires, EffectComplete destroys the root object and unloads unused assets.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Gacha.Effect
{
    /// <summary>
    /// ガシャ演出管理クラス
    /// </summary>
    public class GachaEffectManager : MonoBehaviour
    {
        /// <summary>
        /// Set to this component in Awake and cleared in OnDestroy, so it is null while no manager
        /// exists.
        /// </summary>
        internal static GachaEffectManager _Instance = null;

        private int _COUNT_NORMAL;
        private int _COUNT_STANDARDPREMIUM;
        private int _COUNT_EVENTPREMIUM;

        void Awake()
        {
            _Instance = this;

            _COUNT_NORMAL = 0;
            _COUNT_STANDARDPREMIUM = 0;
            _COUNT_EVENTPREMIUM = 0;
        }

        void OnDestroy()
        {
            _Instance = null;
        }

        /// <summary>
        /// 演出終了通知
        /// </summary>
        private void EffectComplete()
        {
            GameObject obj = FindObjectOfType<GachaRootController>().gameObject;
            if (obj != null)
            {
                // Destroying the root GameObject removes the effect scene's objects;
                // UnloadUnusedAssets then frees assets nothing references any more.
                Destroy(obj);
                Resources.UnloadUnusedAssets();
            }
        }

        /// <summary>
        /// 引数に元にシーンを読み込みます。
        /// </summary>
        public void LoadEffect(List<DataHolder.CardEntity> cardDataList, List<GachaOptions> optionList, string directionName, bool isOnTutorial)
        {
            List<S_GACHA_CARD_DATA> cardDataConvertedList = new List<S_GACHA_CARD_DATA>();
            // Pairs by index: optionList needs at least as many items as cardDataList, or indexing
            // it throws; surplus options are ignored.
            for (int i = 0; i < cardDataList.Count; i++) {
                var data = new S_GACHA_CARD_DATA(cardDataList[i], optionList[i]);
                cardDataConvertedList.Add(data);
            }

            StartCoroutine(LoadAsync(directionName, cardDataConvertedList, isOnTutorial));
        }

        /// <summary>
        /// AssetBundleファイルからガシャ演出シーンを読み込み、演出を開始する
        /// </summary>
        IEnumerator LoadAsync(string scene_name, List<S_GACHA_CARD_DATA> dataList, bool isOnTutorial) {
            yield return StartCoroutine(LoadSceneFromAssetBundle(scene_name));

            // Looked up only after the scene load has finished, because the root controller
            // arrives with the loaded scene.
            GachaRootController rootController = FindObjectOfType<GachaRootController>();
            rootController.OnComplete += new GachaRootController.OnCompleteHandler(EffectComplete);

            EffectController.Singleton().OnStart(dataList, isOnTutorial);

            yield break;
        }

        /// <summary>
        /// AssetBundleファイルからガシャ演出シーンを呼び出す
        /// </summary>
        IEnumerator LoadSceneFromAssetBundle(string scenName) {
            // Logical bundle name; if Config maps it, the mapped file name replaces it, and the
            // path becomes persistent data path + "/Asset/" + name + ".ggl".
            string assetBundleFileName = "gacha_effect";
            if (Config.ASSETBUNDLE_NAME_TO_FILE_MAP.ContainsKey(assetBundleFileName)) {
                assetBundleFileName = Config.ASSETBUNDLE_NAME_TO_FILE_MAP[assetBundleFileName];
            }

            string uri = PlatformPlugin.GetPersistentDataPath() + "/Asset/" + assetBundleFileName;
            string extension = string.Empty;
            extension = ".ggl";
            uri += extension;

            AssetBundleCreateRequest request = AssetBundle.LoadFromFileAsync(uri);

            while (!request.isDone) {
                yield return null;
            }

            // If the bundle fails to load, the message is logged and no scene is loaded.
            if (null != request.assetBundle) {
                AssetBundle bundle = request.assetBundle;
                AsyncOperation async = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(scenName, UnityEngine.SceneManagement.LoadSceneMode.Additive);
                // The bundle stays loaded until the scene has loaded and one more frame has
                // passed; Unload(false) then frees the bundle but keeps objects already loaded
                // from it.
                yield return async;

                yield return null;
                bundle.Unload(false);
            } else {
                DebugMenu.Log("オファー演出のAssetBundle読み込みに失敗.");
            }
        }

        public struct S_GACHA_CARD_DATA
        {
            public DataHolder.CardEntity cardData;
            public GachaOptions options;

            public S_GACHA_CARD_DATA(DataHolder.CardEntity k_cardData, GachaOptions k_options)
            {
                cardData = k_cardData;
                options = k_options;
            }
        }
    }
}
