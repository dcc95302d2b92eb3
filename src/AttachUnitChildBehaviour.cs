using System;
using LitJson;
using UnityEngine;

/// <summary>
/// A view inside a unit's object tree. Its calls go through the unit above it, or the scene's unit.
/// </summary>
public class AttachUnitChildBehaviour : MonoBehaviour
{
	private AttachUnitBehaviour parentUnit;

	public AttachUnitBehaviour ParentUnit
	{
		get
		{
			if (parentUnit == null)
			{
				parentUnit = GetComponentInParent<AttachUnitBehaviour>();
			}
			// A popup made under the UI root has no unit above it: the scene's unit serves it.
			if (parentUnit == null)
			{
				parentUnit = FindObjectOfType<AttachUnitBehaviour>();
			}
			return parentUnit;
		}
	}

	public void DoRequest(string apiName, object requestData, Action<ApiRequest.Response> onResponse)
	{
		ParentUnit.DoRequest(apiName, requestData, onResponse);
	}

	public T TryGetJsonToObject<T>(JsonData data)
	{
		return ParentUnit.TryGetJsonToObject<T>(data);
	}
}
