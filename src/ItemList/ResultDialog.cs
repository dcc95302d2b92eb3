/*
 * Single message dialog that Singleton finds and caches. It hides itself on Start, Show activates
 * it with a message, and the OK handler hides it again.
 */
using UnityEngine;

namespace ItemList
{
    public class ResultDialog : MonoBehaviour
    {
        private UILabel _Message;

        private static ResultDialog _Instance = null;
        public static ResultDialog Singleton()
        {
            if (_Instance == null)
            {
                // FindObjectOfType does not return inactive objects, so the cache has to be filled
                // before Start hides the dialog; Start calls Singleton ahead of Hide.
                _Instance = FindObjectOfType<ResultDialog>();
            }
            return _Instance;
        }

        private void Start()
        {
            Singleton();

            this._Message = transform.FindChild("Message").GetComponent<UILabel>(); 
            Hide();
        }

        public void Show(string message)
        {
            gameObject.SetActive(true);
            // Requires Start to have run first, because _Message is assigned there.
            this._Message.text = message;
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        public void OnPressOk()
        {
            this.Hide();
        }
    }
}
