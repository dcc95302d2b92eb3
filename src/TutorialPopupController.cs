using System;
using UnityEngine;

/// <summary>
/// A tutorial message with a title. Tapping it closes it and runs the callback given to Show.
/// </summary>
public class TutorialPopupController : MonoBehaviour
{
	[SerializeField]
	private UILabel titleLabel;

	[SerializeField]
	private UILabel messageLabel;

	private Action onClose;

	public void Show(string title, string message, Action callback)
	{
		titleLabel.text = title;
		messageLabel.text = message;
		onClose = callback;
		gameObject.SetActive(true);
	}

	/// <summary>The popup's tap area calls this.</summary>
	public void OnTapClose()
	{
		Action callback = onClose;
		onClose = null;
		Destroy(gameObject);
		if (callback != null)
		{
			callback();
		}
	}
}
