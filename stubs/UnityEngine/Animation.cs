// Stand-in for Unity's animation: nothing moves; an Animator remembers its state and parameters, and raises
// the events of the clip it plays once the clip has played up to them.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AnimationClip : Object
	{
		public float length { get; set; }

		public AnimationEvent[] events { get; set; } = new AnimationEvent[0];
	}

	/// <summary>A clip's event: the method called on the animated object at a time of the clip.</summary>
	public class AnimationEvent
	{
		public string functionName;
		public float time;
	}

	/// <summary>The legacy animation component: remembers the clip it plays.</summary>
	public class Animation : Behaviour
	{
		public AnimationClip clip;
		public bool isPlaying { get; private set; }

		public bool Play(string name)
		{
			isPlaying = true;
			return true;
		}
	}

	public class RuntimeAnimatorController : Object
	{
		/// <summary>The clips of the controller's states; a state plays the clip of its name.</summary>
		public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
	}

	public class AnimatorOverrideController : RuntimeAnimatorController
	{
		readonly Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();

		public AnimationClip this[string name]
		{
			get { return clips.TryGetValue(name, out AnimationClip clip) ? clip : null; }
			set { clips[name] = value; }
		}
	}

	public struct AnimatorStateInfo
	{
		internal string state;
		public float normalizedTime { get; internal set; }
		public bool IsName(string name) { return state == name; }
	}

	public class Animator : Behaviour
	{
		readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
		string state = "";
		float stateStart;
		AnimationClip clip;
		int eventsRaised;

		public RuntimeAnimatorController runtimeAnimatorController { get; set; }

		public void SetBool(string name, bool value) { bools[name] = value; }

		public void Play(string stateName, int layer = -1)
		{
			state = stateName;
			stateStart = Time.time;
			clip = runtimeAnimatorController == null ? null : System.Array.Find(runtimeAnimatorController.animationClips, c => c.name == stateName);
			eventsRaised = 0;
		}

		/// <summary>Whether an event of the playing clip is still to come (the host waits for it).</summary>
		internal bool EventsPending { get { return clip != null && eventsRaised < clip.events.Length && isActiveAndEnabled; } }

		/// <summary>Each event of the playing clip is sent to the object once the clip has played up to its time.</summary>
		void Update()
		{
			while (clip != null && eventsRaised < clip.events.Length && Time.time - stateStart >= clip.events[eventsRaised].time)
				gameObject.SendMessage(clip.events[eventsRaised++].functionName, null, SendMessageOptions.DontRequireReceiver);
		}

		public void Rebind() { state = ""; bools.Clear(); }

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer)
		{
			return new AnimatorStateInfo { state = state, normalizedTime = Time.time - stateStart };
		}

		public void Stop()
		{
			state = "";
			clip = null;
		}
	
	}
}
