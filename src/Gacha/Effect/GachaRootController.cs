using UnityEngine;

namespace Gacha.Effect {
    public class GachaRootController : MonoBehaviour {
        /// <summary>
        /// What should be done if effect close.
        /// </summary>
        public delegate void OnCompleteHandler();

        /// <summary>
        /// What should be done if effect close.
        /// </summary>
        public event OnCompleteHandler OnComplete;

        private static GachaRootController _Instance;
        /// <summary>
        /// Falls back to a scene search when Awake has not run yet or the stored instance was
        /// destroyed.
        /// </summary>
        public static GachaRootController Singleton(){
            if (_Instance == null){
                _Instance = FindObjectOfType<GachaRootController>();
            }
            return _Instance;
        }

        void Awake(){
            _Instance = _Instance = this;
        }

        /// <summary>
        /// Complete event propagate.
        /// </summary>
        public void ReceieveEffectComplete (){
            // GachaEffectManager subscribes EffectComplete here, which destroys this root object.
            OnComplete();
        }
    }
}
