using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

namespace Game.Tests.Downloads
{
	/// <summary>
	/// Shared setup of the downloads, sound and popup tests: server files, DLC lists, coroutines run on a
	/// behaviour of their own, and the download scene as a scene with a unit.
	/// </summary>
	public abstract class DownloadsTest : GameTest
	{
		protected readonly string CachePath = Directory.CreateTempSubdirectory("cache").FullName;

		protected DownloadsTest()
		{
			Environment.SetEnvironmentVariable("GAME_CACHE_PATH", CachePath);
		}

		/// <summary>A file the server stand-in serves at /path.</summary>
		protected void Serve(string path, string content)
		{
			string file = Path.Combine(Replies, path.TrimStart('/'));
			Directory.CreateDirectory(Path.GetDirectoryName(file));
			File.WriteAllText(file, content);
		}

		/// <summary>How many times the game asked the server for /path.</summary>
		protected int Fetched(string path)
		{
			return Server.Received.Count(r => r.Path == path);
		}

		protected string Saved(string relative)
		{
			string file = Path.Combine(DataPath, relative.TrimStart('/'));
			return File.Exists(file) ? File.ReadAllText(file) : null;
		}

		protected static string Md5(string content)
		{
			return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(content))).ToLowerInvariant();
		}

		/// <summary>One dlc_list entry, saved under /Data/name and fetched from /dlc/name.</summary>
		protected static string Dlc(string name, string md5, int group = 0)
		{
			return "{\"save_key_name\":\"Data/" + name + "\",\"dlc_download_path\":\"dlc/" + name + "\",\"md5\":\"" + md5 + "\",\"download_group\":" + group + "}";
		}

		protected void DlcList(string tips, params string[] entries)
		{
			Reply("dlc_list_api", Ok("{\"dlc_data\":{\"dlc_list\":[" + string.Join(",", entries) + "],\"download_display_info\":{\"tips\":" + tips + "}}}"));
		}

		/// <summary>
		/// Loads the download scene and waits while its unit holds the scene (the finished download is handed
		/// over half a second after the bar fills), or until a dialog waits for the player.
		/// </summary>
		protected static void LoadDownloadScene()
		{
			Load("INIT_DL");
			WaitFor(DownloadSettled, "the download did not end");
		}

		protected static bool DownloadSettled()
		{
			return !UnityEngine.Object.FindObjectOfType<Download.DownloadUnit>().IsExclusion || UnityEngine.Object.FindObjectOfType<DownloadRetryController>() != null;
		}

		/// <summary>Runs frames until done, giving the game's own threads (file saves) real time to end.</summary>
		protected static void WaitFor(Func<bool> done, string what)
		{
			Stopwatch clock = Stopwatch.StartNew();
			while (!done() && clock.ElapsedMilliseconds < 5000)
			{
				EngineLoop.Step();
				Thread.Sleep(1);
			}
			Assert.True(done(), what);
		}

		/// <summary>
		/// The download scene with nothing to download (its one file is of another group), given the reply's user
		/// and menu sections: a scene whose unit can send requests.
		/// </summary>
		protected void LoadQuietScene(string user = "{\"tutorial\":5}", string menu = "{\"new_badge_info\":{\"shop\":false}}")
		{
			Reply("dlc_list_api", "{\"result\":true,\"data\":{\"dlc_data\":{\"dlc_list\":[" + Dlc("raid.txt", "", 2) + "]}},\"user\":" + user
				+ ",\"system\":{\"pending_flag\":false},\"popup\":null,\"menu\":" + menu + "}");
			LoadDownloadScene();
		}

		/// <summary>A tap as the UI camera sends it, press, release and click, with no frame run after it.</summary>
		protected static void Tap(string path)
		{
			GameObject target = GameObject.Find(path);
			target.SendMessage("OnPress", true);
			target.SendMessage("OnPress", false);
			Assert.True(Host.Program.Click(path));
		}

		/// <summary>A new run of the app: a fresh engine, the saved files kept.</summary>
		protected static void Restart()
		{
			EngineLoop.Reset();
			Host.Scenes.RegisterAll();
		}

		protected static string Label(string path)
		{
			return GameObject.Find(path).GetComponent<UILabel>().text;
		}

		/// <summary>Runs a coroutine on a behaviour of its own until it ends.</summary>
		protected static void Run(IEnumerator routine)
		{
			bool done = false;
			new GameObject("runner").AddComponent<Runner>().StartCoroutine(ThenMark(routine, () => done = true));
			WaitFor(() => done, "the coroutine did not end");
		}

		static IEnumerator ThenMark(IEnumerator routine, Action mark)
		{
			yield return routine;
			mark();
		}

		protected class Runner : MonoBehaviour
		{
		}
	}
}
