// Stand-in for the Unity engine: the frame loop that the host (player, tests) runs, and Time.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// The engine's player loop, run by the host: each frame (lasting in real time while WWW requests are in
	/// flight, until one finishes or the frame's time has passed) advances Time, then runs Start for new
	/// behaviours, Update, Invoke timers, coroutines, LateUpdate, the UI mesh rebuild of dirty graphics, OnGUI,
	/// end-of-frame coroutines, and destroys what Destroy asked for.
	/// </summary>
	public static class EngineLoop
	{
		static readonly List<Behaviour> behaviours = new List<Behaviour>();
		internal static readonly List<Object> pendingDestroy = new List<Object>();
		static readonly List<KeyValuePair<float, Action>> later = new List<KeyValuePair<float, Action>>();
		static readonly List<Action> queued = new List<Action>();
		public static float DefaultDeltaTime = 1f / 30f;

		internal static void Register(Behaviour b) { behaviours.Add(b); }
		internal static void Unregister(Behaviour b) { behaviours.Remove(b); }
		internal static void Later(float t, Action a) { later.Add(new KeyValuePair<float, Action>(Time.time + t, a)); }

		/// <summary>Runs an action on the main thread at the next frame (for work finished on other threads).</summary>
		public static void Post(Action a) { lock (queued) queued.Add(a); }

		/// <summary>Clears the scene and time: every object is destroyed without messages.</summary>
		public static void Reset()
		{
			foreach (GameObject g in GameObject.roots.ToArray()) { g.destroyed = true; foreach (Component c in g.components) c.destroyed = true; }
			GameObject.roots.Clear();
			behaviours.Clear();
			pendingDestroy.Clear();
			UnityEngine.UI.Graphic.dirty.Clear();
			later.Clear();
			lock (queued) queued.Clear();
			Time.Reset();
			Application.quitRequested = false;
		}

		public static void Step() { Step(DefaultDeltaTime); }
		public static void Step(float dt)
		{
			WWW.AwaitInFlight(dt);
			Time.Advance(dt);
			Action[] posted;
			lock (queued) { posted = queued.ToArray(); queued.Clear(); }
			foreach (Action a in posted) Guard(a);
			foreach (var p in later.Where(p => p.Key <= Time.time).ToArray()) { later.Remove(p); Guard(p.Value); }
			Each(b => { if (!b.started) { b.started = true; Messages.Call(b, "Start", null, false); } });
			Each(b => Messages.Call(b, "Update", null, false));
			Each(b => b.RunInvokes());
			Each(b => b.RunCoroutines(false), true);
			Each(b => Messages.Call(b, "LateUpdate", null, false));
			UnityEngine.UI.Graphic.RebuildDirty();
			Each(b => Messages.Call(b, "OnGUI", null, false));
			Each(b => b.RunCoroutines(true), true);
			while (pendingDestroy.Count > 0)
			{
				Object[] list = pendingDestroy.ToArray();
				pendingDestroy.Clear();
				foreach (Object o in list) o.DestroyNow();
			}
		}

		static void Guard(Action a) { try { a(); } catch (Exception e) { Debug.LogException(e); } }

		// Messages go to enabled behaviours on active objects; coroutines run while the object is active.
		static void Each(Action<MonoBehaviour> a, bool coroutines = false)
		{
			foreach (Behaviour b in behaviours.ToArray())
			{
				MonoBehaviour m = b as MonoBehaviour;
				if (m != null && !m.destroyed && (coroutines ? m.gameObject.activeInHierarchy : m.isActiveAndEnabled)) a(m);
			}
		}

		public static void Run(int frames) { Run(frames, DefaultDeltaTime); }
		public static void Run(int frames, float dt) { for (int i = 0; i < frames && !Application.quitRequested; i++) Step(dt); }

		/// <summary>Runs frames until the condition holds, Application.Quit, or maxFrames; true when the condition held.</summary>
		public static bool RunUntil(Func<bool> condition, int maxFrames, float dt = -1f)
		{
			for (int i = 0; i < maxFrames; i++)
			{
				if (condition()) return true;
				if (Application.quitRequested) return false;
				Step(dt > 0 ? dt : DefaultDeltaTime);
			}
			return condition();
		}

		/// <summary>Runs frames for that many game seconds or until Application.Quit.</summary>
		public static void RunFor(float seconds, float dt = -1f)
		{
			float end = Time.time + seconds;
			while (Time.time < end && !Application.quitRequested) Step(dt > 0 ? dt : DefaultDeltaTime);
		}

		internal static void Quit()
		{
			Each(b => Messages.Call(b, "OnApplicationQuit", null, false));
		}
	}

	public static class Time
	{
		static readonly System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float timeScale = 1f;
		public static int frameCount { get; private set; }
		public static float realtimeSinceStartup { get { return (float)clock.Elapsed.TotalSeconds; } }

		internal static void Advance(float dt)
		{
			unscaledDeltaTime = dt;
			unscaledTime += dt;
			deltaTime = dt * timeScale;
			time += deltaTime;
			frameCount++;
		}
		internal static void Reset() { time = deltaTime = unscaledTime = unscaledDeltaTime = 0f; frameCount = 0; timeScale = 1f; }
	}
}
