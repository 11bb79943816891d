// A small working replacement of the tolua runtime, written from the game's callers (the generated
// wraps, DataConver, SocketWork): the Lua 5.4 native calls (the library shipped by the KeraLua
// package) and the LuaDLL functions the wraps use. Errors never longjmp through C# frames:
// luaL_error / toluaL_exception leave an error for the calling trampoline, which returns it to a
// small Lua closure that raises it (see LuaState.Dispatch).
using System;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text;

namespace LuaInterface
{
	public enum LuaTypes { LUA_TNONE = -1, LUA_TNIL = 0, LUA_TBOOLEAN = 1, LUA_TLIGHTUSERDATA = 2, LUA_TNUMBER = 3, LUA_TSTRING = 4, LUA_TTABLE = 5, LUA_TFUNCTION = 6, LUA_TUSERDATA = 7, LUA_TTHREAD = 8 }

	public enum LuaGCOptions { LUA_GCSTOP = 0, LUA_GCRESTART = 1, LUA_GCCOLLECT = 2, LUA_GCCOUNT = 3, LUA_GCCOUNTB = 4, LUA_GCSTEP = 5 }

	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	public delegate int LuaCSFunction(IntPtr L);

	/// <summary>Marks a C# function called from Lua; a plain marker here.</summary>
	[AttributeUsage(AttributeTargets.Method)]
	public sealed class MonoPInvokeCallbackAttribute : Attribute { public MonoPInvokeCallbackAttribute(Type type) { } }

	/// <summary>The native Lua 5.4 API (liblua54 from the KeraLua package).</summary>
	internal static class N
	{
		const string D = "lua54";
		public const int REG = -1001000, MULTRET = -1;
		[DllImport(D)] public static extern IntPtr luaL_newstate();
		[DllImport(D)] public static extern void luaL_openlibs(IntPtr L);
		[DllImport(D)] public static extern void lua_close(IntPtr L);
		[DllImport(D)] public static extern int lua_gettop(IntPtr L);
		[DllImport(D)] public static extern void lua_settop(IntPtr L, int i);
		[DllImport(D)] public static extern void lua_pushvalue(IntPtr L, int i);
		[DllImport(D)] public static extern void lua_rotate(IntPtr L, int i, int n);
		[DllImport(D)] public static extern int lua_type(IntPtr L, int i);
		[DllImport(D)] public static extern double lua_tonumberx(IntPtr L, int i, IntPtr isnum);
		[DllImport(D)] public static extern long lua_tointegerx(IntPtr L, int i, IntPtr isnum);
		[DllImport(D)] public static extern int lua_isinteger(IntPtr L, int i);
		[DllImport(D)] public static extern int lua_toboolean(IntPtr L, int i);
		[DllImport(D)] public static extern IntPtr lua_tolstring(IntPtr L, int i, out UIntPtr len);
		[DllImport(D)] public static extern IntPtr lua_touserdata(IntPtr L, int i);
		[DllImport(D)] public static extern IntPtr lua_tothread(IntPtr L, int i);
		[DllImport(D)] public static extern ulong lua_rawlen(IntPtr L, int i);
		[DllImport(D)] public static extern int lua_rawequal(IntPtr L, int a, int b);
		[DllImport(D)] public static extern void lua_pushnil(IntPtr L);
		[DllImport(D)] public static extern void lua_pushnumber(IntPtr L, double n);
		[DllImport(D)] public static extern void lua_pushinteger(IntPtr L, long n);
		[DllImport(D)] public static extern IntPtr lua_pushlstring(IntPtr L, byte[] s, UIntPtr len);
		[DllImport(D)] public static extern void lua_pushboolean(IntPtr L, int b);
		[DllImport(D)] public static extern void lua_pushlightuserdata(IntPtr L, IntPtr p);
		[DllImport(D)] public static extern void lua_pushcclosure(IntPtr L, IntPtr fn, int n);
		[DllImport(D)] public static extern void lua_createtable(IntPtr L, int narr, int nrec);
		[DllImport(D)] public static extern IntPtr lua_newuserdatauv(IntPtr L, UIntPtr size, int nuv);
		[DllImport(D)] public static extern int lua_getmetatable(IntPtr L, int i);
		[DllImport(D)] public static extern int lua_setmetatable(IntPtr L, int i);
		[DllImport(D)] public static extern int lua_rawget(IntPtr L, int i);
		[DllImport(D)] public static extern int lua_rawgeti(IntPtr L, int i, long n);
		[DllImport(D)] public static extern void lua_rawset(IntPtr L, int i);
		[DllImport(D)] public static extern void lua_rawseti(IntPtr L, int i, long n);
		[DllImport(D)] public static extern int lua_next(IntPtr L, int i);
		[DllImport(D)] public static extern int lua_pcallk(IntPtr L, int nargs, int nres, int msgh, IntPtr ctx, IntPtr k);
		[DllImport(D)] public static extern int luaL_loadbufferx(IntPtr L, byte[] b, UIntPtr sz, [MarshalAs(UnmanagedType.LPUTF8Str)] string name, string mode);
		[DllImport(D)] public static extern int luaL_ref(IntPtr L, int t);
		[DllImport(D)] public static extern void luaL_unref(IntPtr L, int t, int r);
		[DllImport(D)] public static extern int lua_gc(IntPtr L, int what, int data);

