/*
 * OpenPopup activates this popup and binds its OK button, so a tap destroys the popup and then
 * runs the optional completion callback; DisplayAnimation only stores the component in its public
 * field.
 */
using System.Collections;
using UnityEngine;
using DataHolder;
using System;

public class BattleUserPowerUpPopupController : MonoBehaviour
{
	public BattleUserPowerUpPopupController userPowerUpController;
	
	[SerializeField]
	private UIButton buttonPositive;

	private bool isPlaySe;
	
	public void OpenPopup (Action closeCompleteCallback = null)
	{
        gameObject.SetActive (true);
		// Set replaces any previous handler, so reopening binds only the newest callback.
		EventDelegate.Set (buttonPositive.onClick, () => {
			ClosePopup (closeCompleteCallback);
		});
        DisplayAnimation();
	}

	private void ClosePopup (Action closeCompleteCallback = null)
	{
        GameObject.Destroy(gameObject);

        if(closeCompleteCallback != null)
            closeCompleteCallback();
	}

    private void DisplayAnimation(Action callback = null)
    {
        userPowerUpController = this;
    }

	private IEnumerator PlayAnimation (Action callback)
	{
		isPlaySe = false;
		yield return new WaitForSeconds (0.5f);
		if (callback != null) {
			callback ();
		}
	}
}
