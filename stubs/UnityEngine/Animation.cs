// Stand-in for Unity's animation: nothing moves; an Animator remembers its state and parameters.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AnimationClip : Object
	{
		public float length { get; set; }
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

		public RuntimeAnimatorController runtimeAnimatorController { get; set; }

		public void SetBool(string name, bool value) { bools[name] = value; }

		public void Play(string stateName, int layer = -1)
		{
			state = stateName;
			stateStart = Time.time;
		}

		public void Rebind() { state = ""; bools.Clear(); }

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer)
		{
			return new AnimatorStateInfo { state = state, normalizedTime = Time.time - stateStart };
		}

		public void Stop()
		{
			state = "";
		}
	
	}
}
