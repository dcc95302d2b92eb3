// The start: plays the engine's part. It serves the replies folder through the server stand-in, loads a
// scene, runs frames until the scene waits for the player, prints the screen, and reads the player's commands.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

namespace Host
{
	public static class Program
	{
		/// <summary>Popup prefab buttons and the popup method each one's wiring calls.</summary>
		static readonly Dictionary<string, string> popupButtons = new Dictionary<string, string>
		{
			{ "Button_1", "OnBtn1" }, { "Button_2", "OnBtn2" }, { "Button_3", "OnBtn3" },
			{ "OKButton", "OnBtnOK" }, { "CloseButton", "OnBtnClose" }, { "WebViewCloseButton", "OnBtnClose" },
		};

		public static int Main(string[] args)
		{
			string scene = args.Length > 0 ? args[0] : Scenes.Default;
			string replies = args.Length > 1 ? args[1] : Path.Combine("examples", "replies");
			var sceneParams = new Dictionary<string, object>();
			foreach (string pair in args.Skip(2))
			{
				int eq = pair.IndexOf('=');
				if (eq > 0) sceneParams[pair.Substring(0, eq)] = pair.Substring(eq + 1);
			}

			using (var server = new GameServer.StandInServer(replies))
			{
				Environment.SetEnvironmentVariable("GAME_SERVER", server.Url);
				Scenes.RegisterAll();
				Scenes.Load(scene, sceneParams.Count > 0 ? sceneParams : null);
				Settle();
				Console.Write(Screen());
				string line;
				while (!Application.quitRequested && (line = Console.ReadLine()) != null)
				{
					string[] words = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
					if (words.Length == 0) continue;
					if (words[0] == "quit") break;
					Console.WriteLine(Command(words));
					Settle();
					Console.Write(Screen());
				}
				PlayerPrefs.Save();
			}
			return 0;
		}

		/// <summary>Carries out one player command; returns what it did.</summary>
		public static string Command(string[] words)
		{
			switch (words[0])
			{
				case "click":
					return words.Length > 1 && Click(string.Join(" ", words.Skip(1))) ? "> clicked" : "> nothing to click there";
				case "type":
					if (words.Length < 2) return "> type <input name> [text]";
					GameObject input = Find(words[1]);
					UIInput field = input != null ? input.GetComponent<UIInput>() : null;
					if (field == null) return "> no input " + words[1];
					field.value = words.Length > 2 ? words[2] : "";
					return "> typed";
				case "key":
					if (words.Length < 2 || words[1] != "escape") return "> key escape";
					Input.Press(KeyCode.Escape);
					return "> escape";
				case "hold":
					return words.Length > 1 && Press(string.Join(" ", words.Skip(1)), 600, 0) ? "> held" : "> nothing to hold there";
				case "flick":
					string swipe = string.Join(" ", words.Skip(1));
					int space = swipe.LastIndexOf(' ');
					string way = space > 0 ? swipe.Substring(space + 1) : "";
					if (way != "left" && way != "right") return "> flick <object> left|right";
					return Press(swipe.Substring(0, space), 0, way == "left" ? -100 : 100) ? "> flicked" : "> nothing to flick there";
				case "page":
					WebViewObject page = UnityEngine.Object.FindObjectsOfType<WebViewObject>().LastOrDefault();
					if (page == null || words.Length < 2) return "> page <message> (with a web view open)";
					page.ReceiveMessage(string.Join(" ", words.Skip(1)));
					return "> page sent";
				case "pause":
				case "resume":
					// The device tells every active object that the app goes to the background or comes back.
					foreach (GameObject go in GameObject.all.Where(g => g && g.activeInHierarchy).ToArray())
						go.SendMessage("OnApplicationPause", words[0] == "pause", SendMessageOptions.DontRequireReceiver);
					return "> " + words[0] + "d";
				case "frames":
					int n;
					if (words.Length < 2 || !int.TryParse(words[1], out n)) return "> frames <n>";
					EngineLoop.Step(n);
					return "> ran " + n + " frames";
				default:
					return "> commands: click <object>[#n], hold <object>[#n], flick <object> left|right, type <input> [text], key escape, page <message>, pause, resume, frames <n>, quit";
			}
		}

		/// <summary>A tap: the object is pressed, released and clicked, and a popup prefab button runs its popup's handler.</summary>
		public static bool Click(string path)
		{
			GameObject target = Find(path);
			if (target == null) return false;
			target.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
			target.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
			target.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
			string method;
			ScriptPopupController popup = target.GetComponentInParent<ScriptPopupController>();
			if (popup != null && popupButtons.TryGetValue(target.name, out method)) popup.SendMessage(method);
			TutorialPopupController tutorial = target.GetComponentInParent<TutorialPopupController>();
			if (tutorial != null) tutorial.OnTapClose();
			return true;
		}

