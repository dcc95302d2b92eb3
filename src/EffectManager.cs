/*
 * Loads battle effects asynchronously through AssetBundlePool and keeps at most one live instance
 * per effect type. AddEffect queues a request. Update starts a LoadEffect coroutine each frame
 * while requests remain. Each coroutine dequeues one request, destroys any instance already held
 * for that type, and loads the new one under the requested parent. It then applies an attack
 * motion and runs the caller's callback. AnimationSkip destroys every held instance at once.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// エフェクト処理を管理するクラス(バトル画面)
/// </summary>
public class EffectManager : MonoBehaviour
{
    public enum effectType
    {
        attackEffectDatas,  // エフェクトによる演出.
        attackMotion,
        skillCutIn,
        typeMax,
    }

    private class effectData
    {
        public effectType _type;
        public string _effectName;
        public GameObject _objParentRoot;	//Loadしたエフェクトの親
        public AnimOverrider _over_rider;
        public System.Action<GameObject> _loaded_callback;

        public effectData()
        {
            _type = EffectManager.effectType.attackEffectDatas;
            _effectName = string.Empty;
            _objParentRoot = null;
            _over_rider = null;
            _loaded_callback = null;
        }
    };
    /// <summary>
    /// Pending requests, created in Awake, so AddEffect relies on Awake having run.
    /// </summary>
    Queue<effectData> _effectDatas;

    /// <summary>
    /// One slot per effectType, indexed by the enum value and sized by typeMax. Each slot holds the
    /// last loaded instance of that type, or null.
    /// </summary>
    GameObject[] _temporary;

    /// <summary>
    /// エフェクトを追加.
    /// </summary>
    /// <param name="bundleName"></param>
    /// <param name="parentObj"></param>
    public void AddEffect(string bundleName, GameObject parent_obj=null, AnimOverrider over_rider=null, EffectManager.effectType effect_type=EffectManager.effectType.attackEffectDatas, System.Action<GameObject> loaded_callback=null)
    {
        //受け取ったエフェクトを追加
        effectData tmpEffectData = new effectData();
        tmpEffectData._effectName = bundleName;
        tmpEffectData._type = effect_type;
        tmpEffectData._objParentRoot = parent_obj;
        tmpEffectData._loaded_callback = loaded_callback;
        tmpEffectData._over_rider = over_rider;
        _effectDatas.Enqueue(tmpEffectData);
    }

    private void Awake()
    {
        _effectDatas = new Queue<effectData>();
        _temporary = new GameObject[((int)effectType.typeMax)];
    }

    // Update is called once per frame
    void Update()
    {
        // The coroutine dequeues before its first yield, so the count drops within this frame and
        // one request is started per frame.
        if (0 < _effectDatas.Count)
        {
            //エフェクトのQueueがあれば、
            StartCoroutine(LoadEffect());
        }
    }

    /// <summary>
    /// エフェクトロードコルーチン
    /// </summary>
    /// <returns></returns>
    IEnumerator LoadEffect()
    {
        effectData tmpBundleData = _effectDatas.Dequeue();
        //エフェクトのバンドル名.
        string name = tmpBundleData._effectName;
        //プレハブの種類.
        effectType type = tmpBundleData._type;
        //この下に配置する.
        GameObject parentObj = tmpBundleData._objParentRoot;

        //ラップがある場合.エフェクトを破棄する.
        if (_temporary[((int)type)] != null)
        {
            // The parent is captured before the instance is destroyed; for attackEffectDatas that
            // parent object is removed as well.
            GameObject newParent = _temporary[((int)type)].transform.parent != null ? _temporary[((int)type)].transform.parent.gameObject : null;

            UnityEngine.Object.DestroyImmediate(_temporary[((int)type)], true);

            if (type == effectType.attackEffectDatas)
            {
                if (newParent != null)
                {
                    UnityEngine.Object.Destroy(newParent);
                }
            }
            _temporary[((int)type)] = null;

            // Frees assets the destroyed instance no longer references, then waits a frame before
            // loading.
            Resources.UnloadUnusedAssets();
            yield return null;
        }

        //キャッシュ保存タイプ.
        AssetBundlePool.StayType stay_type = AssetBundlePool.StayType.Permanent;

        // Attack effect bundles are cached as Temporary; attack motions and cut-ins are cached as
        // Permanent.
        if (type == effectType.attackEffectDatas)
        {
            //エフェクト本体は、一時的.
            stay_type = AssetBundlePool.StayType.Temporary;
        }

        // エフェクトのロード.
        yield return StartCoroutine(AssetBundlePool.Singleton().Load(name, stay_type, (obj) =>
        {
            if (obj != null)
            {
                // The instance is placed at the parent's origin with unit scale; without a parent it
                // stays at the scene root.
                obj.transform.parent = parentObj != null ? parentObj.transform : null;
                obj.transform.localPosition = Vector3.zero;
                obj.transform.localRotation = Quaternion.identity;
                obj.transform.localScale = Vector3.one;
            }
            // If another instance filled this slot while loading, it is destroyed so the slot
            // holds only the new one.
            if (_temporary[((int)type)] != null && _temporary[((int)type)] != obj)
            {
                UnityEngine.Object.Destroy(_temporary[((int)type)]);
            }
            _temporary[((int)type)] = obj;
        }));

        // A load that yields no object leaves the slot null and ends here, without calling the
        // callback.
        if (_temporary[((int)type)] == null) yield break;

        _temporary[((int)type)].gameObject.SetActive(true);

        //エフェクトのプレハブを調整する
        //特にダメージ計算処理を入れる.
        EffectDataBase tmpData = _temporary[((int)type)].GetComponent<EffectDataBase>();
        // Only an EffectDataAttackMotion, and only when an overrider was supplied, passes its clip
        // on; other effects skip this step.
        if (tmpData is EffectDataAttackMotion && tmpBundleData._over_rider && tmpData)
        {
            EffectDataAttackMotion tmpAttackData = (tmpData as EffectDataAttackMotion);
            tmpBundleData._over_rider.SetAttackMotion(tmpAttackData._AttackMotionClip);
        }

        if (tmpBundleData._loaded_callback != null)
        {
            // The callback receives the instance after it has been activated and adjusted.
            tmpBundleData._loaded_callback(_temporary[((int)type)]);
        }
    }

    /// <summary>
    /// アニメーションをスキップ
    /// </summary>
    public void AnimationSkip()
    {
        // Applies the same teardown as the start of LoadEffect to every type, followed by a single
        // unload.
        for (int i = 0; i < (int)effectType.typeMax; ++i)
        {
            if (_temporary[i])
            {
                var cnode = _temporary[i].transform.parent != null ? _temporary[i].transform.parent.gameObject : null;

                UnityEngine.Object.DestroyImmediate(_temporary[i], true);

                if (i == (int)effectType.attackEffectDatas)
                {
                    if (cnode != null)
                    {
                        UnityEngine.Object.Destroy(cnode);
                    }
                }
                _temporary[i] = null;
            }
        }
        Resources.UnloadUnusedAssets();
    }
}
