// Stand-in for the Unity engine: MonoBehaviour with coroutines and Invoke, and the yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public virtual void Reset() { }
	}
	public class WaitForSecondsRealtime : CustomYieldInstruction
	{
		float until;
		public WaitForSecondsRealtime(float time) { until = Time.realtimeSinceStartup + time; }
		public override bool keepWaiting { get { return Time.realtimeSinceStartup < until; } }
	}
	public sealed class WaitUntil : CustomYieldInstruction
	{
		Func<bool> cond;
		public WaitUntil(Func<bool> cond) { this.cond = cond; }
		public override bool keepWaiting { get { return !cond(); } }
	}
	public sealed class WaitWhile : CustomYieldInstruction
	{
		Func<bool> cond;
		public WaitWhile(Func<bool> cond) { this.cond = cond; }
		public override bool keepWaiting { get { return cond(); } }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal MonoBehaviour owner;
		internal string method;
		internal object wait;
		internal float waitUntil;
		internal bool done;

		// Runs until the next yield that has to wait; false once finished.
		internal bool Step(bool endOfFrame)
		{
			if (done) return false;
			if (!Ready(endOfFrame)) return true;
			wait = null;
			while (stack.Count > 0)
			{
				IEnumerator e = stack.Peek();
				bool more;
				try { more = e.MoveNext(); }
				catch (Exception ex) { Debug.LogException(ex); done = true; return false; }
				if (done) return false;
				if (!more) { stack.Pop(); continue; }
				object y = e.Current;
				if (y is IEnumerator && !(y is CustomYieldInstruction)) { stack.Push((IEnumerator)y); continue; }
				wait = y ?? this;
				if (y is WaitForSeconds) waitUntil = Time.time + ((WaitForSeconds)y).seconds;
				return true;
			}
			done = true;
			return false;
		}

		bool Ready(bool endOfFrame)
		{
			if (wait == null) return true;
			if (wait is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame) return false;
			// WaitForFixedUpdate resumes on the next step that is not end-of-frame, the same as
			// yield return null; in Unity it waits for the next physics step.
			if (wait == this || wait is WaitForFixedUpdate) return true;
			if (wait is WaitForSeconds) return Time.time >= waitUntil;
			if (wait is Coroutine) return ((Coroutine)wait).done;
			if (wait is CustomYieldInstruction) return !((CustomYieldInstruction)wait).keepWaiting;
			if (wait is AsyncOperation) return ((AsyncOperation)wait).isDone;
			return true;
		}
	}

	public class MonoBehaviour : Behaviour
	{
		[NotCopied] internal bool started;
		[NotCopied] internal readonly List<Coroutine> routines = new List<Coroutine>();
		[NotCopied] internal readonly List<KeyValuePair<string, float[]>> invokes = new List<KeyValuePair<string, float[]>>();

		public static void print(object message) { Debug.Log(message); }

		public Coroutine StartCoroutine(IEnumerator routine) { return Begin(routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			var ms = Messages.Find(GetType(), methodName);
			if (ms.Length == 0) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			object r = ms[0].Invoke(this, ms[0].GetParameters().Length == 0 ? null : new object[] { value });
			return Begin((IEnumerator)r, methodName);
		}
		Coroutine Begin(IEnumerator routine, string method)
		{
			if (routine == null) throw new ArgumentNullException("routine");
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { owner = this, method = method };
			c.stack.Push(routine);
			routines.Add(c);
			if (!c.Step(false)) routines.Remove(c);
			return c;
		}
		public void StopCoroutine(Coroutine c) { if (c != null) { c.done = true; routines.Remove(c); } }
		public void StopCoroutine(IEnumerator routine) { foreach (Coroutine c in routines.ToArray()) if (c.stack.Contains(routine)) StopCoroutine(c); }
		public void StopCoroutine(string methodName) { foreach (Coroutine c in routines.ToArray()) if (c.method == methodName) StopCoroutine(c); }
		public void StopAllCoroutines() { foreach (Coroutine c in routines.ToArray()) StopCoroutine(c); }

		// Each entry holds the time it is due and its repeat rate (negative: once).
		public void Invoke(string methodName, float time) { invokes.Add(new KeyValuePair<string, float[]>(methodName, new[] { Time.time + time, -1f })); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { invokes.Add(new KeyValuePair<string, float[]>(methodName, new[] { Time.time + time, repeatRate })); }
		public void CancelInvoke() { invokes.Clear(); }
		public void CancelInvoke(string methodName) { invokes.RemoveAll(p => p.Key == methodName); }
		public bool IsInvoking() { return invokes.Count > 0; }
		public bool IsInvoking(string methodName) { return invokes.Exists(p => p.Key == methodName); }

		internal override void OnDisableInternal() { if (!gameObject.activeInHierarchy || destroyed) StopAllCoroutines(); }

		internal void RunInvokes()
		{
			foreach (var p in invokes.ToArray())
			{
				if (Time.time < p.Value[0] || !invokes.Contains(p)) continue;
				if (p.Value[1] < 0f) invokes.Remove(p); else p.Value[0] += Math.Max(p.Value[1], 1e-4f);
				Messages.Call(this, p.Key, null, false);
			}
		}
		internal void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine c in routines.ToArray())
				if (!c.Step(endOfFrame)) routines.Remove(c);
		}
	}
}
