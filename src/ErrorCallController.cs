using UnityEngine;

/// <summary>
/// Sends an error report to the server; its reply is not read.
/// </summary>
public class ErrorCallController : SingletonBehaviour<ErrorCallController>
{
	private const string API_NAME = "error_call_api";

	public void DoErrorCallAPI(string report)
	{
		ApiRequest request = new ApiRequest(Application.loadedLevelName);
		request.AddPreRequest(API_NAME, "error_text", report);
		StartCoroutine(request.SendRequests());
	}
}
