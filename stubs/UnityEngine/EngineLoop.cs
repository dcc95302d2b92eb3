// The engine's frame loop, played here in place of Unity: Start, Update, coroutines, LateUpdate, destroys, scene loads.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class EngineLoop
	{
		internal sealed class Delayed
		{
			internal float time;
			internal MonoBehaviour owner;
			internal string method;
			internal Action action;
		}

		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Delayed> delayed = new List<Delayed>();
		internal static readonly List<Object> pendingDestroy = new List<Object>();
		internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static readonly Dictionary<string, Func<GameObject>> prefabs = new Dictionary<string, Func<GameObject>>();
		internal static string pendingScene;
		internal static readonly List<AsyncOperation> loads = new List<AsyncOperation>();

		/// <summary>True while a request that the game waits for is on the network or a scene load is pending.</summary>
		internal static bool Busy { get { return HttpFetch.Waited || pendingScene != null; } }

		/// <summary>Registers what loading a scene builds (the host's part: scene content is not written).</summary>
		internal static void AddScene(string name, Action build) { scenes[name] = build; }

		/// <summary>Registers the content of a prefab that Resources.Load hands out (the host's part).</summary>
		internal static void AddPrefab(string path, Func<GameObject> build) { prefabs[path] = build; }

		public static void Step(int frames = 1)
		{
			for (int i = 0; i < frames; i++) Frame();
		}

		public static bool RunUntil(Func<bool> done, int maxFrames)
		{
			for (int i = 0; i < maxFrames; i++)
			{
				if (done()) return true;
				Frame();
			}
			return done();
		}

		/// <summary>Drops every object (each gets OnDisable and OnDestroy, as on an unload), coroutine, scene and in-memory setting.</summary>
		public static void Reset()
		{
			foreach (GameObject go in GameObject.all.ToArray())
				if (go && go.transform.parent == null) go.DestroyNow();
			foreach (GameObject go in GameObject.all.ToArray()) go.destroyed = true;
			GameObject.all.Clear();
			coroutines.Clear();
			delayed.Clear();
			pendingDestroy.Clear();
			scenes.Clear();
			prefabs.Clear();
			pendingScene = null;
			loads.Clear();
			Time.Reset();
			Input.Reset();
			PlayerPrefs.Reset();
			Application.loadedLevelName = "";
			Application.quitRequested = false;
			Application.openedUrls.Clear();
		}

		static IEnumerable<Behaviour> Live()
		{
			foreach (GameObject go in GameObject.all.ToArray())
			{
				if (!go || !go.activeInHierarchy) continue;
				foreach (Component c in go.components.ToArray())
					if (c is Behaviour b && b && b.enabled && b.awoken && go.activeInHierarchy) yield return b;
			}
		}

		static void Frame()
		{
			// A frame takes real time in Unity: while a request is out, a frame lets the network run.
			if (Busy) System.Threading.Thread.Sleep(1);
			Time.Advance();
			foreach (Behaviour b in Live().ToArray())
			{
				if (b.started || !b || !b.isActiveAndEnabled) continue;
				b.started = true;
				Lifecycle.Call(b, "Start");
			}
			foreach (Behaviour b in Live().ToArray())
				if (b.started && b && b.isActiveAndEnabled) Lifecycle.Call(b, "Update");
			foreach (Delayed d in delayed.Where(d => d.time <= Time.time).ToArray())
			{
				delayed.Remove(d);
				if ((object)d.owner == null || d.owner) d.action();
			}
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.lastFrame == Time.frameCount) continue;
				if (co.owner && co.owner.gameObject.activeInHierarchy) co.Step();
				else co.finished = true;
			}
			coroutines.RemoveAll(co => co.finished);
			foreach (Behaviour b in Live().ToArray())
				if (b.started && b && b.isActiveAndEnabled) Lifecycle.Call(b, "LateUpdate");
			foreach (Object o in pendingDestroy.ToArray())
				Object.DestroyImmediate(o);
			pendingDestroy.Clear();
			if (pendingScene != null) LoadNow();
			Input.EndFrame();
		}

		internal static void StopCoroutinesOf(GameObject go)
		{
			foreach (Coroutine co in coroutines) if (co.owner == null || co.owner.gameObject == go) co.finished = true;
		}

		static void LoadNow()
		{
			string name = pendingScene;
			pendingScene = null;
			foreach (GameObject go in GameObject.all.ToArray())
				if (go && go.transform.parent == null && !go.dontDestroy) go.DestroyNow();
			Application.loadedLevelName = name;
			if (scenes.TryGetValue(name, out Action build)) build();
			else Debug.LogWarning("EngineLoop: no scene registered as " + name);
			// Unity's scene-loaded message, to every active behaviour, the ones kept from the last scene too.
			foreach (Behaviour b in Live().ToArray())
				if (Lifecycle.Find(b.GetType(), "OnLevelWasLoaded", 1) != null) Lifecycle.Call(b, "OnLevelWasLoaded", 0);
				else Lifecycle.Call(b, "OnLevelWasLoaded");
			foreach (AsyncOperation op in loads) op.isDone = true;
			loads.Clear();
		}
	}
}
