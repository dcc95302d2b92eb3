// Plain stand-in for the ad-tracking SDK wrapper: the tracking service is not rebuilt, so events are only logged.
using UnityEngine;

namespace UseSdk
{
	public static class SdkUtility
	{
		public static void AdjustTrackEventSdkText(string eventKey)
		{
			DebugMenu.Log("SdkUtility: track event " + eventKey);
		}

		/// <summary>Whether an SDK is switched on is kept in PlayerPrefs under its name and "_sdk_use".</summary>
		public static void SetEnabledSDK(string sdkName)
		{
			PlayerPrefs.SetInt(sdkName + AppConst.PlayerPrefsKeyType.USE_SDK, 1);
		}

		public static void SetDisabledSDK(string sdkName)
		{
			PlayerPrefs.SetInt(sdkName + AppConst.PlayerPrefsKeyType.USE_SDK, 0);
		}

		public static bool IsEnabledSDK(string sdkName)
		{
			return PlayerPrefs.GetInt(sdkName + AppConst.PlayerPrefsKeyType.USE_SDK) == 1;
		}

		public static void AdjustStart()
		{
			DebugMenu.Log("SdkUtility: Adjust started");
		}
	}
}
