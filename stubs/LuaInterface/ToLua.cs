// A small working replacement of the tolua runtime, written from the game's callers: ToLua moves
// values between the Lua stack and C# as the generated wraps, DataConver and SocketWork ask.
// Lua -> C#: numbers as double, strings, LuaTable/LuaFunction/LuaThread refs, userdata as their
// object. C# -> Lua: numbers, strings, bools, byte[] as a Lua string, Vector2/3/4, Quaternion and
// Color as tables {x=,y=,z=,w=} / {r=,g=,b=,a=}, LuaTable/LuaFunction as themselves, everything
// else (enums, delegates, arrays, engine objects …) as userdata.
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using UnityEngine;

namespace LuaInterface
{
	public static class ToLua
	{
		/// <summary>
		/// Turns a Lua function into a C# delegate of the given type where a reflection call, a
		/// property or CheckObject needs one (DelegateFactory sets it); when unset or it answers
		/// null, a delegate calling the function with its arguments is built here.
		/// </summary>
		public static Func<IntPtr, Type, LuaFunction, Delegate> DelegateConverter;

		internal static LuaException ArgError(IntPtr L, int i, string expected)
		{
			return new LuaException("bad argument #" + i + " (" + expected + " expected, got " + N.TypeName(L, i) + ")");
		}

		public static void CheckArgsCount(IntPtr L, int count)
		{
			int n = N.lua_gettop(L);
			if (n != count) throw new LuaException("wrong number of arguments: " + n + " given, " + count + " expected");
		}

		public static bool CheckTypes(IntPtr L, int begin, params Type[] types)
		{
			LuaState s = LuaState.Get(L);
			object v;
			for (int i = 0; i < types.Length; i++)
				if (types[i] != typeof(object) && Conv(s, L, begin + i, types[i], false, out v) < 2) return false;
			return true;
		}

		public static object CheckObject(IntPtr L, int i, Type t)
		{
			object v;
			if (Conv(LuaState.Get(L), L, i, t, true, out v) < 1) throw ArgError(L, i, t.FullName);
			return v;
		}

		public static object CheckUnityObject(IntPtr L, int i, Type t) { return CheckObject(L, i, t); }

		public static string CheckString(IntPtr L, int i)
		{
			int t = N.lua_type(L, i);
			if (t == 3 || t == 4) return N.Str(L, i);
			if (t <= 0) return null;
			throw ArgError(L, i, "string");
		}

		public static string ToString(IntPtr L, int i) { return N.Str(L, i); }

		public static byte[] CheckByteBuffer(IntPtr L, int i)
		{
			int t = N.lua_type(L, i);
			if (t == 4) return N.Bytes(L, i);
			if (t <= 0) return null;
			byte[] b = LuaState.Get(L).ObjAt(L, i) as byte[];
			if (b != null) return b;
			throw ArgError(L, i, "string");
		}

		public static long CheckLuaInteger64(IntPtr L, int i)
		{
			if (N.lua_type(L, i) == 3) return N.lua_isinteger(L, i) != 0 ? N.lua_tointegerx(L, i, IntPtr.Zero) : (long)N.lua_tonumberx(L, i, IntPtr.Zero);
			object o = LuaState.Get(L).ObjAt(L, i);
			if (o is long || o is int || o is Enum) return Convert.ToInt64(o);
			throw ArgError(L, i, "integer");
		}

		public static LuaFunction ToLuaFunction(IntPtr L, int i)
		{
			if (N.lua_type(L, i) != 6) return null;
			LuaState s = LuaState.Get(L);
			return new LuaFunction(s, s.Ref(L, i));
		}

		public static LuaFunction CheckLuaFunction(IntPtr L, int i)
		{
			int t = N.lua_type(L, i);
			if (t <= 0) return null;
			if (t != 6) throw ArgError(L, i, "function");
			return ToLuaFunction(L, i);
		}

		public static LuaTable CheckLuaTable(IntPtr L, int i)
		{
			int t = N.lua_type(L, i);
			if (t <= 0) return null;
			if (t != 5) throw ArgError(L, i, "table");
			LuaState s = LuaState.Get(L);
			return new LuaTable(s, s.Ref(L, i));
		}

		/// <summary>The object of a userdata (no type check); null for anything else.</summary>
		public static object ToObject(IntPtr L, int i) { return LuaState.Get(L).ObjAt(L, i); }

		/// <summary>Any Lua value as C#: nil null, boolean, number (double), string, LuaTable, LuaFunction, object.</summary>
		public static object ToVarObject(IntPtr L, int i) { return LuaState.Get(L).ToVariant(L, i); }

		public static object[] ToParamsObject(IntPtr L, int start, int count)
		{
			object[] r = new object[Math.Max(0, count)];
			for (int i = 0; i < r.Length; i++) r[i] = ToVarObject(L, start + i);
			return r;
		}

