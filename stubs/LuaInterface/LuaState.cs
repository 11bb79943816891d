// A small working replacement of the tolua runtime, written from the game's callers: LuaState owns
// one Lua 5.4 state; it builds the module and class tables the generated wraps describe, loads
// scripts through a pluggable Loader or search paths (DoFile, require), and keeps the C# objects
// that Lua holds as userdata handles.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace LuaInterface
{
	public class LuaState : IDisposable
	{
		// Runs once per state. Every C# function reaches Lua through wrap(): the closure raises the
		// error a C# function returned as (S, message), so no Lua error ever unwinds C# frames.
		const string Boot = @"
local S, M, C = ...
local error, rawget, rawset, setmetatable, select, pairs, tostring = error, rawget, rawset, setmetatable, select, pairs, tostring
local function chk(...)
  if (...) == S then error((select(2, ...)), 2) end
  return ...
end
local function wrap(f) return function(...) return chk(f(...)) end end
local R, RN, SR, SRN, BASE, INV, NS, TOSTR, EQ = wrap(C.index), wrap(C.newindex), wrap(C.sindex), wrap(C.snewindex),
  wrap(C.base), wrap(C.invoke), wrap(C.ns), wrap(C.tostr), wrap(C.eq)
local mc = {}
local function mk(g)
  local f = mc[g]
  if not f then f = function(...) return INV(g, ...) end; mc[g] = f end
  return f
end
local function res(v, g) if v == M then return mk(g) end return v end
local function ro(k) error(""'"" .. tostring(k) .. ""' is read-only"", 3) end
local H = { wrap = wrap, ubox = setmetatable({}, { __mode = 'v' }), toint = wrap(C.toint) }
function H.mkclass(id, name)
  local cls, get, set, ext = {}, {}, {}, {}
  setmetatable(cls, { __typeid = id, __name = name,
    __index = function(t, k)
      local g = get[k]; if g then return g(t) end
      local v, m = SR(id, k)
      if v ~= nil then return res(v, m) end
      local b = BASE(id)
      if b ~= nil then return b[k] end
    end,
    __newindex = function(t, k, v)
      local s = set[k]; if s then return s(t, v) end
      if get[k] then ro(k) end
      if not SRN(id, k, v) then rawset(t, k, v) end
    end,
    __call = function(t, ...) return t.New(...) end })
  return { cls, get, set, ext }
end
function H.mkmeta(chain, callgid, name)
  local n = #chain
  local mt = { __tolua = true, __name = name, __gc = C.gc, __tostring = TOSTR, __eq = EQ }
  for i = n, 1, -1 do for k, v in pairs(chain[i][4]) do mt[k] = v end end
  if callgid then mt.__call = mk(callgid) end
  mt.__index = function(o, k)
    for i = 1, n do
      local c = chain[i]
      local v = rawget(c[1], k); if v ~= nil then return v end
      local g = c[2][k]; if g then return g(o) end
    end
    return res(R(o, k))
  end
  mt.__newindex = function(o, k, v)
    for i = 1, n do
      local c = chain[i]
      local s = c[3][k]; if s then return s(o, v) end
      if c[2][k] then ro(k) end
    end
    return RN(o, k, v)
  end
  return mt
end
local function nsmeta(path)
  return { __index = function(t, k)
    local v, p = NS(path, k)
    if v == M then v = H.mkns(p) end
    if v ~= nil then rawset(t, k, v) end
    return v
  end }
end
function H.mkns(path) return setmetatable({}, nsmeta(path)) end
setmetatable(_G, nsmeta(''))
function H.trace(m) return debug.traceback(tostring(m), 2) end
function H.getpath(path)
  local v = _G
  for part in path:gmatch('[^%.]+') do
    if type(v) ~= 'table' and type(v) ~= 'userdata' then return nil end
    v = v[part]
  end
  return v
end
function H.setpath(path, value)
  local parent, key = path:match('^(.*)%.([^%.]+)$')
  local t = parent and H.getpath(parent) or _G
  t[key or path] = value
end
local TYPEOF = wrap(C.typeof)
function typeof(x) return TYPEOF(x) end
local SEARCH = wrap(C.search)
table.insert(package.searchers, 2, function(name) return SEARCH(name) end)
local function vec(names, defaults)
  local function new(...)
    local t = {}
    for i = 1, #names do t[names[i]] = select(i, ...) or defaults end
    return t
  end
  return setmetatable({ New = new }, { __call = function(_, ...) return new(...) end })
end
Vector2, Vector3, Vector4, Quaternion = vec({'x','y'}, 0), vec({'x','y','z'}, 0), vec({'x','y','z','w'}, 0), vec({'x','y','z','w'}, 0)
Color = vec({'r','g','b','a'}, 1)
return H
";

		static readonly Dictionary<IntPtr, LuaState> states = new Dictionary<IntPtr, LuaState>();
		internal static readonly IntPtr Sentinel = Marshal.AllocHGlobal(2), Mark = Sentinel + 1;
		[ThreadStatic] internal static string pending;

		// One native entry point for every C# function: its upvalue is the function's index here.
		static readonly List<LuaCSFunction> funcs = new List<LuaCSFunction>();
		static readonly Dictionary<LuaCSFunction, int> funcIds = new Dictionary<LuaCSFunction, int>();
		static readonly LuaCSFunction dispatch = Dispatch;
		static readonly IntPtr dispatchPtr = Marshal.GetFunctionPointerForDelegate(dispatch);

		public IntPtr L { get; private set; }
		/// <summary>Gives a script's bytes by file name ("a/b.lua"; asked again without ".lua" when it answers null).</summary>
		public Func<string, byte[]> Loader;
		readonly List<string> searchPaths = new List<string>();

		readonly List<object> objs = new List<object> { null };
		readonly Stack<int> freeHandles = new Stack<int>();
		readonly Dictionary<object, int> handleOf = new Dictionary<object, int>(new HandleKey());
		readonly Dictionary<Type, int> metaRefs = new Dictionary<Type, int>();
		internal readonly List<ClassRec> recs = new List<ClassRec>();
		readonly Dictionary<Type, ClassRec> recOf = new Dictionary<Type, ClassRec>();
		readonly Stack<KeyValuePair<int, string>> modules = new Stack<KeyValuePair<int, string>>();
		ClassRec current;
		int uboxRef, wrapRef, mkclassRef, mkmetaRef, mknsRef, traceRef, getpathRef, setpathRef;
		internal int toIntRef;

		internal sealed class ClassRec { public int Id, Rec, Cls; public Type Type, Base; public bool Wrapped; }

		public LuaState()
		{
			L = N.luaL_newstate();
			N.luaL_openlibs(L);
			states[L] = this;
			N.lua_createtable(L, 0, 16);
			foreach (var f in Reflect.Internal) { N.PushString(L, f.Key); PushC(L, f.Value); N.lua_rawset(L, -3); }
			byte[] boot = System.Text.Encoding.UTF8.GetBytes(Boot);
			if (N.luaL_loadbufferx(L, boot, (UIntPtr)boot.Length, "=tolua", null) != 0) throw new LuaException(N.Str(L, -1));
			N.lua_rotate(L, -2, 1);
			N.lua_pushlightuserdata(L, Sentinel);
			N.lua_pushlightuserdata(L, Mark);
			N.lua_rotate(L, -3, -1);
			if (N.lua_pcallk(L, 3, 1, 0, IntPtr.Zero, IntPtr.Zero) != 0) throw new LuaException(N.Str(L, -1));
			traceRef = RefField("trace");
			uboxRef = RefField("ubox"); wrapRef = RefField("wrap"); toIntRef = RefField("toint");
			mkclassRef = RefField("mkclass"); mkmetaRef = RefField("mkmeta"); mknsRef = RefField("mkns");
			getpathRef = RefField("getpath"); setpathRef = RefField("setpath");
			N.lua_settop(L, 0);
		}

		int RefField(string name) { N.PushString(L, name); N.lua_rawget(L, -2); return N.luaL_ref(L, N.REG); }

		/// <summary>The state a thread pointer (main or coroutine) belongs to.</summary>
		public static LuaState Get(IntPtr L)
		{
			LuaState s;
			if (states.TryGetValue(L, out s)) return s;
			if (states.Count == 1) foreach (LuaState x in states.Values) return x;
			N.lua_rawgeti(L, N.REG, 1);
			IntPtr main = N.lua_tothread(L, -1);
			N.Pop(L, 1);
			return states.TryGetValue(main, out s) ? s : null;
		}

		/// <summary>Kept for tolua's call order; the state is ready once constructed.</summary>
		public void Start() { }

		public void Dispose()
		{
			if (L == IntPtr.Zero) return;
			N.lua_close(L);
			states.Remove(L);
			L = IntPtr.Zero;
		}

		// ---- calling into C# ----

		static int Dispatch(IntPtr L)
		{
			int n = 0;
			pending = null;
			try { n = funcs[(int)N.lua_tointegerx(L, N.REG - 1, IntPtr.Zero)](L); }
			catch (Exception e) { pending = ErrorText(e); }
			if (pending == null) return n;
			string m = pending;
			pending = null;
			N.lua_settop(L, 0);
			N.lua_pushlightuserdata(L, Sentinel);
			N.PushString(L, m);
			return 2;
		}

		internal static string ErrorText(Exception e)
		{
			while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
			return e.Message;
		}

		static void PushC(IntPtr L, LuaCSFunction f)
		{
			int id;
			if (!funcIds.TryGetValue(f, out id)) { id = funcs.Count; funcs.Add(f); funcIds[f] = id; }
			N.lua_pushinteger(L, id);
			N.lua_pushcclosure(L, dispatchPtr, 1);
		}

		void PushWrapped(IntPtr L, LuaCSFunction f)
		{
			N.lua_rawgeti(L, N.REG, wrapRef);
			PushC(L, f);
			PCall(L, 1, 1);
		}

		/// <summary>Calls the function below nargs values with a traceback handler; a Lua error throws LuaException.</summary>
		internal void PCall(IntPtr L, int nargs, int nres)
		{
			int fn = N.lua_gettop(L) - nargs;
			N.lua_rawgeti(L, N.REG, traceRef);
			N.lua_rotate(L, fn, 1);
			if (N.lua_pcallk(L, nargs, nres, fn, IntPtr.Zero, IntPtr.Zero) != 0)
			{
				string m = N.Str(L, -1) ?? "error";
				N.lua_settop(L, fn - 1);
				int cut = m.IndexOf("\nstack traceback:", StringComparison.Ordinal);
				throw new LuaException(cut < 0 ? m : m.Substring(0, cut), cut < 0 ? null : m.Substring(cut + 1));
			}
			N.Remove(L, fn);
		}

		internal object[] Results(IntPtr L, int top)
		{
			int n = N.lua_gettop(L) - top;
			object[] r = n > 0 ? new object[n] : null;
			for (int i = 0; i < n; i++) r[i] = ToVariant(L, top + 1 + i);
			N.lua_settop(L, top);
			return r;
		}

		// ---- scripts ----

		public void AddSearchPath(string path) { if (!searchPaths.Contains(path)) searchPaths.Add(path); }

		internal byte[] ReadScript(string file)
		{
			string bare = file.EndsWith(".lua", StringComparison.Ordinal) ? file.Substring(0, file.Length - 4) : file;
			if (Loader != null) { byte[] b = Loader(file) ?? Loader(bare); if (b != null) return b; }
			foreach (string p in searchPaths)
			{
				string f = p.Contains("?") ? p.Replace("?", bare) : Path.Combine(p, file);
				if (File.Exists(f)) return File.ReadAllBytes(f);
			}
			return File.Exists(file) ? File.ReadAllBytes(file) : null;
		}

		internal void Load(IntPtr L, byte[] b, string name)
		{
			if (b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF) { byte[] c = new byte[b.Length - 3]; Array.Copy(b, 3, c, 0, c.Length); b = c; }
			if (N.luaL_loadbufferx(L, b, (UIntPtr)b.Length, "@" + name, null) != 0)
			{
				string m = N.Str(L, -1);
				N.Pop(L, 1);
				throw new LuaException(m);
			}
		}

		/// <summary>Runs a script got from the Loader or the search paths ("a/b" or "a/b.lua"); its results, or null.</summary>
		public object[] DoFile(string fileName)
		{
			string file = fileName.EndsWith(".lua", StringComparison.Ordinal) ? fileName : fileName + ".lua";
			byte[] b = ReadScript(file);
			if (b == null) throw new LuaException("cannot open " + fileName);
			return DoBuffer(b, file);
		}

		public object[] DoString(string chunk, string chunkName = "LuaState.DoString")
		{
			return DoBuffer(System.Text.Encoding.UTF8.GetBytes(chunk), chunkName);
		}

		public object[] DoBuffer(byte[] buffer, string chunkName)
		{
			int top = N.lua_gettop(L);
			Load(L, buffer, chunkName);
			PCall(L, 0, N.MULTRET);
			return Results(L, top);
		}

		/// <summary>Lua's require(name), which asks the Loader first.</summary>
		public object Require(string name)
		{
			object[] r = GetFunction("require").Call(name);
			return r == null ? null : r[0];
		}

		// ---- globals ----

		object GetPath(string path)
		{
			int top = N.lua_gettop(L);
			N.lua_rawgeti(L, N.REG, getpathRef);
			N.PushString(L, path);
			PCall(L, 1, 1);
			object v = ToVariant(L, -1);
			N.lua_settop(L, top);
			return v;
		}

		/// <summary>A global by dotted path ("a.b.c"), read or written through Lua.</summary>
		public object this[string path]
		{
			get { return GetPath(path); }
			set
			{
				N.lua_rawgeti(L, N.REG, setpathRef);
				N.PushString(L, path);
				ToLua.Push(L, value);
				PCall(L, 2, 0);
			}
		}

		/// <summary>
		/// beLogMiss is ignored in this stub: a missing name, or a value that is not a function,
		/// just gives null. tolua's GetFunction logs a warning about the missing function when
		/// beLogMiss is true.
		/// </summary>
		public LuaFunction GetFunction(string name, bool beLogMiss = true)
		{
			object v = GetPath(name);
			if (v is LuaFunction) return (LuaFunction)v;
			(v as LuaBaseRef)?.Dispose();
			return null;
		}

		/// <summary>
		/// beLogMiss is ignored here as in GetFunction: a missing name, or a value that is not a
		/// table, gives null with no warning. tolua logs a warning for a missing table when
		/// beLogMiss is true.
		/// </summary>
		public LuaTable GetTable(string name, bool beLogMiss = true)
		{
			object v = GetPath(name);
			if (v is LuaTable) return (LuaTable)v;
			(v as LuaBaseRef)?.Dispose();
			return null;
		}

		public int LuaGC(LuaGCOptions what, int data = 0) { return N.lua_gc(L, (int)what, data); }

		/// <summary>Resets a stack left unbalanced, with a warning.</summary>
		public void CheckTop()
		{
			int n = N.lua_gettop(L);
			if (n == 0) return;
			N.lua_settop(L, 0);
			Console.Error.WriteLine("LuaState: stack top was " + n);
		}

		// ---- the stack, for callers that walk it themselves ----

		public void LuaSetTop(int n) { N.lua_settop(L, n); }
		public int LuaGetTop() { return N.lua_gettop(L); }
		public void LuaPop(int n) { N.Pop(L, n); }
		public bool LuaNext(int index) { return LuaDLL.lua_next(L, index) != 0; }
		public void Push(object o) { ToLua.Push(L, o); }
		public object ToVariant(int index) { return ToVariant(L, index); }
		public object ToObject(int index) { return ObjAt(L, index); }
		public LuaFunction ToLuaFunction(int index) { return ToLua.ToLuaFunction(L, index); }
		public LuaTable ToLuaTable(int index) { return N.lua_type(L, index) == 5 ? new LuaTable(this, Ref(L, index)) : null; }
		public LuaThread ToLuaThread(int index) { return N.lua_type(L, index) == 8 ? new LuaThread(this, Ref(L, index)) : null; }

		public object CheckObject(int index, Type type, out string error)
		{
			error = null;
			object v;
			if (ToLua.Conv(this, L, index, type, true, out v) >= 1) return v;
			error = type.Name + " expected, got " + N.TypeName(L, index);
			return null;
		}

		public string CheckString(int index, out string error)
		{
			int t = N.lua_type(L, index);
			error = t == 3 || t == 4 || t <= 0 ? null : "string expected, got " + N.TypeName(L, index);
			return N.Str(L, index);
		}

		internal int Ref(IntPtr L, int i) { N.lua_pushvalue(L, i); return N.luaL_ref(L, N.REG); }

		internal object ToVariant(IntPtr L, int i)
		{
			switch ((LuaTypes)N.lua_type(L, i))
			{
				case LuaTypes.LUA_TBOOLEAN: return N.lua_toboolean(L, i) != 0;
				case LuaTypes.LUA_TNUMBER: return N.lua_tonumberx(L, i, IntPtr.Zero);
				case LuaTypes.LUA_TSTRING: return N.Str(L, i);
				case LuaTypes.LUA_TTABLE: return new LuaTable(this, Ref(L, i));
				case LuaTypes.LUA_TFUNCTION: return new LuaFunction(this, Ref(L, i));
				case LuaTypes.LUA_TUSERDATA: return ObjAt(L, i);
				case LuaTypes.LUA_TLIGHTUSERDATA: return N.lua_touserdata(L, i);
				case LuaTypes.LUA_TTHREAD: return new LuaThread(this, Ref(L, i));
				default: return null;
			}
		}

		// ---- objects as userdata ----

		// Enums are keyed by value (one userdata per value while alive), everything else by reference.
		sealed class HandleKey : IEqualityComparer<object>
		{
			public new bool Equals(object a, object b) { return a is Enum ? a.Equals(b) : ReferenceEquals(a, b); }
			public int GetHashCode(object o) { return o is Enum ? o.GetHashCode() : RuntimeHelpers.GetHashCode(o); }
		}

		/// <summary>The C# object of one of our userdata at i, else null.</summary>
		internal object ObjAt(IntPtr L, int i)
		{
			i = N.Abs(L, i);
			if (N.lua_type(L, i) != 7 || N.lua_getmetatable(L, i) == 0) return null;
			N.PushString(L, "__tolua");
			N.lua_rawget(L, -2);
			bool ours = N.lua_toboolean(L, -1) != 0;
			N.Pop(L, 2);
			if (!ours) return null;
			int h = Marshal.ReadInt32(N.lua_touserdata(L, i));
			return h < objs.Count ? objs[h] : null;
		}

		internal void PushUserdata(IntPtr L, object o)
		{
			int h;
			N.lua_rawgeti(L, N.REG, uboxRef);
			if (handleOf.TryGetValue(o, out h))
			{
				if (N.lua_rawgeti(L, -1, h) == 7) { N.Remove(L, -2); return; }
				N.Pop(L, 1);
			}
			// A handle whose userdata is waiting for __gc keeps its slot; the object gets a new one.
			h = freeHandles.Count > 0 ? freeHandles.Pop() : objs.Count;
			if (h == objs.Count) objs.Add(o); else objs[h] = o;
			handleOf[o] = h;
			Marshal.WriteInt32(N.lua_newuserdatauv(L, (UIntPtr)4, 0), h);
			PushMeta(L, o.GetType());
			N.lua_setmetatable(L, -2);
			N.lua_pushvalue(L, -1);
			N.lua_rawseti(L, -3, h);
			N.Remove(L, -2);
		}

		internal void Free(int h)
		{
			if (h <= 0 || h >= objs.Count) return;
			object o = objs[h];
			objs[h] = null;
			freeHandles.Push(h);
			int cur;
			if (o != null && handleOf.TryGetValue(o, out cur) && cur == h) handleOf.Remove(o);
		}

		// The metatable of a runtime type: its wrapped classes along the base chain (BeginClass's
		// baseType, else the .NET base), then reflection; delegates are callable.
		void PushMeta(IntPtr L, Type t)
		{
			int r;
			if (!metaRefs.TryGetValue(t, out r))
			{
				N.lua_rawgeti(L, N.REG, mkmetaRef);
				N.lua_createtable(L, 4, 0);
				int i = 1;
				ClassRec c;
				for (Type x = t; x != null && i < 64;)
				{
					recOf.TryGetValue(x, out c);
					if (c != null && c.Wrapped) { N.lua_rawgeti(L, N.REG, c.Rec); N.lua_rawseti(L, -2, i++); }
					x = c != null && c.Base != null ? c.Base : x.BaseType;
				}
				if (typeof(Delegate).IsAssignableFrom(t)) N.lua_pushinteger(L, Reflect.Group(t, "Invoke", false).Id); else N.lua_pushnil(L);
				N.PushString(L, t.FullName);
				PCall(L, 3, 1);
				metaRefs[t] = r = N.luaL_ref(L, N.REG);
			}
			N.lua_rawgeti(L, N.REG, r);
		}

		// ---- class tables ----

		internal ClassRec GetRec(IntPtr L, Type t)
		{
			ClassRec r;
			if (recOf.TryGetValue(t, out r)) return r;
			r = new ClassRec { Id = recs.Count, Type = t };
			recs.Add(r);
			recOf[t] = r;
			N.lua_rawgeti(L, N.REG, mkclassRef);
			N.lua_pushinteger(L, r.Id);
			N.PushString(L, t.FullName);
			PCall(L, 2, 1);
			N.lua_rawgeti(L, -1, 1);
			r.Cls = N.luaL_ref(L, N.REG);
			r.Rec = N.luaL_ref(L, N.REG);
			return r;
		}

		internal void PushClass(IntPtr L, Type t) { N.lua_rawgeti(L, N.REG, GetRec(L, t).Cls); }

		/// <summary>The class a class table at i stands for, else null.</summary>
		internal ClassRec RecOfTable(IntPtr L, int i)
		{
			if (N.lua_type(L, i) != 5 || N.lua_getmetatable(L, i) == 0) return null;
			N.PushString(L, "__typeid");
			N.lua_rawget(L, -2);
			int id = N.lua_isinteger(L, -1) != 0 ? (int)N.lua_tointegerx(L, -1, IntPtr.Zero) : -1;
			N.Pop(L, 2);
			return id >= 0 && id < recs.Count ? recs[id] : null;
		}

		void PushModule() { if (modules.Count > 0) N.lua_rawgeti(L, N.REG, modules.Peek().Key); else N.lua_rawgeti(L, N.REG, 2); }

		/// <summary>Opens a global module table by name (null: the globals), nested in the open one.</summary>
		public void BeginModule(string name)
		{
			string path = "";
			if (name == null) N.lua_rawgeti(L, N.REG, 2);
			else
			{
				string parent = modules.Count > 0 ? modules.Peek().Value : "";
				path = parent.Length == 0 ? name : parent + "." + name;
				PushModule();
				N.PushString(L, name);
				if (N.lua_rawget(L, -2) != 5)
				{
					N.Pop(L, 1);
					N.lua_rawgeti(L, N.REG, mknsRef);
					N.PushString(L, path);
					PCall(L, 1, 1);
					N.PushString(L, name);
					N.lua_pushvalue(L, -2);
					N.lua_rawset(L, -4);
				}
				N.Remove(L, -2);
			}
			modules.Push(new KeyValuePair<int, string>(N.luaL_ref(L, N.REG), path));
		}

		public void EndModule() { if (modules.Count > 0) N.luaL_unref(L, N.REG, modules.Pop().Key); }

		/// <summary>Opens the class table of t as module.name (default t.Name); its base chain follows baseType.</summary>
		public void BeginClass(Type t, Type baseType, string name = null)
		{
			current = GetRec(L, t);
			current.Wrapped = true;
			current.Base = baseType;
			PushModule();
			N.PushString(L, name ?? t.Name);
			N.lua_rawgeti(L, N.REG, current.Cls);
			N.lua_rawset(L, -3);
			N.Pop(L, 1);
		}

		public void EndClass()
		{
			current = null;
			foreach (int r in metaRefs.Values) N.luaL_unref(L, N.REG, r);
			metaRefs.Clear();
		}

		public void BeginEnum(Type t) { BeginClass(t, null); }
		public void EndEnum() { EndClass(); }

		// slot: 1 class table, 2 getters, 3 setters, 4 metamethods ("__eq" …); outside a class, the open module.
		void SetIn(int slot, string key, Action push)
		{
			if (current != null) { N.lua_rawgeti(L, N.REG, current.Rec); N.lua_rawgeti(L, -1, slot); N.Remove(L, -2); }
			else PushModule();
			N.PushString(L, key);
			push();
			N.lua_rawset(L, -3);
			N.Pop(L, 1);
		}

		public void RegFunction(string name, LuaCSFunction func)
		{
			SetIn(name.StartsWith("__", StringComparison.Ordinal) ? 4 : 1, name, () => PushWrapped(L, func));
		}

		public void RegVar(string name, LuaCSFunction get, LuaCSFunction set)
		{
			if (get != null) SetIn(2, name, () => PushWrapped(L, get));
			if (set != null) SetIn(3, name, () => PushWrapped(L, set));
		}

		public void RegConstant(string name, double d) { SetIn(1, name, () => N.PushNumber(L, d)); }
	}
}
