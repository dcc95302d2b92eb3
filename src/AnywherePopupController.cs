/*
 * Drives one image popup spawned by AnywherePopupManager. While enabled, it answers the manager's
 * static events: it loads the image through WWW, shows the OK button with its target URL, hides
 * the close button, or sizes the background. OK navigates to the stored URL. Closing destroys the
 * popup and then runs nextPopup so that a following popup can appear.
 */
using UnityEngine;

public class AnywherePopupController : MonoBehaviour
{
	[SerializeField]
	private GameObject okButton;
	[SerializeField]
	private GameObject closeButton;
	[SerializeField]
	private UITexture texture;
	[SerializeField]
	private UISprite background;

	private string nextURL;
	private int sizePattern;

	private const string SMALL = "small";
	private const string MIDDLE = "middle";
	private const string BIG = "big";

	private string CHANGE_SCENE = "ChangeScene";
	private string OPEN_URL_HTTP = "http";
	private string OPEN_URL_HTTPS = "https";

	/// <summary>
	/// Subscribing here rather than in Start means the handlers are already attached when the
	/// manager raises its events right after instantiating the prefab.
	/// </summary>
	void OnEnable ()
	{
		AnywherePopupManager.OnSetImage += OnSetImage;
		AnywherePopupManager.OnSetOKButton += OnSetPositiveButton;
		AnywherePopupManager.OnInActiveCloseButton += OnInActiveCloseButton;
		AnywherePopupManager.OnSetPopupSize += OnSetPopupSize;
	}

	void OnDisable ()
	{
		AnywherePopupManager.OnSetImage -= OnSetImage;
		AnywherePopupManager.OnSetOKButton -= OnSetPositiveButton;
		AnywherePopupManager.OnInActiveCloseButton -= OnInActiveCloseButton;
		AnywherePopupManager.OnSetPopupSize -= OnSetPopupSize;
	}

	/// <summary>
	/// Each of the three known sizes sets the same 588 by 536 background and close button position
	/// (230, 160). Any other string leaves the layout unchanged.
	/// </summary>
	private void OnSetPopupSize(string size)
	{
		if (size == SMALL) {
			background.width = 588;
			background.height = 536;
			closeButton.transform.localPosition = new Vector2 (230, 160);
		} else if (size == MIDDLE) {
			background.width = 588;
			background.height = 536;
			closeButton.transform.localPosition = new Vector2 (230, 160);
		} else if (size == BIG) {
			background.width = 588;
			background.height = 536;
			closeButton.transform.localPosition = new Vector2 (230, 160);
		}
	}

	private void OnSetPositiveButton(string URL)
	{
		okButton.SetActive (true);
		nextURL = URL;
	}

	public void OnPositiveButton()
	{
		SingletonBehaviour<TransitionController>.Instance.GotoURL(nextURL, null, null);
	}

	private void OnInActiveCloseButton()
	{
		closeButton.SetActive (false);
	}

	public void OnCloseButton()
	{
		// Destroy takes effect at the end of the frame, so nextPopup runs while this object still
		// exists.
		Destroy (gameObject);
		if (AnywherePopupManager.nextPopup != null) {
			AnywherePopupManager.nextPopup ();
		}
	}

	public void DestroyPopup(GameObject popup)
	{
		Destroy (popup);
	}

	#region 画像取得, 表示
	private void OnSetImage(string imageURL)
	{
		texture.gameObject.SetActive (true);
		StartCoroutine (SetImage(imageURL));
	}

	private System.Collections.IEnumerator SetImage(string imageURL)
	{
		DebugMenu.Log (imageURL);
		WWW www = new WWW (imageURL);
		yield return www;

		// On a failed request only a log line is written, and the texture keeps whatever it showed
		// before.
		if (string.IsNullOrEmpty(www.error)) {
			texture.mainTexture = www.texture;
		} else {
			Debug.Log ("ERROR");
		}
	}
	#endregion
}