		public static Color ToColor(IntPtr L, int i) { object v; return Conv(LuaState.Get(L), L, i, typeof(Color), true, out v) > 0 ? (Color)v : default(Color); }
		public static Vector2 ToVector2(IntPtr L, int i) { object v; return Conv(LuaState.Get(L), L, i, typeof(Vector2), true, out v) > 0 ? (Vector2)v : default(Vector2); }

		public static void Push(IntPtr L, object o)
		{
			switch (o)
			{
				case null: N.lua_pushnil(L); return;
				case string s: N.PushString(L, s); return;
				case bool b: N.lua_pushboolean(L, b ? 1 : 0); return;
				case Enum _: LuaState.Get(L).PushUserdata(L, o); return;
				case LuaBaseRef r: r.PushTo(L); return;
				case byte[] bytes: N.lua_pushlstring(L, bytes, (UIntPtr)bytes.Length); return;
				case double d: N.PushNumber(L, d); return;
				case float f: N.PushNumber(L, f); return;
				case decimal m: N.PushNumber(L, (double)m); return;
				// A ulong is pushed as a plain Lua integer, so values above long.MaxValue come out
				// negative. tolua instead pushes a ulong as its uint64 userdata.
				case ulong u: N.lua_pushinteger(L, (long)u); return;
				case IntPtr p: N.lua_pushlightuserdata(L, p); return;
				// These vector, quaternion and color tables are plain tables with no metatable, so
				// Lua-side methods and operators are absent. In tolua the pack functions give them
				// the Vector2, Vector3, Vector4, Quaternion or Color metatable.
				case Vector2 v: Fields(L, "x", v.x, "y", v.y); return;
				case Vector3 v: Fields(L, "x", v.x, "y", v.y, "z", v.z); return;
				case Vector4 v: Fields(L, "x", v.x, "y", v.y, "z", v.z, "w", v.w); return;
				case Quaternion q: Fields(L, "x", q.x, "y", q.y, "z", q.z, "w", q.w); return;
				case Color c: Fields(L, "r", c.r, "g", c.g, "b", c.b, "a", c.a); return;
			}
			if (o.GetType().IsPrimitive) N.lua_pushinteger(L, Convert.ToInt64(o));
			else LuaState.Get(L).PushUserdata(L, o);
		}

		/// <summary>Pushes the object itself as userdata (a Hashtable stays a C# Hashtable).</summary>
		public static void PushObject(IntPtr L, object o)
		{
			if (o == null) N.lua_pushnil(L); else LuaState.Get(L).PushUserdata(L, o);
		}

		public static void PushOut<T>(IntPtr L, LuaOut<T> o) { PushObject(L, o); }

		static void Fields(IntPtr L, params object[] kv)
		{
			N.lua_createtable(L, 0, kv.Length / 2);
			for (int i = 0; i < kv.Length; i += 2)
			{
				N.PushString(L, (string)kv[i]);
				N.PushNumber(L, (float)kv[i + 1]);
				N.lua_rawset(L, -3);
			}
		}

		static float F(IntPtr L, int t, string k, float def)
		{
			N.PushString(L, k);
			float v = N.lua_rawget(L, t) == 3 ? (float)N.lua_tonumberx(L, -1, IntPtr.Zero) : def;
			N.Pop(L, 1);
			return v;
		}

