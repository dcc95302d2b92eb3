// Stand-in for UnityEngine's WWW and WWWForm: real HTTP through HttpClient, kept on this machine.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, IDisposable
	{
		const string FormType = "application/x-www-form-urlencoded";
		readonly HttpFetch fetch;

		public WWW(string url) : this(url, (byte[])null) { }
		public WWW(string url, byte[] postData) { this.url = url; fetch = new HttpFetch(url, postData, FormType, null, 0); }
		public WWW(string url, WWWForm form) { this.url = url; fetch = new HttpFetch(url, form.data, FormType, form.headers, 0); }

		public string url { get; private set; }
		public bool isDone { get { return fetch.Result != null; } }
		public float progress { get { return fetch.Progress; } }
		public override bool keepWaiting { get { return !isDone; } }

		public byte[] bytes { get { return fetch.Result == null ? new byte[0] : fetch.Result.Body; } }
		public string text { get { return Encoding.UTF8.GetString(bytes); } }

		public string error
		{
			get
			{
				HttpFetch.Outcome result = fetch.Result;
				if (result == null || result.Error != null)
					return result == null ? null : result.Error;
				return result.Status >= 200 && result.Status < 300 ? null : result.Status + " " + result.Reason;
			}
		}

		/// <summary>The body as an image; a body that is no PNG or JPEG gives a blank 8x8 texture, as Unity's question mark.</summary>
		public Texture2D texture
		{
			get
			{
				var tex = new Texture2D(8, 8);
				tex.LoadImage(bytes);
				return tex;
			}
		}

		public AudioClip GetAudioClip(bool threeD, bool stream, AudioType audioType)
		{
			// Returns an empty clip and ignores the body and arguments, whereas Unity decodes the
			// downloaded audio.
			return new AudioClip();
		}

		public static string UnEscapeURL(string s) { return WebUtility.UrlDecode(s); }

		public void Dispose() { fetch.Abort(); }

		public static WWW LoadFromCacheOrDownload(string url, int version)
		{
			// version is ignored and nothing is cached: every call downloads again, whereas Unity
			// reuses a cached copy of the same version.
			return new WWW(url);
		}

		/// <summary>The bundle of a finished download with a body; null while running, after an error or for an empty body.</summary>
		public AssetBundle assetBundle
		{
			get
			{
				if (!isDone || error != null || bytes.Length == 0) return null;
				// Only the name is set, taken from the URL's file name, and nothing is read from
				// the body, unlike Unity's loaded bundle.
				return new AssetBundle { name = System.IO.Path.GetFileNameWithoutExtension(new System.Uri(url).AbsolutePath) };
			}
		}
	
	}

	public sealed class WWWForm
	{
		readonly StringBuilder body = new StringBuilder();

		public void AddField(string fieldName, string value)
		{
			if (body.Length > 0)
				body.Append('&');
			body.Append(Uri.EscapeDataString(fieldName)).Append('=').Append(Uri.EscapeDataString(value ?? ""));
		}

		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString(CultureInfo.InvariantCulture)); }

		public byte[] data { get { return Encoding.UTF8.GetBytes(body.ToString()); } }

		public Dictionary<string, string> headers { get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; } }
	}

	internal static class NetworkSetting
	{
		/// <summary>
		/// Redirects are not followed, while Unity's WWW follows them, so a 3xx response reaches
		/// the game as an error.
		/// </summary>
		internal static readonly HttpClient Client = new HttpClient(new SocketsHttpHandler { AllowAutoRedirect = false, UseProxy = false })
		{
			Timeout = Timeout.InfiniteTimeSpan
		};

		// Sends http(s) to GAME_SERVER when set; refuses any address off this machine.
		internal static string Rewrite(string url)
		{
			Uri uri;
			if (IsFile(url))
				return url;
			if (!Uri.TryCreate(url, UriKind.Absolute, out uri))
				throw new HttpRequestException("bad url: " + url);
			string server = Environment.GetEnvironmentVariable("GAME_SERVER");
			if (!string.IsNullOrEmpty(server) && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps))
				uri = new Uri(new Uri(server).GetLeftPart(UriPartial.Authority) + uri.PathAndQuery);
			// Unity's WWW reaches any host, but here a request that does not end at a loopback
			// http or https address fails, and its error reads "no network".
			if (!uri.IsLoopback || (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps))
				throw new HttpRequestException("no network");
			return uri.AbsoluteUri;
		}

		internal static bool IsFile(string url) { return url != null && url.StartsWith("file:", StringComparison.OrdinalIgnoreCase); }

		// "file:///a/b" and "file:/a/b" both name /a/b.
		internal static string LocalPath(string url)
		{
			Uri uri;
			return Uri.TryCreate(url, UriKind.Absolute, out uri) && uri.IsFile ? uri.LocalPath : url.Substring(5);
		}
	}

	// One request run on the thread pool; its outcome is published whole, once, when it ends.
	internal sealed class HttpFetch
	{
		internal sealed class Outcome
		{
			internal int Status;
			internal string Reason, Error;
			internal bool TimedOut;
			internal byte[] Body = new byte[0];
			internal Dictionary<string, string> Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		}

		/// <summary>Requests not yet finished.</summary>
		static readonly System.Collections.Concurrent.ConcurrentDictionary<HttpFetch, bool> running = new System.Collections.Concurrent.ConcurrentDictionary<HttpFetch, bool>();

		/// <summary>
		/// Whether the game waits on the network: a request still runs and the game has looked at it in the last
		/// second of game time. One that it stopped looking at (it gave up on a timeout) no longer counts.
		/// </summary>
		internal static bool Waited { get { return running.Keys.Any(f => Time.frameCount - Volatile.Read(ref f.polled) is >= 0 and <= 30); } }

		int polled = Time.frameCount;	// the frame the game last read the outcome

		readonly CancellationTokenSource cancel = new CancellationTokenSource();
		volatile bool aborted;
		Outcome outcome;
		long received;
		long length = -1;

		internal HttpFetch(string url, byte[] body, string contentType, IDictionary<string, string> headers, int timeoutSeconds)
		{
			if (timeoutSeconds > 0)
				cancel.CancelAfter(TimeSpan.FromSeconds(timeoutSeconds));
			running[this] = true;
			Task.Run(() => Run(url, body, contentType, headers));
		}

		internal Outcome Result { get { Volatile.Write(ref polled, Time.frameCount); return Volatile.Read(ref outcome); } }

		internal float Progress
		{
			get
			{
				long total = Interlocked.Read(ref length);
				return Result != null ? 1f : total > 0 ? Math.Min(1f, (float)Interlocked.Read(ref received) / total) : 0f;
			}
		}

		internal void Abort()
		{
			if (Result == null)
			{
				aborted = true;
				cancel.Cancel();
			}
		}

		async Task Run(string url, byte[] body, string contentType, IDictionary<string, string> headers)
		{
			var result = new Outcome();
			try
			{
				string target = NetworkSetting.Rewrite(url);
				if (NetworkSetting.IsFile(target))
				{
					string path = NetworkSetting.LocalPath(target);
					bool found = File.Exists(path);
					result.Body = found ? File.ReadAllBytes(path) : new byte[0];
					result.Status = found ? 200 : 404;
					result.Reason = found ? "OK" : "Not Found";
				}
				else
				{
					await Send(new Uri(target), body, contentType, headers, result);
				}
			}
			catch (Exception e)
			{
				bool cancelled = e is OperationCanceledException && cancel.IsCancellationRequested;
				result.Status = 0;
				result.Body = new byte[0];
				result.TimedOut = cancelled && !aborted;
				result.Error = cancelled ? (aborted ? "aborted" : "timed out") : e.Message;
			}
			Volatile.Write(ref outcome, result);
			running.TryRemove(this, out _);
		}

		async Task Send(Uri uri, byte[] body, string contentType, IDictionary<string, string> headers, Outcome result)
		{
			var request = new HttpRequestMessage(body == null ? HttpMethod.Get : HttpMethod.Post, uri);
			if (body != null)
				request.Content = new ByteArrayContent(body);
			var all = new Dictionary<string, string>(headers ?? new Dictionary<string, string>(), StringComparer.OrdinalIgnoreCase);
			if (body != null && !all.ContainsKey("Content-Type"))
				all["Content-Type"] = contentType;
			foreach (var pair in all)
			{
				if (!request.Headers.TryAddWithoutValidation(pair.Key, pair.Value) && request.Content != null)
					request.Content.Headers.TryAddWithoutValidation(pair.Key, pair.Value);
			}
			using (HttpResponseMessage response = await NetworkSetting.Client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, cancel.Token))
			{
				foreach (var pair in response.Headers.Concat(response.Content.Headers))
					result.Headers[pair.Key] = string.Join(", ", pair.Value);
				Interlocked.Exchange(ref length, response.Content.Headers.ContentLength ?? -1);
				var data = new MemoryStream();
				using (Stream stream = await response.Content.ReadAsStreamAsync(cancel.Token))
				{
					var buffer = new byte[16384];
					int read;
					while ((read = await stream.ReadAsync(buffer, 0, buffer.Length, cancel.Token)) > 0)
					{
						data.Write(buffer, 0, read);
						Interlocked.Add(ref received, read);
					}
				}
				result.Body = data.ToArray();
				result.Status = (int)response.StatusCode;
				result.Reason = response.ReasonPhrase;
			}
		}
	}
}
