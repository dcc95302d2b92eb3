/*
 * Base for the engine tests. Each instance gets its own temporary replies and data folders, resets
 * the engine, points the game at the data folder and at a local server through environment
 * variables, and registers the scenes. Tests write replies as files named after their API; the
 * server records what it received, and Sent and Field read that back. The assembly attribute turns
 * off parallel runs, because the engine and these environment variables are shared by the whole
 * process. Dispose stops the server and resets the engine again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	/// <summary>
	/// A fresh engine, a data folder and the server stand-in on a replies folder of the test's own.
	/// </summary>
	public abstract class GameTest : IDisposable
	{
		/// <summary>
		/// A fresh folder for each instance, so the replies left by one test are never read by the
		/// next.
		/// </summary>
		protected readonly string Replies = Directory.CreateTempSubdirectory("replies").FullName;
		protected readonly string DataPath = Directory.CreateTempSubdirectory("data").FullName;
		protected readonly GameServer.StandInServer Server;

		protected GameTest()
		{
			// The reset comes first, so nothing from a previous test is still running while the
			// environment changes.
			EngineLoop.Reset();
			Environment.SetEnvironmentVariable("GAME_DATA_PATH", DataPath);
			Server = new GameServer.StandInServer(Replies);
			// This can only be set after the server is created, because its Url comes from it.
			Environment.SetEnvironmentVariable("GAME_SERVER", Server.Url);
			Host.Scenes.RegisterAll();
		}

		/// <summary>A successful reply with the given data and user sections.</summary>
		protected static string Ok(string data, string user = "{\"tutorial\":5}")
		{
			// The user section defaults to tutorial 5; callers pass their own where a scene
			// depends on it.
			return "{\"result\":true,\"data\":" + data + ",\"user\":" + user + ",\"system\":{\"pending_flag\":false},\"popup\":null,\"menu\":{}}";
		}

		protected static string Error(int code)
		{
			return "{\"result\":false,\"data\":null,\"error\":{\"error_status\":" + code + ",\"error_message\":\"\"}}";
		}

		protected void Reply(string api, string body)
		{
			// A later Reply for the same API overwrites the file, so a test can change the answer
			// between actions.
			File.WriteAllText(Path.Combine(Replies, api + ".json"), body);
		}

		protected List<GameServer.ReceivedRequest> Sent(string api)
		{
			return Server.Received.Where(r => r.Api == api).ToList();
		}

		protected static string Field(GameServer.ReceivedRequest request, string key)
		{
			List<string> values;
			// Gives the first value of a repeated key, or null if the field was not sent.
			return request.Form.TryGetValue(key, out values) ? values[0] : null;
		}

		protected static void Load(string scene)
		{
			Host.Scenes.Load(scene);
			Host.Program.Settle();
		}

		protected static void Click(string path)
		{
			// Fails the test when there is nothing at the path to click.
			Assert.True(Host.Program.Click(path), "nothing to click at " + path);
			Host.Program.Settle();
		}

		protected static ScriptPopupController Popup()
		{
			return UnityEngine.Object.FindObjectOfType<ScriptPopupController>();
		}

		protected static string PopupText(string label)
		{
			return Popup().transform.Find("ScriptPopupPanel/" + label).GetComponent<UILabel>().text;
		}

		/// <summary>What the game writes to its log (standard error) while the action runs.</summary>
		protected static string Logged(Action action)
		{
			var log = new StringWriter();
			TextWriter stderr = Console.Error;
			Console.SetError(log);
			try
			{
				action();
			}
			finally
			{
				// The earlier error writer is put back even if the action throws.
				Console.SetError(stderr);
			}
			return log.ToString();
		}

		public void Dispose()
		{
			Server.Dispose();
			EngineLoop.Reset();
		}
	}
}
