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
	}
}
