// Stand-in for the Unity engine: Object with destroyed-equals-null, Instantiate as a deep copy, Destroy at frame end.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{

	public class Object
	{
		static int nextId = 1;
		int id = nextId++;
		internal bool destroyed;
		string objName = "";
		/// <summary>A component's name is its object's name.</summary>
		public virtual string name { get { return objName; } set { objName = value ?? ""; } }

		public override string ToString() { return name + " (" + GetType().Name + ")"; }
		public override bool Equals(object o) { return (o as Object) == this; }
		public override int GetHashCode() { return id; }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			if (IsNull(a)) return IsNull(b);
			return !IsNull(b) && ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }

		public static void Destroy(Object o) { Destroy(o, 0f); }
		public static void Destroy(Object o, float t)
		{
			if (IsNull(o)) return;
			if (t > 0f) EngineLoop.Later(t, () => Destroy(o));
			else EngineLoop.pendingDestroy.Add(o);
		}
		public static void DestroyImmediate(Object o) { DestroyImmediate(o, false); }
		/// <summary>
		/// allowAssets is ignored here; in Unity, passing false when the target is an asset refuses
		/// the destroy with an error.
		/// </summary>
		public static void DestroyImmediate(Object o, bool allowAssets) { if (!IsNull(o)) o.DestroyNow(); }
		internal virtual void DestroyNow() { destroyed = true; }
		/// <summary>
		/// The body is empty in this stub; Unity marks the object so it survives a scene load.
		/// </summary>
		public static void DontDestroyOnLoad(Object o) { }

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object FindObjectOfType(Type t)
		{
			foreach (GameObject go in GameObject.All())
				if (go.activeInHierarchy)
					foreach (Component c in go.components)
						if (t.IsInstanceOfType(c)) return c;
			return null;
		}

		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Instantiate((Object)original, parent, false); }
		public static T Instantiate<T>(T original, Transform parent, bool worldStays) where T : Object { return (T)Instantiate((Object)original, parent, worldStays); }
		public static T Instantiate<T>(T original, Vector3 pos, Quaternion rot) where T : Object
		{
			T o = Instantiate(original);
			Transform t = TransformOf(o);
			if (t != null) { t.position = pos; t.rotation = rot; }
			return o;
		}
		public static Object Instantiate(Object original) { return Instantiate(original, null, false); }
		public static Object Instantiate(Object original, Transform parent, bool worldStays)
		{
			if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject go = original as GameObject ?? (original as Component)?.gameObject;
			if (go == null)
			{
				Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
				CopyFields(original, copy, null);
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<Object, Object>();
			GameObject clone = go.CloneTree(map, parent, worldStays);
			foreach (var pair in map)
				if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map);
			clone.name = go.name + "(Clone)";
			clone.Activated(true);
			return original is GameObject ? clone : map[original];
		}

		static Transform TransformOf(Object o) { return (o as GameObject)?.transform ?? (o as Component)?.transform; }

		// Copies the fields the engine would serialize: every field of engine types, public or
		// [SerializeField] ones of the game's; references into the copied tree point at the copies.
		internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
		{
			for (Type t = src.GetType(); t != null && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
			{
				bool engine = t.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsDefined(typeof(NotCopiedAttribute), false)) continue;
					if (!engine && !f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
					object v;
					if (CopyValue(f.GetValue(src), map, engine, out v)) f.SetValue(dst, v);
				}
			}
		}

		// False where the engine would not serialize the value, so the copy keeps its own.
		static bool CopyValue(object v, Dictionary<Object, Object> map, bool engine, out object r)
		{
			r = v;
			if (v == null) return true;
			Object o = v as Object;
			if (o != null) { if (map != null && map.TryGetValue(o, out o)) r = o; return true; }
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType || v is Delegate) return true;
			if (v is Array)
			{
				Array a = (Array)v, b = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) { object e; CopyValue(a.GetValue(i), map, engine, out e); b.SetValue(e, i); }
				r = b;
				return true;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList b = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v) { object c; CopyValue(e, map, engine, out c); b.Add(c); }
				r = b;
				return true;
			}
			if (engine) return true;
			if (!t.IsDefined(typeof(SerializableAttribute), false)) return false;
			r = Activator.CreateInstance(t, true);
			CopyFields(v, r, map);
			return true;
		}
	}

	/// <summary>Marks a stand-in field that Instantiate leaves to the copy's own constructor.</summary>
	[AttributeUsage(AttributeTargets.Field)]
	internal class NotCopiedAttribute : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)]
	public class HideInInspector : Attribute { }
	/// <summary>
	/// Header, Range and Tooltip here discard their arguments and derive from Attribute. Unity's
	/// versions derive from PropertyAttribute and keep the values in readonly fields.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)]
	public class HeaderAttribute : Attribute { public HeaderAttribute(string h) { } }
	[AttributeUsage(AttributeTargets.Field)]
	public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
	[AttributeUsage(AttributeTargets.Field)]
	public class TooltipAttribute : Attribute { public TooltipAttribute(string t) { } }
	[AttributeUsage(AttributeTargets.Field)]
	public class PropertyAttribute : Attribute { }
	[AttributeUsage(AttributeTargets.Class)]
	public class ExecuteInEditMode : Attribute { }

	public class ScriptableObject : Object
	{
		/// <summary>
		/// Only the constructor runs in this stub; Unity's CreateInstance also calls the new
		/// object's Awake and OnEnable.
		/// </summary>
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)Activator.CreateInstance(typeof(T), true); }
	}
}
