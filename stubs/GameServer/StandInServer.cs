// Stand-in for the game's server: an HttpListener on 127.0.0.1 that answers from reply files.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace GameServer
{
	public sealed class ReceivedRequest
	{
		public string Api;
		public string Path;
		public string Query;
		public string Body;
		public Dictionary<string, List<string>> Form;

		public Dictionary<string, string> Headers = new Dictionary<string, string>();
	
	}

	public sealed class StandInServer : IDisposable
	{
		static readonly byte[] BlankPng = Convert.FromBase64String(
			"iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAAC0lEQVR42mNgAAIAAAUAAen63NgAAAAASUVORK5CYII=");

		static readonly Dictionary<string, string> Types = new Dictionary<string, string>
		{
			{ ".json", "application/json" }, { ".png", "image/png" }, { ".jpg", "image/jpeg" }, { ".jpeg", "image/jpeg" },
			{ ".txt", "text/plain; charset=utf-8" }, { ".html", "text/html; charset=utf-8" },
		};

		readonly string root;
		readonly HttpListener listener = new HttpListener();
		readonly Thread thread;
		readonly List<ReceivedRequest> received = new List<ReceivedRequest>();

		public StandInServer(string repliesFolder, int port = 0)
		{
			root = System.IO.Path.TrimEndingDirectorySeparator(System.IO.Path.GetFullPath(repliesFolder));
			if (port == 0)
			{
				var probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
			}
			Url = "http://127.0.0.1:" + port;
			listener.Prefixes.Add(Url + "/");
			listener.Start();
			thread = new Thread(Serve) { IsBackground = true, Name = "StandInServer" };
			thread.Start();
		}

		public string Url { get; private set; }

		public List<ReceivedRequest> Received { get { lock (received) return new List<ReceivedRequest>(received); } }

		public void Dispose()
		{
			listener.Close();
			thread.Join(2000);
		}

		void Serve()
		{
			while (true)
			{
				HttpListenerContext context;
				try
				{
					context = listener.GetContext();
				}
				catch (Exception)
				{
					return;
				}
				try
				{
					Answer(context.Request, context.Response);
				}
				catch (Exception e)
				{
					Console.Error.WriteLine("StandInServer: " + e.Message);
					TryAnswer(context.Response, 500, null, null);
				}
			}
		}

		void Answer(HttpListenerRequest request, HttpListenerResponse response)
		{
			string path = request.Url.AbsolutePath;
			string body = new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd();
			bool isApi = request.HttpMethod == "POST" && path.EndsWith(".php", StringComparison.OrdinalIgnoreCase);
			string api = isApi ? Uri.UnescapeDataString(path).TrimStart('/') : null;
			api = isApi ? api.Substring(0, api.Length - ".php".Length) : null;
			bool isForm = (request.ContentType ?? "").Contains("x-www-form-urlencoded");
			var record = new ReceivedRequest { Api = api, Path = path, Query = request.Url.Query.TrimStart('?'), Body = body };
			record.Form = ParseForm(isForm ? body : "");
			foreach (string name in request.Headers.AllKeys) record.Headers[name] = request.Headers[name];
			lock (received)
				received.Add(record);

			string file = Map(isApi ? api + ".json" : Uri.UnescapeDataString(path));
			string extension = System.IO.Path.GetExtension(file ?? path).ToLowerInvariant();
			if (file != null && File.Exists(file))
				TryAnswer(response, 200, Types.ContainsKey(extension) ? Types[extension] : "application/octet-stream", File.ReadAllBytes(file));
			else if (!isApi && (extension == ".png" || extension == ".jpg" || extension == ".jpeg"))
				TryAnswer(response, 200, "image/png", BlankPng);
			else if (!isApi && (path.IndexOf("assetbundle", StringComparison.OrdinalIgnoreCase) >= 0 || extension == ".unity3d"))
				TryAnswer(response, 200, "application/octet-stream", new byte[0]);
			else
				TryAnswer(response, 404, null, null);
		}

		// A file under the replies folder, or null when the path would leave it.
		string Map(string relative)
		{
			try
			{
				string full = System.IO.Path.GetFullPath(System.IO.Path.Combine(root, relative.TrimStart('/', '\\')));
				return full.StartsWith(root + System.IO.Path.DirectorySeparatorChar, StringComparison.Ordinal) ? full : null;
			}
			catch (Exception)
			{
				return null;
			}
		}

		static Dictionary<string, List<string>> ParseForm(string body)
		{
			var form = new Dictionary<string, List<string>>();
			foreach (string field in body.Split('&', StringSplitOptions.RemoveEmptyEntries))
			{
				int equals = field.IndexOf('=');
				string key = WebUtility.UrlDecode(equals < 0 ? field : field.Substring(0, equals));
				string value = equals < 0 ? "" : WebUtility.UrlDecode(field.Substring(equals + 1));
				List<string> values;
				if (!form.TryGetValue(key, out values))
					form[key] = values = new List<string>();
				values.Add(value);
			}
			return form;
		}

		static void TryAnswer(HttpListenerResponse response, int status, string contentType, byte[] body)
		{
			try
			{
				response.StatusCode = status;
				if (contentType != null)
					response.ContentType = contentType;
				body = body ?? new byte[0];
				response.ContentLength64 = body.Length;
				response.OutputStream.Write(body, 0, body.Length);
				response.Close();
			}
			catch (Exception)
			{
				response.Abort();
			}
		}
	}
}
