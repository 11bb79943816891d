// Stand-in for the Unity engine: GameObject, Component and Behaviour with active state, components and messages.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// GameObjects sit in a static roots list, keep their Transform among their components, and
	/// form trees through those Transforms, so activity in the hierarchy follows the parents, while
	/// a prefab loaded from a bundle never counts as active there. Adding a behaviour or changing
	/// activity goes through Refresh, which, the first time the object is active, registers the
	/// behaviour with EngineLoop and sends Awake, then OnEnable or OnDisable whenever the wanted
	/// state flips. Messages looks up methods of a given name by reflection on the type and its
	/// bases below MonoBehaviour, caches them, picks an overload that fits the argument, and starts
	/// a coroutine when the call returns an enumerator. CloneTree builds copies while they are
	/// inactive and records each original against its copy in a map. DestroyNow removes children
	/// first, then components, then detaches the object.
	/// </summary>
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	public sealed class GameObject : Object
	{
		internal static readonly List<GameObject> roots = new List<GameObject>();
		internal readonly List<Component> components = new List<Component>();
		bool active = true;
		Transform trans;
		/// <summary>
		/// Any string is accepted as a tag in this stub, whereas Unity throws when a tag that is
		/// not defined in the project is set.
		/// </summary>
		public string tag = "Untagged";
		/// <summary>
		/// Any int is accepted here, whereas Unity requires a layer in the range 0 to 31 and
		/// reports an error for other values.
		/// </summary>
		public int layer;
		// A prefab loaded from an AssetBundle: active itself but outside the scene, like the engine's assets.
		internal bool isAsset;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name, params Type[] types)
		{
			this.name = name;
			trans = new Transform();
			trans.go = this;
			components.Add(trans);
			roots.Add(this);
			foreach (Type t in types) AddComponent(t);
		}
		internal GameObject(string name, Transform t)
		{
			this.name = name;
			trans = t;
			t.go = this;
			components.Add(t);
		}

		public Transform transform { get { return trans; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && !destroyed && !isAsset && (trans.parent == null || trans.parent.gameObject.activeInHierarchy); } }
		public bool CompareTag(string t) { return tag == t; }

		public void SetActive(bool value)
		{
			if (active == value) return;
			active = value;
			Activated(value);
		}

		// Runs Awake, OnEnable or OnDisable on this tree's behaviours as their state now says.
		internal void Activated(bool on)
		{
			foreach (Component c in components.ToArray())
				if (c is Behaviour) ((Behaviour)c).Refresh();
			if (on && !activeInHierarchy) return;
			for (int i = 0; i < trans.childCount; i++) trans.GetChild(i).gameObject.Activated(on);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			if (type == typeof(Transform)) return trans;
			if (type == typeof(RectTransform) && trans is RectTransform) return trans;
			Component c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			if (c is RectTransform)
			{
				((RectTransform)c).Take(trans);
				components[components.IndexOf(trans)] = c;
				trans = (Transform)c;
				return c;
			}
			components.Add(c);
			if (c is Behaviour) ((Behaviour)c).Added();
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type t)
		{
			foreach (Component c in components) if (!c.destroyed && t.IsInstanceOfType(c)) return c;
			return null;
		}
		public Component GetComponent(string typeName)
		{
			foreach (Component c in components) if (!c.destroyed && c.GetType().Name == typeName) return c;
			return null;
		}
		public T[] GetComponents<T>() { return components.Where(c => !c.destroyed && c is T).Cast<T>().ToArray(); }
		public Component[] GetComponents(Type t) { return components.Where(c => !c.destroyed && t.IsInstanceOfType(c)).ToArray(); }
		public void GetComponents<T>(List<T> result) { result.Clear(); result.AddRange(GetComponents<T>()); }

		IEnumerable<GameObject> Tree(bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) yield break;
			yield return this;
			for (int i = 0; i < trans.childCount; i++)
				foreach (GameObject g in trans.GetChild(i).gameObject.Tree(includeInactive)) yield return g;
		}
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return Tree(includeInactive).SelectMany(g => g.GetComponents<T>()).ToArray(); }
		public Component[] GetComponentsInChildren(Type t, bool includeInactive = false) { return Tree(includeInactive).SelectMany(g => g.GetComponents(t)).ToArray(); }
		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
		public Component GetComponentInChildren(Type t, bool includeInactive = false) { return GetComponentsInChildren(t, includeInactive).FirstOrDefault(); }
		public T GetComponentInParent<T>() { return GetComponentsInParent<T>(false).FirstOrDefault(); }
		public T[] GetComponentsInParent<T>(bool includeInactive = false)
		{
			var list = new List<T>();
			for (Transform t = trans; t != null; t = t.parent)
				if (includeInactive || t.gameObject.activeInHierarchy) list.AddRange(t.gameObject.GetComponents<T>());
			return list.ToArray();
		}

		public void SendMessage(string method) { SendMessage(method, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string method, object value) { SendMessage(method, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string method, SendMessageOptions options) { SendMessage(method, null, options); }
		public void SendMessage(string method, object value, SendMessageOptions options)
		{
			bool found = false;
			foreach (Component c in components.ToArray())
				if (c is MonoBehaviour && !c.destroyed) found |= Messages.Call(c, method, value, true);
			if (!found && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + method + " has no receiver!");
		}
		public void BroadcastMessage(string method) { BroadcastMessage(method, null, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string method, object value) { BroadcastMessage(method, value, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string method, object value, SendMessageOptions options)
		{
			foreach (GameObject g in Tree(false).ToArray()) g.SendMessage(method, value, SendMessageOptions.DontRequireReceiver);
		}

		internal static IEnumerable<GameObject> All() { return roots.ToArray().SelectMany(r => r.Tree(true)); }

		/// <summary>
		/// An active object by name; a name holding '/' is a path whose first part may sit anywhere,
		/// or only at the top when it starts with '/'.
		/// </summary>
		public static GameObject Find(string name)
		{
			if (!name.Contains("/"))
				return All().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
			bool top = name.StartsWith("/");
			string path = name.TrimStart('/');
			int i = path.IndexOf('/');
			string first = path.Substring(0, i), rest = path.Substring(i + 1);
			foreach (GameObject g in (top ? roots.ToArray() : All()))
			{
				if (g.name != first || !g.activeInHierarchy) continue;
				Transform t = g.transform.Find(rest);
				if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
			}
			return null;
		}
		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
		public static GameObject FindGameObjectWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }
		public static GameObject[] FindGameObjectsWithTag(string tag) { return All().Where(g => g.tag == tag && g.activeInHierarchy).ToArray(); }
		// Builds the copy inactive, so no message runs before Instantiate has copied the fields.
		internal GameObject CloneTree(Dictionary<Object, Object> map, Transform parent, bool worldStays)
		{
			Transform t = (Transform)Activator.CreateInstance(trans.GetType(), true);
			GameObject g = new GameObject(name, t);
			g.active = false;
			g.tag = tag;
			g.layer = layer;
			t.CopyLocal(trans);
			map[this] = g;
			map[trans] = t;
			if (parent != null) t.SetParent(parent, worldStays); else roots.Add(g);
			foreach (Component c in components)
			{
				if (c is Transform || c.destroyed) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.go = g;
				if (c is Behaviour) ((Behaviour)n).on = ((Behaviour)c).on;
				g.components.Add(n);
				map[c] = n;
			}
			for (int i = 0; i < trans.childCount; i++) trans.GetChild(i).gameObject.CloneTree(map, t, false);
			g.active = active;
			return g;
		}

		internal override void DestroyNow()
		{
			if (destroyed) return;
			for (int i = trans.childCount - 1; i >= 0; i--) trans.GetChild(i).gameObject.DestroyNow();
			foreach (Component c in components.ToArray()) if (!(c is Transform)) c.DestroyNow();
			trans.Detach();
			roots.Remove(this);
			destroyed = true;
			trans.destroyed = true;
		}
	}

	public class Component : Object
	{
		internal GameObject go;
		public override string name { get { return go != null ? go.name : base.name; } set { if (go != null) go.name = value; else base.name = value; } }
		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go == null ? null : go.transform; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }
		public bool CompareTag(string t) { return go.tag == t; }
		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public Component GetComponent(Type t) { return go.GetComponent(t); }
		public Component GetComponent(string t) { return go.GetComponent(t); }
		public T[] GetComponents<T>() { return go.GetComponents<T>(); }
		public Component[] GetComponents(Type t) { return go.GetComponents(t); }
		public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive) { return go.GetComponentInChildren<T>(includeInactive); }
		public Component GetComponentInChildren(Type t) { return go.GetComponentInChildren(t); }
		public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return go.GetComponentsInChildren<T>(includeInactive); }
		public Component[] GetComponentsInChildren(Type t, bool includeInactive = false) { return go.GetComponentsInChildren(t, includeInactive); }
		public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(); }
		public T[] GetComponentsInParent<T>(bool includeInactive = false) { return go.GetComponentsInParent<T>(includeInactive); }
		public void SendMessage(string method) { go.SendMessage(method); }
		public void SendMessage(string method, object value) { go.SendMessage(method, value); }
		public void SendMessage(string method, object value, SendMessageOptions options) { go.SendMessage(method, value, options); }
		public void BroadcastMessage(string method) { go.BroadcastMessage(method); }
		public void BroadcastMessage(string method, object value, SendMessageOptions options = SendMessageOptions.RequireReceiver) { go.BroadcastMessage(method, value, options); }

		internal override void DestroyNow()
		{
			if (destroyed) return;
			// Destroying a Transform here destroys its whole GameObject, whereas Unity refuses to
			// destroy a Transform component and logs an error saying to destroy the GameObject
			// instead.
			if (this is Transform) { go.DestroyNow(); return; }
			if (this is Behaviour) ((Behaviour)this).Gone();
			destroyed = true;
			go.components.Remove(this);
		}
	}

	public class Behaviour : Component
	{
		internal bool on = true;
		[NotCopied] internal bool awoken;
		[NotCopied] internal bool enabledState;
		public bool enabled { get { return on; } set { if (on == value) return; on = value; Refresh(); } }
		public bool isActiveAndEnabled { get { return on && go != null && go.activeInHierarchy && !destroyed; } }

		internal virtual void Added() { Refresh(); }
		internal void Refresh()
		{
			if (destroyed || go == null) return;
			if (!go.activeInHierarchy && !enabledState) return;
			if (!awoken && go.activeInHierarchy)
			{
				awoken = true;
				EngineLoop.Register(this);
				Messages.Call(this, "Awake", null, false);
			}
			bool want = isActiveAndEnabled;
			if (want == enabledState) return;
			enabledState = want;
			if (want) { OnEnableInternal(); Messages.Call(this, "OnEnable", null, false); }
			else { OnDisableInternal(); Messages.Call(this, "OnDisable", null, false); }
		}
		internal virtual void OnEnableInternal() { }
		internal virtual void OnDisableInternal() { }
		internal void Gone()
		{
			if (enabledState) { enabledState = false; OnDisableInternal(); Messages.Call(this, "OnDisable", null, false); }
			if (awoken) Messages.Call(this, "OnDestroy", null, false);
			EngineLoop.Unregister(this);
		}
	}

	/// <summary>Calls engine messages and SendMessage targets by reflection, whatever their access.</summary>
	internal static class Messages
	{
		static readonly Dictionary<(Type, string), MethodInfo[]> cache = new Dictionary<(Type, string), MethodInfo[]>();

		internal static MethodInfo[] Find(Type type, string name)
		{
			MethodInfo[] found;
			if (cache.TryGetValue((type, name), out found)) return found;
			var list = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length <= 1 && !list.Any(o => o.GetBaseDefinition() == m.GetBaseDefinition())) list.Add(m);
			return cache[(type, name)] = list.ToArray();
		}

		/// <summary>True when a method of that name was found; an exception in it is logged.</summary>
		internal static bool Call(object target, string name, object value, bool withValue)
		{
			MethodInfo[] ms = Find(target.GetType(), name);
			if (ms.Length == 0 || !(target is MonoBehaviour)) return ms.Length > 0;
			MethodInfo m = ms.FirstOrDefault(x => x.GetParameters().Length == 1 && (value == null || x.GetParameters()[0].ParameterType.IsInstanceOfType(value)))
				?? ms.FirstOrDefault(x => x.GetParameters().Length == 0) ?? ms[0];
			object[] args = m.GetParameters().Length == 0 ? null : new object[] { value };
			try
			{
				object r = m.Invoke(target, args);
				if (r is System.Collections.IEnumerator && target is MonoBehaviour) ((MonoBehaviour)target).StartCoroutine((System.Collections.IEnumerator)r);
			}
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			catch (ArgumentException e) { Debug.LogException(e); }
			return true;
		}
	}
}
