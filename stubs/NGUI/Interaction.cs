// Stand-in for NGUI's input side: buttons, text inputs, event delegates and NGUITools.
using System.Reflection;
using System.Linq;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>A callback NGUI runs on a click or a change: a delegate, or a method named on a target behaviour.</summary>
[Serializable]
public class EventDelegate
{
	public delegate void Callback();

	public MonoBehaviour target;
	public string methodName;
	Callback callback;

	public EventDelegate() { }
	public EventDelegate(Callback call) { callback = call; }
	public EventDelegate(MonoBehaviour target, string methodName) { this.target = target; this.methodName = methodName; }

	public void Execute()
	{
		if (callback != null) callback();
		else if (target) target.SendMessage(methodName);
	}

	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		foreach (EventDelegate d in list.ToArray()) d.Execute();
	}

	public static void Set(List<EventDelegate> list, Callback callback) { list.Clear(); list.Add(new EventDelegate(callback)); }
	public static void Add(List<EventDelegate> list, Callback callback) { list.Add(new EventDelegate(callback)); }
	public static void Add(List<EventDelegate> list, EventDelegate d) { list.Add(d); }

	/// <summary>
	/// The delegate a copy gets: one on the copied target when the target (or the behaviour the callback is a
	/// method of) is part of what was copied, else this one.
	/// </summary>
	internal EventDelegate Remapped(Func<UnityEngine.Object, UnityEngine.Object> copyOf)
	{
		MonoBehaviour owner = target != null ? target : callback != null ? callback.Target as MonoBehaviour : null;
		MonoBehaviour copied = owner != null ? copyOf(owner) as MonoBehaviour : null;
		if (copied == null || copied == owner) return this;
		return new EventDelegate(copied, methodName ?? callback.Method.Name);
	}

	/// <summary>One argument of the named method; the value set here is passed on Execute.</summary>
	public class Parameter
	{
		object mValue;

		public System.Type expectedType;

		public object value
		{
			get { return mValue; }
			set { mValue = value; }
		}
	}

	Parameter[] mParameters;

	/// <summary>
	/// Built on first use from the target's method. Once built, Execute calls that method with the
	/// parameters' current values.
	/// </summary>
	public Parameter[] parameters
	{
		get
		{
			if (mParameters == null)
			{
				MethodInfo method = target == null ? null : target.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				ParameterInfo[] infos = method == null ? new ParameterInfo[0] : method.GetParameters();
				mParameters = infos.Select(p => new Parameter { expectedType = p.ParameterType }).ToArray();
				if (method != null)
				{
					callback = () => method.Invoke(target, mParameters.Select(p => p.value).ToArray());
				}
			}
			return mParameters;
		}
	}
}

public class UIButton : UIWidget
{
	public static UIButton current;

	public List<EventDelegate> onClick = new List<EventDelegate>();
	[SerializeField] bool mIsEnabled = true;

	public bool isEnabled { get { return mIsEnabled && enabled; } set { mIsEnabled = value; } }

	/// <summary>What the UI camera does when the player taps this button.</summary>
	protected virtual void OnClick()
	{
		if (!isEnabled) return;
		UIButton before = current;
		current = this;
		EventDelegate.Execute(onClick);
		current = before;
	}

	string mNormalSprite;

	public string normalSprite
	{
		get { return mNormalSprite; }
		set
		{
			mNormalSprite = value;
			UISprite sprite = GetComponent<UISprite>();
			if (sprite != null) sprite.spriteName = value;
		}
	}
}

public class UIInput : MonoBehaviour
{
	public static UIInput current;

	public UILabel label;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	[SerializeField] string mValue = "";

	public string value
	{
		get { return mValue; }
		set
		{
			if (mValue == (value ?? "")) return;
			mValue = value ?? "";
			if (label != null) label.text = mValue;
			UIInput before = current;
			current = this;
			EventDelegate.Execute(onChange);
			current = before;
		}
	}
}

public static class NGUITools
{
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = UnityEngine.Object.Instantiate(prefab);
		go.name = prefab.name;
		if (parent != null) go.transform.SetParent(parent.transform, false);
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = Vector3.one;
		return go;
	}

	/// <summary>As NGUI: a one-shot on the AudioSource of the active AudioListener's object; nothing without a clip, a volume or a listener.</summary>
	public static AudioSource PlaySound(AudioClip clip, float volume = 1f, float pitch = 1f)
	{
		AudioListener listener = clip != null && volume > 0.01f ? UnityEngine.Object.FindObjectOfType<AudioListener>() : null;
		if (listener == null || !listener.enabled) return null;
		AudioSource source = listener.GetComponent<AudioSource>();
		if (source == null) source = listener.gameObject.AddComponent<AudioSource>();
		source.pitch = pitch;
		source.PlayOneShot(clip, volume);
		return source;
	}

	public static T FindInParents<T>(GameObject go) where T : Component
	{
		return go == null ? null : go.GetComponentInParent<T>();
	}
}

/// <summary>The NGUI camera that sends taps to widgets; here the host sends them.</summary>
public class UICamera : MonoBehaviour
{
	public LayerMask eventReceiverMask = -1;
}
