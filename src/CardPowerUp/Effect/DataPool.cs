/*
 * Keeps one Data object on a scene component so the power-up effect can read it. Singleton first
 * returns the cached instance, then searches the scene, and creates a new GameObject carrying a
 * DataPool only if none is found; the result is cached in a static field. Set replaces the held
 * Data, and Destroy removes the host GameObject.
 */
using UnityEngine;

namespace CardPowerUp.Effect
{
    public class DataPool : MonoBehaviour
    {
        //-- Parameter --
        internal Data _Data;

        //-- Accessor --
        private static DataPool _Instance = null;

        //##### Public #####

        /// <summary>インスタンス取得</summary>
        public static DataPool Singleton()
        {
            if (_Instance == null)
            {
                _Instance = FindObjectOfType(typeof(DataPool)) as DataPool;
            }

            // A newly made pool starts with _Data unset, so Set must be called before the effect
            // reads it.
            if (_Instance == null)
            {
                _Instance = Make();
            }

            return _Instance;
        }
        //##### Private #####

        /// <summary>インスタンスを生成</summary>
        private static DataPool Make()
        {
            GameObject g_obj = new GameObject("temporary_DataForEffectController");
            DataPool buf_component = g_obj.AddComponent<DataPool>();
            return buf_component;
        }

        //-- Public --
        /// <summary>削除</summary>
        public void Destroy()
        {
            Destroy(gameObject);
        }

        //-- Set --
        /// <summary>データをセット</summary>
        public void Set(Data data)
        {
            _Data = data;
        }
    }
}
