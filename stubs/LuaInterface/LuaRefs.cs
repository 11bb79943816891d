// A small working replacement of the tolua runtime, written from the game's callers: C# handles on
// Lua values (LuaFunction, LuaTable, LuaThread, each a registry reference until disposed),
// LuaDictTable, LuaEvent (the LuaManager's update events), LuaOut<T>, LuaOutMetatable and LuaException.
using System;
using System.Collections;
using System.Collections.Generic;

namespace LuaInterface
{
	public class LuaException : Exception
	{
		/// <summary>Lua's stack traceback where the error was raised, when known.</summary>
		public string LuaStack { get; private set; }
		public LuaException(string message, string luaStack = null) : base(message) { LuaStack = luaStack; }
	}

	public abstract class LuaBaseRef : IDisposable
	{
		protected LuaState state;
		internal int reference;

		internal LuaBaseRef(LuaState s, int r) { state = s; reference = r; }

		public LuaState GetLuaState() { return state; }
		public bool IsAlive { get { return reference > 0 && state != null && state.L != IntPtr.Zero; } }

		internal void PushTo(IntPtr L)
		{
			if (!IsAlive) throw new LuaException(GetType().Name + " is disposed");
			N.lua_rawgeti(L, N.REG, reference);
		}

		/// <summary>True when both refer to the same Lua value.</summary>
		public bool RawEquals(LuaBaseRef o)
		{
			if (o == null || !IsAlive || !o.IsAlive) return false;
			IntPtr L = state.L;
			PushTo(L);
			o.PushTo(L);
			bool eq = N.lua_rawequal(L, -1, -2) != 0;
			N.Pop(L, 2);
			return eq;
		}

		public virtual void Dispose()
		{
			if (IsAlive) N.luaL_unref(state.L, N.REG, reference);
			reference = -1;
		}
	}

	public class LuaFunction : LuaBaseRef
	{
		int beginTop = -1, argc, resultAt;

		internal LuaFunction(LuaState s, int r) : base(s, r) { }

		/// <summary>Calls the function; its results (numbers as double), or null when it returns none. A Lua error throws LuaException.</summary>
		public object[] Call(params object[] args)
		{
			IntPtr L = state.L;
			int top = N.lua_gettop(L);
			PushTo(L);
			int n = args == null ? 0 : args.Length;
			for (int i = 0; i < n; i++) ToLua.Push(L, args[i]);
			state.PCall(L, n, N.MULTRET);
			return state.Results(L, top);
		}

		public object[] LazyCall(params object[] args) { return Call(args); }

		/// <summary>Calls the function and gives its first result as R.</summary>
		public R Invoke<R>(params object[] args) { return (R)CallAs(typeof(R), args); }

		internal object CallAs(Type ret, object[] args)
		{
			object[] r = Call(args);
			return ToLua.ChangeType(r == null ? null : r[0], ret);
		}

		// Step by step, as tolua: BeginPCall, Push…, PCall, Check…, EndPCall.
		public void BeginPCall() { IntPtr L = state.L; beginTop = N.lua_gettop(L); PushTo(L); argc = 0; }
		public void Push(object o) { ToLua.Push(state.L, o); argc++; }
		public void PushArgs(params object[] args) { foreach (object o in args) Push(o); }
		public void PCall() { state.PCall(state.L, argc, N.MULTRET); resultAt = beginTop + 1; }
		public void EndPCall() { if (beginTop >= 0) N.lua_settop(state.L, beginTop); beginTop = -1; }
		object Next(Type t) { return ToLua.ChangeType(resultAt <= N.lua_gettop(state.L) ? state.ToVariant(state.L, resultAt++) : null, t); }
		public double CheckNumber() { return (double)Next(typeof(double)); }
		public bool CheckBoolean() { return (bool)Next(typeof(bool)); }
		public string CheckString() { return (string)Next(typeof(string)); }
		public object CheckVariant() { return Next(typeof(object)); }
	}

	public class LuaTable : LuaBaseRef
	{
		internal LuaTable(LuaState s, int r) : base(s, r) { }

