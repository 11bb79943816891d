// Plain stand-in for the Unity engine's Android bridge (UnityEngine.AndroidJavaObject / AndroidJavaClass); it lives
// here because the engine stand-in lacks it. No Java VM: every call is recorded in AndroidJavaObject.Calls as
// "Class.Kind name args" (Kind: new, Call, CallStatic, Get, GetStatic); Call<T>/CallStatic<T>/Get<T>/GetStatic<T>
// answer Answers[method or field name] if a test set one (converted to T), else default(T).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class AndroidJavaObject
	{
		public static readonly List<string> Calls = new List<string>();
		public static readonly Dictionary<string, object> Answers = new Dictionary<string, object>();

		public string ClassName { get; }

		public AndroidJavaObject(string className, params object[] args)
		{
			ClassName = className;
			Record("new", null, args);
		}

		public override string ToString() => ClassName;

		protected void Record(string kind, string name, object[] args)
		{
			IEnumerable<object> all = (args ?? new object[0]).Select(a => (object)(a?.ToString() ?? "null"));
			if (name != null) all = new object[] { name }.Concat(all);
			string line = ClassName + "." + kind + (all.Any() ? " " + string.Join(", ", all) : "");
			lock (Calls) Calls.Add(line);
		}

		protected static T Answer<T>(string name)
		{
			object v;
			lock (Answers) if (!Answers.TryGetValue(name, out v)) return default(T);
			if (v == null || v is T) return (T)v;
			return (T)Convert.ChangeType(v, typeof(T));
		}

		public void Call(string methodName, params object[] args) { Record("Call", methodName, args); }
		public T Call<T>(string methodName, params object[] args) { Record("Call", methodName, args); return Answer<T>(methodName); }
		public void CallStatic(string methodName, params object[] args) { Record("CallStatic", methodName, args); }
		public T CallStatic<T>(string methodName, params object[] args) { Record("CallStatic", methodName, args); return Answer<T>(methodName); }
		public T Get<T>(string fieldName) { Record("Get", fieldName, null); return Answer<T>(fieldName); }
		public T GetStatic<T>(string fieldName) { Record("GetStatic", fieldName, null); return Answer<T>(fieldName); }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
