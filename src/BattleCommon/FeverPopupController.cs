/*
 * On Start, fills the title and detail labels from external text keys and wires the OK button,
 * whose tap destroys the popup's GameObject; Awake stores the component in its own public field.
 */
using UnityEngine;
using Battle;

namespace BattleCommon
{
	public class FeverPopupController : MonoBehaviour
	{

        public FeverPopupController feverPopupController;

		[Header("Button")]
		[SerializeField]
		private UIButton Button_OK;

		[Header("Label")]
		[SerializeField]
		private UILabel Label_Time;

		[SerializeField]
		private UILabel Label_Info;
		
		void Awake ()
		{
			feverPopupController = this;
		}

		void Start() 
		{
			SetLabel ();
			// Add appends to onClick, so the handler is attached once per Start.
			EventDelegate.Add (Button_OK.onClick, new EventDelegate.Callback (OnTapOK));
		}

		private void SetLabel()
		{
			Label_Time.text = SingletonBehaviour<ExternalTextController>.Instance.GetText ("battle_label_fever_title");
			Label_Info.text = SingletonBehaviour<ExternalTextController>.Instance.GetText ("battle_label_fever_detail");
		}

		private void OnTapOK ()
		{
			OnDestroy ();
		}

		private void OnDestroy ()
		{
			if (gameObject != null) {
				GameObject.Destroy (gameObject);
			}
		}

	}
}