		/// <summary>
		/// How well the Lua value at i fits t (-1 no, 1 loose, 2 natural, 3 exact type); with make,
		/// the converted value. Scores pick overloads; CheckTypes wants 2 or more.
		/// </summary>
		internal static int Conv(LuaState s, IntPtr L, int i, Type t, bool make, out object v)
		{
			v = null;
			i = N.Abs(L, i);
			if (t.IsByRef) t = t.GetElementType();
			LuaTypes lt = (LuaTypes)N.lua_type(L, i);
			if (t == typeof(object)) { if (make) v = s.ToVariant(L, i); return 1; }
			Type u = Nullable.GetUnderlyingType(t);
			if (lt <= LuaTypes.LUA_TNIL) return t.IsValueType && u == null ? -1 : 2;
			if (u != null) t = u;
			switch (lt)
			{
				case LuaTypes.LUA_TBOOLEAN:
					if (t != typeof(bool)) return -1;
					v = N.lua_toboolean(L, i) != 0;
					return 2;
				case LuaTypes.LUA_TNUMBER:
					bool isInt = N.lua_isinteger(L, i) != 0;
					double d = N.lua_tonumberx(L, i, IntPtr.Zero);
					long n = isInt ? N.lua_tointegerx(L, i, IntPtr.Zero) : (long)d;
					if (t.IsEnum) { v = Enum.ToObject(t, n); return 1; }
					if (t == typeof(double)) v = d;
					else if (t == typeof(float)) v = (float)d;
					else if (t == typeof(decimal)) v = (decimal)d;
					else if (t == typeof(char)) v = (char)n;
					else if (t.IsPrimitive && t != typeof(bool) && t != typeof(IntPtr) && t != typeof(UIntPtr)) v = Convert.ChangeType(n, t);
					else if (t == typeof(string)) { v = N.Str(L, i); return 1; }
					else return -1;
					return 2;
				case LuaTypes.LUA_TSTRING:
					if (t == typeof(string)) { v = N.Str(L, i); return 2; }
					if (t == typeof(byte[])) { v = N.Bytes(L, i); return 2; }
					string str = N.Str(L, i);
					if (t == typeof(char) && str.Length == 1) { v = str[0]; return 1; }
					if (t.IsEnum && Enum.IsDefined(t, str)) { v = Enum.Parse(t, str); return 1; }
					if (t == typeof(Type)) { v = Reflect.FindType(str); return v != null ? 1 : -1; }
					return -1;
				case LuaTypes.LUA_TTABLE:
					if (t == typeof(LuaTable)) { if (make) v = new LuaTable(s, s.Ref(L, i)); return 2; }
					if (t == typeof(Vector2)) { v = new Vector2(F(L, i, "x", 0), F(L, i, "y", 0)); return 2; }
					if (t == typeof(Vector3)) { v = new Vector3(F(L, i, "x", 0), F(L, i, "y", 0), F(L, i, "z", 0)); return 2; }
					if (t == typeof(Vector4)) { v = new Vector4(F(L, i, "x", 0), F(L, i, "y", 0), F(L, i, "z", 0), F(L, i, "w", 0)); return 2; }
					if (t == typeof(Quaternion)) { v = new Quaternion(F(L, i, "x", 0), F(L, i, "y", 0), F(L, i, "z", 0), F(L, i, "w", 1)); return 2; }
					if (t == typeof(Color)) { v = new Color(F(L, i, "r", 0), F(L, i, "g", 0), F(L, i, "b", 0), F(L, i, "a", 1)); return 2; }
					if (t == typeof(Type)) { LuaState.ClassRec r = s.RecOfTable(L, i); v = r?.Type; return r != null ? 2 : -1; }
					if (t.IsArray)
					{
						if (!make) return 1;
						Array a = Array.CreateInstance(t.GetElementType(), (int)N.lua_rawlen(L, i));
						for (int k = 0; k < a.Length; k++)
						{
							object e;
							N.lua_rawgeti(L, i, k + 1);
							Conv(s, L, -1, t.GetElementType(), true, out e);
							N.Pop(L, 1);
							a.SetValue(e, k);
						}
						v = a;
						return 1;
					}
					return -1;
				case LuaTypes.LUA_TFUNCTION:
					if (t == typeof(LuaFunction)) { if (make) v = new LuaFunction(s, s.Ref(L, i)); return 2; }
					if (!typeof(Delegate).IsAssignableFrom(t) || t == typeof(Delegate) || t == typeof(MulticastDelegate)) return -1;
					if (make) v = ToDelegate(L, t, new LuaFunction(s, s.Ref(L, i)));
					return 2;
				case LuaTypes.LUA_TUSERDATA:
					object o = s.ObjAt(L, i);
					if (o == null) return -1;
					if (t.IsInstanceOfType(o)) { v = o; return o.GetType() == t ? 3 : 2; }
					if (o is Enum && t.IsPrimitive) { v = Convert.ChangeType(o, t); return 1; }
					return -1;
				case LuaTypes.LUA_TLIGHTUSERDATA:
					if (t != typeof(IntPtr)) return -1;
					v = N.lua_touserdata(L, i);
					return 2;
				case LuaTypes.LUA_TTHREAD:
					if (t != typeof(LuaThread)) return -1;
					if (make) v = new LuaThread(s, s.Ref(L, i));
					return 2;
			}
			return -1;
		}

		internal static Delegate ToDelegate(IntPtr L, Type t, LuaFunction f)
		{
			Delegate d = DelegateConverter != null ? DelegateConverter(L, t, f) : null;
			if (d != null) return d;
			MethodInfo inv = t.GetMethod("Invoke");
			ParameterExpression[] ps = inv.GetParameters().Select(p => Expression.Parameter(p.ParameterType, p.Name)).ToArray();
			Expression call = Expression.Call(Expression.Constant(f), typeof(LuaFunction).GetMethod("CallAs", BindingFlags.NonPublic | BindingFlags.Instance),
				Expression.Constant(inv.ReturnType, typeof(Type)), Expression.NewArrayInit(typeof(object), ps.Select(p => Expression.Convert(p, typeof(object)))));
			Expression body = inv.ReturnType == typeof(void) ? call : (Expression)Expression.Convert(call, inv.ReturnType);
			return Expression.Lambda(t, body, ps).Compile();
		}

		/// <summary>A result from Lua as type t (numbers arrive as double).</summary>
		internal static object ChangeType(object o, Type t)
		{
			if (t == typeof(void)) return null;
			if (o == null || t.IsInstanceOfType(o)) return o == null && t.IsValueType ? Activator.CreateInstance(t) : o;
			if (t.IsEnum) return Enum.ToObject(t, Convert.ToInt64(o));
			if (t == typeof(char)) return (char)Convert.ToInt32(o);
			return Convert.ChangeType(o, Nullable.GetUnderlyingType(t) ?? t);
		}
	}
}
