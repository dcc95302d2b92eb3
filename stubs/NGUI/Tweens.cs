// Stand-in for NGUI's tweens: they interpolate over frames and call their finish callbacks.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Method { Linear, EaseIn, EaseOut, EaseInOut, BounceIn, BounceOut }
	public enum Style { Once, Loop, PingPong }

	public static UITweener current;

	public Method method = Method.Linear;
	public Style style = Style.Once;
	public float delay;
	public float duration = 1f;
	public bool ignoreTimeScale = true;
	public int tweenGroup;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	float factor;
	float amountPerDelta = 1f;
	float startTime = -1f;

	float Now { get { return ignoreTimeScale ? Time.unscaledTime : Time.time; } }

	protected virtual void Start() { Update(); }

	protected virtual void Update()
	{
		if (startTime < 0f) startTime = Now + delay;
		if (Now < startTime) return;
		float step = duration > 0f ? (ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime) / duration : 1000f;
		factor += amountPerDelta * step;
		if (style == Style.Loop && factor > 1f) factor -= Mathf.Floor(factor);
		else if (style == Style.PingPong && (factor > 1f || factor < 0f))
		{
			factor = Mathf.Clamp01(factor);
			amountPerDelta = -amountPerDelta;
		}
		if (style == Style.Once && (duration == 0f || factor > 1f || factor < 0f))
		{
			factor = Mathf.Clamp01(factor);
			Sample(factor, true);
			enabled = false;
			UITweener before = current;
			current = this;
			EventDelegate.Execute(onFinished);
			current = before;
			return;
		}
		Sample(factor, false);
	}

	public void Sample(float f, bool isFinished)
	{
		float val = Mathf.Clamp01(f);
		// EaseIn, EaseOut and EaseInOut use quadratic curves here where NGUI uses sine-based ones,
		// and BounceIn and BounceOut leave the value linear, unlike NGUI, which bounces; NGUI's
		// animationCurve step has no counterpart here.
		if (method == Method.EaseIn) val = val * val;
		else if (method == Method.EaseOut) val = 1f - (1f - val) * (1f - val);
		else if (method == Method.EaseInOut) val = val < 0.5f ? 2f * val * val : 1f - 2f * (1f - val) * (1f - val);
		OnUpdate(val, isFinished);
	}

	protected abstract void OnUpdate(float factor, bool isFinished);

	public void PlayForward() { Play(true); }

	public void Play(bool forward)
	{
		amountPerDelta = forward ? Mathf.Abs(amountPerDelta) : -Mathf.Abs(amountPerDelta);
		enabled = true;
		Update();
	}

	public void ResetToBeginning()
	{
		startTime = -1f;
		factor = amountPerDelta < 0f ? 1f : 0f;
		Sample(factor, false);
	}

	public void SetOnFinished(EventDelegate.Callback del) { EventDelegate.Set(onFinished, del); }

	public static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>() ?? go.AddComponent<T>();
		comp.style = Style.Once;
		comp.duration = duration;
		comp.factor = 0f;
		comp.amountPerDelta = Mathf.Abs(comp.amountPerDelta);
		comp.startTime = -1f;
		comp.onFinished.Clear();
		comp.enabled = true;
		return comp;
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	public Vector3 value { get { return transform.localScale; } set { transform.localScale = value; } }

	protected override void OnUpdate(float f, bool isFinished) { value = Vector3.Lerp(from, to, f); }

	public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
	{
		TweenScale comp = Begin<TweenScale>(go, duration);
		comp.from = comp.value;
		comp.to = scale;
		return comp;
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	public Vector3 value { get { return transform.localPosition; } set { transform.localPosition = value; } }

	protected override void OnUpdate(float f, bool isFinished) { value = Vector3.Lerp(from, to, f); }

	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
	{
		TweenPosition comp = Begin<TweenPosition>(go, duration);
		comp.from = comp.value;
		comp.to = pos;
		return comp;
	}
}

public class TweenTransform : UITweener
{
	public Transform from;
	public Transform to;

	protected override void OnUpdate(float f, bool isFinished)
	{
		if (to == null) return;
		Vector3 start = from != null && from != transform ? from.localPosition : startPos;
		transform.localPosition = Vector3.Lerp(start, to.localPosition, f);
		transform.localScale = Vector3.Lerp(from != null && from != transform ? from.localScale : startScale, to.localScale, f);
	}

	Vector3 startPos, startScale;

	protected override void Start()
	{
		startPos = transform.localPosition;
		startScale = transform.localScale;
		base.Start();
	}
}

public class TweenRotation : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float f, bool isFinished) { transform.localEulerAngles = Vector3.Lerp(from, to, f); }

	public static TweenRotation Begin(GameObject go, float duration, Quaternion rot)
	{
		TweenRotation comp = Begin<TweenRotation>(go, duration);
		comp.from = go.transform.localEulerAngles;
		comp.to = rot.eulerAngles;
		return comp;
	}
}

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	public float value
	{
		get { UIRect r = GetComponent<UIRect>(); return r != null ? r.alpha : 1f; }
		set { UIRect r = GetComponent<UIRect>(); if (r != null) r.alpha = value; }
	}

	protected override void OnUpdate(float f, bool isFinished) { value = Mathf.Lerp(from, to, f); }

	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha comp = Begin<TweenAlpha>(go, duration);
		comp.from = comp.value;
		comp.to = alpha;
		return comp;
	}
}
