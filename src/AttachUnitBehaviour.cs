using System;
using System.Collections;
using LitJson;
using UnityEngine;

/// <summary>
/// A scene unit run by an AttachSceneController. It holds the scene's exclusion lock from
/// OnExclusion until it calls OffExclusion, queues its calls on the shared request, and gets each
/// reply of its API in the callback it gave.
/// </summary>
public class AttachUnitBehaviour : UnitBehaviour
{
	/// <summary>Set by the scene's controller before the first request.</summary>
	[NonSerialized]
	public AttachSceneController controller;

	/// <summary>The panel the unit's views are created under.</summary>
	public UIPanel BaseUiPanel;

	public AttachSceneController Controller
	{
		get { return controller; }
	}

	public void StartPreDownloadImage(Action onFinished, bool keepLoadingIcon = false)
	{
		controller.StartPreDownloadImage(onFinished, keepLoadingIcon);
	}

	public bool IsExclusion { get; private set; }

	public virtual void OnExclusion()
	{
		IsExclusion = true;
	}

	public void OffExclusion()
	{
		IsExclusion = false;
	}

	/// <summary>
	/// Queues the API with the public fields of requestData, and runs onResponse with the first
	/// successful reply of that API.
	/// </summary>
	public void AddPreRequest(ApiRequest request, string apiName, object requestData, Action<ApiRequest.Response> onResponse)
	{
		if (!request.AddPreRequest(apiName, null, requestData))
		{
			return;
		}
		Func<ApiRequest.ReceiveEvent, IEnumerator> handler = null;
		handler = (e) =>
		{
			if (e.Success && e.ResponseData.requestData.apiName == apiName)
			{
				request.ResultReceived -= handler;
				if (onResponse != null)
				{
					onResponse(e.ResponseData);
				}
			}
			return EmptyRoutine();
		};
		request.ResultReceived += handler;
	}

	private static IEnumerator EmptyRoutine()
	{
		yield break;
	}

	/// <summary>
	/// Sends what has been queued on the scene's shared request.
	/// </summary>
	public void ExecuteAddedRequest(ApiRequest request = null)
	{
		controller.ExecuteRequest();
	}

	public void DoRequest(string apiName, object requestData, Action<ApiRequest.Response> onResponse)
	{
		AddPreRequest(defaultApiRequest, apiName, requestData, onResponse);
		ExecuteAddedRequest(defaultApiRequest);
	}

	/// <summary>
	/// Maps a reply's data onto T; null when it does not fit.
	/// </summary>
	public T TryGetJsonToObject<T>(JsonData data)
	{
		try
		{
			return JsonMapper.ToObject<T>(data.ToJson());
		}
		catch (Exception ex)
		{
			Debug.LogException(ex);
			return default(T);
		}
	}
}
