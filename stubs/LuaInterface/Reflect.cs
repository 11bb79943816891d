// A small working replacement of the tolua runtime, written from the game's callers: types with no
// generated wrap (engine types, managers whose wraps are not in the tree) are reached by
// reflection. An object's public properties, fields and methods (overloads picked by the Lua
// arguments), a type's statics, nested types, enum values and constructors (Type(...) or
// Type.New(...)), and namespace tables (UnityEngine, LuaFramework, System …) resolving type names.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace LuaInterface
{
	internal static class Reflect
	{
		internal sealed class MethodGroup { public int Id; public Type Type; public string Name; public MethodBase[] Ms; public bool Static, Ctor; }

		static readonly List<MethodGroup> groups = new List<MethodGroup>();
		static readonly Dictionary<string, MethodGroup> groupOf = new Dictionary<string, MethodGroup>();
		static readonly Dictionary<Tuple<Type, string, bool>, object> members = new Dictionary<Tuple<Type, string, bool>, object>();
		static Dictionary<string, Type> types;
		static HashSet<string> namespaces;
		static int asmCount;

		/// <summary>The C functions the bootstrap script wraps (LuaState).</summary>
		internal static readonly KeyValuePair<string, LuaCSFunction>[] Internal =
		{
			P("index", Index), P("newindex", NewIndex), P("sindex", SIndex), P("snewindex", SNewIndex), P("base", Base),
			P("invoke", Invoke), P("ns", Namespace), P("tostr", ToStr), P("eq", Eq), P("gc", Gc), P("toint", ToInt),
			P("typeof", TypeOf), P("search", Search),
		};
		static KeyValuePair<string, LuaCSFunction> P(string k, LuaCSFunction f) { return new KeyValuePair<string, LuaCSFunction>(k, f); }

		// ---- types by name ----

		static void Scan()
		{
			Assembly[] asms = AppDomain.CurrentDomain.GetAssemblies();
			if (types != null && asms.Length == asmCount) return;
			types = new Dictionary<string, Type>();
			namespaces = new HashSet<string>();
			asmCount = asms.Length;
			foreach (Assembly a in asms)
			{
				Type[] ts;
				try { ts = a.GetTypes(); } catch (ReflectionTypeLoadException e) { ts = e.Types; } catch (Exception) { continue; }
				foreach (Type t in ts)
				{
					if (t == null || !t.IsPublic || t.IsGenericTypeDefinition || t.FullName == null) continue;
					if (!types.ContainsKey(t.FullName)) types[t.FullName] = t;
					for (string ns = t.Namespace; ns != null; ns = ns.Contains(".") ? ns.Substring(0, ns.LastIndexOf('.')) : null) namespaces.Add(ns);
				}
			}
		}

		internal static Type FindType(string fullName)
		{
			Type t;
			Scan();
			return types.TryGetValue(fullName, out t) ? t : null;
		}

		// ---- members ----

		static T Pick<T>(IEnumerable<T> xs, string k) where T : MemberInfo
		{
			T best = null;
			foreach (T x in xs)
				if (x.Name == k && (best == null || x.DeclaringType.IsSubclassOf(best.DeclaringType))) best = x;
			return best;
		}

		/// <summary>A public member of t named k: PropertyInfo, FieldInfo, MethodGroup, nested Type, or null.</summary>
		static object Member(Type t, string k, bool stat)
		{
			var key = Tuple.Create(t, k, stat);
			object m;
			if (members.TryGetValue(key, out m)) return m;
			BindingFlags f = BindingFlags.Public | (stat ? BindingFlags.Static | BindingFlags.FlattenHierarchy : BindingFlags.Instance);
			m = Pick(t.GetProperties(f).Where(p => p.GetIndexParameters().Length == 0), k) ?? (object)Pick(t.GetFields(f), k);
			if (m == null && stat && k == "New") m = Group(t, ".ctor", true);
			if (m == null && t.GetMethods(f).Any(x => x.Name == k)) m = Group(t, k, stat);
			if (m == null && stat) m = t.GetNestedType(k, BindingFlags.Public);
			return members[key] = m;
		}

		internal static MethodGroup Group(Type t, string name, bool stat)
		{
			string key = t.AssemblyQualifiedName + "|" + name + "|" + stat;
			MethodGroup g;
			if (groupOf.TryGetValue(key, out g)) return g;
			bool ctor = name == ".ctor";
			MethodBase[] ms = ctor ? t.GetConstructors() : t.GetMethods(BindingFlags.Public | (stat ? BindingFlags.Static | BindingFlags.FlattenHierarchy : BindingFlags.Instance))
				.Where(x => x.Name == name && !x.ContainsGenericParameters).ToArray<MethodBase>();
			g = new MethodGroup { Id = groups.Count, Type = t, Name = name, Ms = ms, Static = stat, Ctor = ctor };
			groups.Add(g);
			return groupOf[key] = g;
		}

		// Pushes what a member reads as; a method goes as (Mark, group id), which Lua makes a closure.
		static int PushMember(LuaState s, IntPtr L, object m, object target)
		{
			if (m is MethodGroup) { N.lua_pushlightuserdata(L, LuaState.Mark); N.lua_pushinteger(L, ((MethodGroup)m).Id); return 2; }
			if (m is PropertyInfo) { PropertyInfo p = (PropertyInfo)m; if (!p.CanRead) return 0; ToLua.Push(L, p.GetValue(target)); return 1; }
			if (m is FieldInfo) { ToLua.Push(L, ((FieldInfo)m).GetValue(target)); return 1; }
			if (m is Type) { s.PushClass(L, (Type)m); return 1; }
			return 0;
		}

		static bool SetMember(LuaState s, IntPtr L, object m, object target, int vi)
		{
			PropertyInfo p = m as PropertyInfo;
			FieldInfo f = m as FieldInfo;
			if (p == null && f == null) return false;
			if (p != null ? !p.CanWrite : f.IsInitOnly || f.IsLiteral) throw new LuaException("'" + ((MemberInfo)m).Name + "' is read-only");
			object v;
			Type t = p != null ? p.PropertyType : f.FieldType;
			if (ToLua.Conv(s, L, vi, t, true, out v) < 1) throw new LuaException("cannot set '" + ((MemberInfo)m).Name + "' (" + t.Name + ") to a " + N.TypeName(L, vi));
			if (p != null) p.SetValue(target, v); else f.SetValue(target, v);
			return true;
		}

		// obj.k: property, field or method of the runtime type; then list[i] (0-based) or dict[k].
		static int Index(IntPtr L)
		{
			LuaState s = LuaState.Get(L);
			object o = s.ObjAt(L, 1);
			if (o == null) return 0;
			if (N.lua_type(L, 2) == 4)
			{
				string k = N.Str(L, 2);
				object m = Member(o.GetType(), k, false);
				if (m != null) return PushMember(s, L, m, o);
				if (o is Enum && k == "ToInt") { N.lua_rawgeti(L, N.REG, s.toIntRef); return 1; }
			}
			if (o is IList && N.lua_type(L, 2) == 3)
			{
				int i = (int)N.lua_tonumberx(L, 2, IntPtr.Zero);
				IList list = (IList)o;
				if (i >= 0 && i < list.Count) { ToLua.Push(L, list[i]); return 1; }
			}
			else if (o is IDictionary)
			{
				object k = s.ToVariant(L, 2);
				IDictionary d = (IDictionary)o;
				if (k is double && !d.Contains(k) && (double)k == Math.Floor((double)k)) k = d.Contains((int)(double)k) ? (object)(int)(double)k : (long)(double)k;
				if (k != null && d.Contains(k)) { ToLua.Push(L, d[k]); return 1; }
			}
			return 0;
		}

		static int NewIndex(IntPtr L)
		{
			LuaState s = LuaState.Get(L);
			object o = s.ObjAt(L, 1);
			string k = N.Str(L, 2);
			if (o == null) throw new LuaException("attempt to set '" + k + "' on a nil value");
			if (N.lua_type(L, 2) == 4 && SetMember(s, L, Member(o.GetType(), k, false), o, 3)) return 0;
			if (o is IList && N.lua_type(L, 2) == 3) { ((IList)o)[(int)N.lua_tonumberx(L, 2, IntPtr.Zero)] = s.ToVariant(L, 3); return 0; }
			if (o is IDictionary) { ((IDictionary)o)[s.ToVariant(L, 2)] = s.ToVariant(L, 3); return 0; }
			throw new LuaException(o.GetType().Name + " has no member '" + k + "' to set");
		}

		static LuaState.ClassRec Rec(LuaState s, IntPtr L) { return s.recs[(int)N.lua_tointegerx(L, 1, IntPtr.Zero)]; }

		// Class.k for a type: statics, nested types, enum values, New (constructors).
		static int SIndex(IntPtr L)
		{
			LuaState s = LuaState.Get(L);
			if (N.lua_type(L, 2) != 4) return 0;
			return PushMember(s, L, Member(Rec(s, L).Type, N.Str(L, 2), true), null);
		}

		static int SNewIndex(IntPtr L)
		{
			LuaState s = LuaState.Get(L);
			bool done = N.lua_type(L, 2) == 4 && SetMember(s, L, Member(Rec(s, L).Type, N.Str(L, 2), true), null, 3);
			N.lua_pushboolean(L, done ? 1 : 0);
			return 1;
		}

		// The class table of a class's base: BeginClass's baseType, else the .NET base.
		static int Base(IntPtr L)
		{
			LuaState s = LuaState.Get(L);
			LuaState.ClassRec r = Rec(s, L);
			Type b = r.Base ?? r.Type.BaseType;
			if (b == null || b == r.Type) return 0;
			s.PushClass(L, b);
			return 1;
		}

		// path.k in a namespace table: a type's class table, or (Mark, "path.k") for a deeper namespace;
		// at the top only namespaces resolve, so a global Lua name never turns into a C# type.
		static int Namespace(IntPtr L)
		{
			if (N.lua_type(L, 2) != 4) return 0;
			Scan();
			string path = N.Str(L, 1), k = N.Str(L, 2), full = path.Length == 0 ? k : path + "." + k;
			Type t = path.Length == 0 ? null : FindType(full);
			if (t != null) { LuaState.Get(L).PushClass(L, t); return 1; }
			if (!namespaces.Contains(full)) return 0;
			N.lua_pushlightuserdata(L, LuaState.Mark);
			N.PushString(L, full);
			return 2;
		}

		// (group id, [self,] args…): the overload whose parameters take the Lua arguments best.
		static int Invoke(IntPtr L)
		{
			LuaState s = LuaState.Get(L);
			MethodGroup g = groups[(int)N.lua_tointegerx(L, 1, IntPtr.Zero)];
			int first = 2;
			object self = null;
			if (!g.Static)
			{
				self = s.ObjAt(L, 2);
				if (self == null || !g.Type.IsInstanceOfType(self)) throw new LuaException("call " + g.Type.Name + "." + g.Name + " on a " + g.Type.Name + " with ':'");
				first = 3;
			}
			int n = N.lua_gettop(L) - first + 1;
			if (g.Ctor && n == 0 && g.Type.IsValueType) { ToLua.Push(L, Activator.CreateInstance(g.Type)); return 1; }
			MethodBase best = null;
			int bestScore = -1;
			foreach (MethodBase m in g.Ms)
			{
				int sc = Args(s, L, m, first, n, null);
				if (sc > bestScore) { best = m; bestScore = sc; }
			}
			if (best == null) throw new LuaException("no " + g.Type.Name + "." + (g.Ctor ? "New" : g.Name) + " takes these " + n + " arguments");
			object[] args = new object[best.GetParameters().Length];
			Args(s, L, best, first, n, args);
			object ret = null;
			try { ret = best is ConstructorInfo ? ((ConstructorInfo)best).Invoke(args) : best.Invoke(self, args); }
			catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
			if (best is MethodInfo && ((MethodInfo)best).ReturnType == typeof(void)) return 0;
			ToLua.Push(L, ret);
			return 1;
		}

		// The sum of the argument scores, or -1 when m cannot take the n values at first; fills args when given.
		static int Args(LuaState s, IntPtr L, MethodBase m, int first, int n, object[] args)
		{
			ParameterInfo[] ps = m.GetParameters();
			bool rest = ps.Length > 0 && ps[ps.Length - 1].IsDefined(typeof(ParamArrayAttribute), false);
			int fixedN = rest ? ps.Length - 1 : ps.Length, total = 0, sc;
			if (n > fixedN && !rest) return -1;
			object v;
			for (int j = 0; j < fixedN; j++)
			{
				if (j >= n)
				{
					if (!ps[j].HasDefaultValue) return -1;
					if (args != null) args[j] = ps[j].DefaultValue;
					continue;
				}
				if ((sc = ToLua.Conv(s, L, first + j, ps[j].ParameterType, args != null, out v)) < 0) return -1;
				total += sc;
				if (args != null) args[j] = v;
			}
			if (!rest) return total;
			Type et = ps[fixedN].ParameterType.GetElementType();
			Array arr = args != null ? Array.CreateInstance(et, Math.Max(0, n - fixedN)) : null;
			for (int j = fixedN; j < n; j++)
			{
				if ((sc = ToLua.Conv(s, L, first + j, et, args != null, out v)) < 0) return -1;
				total += sc;
				if (arr != null) arr.SetValue(v, j - fixedN);
			}
			if (args != null) args[fixedN] = arr;
			return total;
		}

		static int ToStr(IntPtr L) { object o = LuaState.Get(L).ObjAt(L, 1); N.PushString(L, o == null ? "null" : o.ToString()); return 1; }

		static int Eq(IntPtr L) { LuaState s = LuaState.Get(L); N.lua_pushboolean(L, Equals(s.ObjAt(L, 1), s.ObjAt(L, 2)) ? 1 : 0); return 1; }

		static int Gc(IntPtr L) { LuaState.Get(L).Free(Marshal.ReadInt32(N.lua_touserdata(L, 1))); return 0; }

		static int ToInt(IntPtr L) { N.lua_pushinteger(L, Convert.ToInt64(LuaState.Get(L).ObjAt(L, 1))); return 1; }

		// typeof(Class table | "Full.Name" | object) -> System.Type
		static int TypeOf(IntPtr L)
		{
			LuaState s = LuaState.Get(L);
			LuaState.ClassRec r = s.RecOfTable(L, 1);
			object o = s.ObjAt(L, 1);
			Type t = r != null ? r.Type : N.lua_type(L, 1) == 4 ? FindType(N.Str(L, 1)) : o as Type ?? o?.GetType();
			ToLua.PushObject(L, t);
			return 1;
		}

		// The package.searchers entry of require: "a.b" is the script "a/b.lua" from the Loader or search paths.
		static int Search(IntPtr L)
		{
			LuaState s = LuaState.Get(L);
			string file = N.Str(L, 1).Replace('.', '/') + ".lua";
			byte[] b = s.ReadScript(file);
			if (b == null) { N.PushString(L, "\n\tno script '" + file + "' from the loader or search paths"); return 1; }
			s.Load(L, b, file);
			N.PushString(L, file);
			return 2;
		}
	}
}
