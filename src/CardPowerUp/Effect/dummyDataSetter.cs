/*
 * Stores the platform's persistent data path, with a trailing slash, in _path when the component
 * wakes.
 */
using UnityEngine;

namespace CardPowerUp.Effect
{
    public class dummyDataSetter : MonoBehaviour
    {
        private string _path;	// 保存先のパス

        void Awake()
        {
            _path = PlatformPlugin.GetPersistentDataPath() + "/";
        }
    }
}
