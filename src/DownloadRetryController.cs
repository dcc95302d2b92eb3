/*
 * A retry dialog with a Yes button and a Support button, found through a scene lookup. Start
 * caches the instance, finds both buttons by child name, records their x positions, wires their
 * clicks and hides the dialog. Show stores the callback, enables the chosen buttons and centres a
 * lone button. Yes runs the callback and hides the dialog; Support opens an inquiry web page.
 */
using UnityEngine;

public class DownloadRetryController : MonoBehaviour {
	private static DownloadRetryController _Instance;

	private UIButton ButtonYes;
	private UIButton ButtonSupport;
	private float ButtonYesX;
	private float ButtonSupportX;
	private System.Action OnPressNotify;

	public class EnableButtons
	{
		public bool Yes = false;
		public bool Support = false;
	}

	/// <summary>
	/// The first call searches the scene, and later calls return the cached instance.
	/// </summary>
	public static DownloadRetryController Singleton () {
		if (_Instance == null) {
			_Instance = FindObjectOfType<DownloadRetryController> ();
		}
		return _Instance;
	}

	public bool IsShown() { return gameObject.activeSelf; }

	private void AdjustButtonX(UIButton button, float x) {
		Vector3 v = button.transform.localPosition;
		v.x = x;
		button.transform.localPosition = v;
	}

	void Start () 
	{
		// Caches the instance before Hide deactivates the object, because FindObjectOfType does
		// not find inactive objects.
		Singleton ();

		Initialize ();
		Hide ();
	}


	private void Initialize() {
		ButtonYes = this.transform.FindChild ("ButtonYes").GetComponent<UIButton> ();
		ButtonSupport= this.transform.FindChild ("ButtonSupport").GetComponent<UIButton> ();

		ButtonYesX = ButtonYes.transform.localPosition.x;
		ButtonSupportX = ButtonSupport.transform.localPosition.x;

		ButtonYes.onClick.Add (new EventDelegate (OnPressYes));
		ButtonSupport.onClick.Add (new EventDelegate (OnPressSupport));
	}

	public void Show(EnableButtons enables, System.Action onPress) {
		OnPressNotify = onPress;
		ButtonYes.gameObject.SetActive (enables.Yes);
		ButtonSupport.gameObject.SetActive (enables.Support);

		// With both buttons on, each goes back to its recorded x; a single button is moved to x 0.
		if (enables.Yes && enables.Support) {
			AdjustButtonX (ButtonYes, ButtonYesX);
			AdjustButtonX (ButtonSupport, ButtonSupportX);

		} else if (enables.Yes) {
			AdjustButtonX (ButtonYes, 0);
		} else if (enables.Support) {
			AdjustButtonX (ButtonSupport, 0);
		}

		gameObject.SetActive (true);
	}

	public void Hide() {
		gameObject.SetActive (false);
	}

	/// <summary>
	/// Relies on Show having stored the callback first.
	/// </summary>
	public void OnPressYes() {
		OnPressNotify ();
		Hide ();
	}

	/// <summary>
	/// The page address carries the stored dlap_uid and the platform ID; the retry callback is not
	/// called, and the dialog just closes.
	/// </summary>
	public void OnPressSupport() {
		string url = string.Format (
			"https://support.game.example/inquire.php?ns={0}&pfid={1}", 
			PlayerPrefs.GetString ("dlap_uid"), 
			PlatformPlugin.GetPlatformID ());

		PopupUtility.ShowWebViewPopup (
			url, 
			true,
			null,
			null
		);

		Hide ();
	}
}
