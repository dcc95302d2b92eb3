// Stand-in for the Java class com.voltage.VHttpPlugin: one HTTP request that the game starts and then polls.
using System;
using System.Collections.Generic;
using LitJson;

namespace UnityEngine
{
	internal sealed class VHttpPlugin : JavaStandIn
	{
		internal const string Name = "com.voltage.VHttpPlugin";
		HttpFetch fetch;

		HttpFetch.Outcome Result { get { return fetch == null ? null : fetch.Result; } }

		internal override object Call(string method, object[] args)
		{
			switch (method)
			{
				case "vhttpRequest":
					Request((string)args[0], Convert.ToInt32(args[1]), (string)args[2], (string)args[3]);
					return null;
				case "vhttpGetState":
					// 0 while running; then the HTTP status, 408 on a timeout, 500 when no HTTP answer came.
					if (Result == null)
						return 0;
					return Result.TimedOut ? 408 : Result.Status > 0 ? Result.Status : 500;
				case "vhttpGetProgress":
					return fetch == null ? 0f : fetch.Progress;
				case "vhttpGetResponse":
					return Result == null ? new byte[0] : Result.Body;
				default:
					throw Unknown(Name, method);
			}
		}

		void Request(string url, int timeoutSeconds, string jsonHeader, string jsonParam)
		{
			byte[] body = null;
			if (!string.IsNullOrEmpty(jsonParam))
			{
				var form = new WWWForm();
				foreach (var pair in Parse(jsonParam))
					form.AddField(pair.Key, pair.Value);
				body = form.data;
			}
			fetch = new HttpFetch(url, body, "application/x-www-form-urlencoded", Parse(jsonHeader), timeoutSeconds);
		}

		static Dictionary<string, string> Parse(string json)
		{
			return string.IsNullOrEmpty(json) ? new Dictionary<string, string>() : JsonMapper.ToObject<Dictionary<string, string>>(json);
		}

		public override void Dispose()
		{
			if (fetch != null)
				fetch.Abort();
		}
	}
}