		public static readonly string[] TypeNames = { "no value", "nil", "boolean", "userdata", "number", "string", "table", "function", "userdata", "thread" };
		public static string TypeName(IntPtr L, int i) { return TypeNames[lua_type(L, i) + 1]; }
		public static int Abs(IntPtr L, int i) { return i < 0 && i > REG ? lua_gettop(L) + i + 1 : i; }
		public static void Pop(IntPtr L, int n) { lua_settop(L, -n - 1); }
		public static void Remove(IntPtr L, int i) { lua_rotate(L, i, -1); lua_settop(L, -2); }

		public static void PushString(IntPtr L, string s)
		{
			if (s == null) { lua_pushnil(L); return; }
			byte[] b = Encoding.UTF8.GetBytes(s);
			lua_pushlstring(L, b, (UIntPtr)b.Length);
		}

		// Numbers with no fraction go as Lua integers, so that scripts written for tolua's Lua 5.1
		// still print 3 and not 3.0.
		public static void PushNumber(IntPtr L, double d)
		{
			if (d == Math.Floor(d) && Math.Abs(d) < 9007199254740992.0 && !(d == 0 && double.IsNegative(d))) lua_pushinteger(L, (long)d);
			else lua_pushnumber(L, d);
		}

		public static byte[] Bytes(IntPtr L, int i)
		{
			UIntPtr len;
			IntPtr p = lua_tolstring(L, i, out len);
			byte[] b = new byte[(int)len];
			if (p != IntPtr.Zero) Marshal.Copy(p, b, 0, b.Length);
			return b;
		}

		/// <summary>A string or number as text (numbers are not converted in place on the stack); else null.</summary>
		public static string Str(IntPtr L, int i)
		{
			switch (lua_type(L, i))
			{
				case 4: return Encoding.UTF8.GetString(Bytes(L, i));
				case 3: return lua_isinteger(L, i) != 0 ? lua_tointegerx(L, i, IntPtr.Zero).ToString(CultureInfo.InvariantCulture) : lua_tonumberx(L, i, IntPtr.Zero).ToString(CultureInfo.InvariantCulture);
				default: return null;
			}
		}
	}

	/// <summary>The Lua C API calls the wraps and the game make, by tolua's names.</summary>
	public static class LuaDLL
	{
		public static void lua_pushnumber(IntPtr L, double n) { N.PushNumber(L, n); }
		public static void lua_pushinteger(IntPtr L, long n) { N.lua_pushinteger(L, n); }
		public static void lua_pushboolean(IntPtr L, bool b) { N.lua_pushboolean(L, b ? 1 : 0); }
		public static void lua_pushstring(IntPtr L, string s) { N.PushString(L, s); }
		public static void lua_pushlstring(IntPtr L, byte[] b, int len) { N.lua_pushlstring(L, b, (UIntPtr)Math.Min(len, b == null ? 0 : b.Length)); }
		public static void lua_pushnil(IntPtr L) { N.lua_pushnil(L); }
		public static LuaTypes lua_type(IntPtr L, int i) { return (LuaTypes)N.lua_type(L, i); }
		public static int lua_gettop(IntPtr L) { return N.lua_gettop(L); }
		public static void lua_settop(IntPtr L, int i) { N.lua_settop(L, i); }
		public static void lua_pop(IntPtr L, int n) { N.Pop(L, n); }
		public static double lua_tonumber(IntPtr L, int i) { return N.lua_tonumberx(L, i, IntPtr.Zero); }
		public static string lua_tostring(IntPtr L, int i) { return N.Str(L, i); }
		public static bool lua_toboolean(IntPtr L, int i) { return N.lua_toboolean(L, i) != 0; }
		public static IntPtr lua_touserdata(IntPtr L, int i) { return N.lua_touserdata(L, i); }

		/// <summary>As lua_next; a value at i that is not a table (nil from a missing GetTable) ends the walk.</summary>
		public static int lua_next(IntPtr L, int i)
		{
			if (N.lua_type(L, i) != (int)LuaTypes.LUA_TTABLE) { N.Pop(L, 1); return 0; }
			return N.lua_next(L, i);
		}

		public static double luaL_checknumber(IntPtr L, int i)
		{
			if (N.lua_type(L, i) != (int)LuaTypes.LUA_TNUMBER) throw ToLua.ArgError(L, i, "number");
			return N.lua_tonumberx(L, i, IntPtr.Zero);
		}

		public static bool luaL_checkboolean(IntPtr L, int i)
		{
			if (N.lua_type(L, i) != (int)LuaTypes.LUA_TBOOLEAN) throw ToLua.ArgError(L, i, "boolean");
			return N.lua_toboolean(L, i) != 0;
		}

		/// <summary>Leaves msg as the error the calling trampoline raises in Lua (callers may return 0 after it).</summary>
		public static int luaL_error(IntPtr L, string msg)
		{
			LuaState.pending = msg ?? "error";
			N.lua_pushlightuserdata(L, LuaState.Sentinel);
			N.PushString(L, msg);
			return 2;
		}

		public static int toluaL_exception(IntPtr L, Exception e, string msg = null)
		{
			return luaL_error(L, msg ?? LuaState.ErrorText(e));
		}
	}
}
