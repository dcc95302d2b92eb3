using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// Display texts by key, from the table in Resources/ExternalText. A missing key gives an empty
/// text.
/// </summary>
public class ExternalTextController : SingletonBehaviour<ExternalTextController>
{
	private Dictionary<string, string> texts;

	public string GetText(string key)
	{
		if (texts == null)
		{
			TextAsset asset = Resources.Load("ExternalText") as TextAsset;
			texts = asset != null ? JsonMapper.ToObject<Dictionary<string, string>>(asset.text) : new Dictionary<string, string>();
		}
		string text;
		return texts.TryGetValue(key, out text) ? text : string.Empty;
	}
}
