// Plain stand-in for the cloud save of the transfer code: the sign-in and cloud service is not rebuilt, so nothing is saved remotely.
using UnityEngine;

/// <summary>
/// The popup that saves the transfer code to the player's cloud account, or reads it back.
/// </summary>
public class GoogleTransferController : MonoBehaviour
{
	public void Init()
	{
		DebugMenu.Log("GoogleTransferController: cloud sign-in is not available here");
	}

	public void SaveDataToCloud(string transferCode)
	{
		DebugMenu.Log("GoogleTransferController: transfer code not saved to the cloud");
	}
}
