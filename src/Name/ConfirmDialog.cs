/*
 * Name confirmation dialog with two modes that share one set of labels. Show displays the entered
 * names with OK and Cancel and stores a callback. ShowError displays the names with an error
 * message and only the error button. The dialog is found and cached through Singleton, hides
 * itself in Start, and OnPressOK runs the stored callback before hiding.
 */
using System;
using UnityEngine;

namespace Name
{
    public class ConfirmDialog : MonoBehaviour
    {
        private static ConfirmDialog _Instance;

        private UILabel _LastName;
        private UILabel _FirstName;
        private UILabel _Title;
        private UILabel _Message;
        private GameObject _okButton; 
        private GameObject _cancelButton; 
        private GameObject _errorButton; 
        
        private Action _OnUpdate;

        public static ConfirmDialog Singleton()
        {
            if (_Instance == null)
            {
                // Cached on the first call; because FindObjectOfType does not return inactive
                // objects, that first call has to come before Start hides the dialog.
                _Instance = FindObjectOfType<ConfirmDialog>();
            }
            return _Instance;
        }

        private void Start()
        {
            Singleton();

            // Child paths are fixed: LastName/Label, FirstName/Label, Title, Message, ButtonOk,
            // ButtonCancel and ButtonError. If any of them is missing, its lookup throws here.
            this._LastName = transform.FindChild("LastName").FindChild("Label").GetComponent<UILabel>(); 
            this._FirstName = transform.FindChild("FirstName").FindChild("Label").GetComponent<UILabel>(); 
            this._Title = transform.FindChild("Title").GetComponent<UILabel>(); 
            this._Message = transform.FindChild("Message").GetComponent<UILabel>(); 
            this._okButton = transform.FindChild("ButtonOk").gameObject;
            this._cancelButton = transform.FindChild("ButtonCancel").gameObject;
            this._errorButton = transform.FindChild("ButtonError").gameObject;
            
            Hide();
        }

        public void Show(string lastName, string firstName, Action onUpdate)
        {
            gameObject.SetActive(true);

            this._LastName.text = lastName;
            this._FirstName.text = firstName;

            this._Title.text = SingletonBehaviour<ExternalTextController>.Instance.GetText("name_confirm_title");
            this._Message.text = SingletonBehaviour<ExternalTextController>.Instance.GetText("name_confirm_detail");

            
             _okButton.SetActive(true);
             _cancelButton.SetActive(true);
             _errorButton.SetActive(false);
            
            // Replaces any callback from an earlier Show; ShowError leaves the stored callback
            // unchanged.
            this._OnUpdate = onUpdate;
        }
        
        public void ShowError(string lastName, string firstName, string message)
        {
            gameObject.SetActive(true);

            this._LastName.text = lastName;
            this._FirstName.text = firstName;

            this._Title.text = SingletonBehaviour<ExternalTextController>.Instance.GetText("name_label_error");
             
             _okButton.SetActive(false);
             _cancelButton.SetActive(false);
             _errorButton.SetActive(true);
                
            this._Message.text = message;
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        public void OnPressOK()
        {
            // The callback runs before the dialog hides. The OK button is visible only after Show,
            // which is the method that stores the callback.
            this._OnUpdate();

            Hide();
        }

        public void OnPressCancel()
        {
            Hide();
        }
    }
}
