using System.Collections.Generic;
using System.IO;
using System.Linq;
using LitJson;
using UnityEngine;
using Xunit;

namespace Game.Tests.Events
{
	/// <summary>
	/// The event scenes' tests: replies start from the example reply files and are changed per test.
	/// </summary>
	public abstract class EventTest : GameTest
	{
		internal static readonly string Examples = FindExamples();

		static string FindExamples()
		{
			for (DirectoryInfo dir = new DirectoryInfo(System.AppContext.BaseDirectory); dir != null; dir = dir.Parent)
			{
				string path = Path.Combine(dir.FullName, "examples", "replies");
				if (Directory.Exists(path)) return path;
			}
			throw new DirectoryNotFoundException("examples/replies");
		}

		/// <summary>The whole example reply of the API.</summary>
		protected static JsonData Example(string api)
		{
			return JsonMapper.ToObject(File.ReadAllText(Path.Combine(Examples, api + ".json")));
		}

		/// <summary>Serves the example reply of the API, after the change given.</summary>
		protected JsonData Serve(string api, System.Action<JsonData> change = null)
		{
			JsonData reply = Example(api);
			if (change != null) change(reply["data"]);
			Reply(api, reply.ToJson());
			return reply;
		}

		protected static void Load(string scene, Dictionary<string, object> sceneParams)
		{
			Host.Scenes.Load(scene, sceneParams);
			Host.Program.Settle();
		}

		protected static void Frames(int frames)
		{
			EngineLoop.Step(frames);
			Host.Program.Settle();
		}

		/// <summary>A tap on the object, as the host gives one.</summary>
		protected static void Tap(Component target)
		{
			target.gameObject.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
			Host.Program.Settle();
		}

		protected static T Find<T>() where T : Object
		{
			return Object.FindObjectOfType<T>();
		}

		/// <summary>The object at the path when it is shown, else null.</summary>
		protected static GameObject Shown(string path)
		{
			return GameObject.Find(path);
		}

		protected static string Text(string path)
		{
			GameObject label = GameObject.Find(path);
			Assert.True(label != null, "no label shown at " + path);
			return label.GetComponent<UILabel>().text;
		}

		/// <summary>Whether an image of that file name was fetched from the server.</summary>
		protected bool Fetched(string file)
		{
			return Server.Received.Any(r => r.Api == null && r.Path.EndsWith(file));
		}

		/// <summary>The URL that the open web-view popup was given.</summary>
		protected static string WebViewUrl()
		{
			WebViewObject view = Find<WebViewObject>();
			return view != null ? view.url : null;
		}

		/// <summary>
		/// Stands in for a scene that the host does not register, and keeps the parameters that it is loaded with.
		/// </summary>
		protected static Dictionary<string, object> Capture(string scene)
		{
			var sceneParams = new Dictionary<string, object>();
			EngineLoop.AddScene(scene, () =>
			{
				AttachSceneController controller = GameObject.Placeholder("SceneController").AddComponent<AttachSceneController>();
				if (controller.SceneParamSet != null)
					foreach (var pair in controller.SceneParamSet) sceneParams[pair.Key] = pair.Value;
				sceneParams["loaded"] = true;
			});
			return sceneParams;
		}
	}
}
