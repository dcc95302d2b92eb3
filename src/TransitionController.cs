using System;
using UnityEngine;

/// <summary>
/// The scene's fade and now-loading views.
/// </summary>
public class TransitionController : SingletonBehaviour<TransitionController>
{
	private const float FADE_TIME = 0.3f;

	/// <summary>Black cover over the whole screen; alpha 1 hides the scene.</summary>
	[SerializeField]
	private UIWidget fade;

	[SerializeField]
	private GameObject nowLoading;

	/// <summary>immediate shows the icon without its fade.</summary>
	public void ShowNowLoadingAnimation(bool immediate = false)
	{
		nowLoading.SetActive(true);
	}

	public void HideNowLoadingAnimation(bool immediate = false)
	{
		nowLoading.SetActive(false);
	}

	/// <summary>Hides the icon even while a request keeps it shown.</summary>
	public void ForceHideNowLoadingView()
	{
		nowLoading.SetActive(false);
	}

	/// <summary>
	/// Opens the page in the web view popup. callback gets each message the page sends;
	/// closeCallback runs when the popup's close button is tapped.
	/// </summary>
	public void GotoURL(string url, Action<string> callback = null, Action closeCallback = null)
	{
		PopupUtility.ShowWebViewPopup(url, true, callback, closeCallback);
	}

	public void FadeIn(SceneTransition.FadeAnimationType type)
	{
		Fade(0f, type, null);
	}

	public void FadeOut(SceneTransition.FadeAnimationType type, Action onFinished = null)
	{
		Fade(1f, type, onFinished);
	}

	/// <summary>
	/// FADE_BLACK tweens the cover; the other types change nothing on screen and finish at once.
	/// </summary>
	private void Fade(float alpha, SceneTransition.FadeAnimationType type, Action onFinished)
	{
		if (type != SceneTransition.FadeAnimationType.FADE_BLACK)
		{
			if (onFinished != null)
			{
				onFinished();
			}
			return;
		}
		TweenAlpha tween = TweenAlpha.Begin(fade.gameObject, FADE_TIME, alpha);
		tween.SetOnFinished(() =>
		{
			if (onFinished != null)
			{
				onFinished();
			}
		});
	}
}
