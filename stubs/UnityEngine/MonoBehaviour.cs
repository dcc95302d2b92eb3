// Stand-in for UnityEngine.MonoBehaviour and Coroutine: coroutines, Invoke by name, messages.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			// There is no activity check here: Unity refuses to start a coroutine on an inactive
			// object and logs an error, but this stub starts it.
			var co = new Coroutine(this, routine);
			EngineLoop.coroutines.Add(co);
			co.Step();
			return co;
		}

		public Coroutine StartCoroutine(string method, object value = null)
		{
			object result = value == null ? Lifecycle.Call(this, method) : Lifecycle.Call(this, method, value);
			return result as Coroutine;
		}

		public void StopCoroutine(Coroutine routine)
		{
			if (routine != null) routine.finished = routine.stopped = true;
		}

		public void StopCoroutine(IEnumerator routine)
		{
			foreach (Coroutine co in EngineLoop.coroutines.Where(c => c.owner == this && c.Runs(routine))) co.finished = co.stopped = true;
		}

		public void StopCoroutine(string method)
		{
			foreach (Coroutine co in EngineLoop.coroutines.Where(c => c.owner == this && c.method == method)) co.finished = co.stopped = true;
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine co in EngineLoop.coroutines.Where(c => c.owner == this)) co.finished = co.stopped = true;
		}

		public void Invoke(string method, float time)
		{
			EngineLoop.delayed.Add(new EngineLoop.Delayed { time = Time.time + time, owner = this, method = method, action = () => Lifecycle.Call(this, method) });
		}

		public void CancelInvoke() { EngineLoop.delayed.RemoveAll(d => d.owner == this); }
		public void CancelInvoke(string method) { EngineLoop.delayed.RemoveAll(d => d.owner == this && d.method == method); }
	}

	/// <summary>A running coroutine: a stack of enumerators stepped once a frame by the engine loop.</summary>
	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly string method;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		object waitingFor;
		float waitUntil;
		internal bool finished;
		/// <summary>Stopped by StopCoroutine: as in Unity, a coroutine waiting on it is never resumed.</summary>
		internal bool stopped;
		internal int lastFrame = -1;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			method = routine.GetType().Name;
			stack.Push(routine);
		}

		internal bool Runs(IEnumerator routine) { return stack.Contains(routine); }

		/// <summary>Whether a routine that the given class declares is on the stack.</summary>
		internal bool Runs(System.Type declaringType) { return stack.Any(routine => routine.GetType().DeclaringType == declaringType); }

		bool Waiting()
		{
			switch (waitingFor)
			{
				case null: return false;
				case WaitForSeconds _: return Time.time < waitUntil;
				case Coroutine co: return !co.finished || co.stopped;
				case AsyncOperation op: return !op.isDone;
				// Any other yielded value resumes on the next step, a CustomYieldInstruction such
				// as WWW among them, whereas Unity holds a CustomYieldInstruction until
				// keepWaiting is false.
				default: return false;
			}
		}

		/// <summary>Runs the coroutine to its next yield; a yielded enumerator runs nested at once.</summary>
		internal void Step()
		{
			if (finished || Waiting()) return;
			lastFrame = Time.frameCount;
			waitingFor = null;
			while (stack.Count > 0)
			{
				if (!owner || finished) { finished = true; return; }
				IEnumerator top = stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (System.Exception e)
				{
					Debug.LogException(e);
					finished = true;
					return;
				}
				if (!more) { stack.Pop(); continue; }
				object current = top.Current;
				if (current is IEnumerator nested) { stack.Push(nested); continue; }
				if (current is WaitForSeconds w) waitUntil = Time.time + w.seconds;
				waitingFor = current;
				return;
			}
			finished = true;
		}
	}
}