		/// <summary>"name#n" is the n-th active object of that name (#1 included, in one order), for rows that share one name; a path finds only what exists.</summary>
		static GameObject Find(string path)
		{
			int nth = 0;
			int hash = path.LastIndexOf('#');
			if (hash > 0 && int.TryParse(path.Substring(hash + 1), out nth)) path = path.Substring(0, hash);
			if (path.Contains('/')) return GameObject.all.FirstOrDefault(g => g && g.activeInHierarchy && PathOf(g.transform) == path.TrimStart('/'));
			return nth == 0 ? GameObject.Find(path)
				: GameObject.all.Where(g => g && g.activeInHierarchy && g.name == path).ElementAtOrDefault(nth - 1);
		}

		/// <summary>A press released a frame later: held past the long-tap time (which counts real seconds), or swiped dx pixels sideways.</summary>
		static bool Press(string path, int holdMilliseconds, float dx)
		{
			GameObject target = Find(path);
			if (target == null) return false;
			Input.mousePosition = new Vector3(300, 300, 0);
			target.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
			System.Threading.Thread.Sleep(holdMilliseconds);
			EngineLoop.Step();
			Input.mousePosition = new Vector3(300 + dx, 300, 0);
			target.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
			return true;
		}

		/// <summary>
		/// Runs frames until the screen has stayed the same for half a second of game time, with no
		/// invoke due within a second (a longer one is a timed view, e.g. a balloon that hides), no
		/// animation event still to come and no file of the HTTP plug-in being saved. Frames while a
		/// request that the game waits for is out don't count toward the limit, up to 20 real seconds.
		/// </summary>
		public static void Settle(int maxFrames = 900)
		{
			string last = null;
			int still = 0;
			var clock = System.Diagnostics.Stopwatch.StartNew();
			for (int i = 0; i < maxFrames && still < 15; i++)
			{
				if (EngineLoop.Busy && clock.Elapsed.TotalSeconds < 20) i--;
				EngineLoop.Step();
				string now = Screen();
				bool waiting = EngineLoop.delayed.Any(d => d.time <= Time.time + 1f && ((object)d.owner == null || d.owner))
					|| EngineLoop.coroutines.Any(co => !co.finished && co.Runs(typeof(VHttp)))
					|| UnityEngine.Object.FindObjectsOfType<Animator>().Any(a => a.EventsPending);
				still = now == last && !EngineLoop.Busy && !waiting ? still + 1 : 0;
				last = now;
			}
		}

		/// <summary>Every active label's text, every open popup and tutorial balloon, with their object paths; the open web view's page, the BGM and the volumes.</summary>
		public static string Screen()
		{
			var text = new StringBuilder();
			text.AppendLine("== " + Application.loadedLevelName);
			foreach (Component popup in UnityEngine.Object.FindObjectsOfType<ScriptPopupController>().Cast<Component>()
				.Concat(UnityEngine.Object.FindObjectsOfType<TutorialPopupController>()).Concat(UnityEngine.Object.FindObjectsOfType<AnywherePopupController>()))
				text.AppendLine("[popup] " + PathOf(popup.transform));
			foreach (UILabel label in UnityEngine.Object.FindObjectsOfType<UILabel>())
				if (!string.IsNullOrEmpty(label.text)) text.AppendLine(PathOf(label.transform) + ": " + label.text);
			foreach (Tutorial.TutorialBalloon balloon in UnityEngine.Object.FindObjectsOfType<Tutorial.TutorialBalloon>())
				text.AppendLine("[balloon] " + PathOf(balloon.transform));
			foreach (WebViewObject page in UnityEngine.Object.FindObjectsOfType<WebViewObject>())
				if (page.visible) text.AppendLine("[web view] " + page.url);
			Sound.SceneSoundManager sound = Sound.SceneSoundManager.instance;
			if (sound)
			{
				AudioSource bgm = sound.GetComponentsInChildren<AudioSource>().FirstOrDefault(a => a.name == Sound.SoundPlayer.GAMEOBJECT_BGM);
				text.AppendLine("[bgm] " + (bgm != null && bgm.isPlaying ? bgm.clip.name : "none") + ", volume bgm " + sound.bgmMasterVolume + " se " + sound.seMasterVolume);
			}
			return text.ToString();
		}

		static string PathOf(Transform t)
		{
			return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
		}
	}
}
