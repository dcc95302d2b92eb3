/*
 * Singleton reacting to the app entering and leaving the background. On pause it reschedules the
 * return-user local push and stores the platform time for GetPausedTime. On resume it cancels that
 * push and reruns the Adjust start-up.
 */
using UnityEngine;
using DataHolder;

public class ApplicationPauseController : SingletonBehaviour<ApplicationPauseController>
{

	[SerializeField]
	private GameObject adjustSDK;

	private bool isAdjustStart = false;

	#region MonoBehaviour
	private void Start()
	{
		SdkAdjust();
	}
	#endregion

	#region Sound Settings
	private void SetSound(string stringSoundValue)
	{
		// A non-numeric string makes float.Parse throw. The one value drives and persists both BGM
		// and SE volume.
		float floatSoundValue = float.Parse (stringSoundValue);
		Sound.SceneSoundManager.instance.bgmMasterVolume = floatSoundValue;
		Sound.SceneSoundManager.instance.seMasterVolume = floatSoundValue;
		PlayerPrefs.SetFloat("bgm_volume", floatSoundValue);
		PlayerPrefs.SetFloat ("se_volume", floatSoundValue);
	}
	#endregion

	#region Application Pause
	private void OnApplicationPause(bool pauseStatus)
	{
		if (pauseStatus) {
			// Cancelled first so each pause replaces any earlier reservation. A revival_push_date
			// of 0 schedules nothing.
			PlatformPlugin.CancelLocalPush (PlatformPlugin.LocalPushType.PUSHTYPE_RETURN_USER);
			var userData = SingletonBehaviour<GlobalData>.Instance.apiCommon.GetUserData ();
			if (userData.revival_push_date != 0) {
				PlatformPlugin.ReserveLocalPush (
					SingletonBehaviour<ExternalTextController>.Instance.GetText ("local_push_label_return_user"),
					userData.revival_push_date,
					PlatformPlugin.LocalPushType.PUSHTYPE_RETURN_USER
				);
			}
			var nowTime = PlatformPlugin.GetNowTime ();
			PlayerPrefs.SetString("pauseTime", nowTime);
		} else {
			PlatformPlugin.CancelLocalPush (PlatformPlugin.LocalPushType.PUSHTYPE_RETURN_USER);
			SdkAdjust ();
		}
	}

	public System.DateTime GetPausedTime()
	{
		var pausedTimeJsonString = PlayerPrefs.GetString ("pauseTime", null);
		// With no saved pause time it falls back to DateTime.Now. A stored but unparseable string
		// makes Parse throw.
		if (string.IsNullOrEmpty (pausedTimeJsonString)) {
			DebugMenu.Log ("ApplicationPauseController:バックグラウンド復帰時の時刻取得に失敗しました.");
			return System.DateTime.Now;
		}
		return System.DateTime.Parse (pausedTimeJsonString);
	}
	#endregion

	#region Adjust
	private void SdkAdjust()
	{
		if(adjustSDK == null)
		{
			adjustSDK = Instantiate(Resources.Load("Adjust")) as GameObject;
		}

		// With no user ID (empty or "0") and no "fisrt" flag, Adjust is briefly enabled to start
		// and send install and wakeup events, then disabled, and the flag keeps this to one time.
		// Afterwards wakeup is tracked only while IsEnabledSDK reports it enabled, and
		// isAdjustStart prevents a second AdjustStart.
		if(string.IsNullOrEmpty(PlayerPrefs.GetString("dlap_uid")) || PlayerPrefs.GetString("dlap_uid") == "0")
		{
			if(string.IsNullOrEmpty(PlayerPrefs.GetString("fisrt")))
			{
				UseSdk.SdkUtility.SetEnabledSDK("Adjust");
				UseSdk.SdkUtility.AdjustStart();
				UseSdk.SdkUtility.AdjustTrackEventSdkText("adjust_install");
				UseSdk.SdkUtility.AdjustTrackEventSdkText("adjust_wakeup");
				isAdjustStart = true;
				PlayerPrefs.SetString("fisrt", "true");
				UseSdk.SdkUtility.SetDisabledSDK("Adjust");
			}
		}

		if(!UseSdk.SdkUtility.IsEnabledSDK("Adjust"))
		{
			return;
		}

		if(!isAdjustStart)
		{
			UseSdk.SdkUtility.AdjustStart();
			isAdjustStart = true;
		}
		UseSdk.SdkUtility.AdjustTrackEventSdkText("adjust_wakeup");
	}
	#endregion
}
