// Plain stand-in for the web-view plug-in: keeps the URL, margins and visibility, and hands a page message to the Init callback.
using System;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
	Action<string> callback;

	internal string url;
	internal int[] margins;
	internal bool visible;

	public void Init(Action<string> cb)
	{
		callback = cb;
	}

	public void LoadURL(string url)
	{
		this.url = url;
	}

	public void SetMargins(int left, int top, int right, int bottom)
	{
		margins = new[] { left, top, right, bottom };
	}

	public void SetVisibility(bool v)
	{
		visible = v;
	}

	/// <summary>What the page sends to the app (the host's or a test's part).</summary>
	internal void ReceiveMessage(string message)
	{
		if (callback != null) callback(message);
	}
}
