// Stand-in for how Unity serializes an NGUI EventDelegate: as its target behaviour and method name, so that a copy
// made by Instantiate calls the copied target.
using System;
using UnityEngine;

public partial class EventDelegate
{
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
}
