// Stands in for the iTween animation library: each tween is a component that interpolates over frames and calls its callbacks by name.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
	/// <summary>
	/// The curves the game names, numbered as in iTween. easeInQuad is what an unset field holds;
	/// easeOutExpo is iTween's default when no easetype is given.
	/// </summary>
	public enum EaseType
	{
		easeInQuad = 0, easeOutQuad = 1, easeOutCubic = 4, easeInQuint = 9, easeInOutQuint = 11,
		easeOutExpo = 16, linear = 21, easeOutBounce = 24, easeOutElastic = 30
	}

	enum Kind { Move, Scale, RotateTo, RotateBy, Shake, Punch, Value }

	static readonly List<iTween> running = new List<iTween>();

	Kind kind;
	Hashtable args;
	float time, delay, elapsed;
	bool begun, stopped, isLocal, unscaled, floatValue;
	EaseType ease;
	Vector3 from, to, end;
	Vector3[] path;

	public static Hashtable Hash(params object[] args)
	{
		if (args.Length % 2 != 0)
		{
			Debug.LogError("Tween Error: Hash requires an even number of arguments!");
			return null;
		}
		var table = new Hashtable(args.Length / 2);
		for (int i = 0; i < args.Length; i += 2) table[args[i]] = args[i + 1];
		return table;
	}

	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Move); }
	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Scale); }
	public static void RotateTo(GameObject target, Hashtable args) { Launch(target, args, Kind.RotateTo); }
	public static void RotateBy(GameObject target, Hashtable args) { Launch(target, args, Kind.RotateBy); }
	public static void ShakePosition(GameObject target, Hashtable args) { Launch(target, args, Kind.Shake); }
	public static void PunchScale(GameObject target, Hashtable args) { Launch(target, args, Kind.Punch); }
	public static void ValueTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Value); }

	/// <summary>Jumps to the given position (or the path's first node) at once and tweens back.</summary>
	public static void MoveFrom(GameObject target, Hashtable args)
	{
		args = Clean(args);
		bool local = Flag(args, "islocal");
		Vector3 current = GetPosition(target.transform, local);
		if (args.ContainsKey("path"))
		{
			var nodes = new List<Vector3>((args["path"] as Vector3[]) ?? new Vector3[0]);
			if (nodes.Count > 0 && nodes[nodes.Count - 1] != current) nodes.Add(current);
			if (nodes.Count > 0) SetPosition(target.transform, local, nodes[0]);
			args["path"] = nodes.ToArray();
		}
		else
		{
			SetPosition(target.transform, local, Target(args, "position", current));
			args["position"] = current;
		}
		Launch(target, args, Kind.Move);
	}

	/// <summary>Sets the given scale at once and tweens back to the current one.</summary>
	public static void ScaleFrom(GameObject target, Hashtable args)
	{
		args = Clean(args);
		Vector3 current = target.transform.localScale;
		target.transform.localScale = Target(args, "scale", current);
		args["scale"] = current;
		Launch(target, args, Kind.Scale);
	}

	/// <summary>Stops every tween in the scene.</summary>
	public static void Stop()
	{
		foreach (iTween tween in running.ToArray()) tween.Kill();
	}

	/// <summary>Stops the tweens on this object (not on its children).</summary>
	public static void Stop(GameObject target)
	{
		if ((object)target == null) return;
		foreach (iTween tween in target.GetComponents<iTween>()) tween.Kill();
	}

	static void Launch(GameObject target, Hashtable args, Kind kind)
	{
		args = Clean(args);
		running.RemoveAll(t => !t);
		var tween = target.AddComponent<iTween>();
		tween.kind = kind;
		tween.args = args;
		tween.time = Number(args, "time", 1f);
		tween.delay = Number(args, "delay", 0f);
		tween.isLocal = Flag(args, "islocal");
		tween.unscaled = Flag(args, "ignoretimescale");
		tween.ease = EaseOf(args["easetype"]);
		running.Add(tween);
	}

	/// <summary>Lower-case keys and floats for ints and doubles, as iTween does before anything else.</summary>
	static Hashtable Clean(Hashtable args)
	{
		var clean = new Hashtable();
		if (args == null) return clean;
		foreach (DictionaryEntry e in args)
		{
			object value = e.Value is int i ? (float)i : e.Value is double d ? (float)d : e.Value;
			clean[e.Key is string s ? s.ToLowerInvariant() : e.Key] = value;
		}
		return clean;
	}

	static bool Flag(Hashtable args, string key) { return args[key] is bool b && b; }
	static float Number(Hashtable args, string key, float fallback)
	{
		return args[key] is IConvertible c && !(c is string) ? Convert.ToSingle(c) : fallback;
	}

	static EaseType EaseOf(object value)
	{
		if (value is EaseType type) return type;
		if (value is string s && Enum.TryParse(s, true, out EaseType parsed)) return parsed;
		return EaseType.easeOutExpo;
	}

	/// <summary>The vector under key, or the current value with any x, y, z given replaced.</summary>
	static Vector3 Target(Hashtable args, string key, Vector3 current)
	{
		if (args[key] is Vector3 v) return v;
		return new Vector3(Number(args, "x", current.x), Number(args, "y", current.y), Number(args, "z", current.z));
	}

	static Vector3 Amount(Hashtable args)
	{
		return args["amount"] is Vector3 v ? v : new Vector3(Number(args, "x", 0f), Number(args, "y", 0f), Number(args, "z", 0f));
	}

	static Vector3 GetPosition(Transform t, bool local) { return local ? t.localPosition : t.position; }
	static void SetPosition(Transform t, bool local, Vector3 value) { if (local) t.localPosition = value; else t.position = value; }

	void Update()
	{
		if (stopped) return;
		if (args == null)
		{
			// A copy made by Instantiate carries no tween.
			Kill();
			return;
		}
		float dt = unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
		if (!begun)
		{
			delay -= dt;
			if (delay > 0.0001f) return;
			Begin();
			begun = true;
		}
		elapsed += dt;
		float p = time > 0f ? elapsed / time : 1f;
		if (p >= 0.9999f) p = 1f;
		Apply(p);
		if (p < 1f)
		{
			Send("onupdate", kind == Kind.Value ? Current(p) : args["onupdateparams"]);
			return;
		}
		if (kind == Kind.Value) Send("onupdate", Current(1f));
		Kill();
		Send("oncomplete", args["oncompleteparams"]);
	}

	/// <summary>Reads the start values when the delay is over; a newer tween of the same kind replaces an older one.</summary>
	void Begin()
	{
		if (kind != Kind.Value)
			foreach (iTween other in running.ToArray())
				if (other != this && (object)other.gameObject == gameObject && other.begun && other.kind == kind) other.Kill();
		Transform t = transform;
		switch (kind)
		{
			case Kind.Move:
				from = GetPosition(t, isLocal);
				if (args["path"] is Vector3[] nodes)
				{
					var list = new List<Vector3>(nodes);
					if (list.Count == 0 || list[0] != from) list.Insert(0, from);
					path = list.ToArray();
					to = path[path.Length - 1];
				}
				else to = Target(args, "position", from);
				break;
			case Kind.Scale:
				from = t.localScale;
				to = Target(args, "scale", from);
				break;
			case Kind.RotateTo:
			case Kind.RotateBy:
				from = t.localEulerAngles;
				end = kind == Kind.RotateBy ? from + Amount(args) * 360f : Target(args, "rotation", from);
				to = from + new Vector3(Wrap(end.x - from.x), Wrap(end.y - from.y), Wrap(end.z - from.z));
				if (kind == Kind.RotateBy) to = end;
				break;
			case Kind.Shake:
			case Kind.Punch:
				from = kind == Kind.Shake ? GetPosition(t, isLocal) : t.localScale;
				to = Amount(args);
				break;
			case Kind.Value:
				floatValue = args["from"] is float;
				from = args["from"] is float f0 ? new Vector3(f0, 0f, 0f) : args["from"] is Vector3 v0 ? v0 : Vector3.zero;
				to = args["to"] is float f1 ? new Vector3(f1, 0f, 0f) : args["to"] is Vector3 v1 ? v1 : Vector3.zero;
				break;
		}
		float speed = Number(args, "speed", 0f);
		if (speed > 0f && kind != Kind.Shake && kind != Kind.Punch) time = Length() / speed;
	}

	float Length()
	{
		float length = path == null ? (to - from).magnitude : 0f;
		for (int i = 1; path != null && i < path.Length; i++) length += (path[i] - path[i - 1]).magnitude;
		return length;
	}

	static float Wrap(float angle)
	{
		angle %= 360f;
		return angle > 180f ? angle - 360f : angle < -180f ? angle + 360f : angle;
	}

	void Apply(float p)
	{
		Transform t = transform;
		float e = Eased(ease, p);
		switch (kind)
		{
			case Kind.Move:
				// A path is followed along straight segments between its nodes, whereas iTween
				// interpolates a Catmull-Rom curve through them.
				SetPosition(t, isLocal, path != null ? OnPath(path, e) : from + (to - from) * e);
				break;
			case Kind.Scale:
				t.localScale = from + (to - from) * e;
				break;
			case Kind.RotateTo:
			case Kind.RotateBy:
				t.localEulerAngles = p >= 1f ? end : from + (to - from) * e;
				break;
			case Kind.Shake:
				// The shake flips direction on each frame with a linearly shrinking offset, while
				// iTween picks a random offset within the shrinking amount.
				float sign = Time.frameCount % 2 == 0 ? 1f : -1f;
				SetPosition(t, isLocal, from + to * ((1f - p) * sign));
				break;
			case Kind.Punch:
				t.localScale = from + to * (float)(Math.Sin(p * Math.PI * 4) * (1 - p));
				break;
		}
	}

	object Current(float p)
	{
		Vector3 v = from + (to - from) * Eased(ease, p);
		return floatValue ? (object)v.x : v;
	}

	static Vector3 OnPath(Vector3[] nodes, float e)
	{
		if (nodes.Length == 1) return nodes[0];
		float f = e * (nodes.Length - 1);
		int i = Mathf.Clamp(Mathf.FloorToInt(f), 0, nodes.Length - 2);
		return nodes[i] + (nodes[i + 1] - nodes[i]) * (f - i);
	}

	static float Eased(EaseType type, float t)
	{
		switch (type)
		{
			case EaseType.linear: return t;
			case EaseType.easeInQuad: return t * t;
			case EaseType.easeOutQuad: return t * (2f - t);
			case EaseType.easeOutCubic: return 1f + (t - 1f) * (t - 1f) * (t - 1f);
			case EaseType.easeInQuint: return t * t * t * t * t;
			case EaseType.easeInOutQuint: return t < 0.5f ? 16f * t * t * t * t * t : 1f + 16f * (float)Math.Pow(t - 1f, 5);
			case EaseType.easeOutElastic:
				return t <= 0f || t >= 1f ? t : (float)(Math.Pow(2, -10 * t) * Math.Sin((t - 0.075) * 2 * Math.PI / 0.3) + 1);
			case EaseType.easeOutBounce:
				if (t < 1f / 2.75f) return 7.5625f * t * t;
				if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
				if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
				t -= 2.625f / 2.75f;
				return 7.5625f * t * t + 0.984375f;
			default: return t >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * t);
		}
	}

	/// <summary>Calls a callback by name on its target (default: the tweened object), as SendMessage does.</summary>
	void Send(string key, object value)
	{
		if (!(args[key] is string method)) return;
		GameObject target = args[key + "target"] as GameObject ?? gameObject;
		if (!target) return;
		try
		{
			target.SendMessage(method, value, SendMessageOptions.DontRequireReceiver);
		}
		catch (ArgumentException)
		{
			// Unity's SendMessage refuses an argument of the wrong type (a float for an int parameter).
			Debug.LogError("Failed to call function " + method + " on " + target.name + " with a " + value?.GetType().Name);
		}
	}

	void Kill()
	{
		stopped = true;
		running.Remove(this);
		Destroy(this);
	}
}

/// <summary>A named path of nodes placed in a scene, read by iTweenPath.GetPath.</summary>
public class iTweenPath : MonoBehaviour
{
	public string pathName = "";
	public List<Vector3> nodes = new List<Vector3>();

	public static Vector3[] GetPath(string requestedName)
	{
		foreach (iTweenPath p in FindObjectsOfType<iTweenPath>())
			if (string.Equals(p.pathName, requestedName, StringComparison.OrdinalIgnoreCase)) return p.nodes.ToArray();
		Debug.Log("No path with that name (" + requestedName + ") exists! Are you sure you wrote it correctly?");
		return null;
	}
}