		object RawGet(object key)
		{
			IntPtr L = state.L;
			PushTo(L);
			ToLua.Push(L, key);
			N.lua_rawget(L, -2);
			object v = state.ToVariant(L, -1);
			N.Pop(L, 2);
			return v;
		}

		void RawSet(object key, object value)
		{
			IntPtr L = state.L;
			PushTo(L);
			ToLua.Push(L, key);
			ToLua.Push(L, value);
			N.lua_rawset(L, -3);
			N.Pop(L, 1);
		}

		public object this[string key] { get { return RawGet(key); } set { RawSet(key, value); } }
		public object this[int key] { get { return RawGet(key); } set { RawSet(key, value); } }

		public int Length { get { PushTo(state.L); int n = (int)N.lua_rawlen(state.L, -1); N.Pop(state.L, 1); return n; } }

		public object[] ToArray()
		{
			object[] r = new object[Length];
			for (int i = 0; i < r.Length; i++) r[i] = this[i + 1];
			return r;
		}

		/// <summary>A snapshot of every key and value (numbers as double, tables as LuaTable).</summary>
		public LuaDictTable ToDictTable()
		{
			IntPtr L = state.L;
			var items = new List<DictionaryEntry>();
			PushTo(L);
			N.lua_pushnil(L);
			while (N.lua_next(L, -2) != 0)
			{
				items.Add(new DictionaryEntry(state.ToVariant(L, -2), state.ToVariant(L, -1)));
				N.Pop(L, 1);
			}
			N.Pop(L, 1);
			return new LuaDictTable(items);
		}
	}

	public class LuaDictTable : IEnumerable<DictionaryEntry>, IDisposable
	{
		List<DictionaryEntry> items;
		internal LuaDictTable(List<DictionaryEntry> items) { this.items = items; }
		public int Count { get { return items.Count; } }
		public IEnumerator<DictionaryEntry> GetEnumerator() { return items.GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
		public void Dispose() { items = new List<DictionaryEntry>(); }
	}

	public class LuaThread : LuaBaseRef
	{
		internal LuaThread(LuaState s, int r) : base(s, r) { }
	}

	/// <summary>
	/// A list of Lua handlers C# fires: Lua adds them with ev:Add(func[, self]) and removes them with
	/// ev:Remove(func[, self]); Call(args) calls each as func(self, args…) or func(args…).
	/// </summary>
	public class LuaEvent : IDisposable
	{
		readonly List<KeyValuePair<LuaFunction, object>> handlers = new List<KeyValuePair<LuaFunction, object>>();

		public int Count { get { return handlers.Count; } }

		public void Add(LuaFunction func, object self = null)
		{
			if (func != null) handlers.Add(new KeyValuePair<LuaFunction, object>(func, self));
		}

		public void Remove(LuaFunction func, object self = null)
		{
			int i = handlers.FindIndex(h => h.Key.RawEquals(func) && (self == null || Same(h.Value, self)));
			if (i >= 0) { handlers[i].Key.Dispose(); handlers.RemoveAt(i); }
			func?.Dispose();
		}

		static bool Same(object a, object b)
		{
			return a is LuaBaseRef && b is LuaBaseRef ? ((LuaBaseRef)a).RawEquals((LuaBaseRef)b) : Equals(a, b);
		}

		public void Call(params object[] args)
		{
			foreach (var h in handlers.ToArray())
			{
				if (!h.Key.IsAlive) continue;
				if (h.Value == null) { h.Key.Call(args); continue; }
				object[] a = new object[(args == null ? 0 : args.Length) + 1];
				a[0] = h.Value;
				if (args != null) args.CopyTo(a, 1);
				h.Key.Call(a);
			}
		}

		public void Clear() { foreach (var h in handlers) h.Key.Dispose(); handlers.Clear(); }
		public void Dispose() { Clear(); }
	}

	/// <summary>Marks an out parameter of type T for tolua's wraps (pushed as a userdata).</summary>
	public class LuaOut<T> { }

	/// <summary>The class LuaInterface_LuaOutWrap registers for LuaOut values.</summary>
	public class LuaOutMetatable { }
}
