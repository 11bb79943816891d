/// <summary>
/// Exposes LuaFramework.LuaManager to Lua scripts through tolua by pairing a Register routine with
/// one static callback per bound member. Register opens a class table for LuaManager, binds each
/// callback under its Lua name, and closes the table; it must run against a LuaState before scripts
/// can reach these names. Most method callbacks follow one path: check the argument count, take the
/// LuaManager instance from stack slot 1 (the self of a colon call), convert any further slots, and
/// call the C# member inside a try/catch so a thrown exception becomes a Lua error. After the call
/// they push any result and return how many values they pushed. The property getters read slot 1
/// without a type check and turn a nil receiver into a readable Lua error.
/// </summary>
public class LuaFramework_LuaManagerWrap
{
	public static void Register(LuaInterface.LuaState L)
	{
		// BeginClass opens a class table for LuaManager with Base as its parent; every RegFunction
		// and RegVar that follows attaches to that table until EndClass, so new bindings must stay
		// between the two calls.
		L.BeginClass(typeof(LuaFramework.LuaManager), typeof(Base));
		L.RegFunction("InitStart", new LuaInterface.LuaCSFunction(InitStart));
		L.RegFunction("RunGameLua", new LuaInterface.LuaCSFunction(RunGameLua));
		L.RegFunction("InitBaseLuaBundle", new LuaInterface.LuaCSFunction(InitBaseLuaBundle));
		L.RegFunction("InitLuaBundle", new LuaInterface.LuaCSFunction(InitLuaBundle));
		L.RegFunction("ClearLuaBundle", new LuaInterface.LuaCSFunction(ClearLuaBundle));
		L.RegFunction("SetLuaBundle", new LuaInterface.LuaCSFunction(SetLuaBundle));
		L.RegFunction("SetFileData", new LuaInterface.LuaCSFunction(SetFileData));
		L.RegFunction("DoFile", new LuaInterface.LuaCSFunction(DoFile));
		L.RegFunction("DoConfigFile", new LuaInterface.LuaCSFunction(DoConfigFile));
		L.RegFunction("DoFileByByte", new LuaInterface.LuaCSFunction(DoFileByByte));
		L.RegFunction("CallFunction", new LuaInterface.LuaCSFunction(CallFunction));
		L.RegFunction("LuaGC", new LuaInterface.LuaCSFunction(LuaGC));
		L.RegFunction("Close", new LuaInterface.LuaCSFunction(Close));
		// New is bound to a callback that only raises an error, so Lua code cannot construct a
		// LuaManager and has to work with an instance handed over from C#.
		L.RegFunction("New", _CreateLuaFramework_LuaManager);
		L.RegFunction("__eq", op_Equality);
		L.RegFunction("__tostring", Lua_ToString);
		// Passing null as the setter makes these event properties read-only from Lua; assigning to
		// them has no C# callback to reach.
		L.RegVar("UpdateEvent", get_UpdateEvent, null);
		L.RegVar("LateUpdateEvent", get_LateUpdateEvent, null);
		L.RegVar("FixedUpdateEvent", get_FixedUpdateEvent, null);
		// Reading "out" yields a fresh LuaOut<LuaManager> marker each time, the tolua convention
		// for standing in for an out parameter of this type.
		L.RegVar("out", get_out, null);
		L.EndClass();
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int _CreateLuaFramework_LuaManager(System.IntPtr L)
	{
		// luaL_error raises the Lua error; its result is returned so the callback still fits the
		// int-returning LuaCSFunction shape.
		return LuaInterface.LuaDLL.luaL_error(L, "LuaFramework.LuaManager class does not have a constructor function");
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int InitStart(System.IntPtr L)
	{
		// Exactly one argument is accepted, the instance itself, as in mgr:InitStart(); a dot call
		// without self or a call with extra arguments fails here before the C# method runs.
		LuaInterface.ToLua.CheckArgsCount(L, 1);
		LuaFramework.LuaManager obj = (LuaFramework.LuaManager)LuaInterface.ToLua.CheckObject(L, 1, typeof(LuaFramework.LuaManager));

		try
		{
			obj.InitStart();
		}
		catch(System.Exception e)
		{
			// toluaL_exception turns the C# exception into a Lua error, and returning its result
			// ends the callback without pushing a value.
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}

		// Returning 0 tells Lua the call produced no results.
		return 0;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int RunGameLua(System.IntPtr L)
	{
		LuaInterface.ToLua.CheckArgsCount(L, 1);
		LuaFramework.LuaManager obj = (LuaFramework.LuaManager)LuaInterface.ToLua.CheckObject(L, 1, typeof(LuaFramework.LuaManager));

		try
		{
			obj.RunGameLua();
		}
		catch(System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}

		return 0;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int InitBaseLuaBundle(System.IntPtr L)
	{
		LuaInterface.ToLua.CheckArgsCount(L, 1);
		LuaFramework.LuaManager obj = (LuaFramework.LuaManager)LuaInterface.ToLua.CheckObject(L, 1, typeof(LuaFramework.LuaManager));

		try
		{
			obj.InitBaseLuaBundle();
		}
		catch(System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}

		return 0;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int InitLuaBundle(System.IntPtr L)
	{
		LuaInterface.ToLua.CheckArgsCount(L, 1);
		LuaFramework.LuaManager obj = (LuaFramework.LuaManager)LuaInterface.ToLua.CheckObject(L, 1, typeof(LuaFramework.LuaManager));

		try
		{
			obj.InitLuaBundle();
		}
		catch(System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}

		return 0;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int ClearLuaBundle(System.IntPtr L)
	{
		LuaInterface.ToLua.CheckArgsCount(L, 1);
		LuaFramework.LuaManager obj = (LuaFramework.LuaManager)LuaInterface.ToLua.CheckObject(L, 1, typeof(LuaFramework.LuaManager));

		try
		{
			obj.ClearLuaBundle();
		}
		catch(System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}

		return 0;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int SetLuaBundle(System.IntPtr L)
	{
		// Two slots are expected: self, then a Unity AssetBundle, which CheckUnityObject validates
		// by type before the call.
		LuaInterface.ToLua.CheckArgsCount(L, 2);
		LuaFramework.LuaManager obj = (LuaFramework.LuaManager)LuaInterface.ToLua.CheckObject(L, 1, typeof(LuaFramework.LuaManager));
		UnityEngine.AssetBundle arg0 = (UnityEngine.AssetBundle)LuaInterface.ToLua.CheckUnityObject(L, 2, typeof(UnityEngine.AssetBundle));

		try
		{
			obj.SetLuaBundle(arg0);
		}
		catch(System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}

		return 0;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int SetFileData(System.IntPtr L)
	{
		LuaInterface.ToLua.CheckArgsCount(L, 3);
		LuaFramework.LuaManager obj = (LuaFramework.LuaManager)LuaInterface.ToLua.CheckObject(L, 1, typeof(LuaFramework.LuaManager));
		string arg0 = LuaInterface.ToLua.CheckString(L, 2);
		// CheckByteBuffer reads slot 3 as a byte array, so Lua passes the file contents as a
		// string or byte buffer.
		byte[] arg1 = LuaInterface.ToLua.CheckByteBuffer(L, 3);

		try
		{
			obj.SetFileData(arg0, arg1);
		}
		catch(System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}

		return 0;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int DoFile(System.IntPtr L)
	{
		LuaInterface.ToLua.CheckArgsCount(L, 2);
		LuaFramework.LuaManager obj = (LuaFramework.LuaManager)LuaInterface.ToLua.CheckObject(L, 1, typeof(LuaFramework.LuaManager));
		string arg0 = LuaInterface.ToLua.CheckString(L, 2);
		// o starts as null so it is definitely assigned; the only route past the catch is a
		// successful DoFile call.
		object[] o = null;

		try
		{
			o = obj.DoFile(arg0);
		}
		catch(System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}

		// The whole object[] result is pushed as one Lua value, which is why the callback returns
		// 1 rather than one result per array element.
		LuaInterface.ToLua.Push(L, o);
		return 1;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int DoConfigFile(System.IntPtr L)
	{
		LuaInterface.ToLua.CheckArgsCount(L, 2);
		LuaFramework.LuaManager obj = (LuaFramework.LuaManager)LuaInterface.ToLua.CheckObject(L, 1, typeof(LuaFramework.LuaManager));
		string arg0 = LuaInterface.ToLua.CheckString(L, 2);
		object o = null;

		try
		{
			o = obj.DoConfigFile(arg0);
		}
		catch(System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}

		LuaInterface.ToLua.Push(L, o);
		return 1;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int DoFileByByte(System.IntPtr L)
	{
		LuaInterface.ToLua.CheckArgsCount(L, 3);
		LuaFramework.LuaManager obj = (LuaFramework.LuaManager)LuaInterface.ToLua.CheckObject(L, 1, typeof(LuaFramework.LuaManager));
		string arg0 = LuaInterface.ToLua.CheckString(L, 2);
		byte[] arg1 = LuaInterface.ToLua.CheckByteBuffer(L, 3);
		object[] o = null;

		try
		{
			o = obj.DoFileByByte(arg0, arg1);
		}
		catch(System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}

		LuaInterface.ToLua.Push(L, o);
		return 1;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int CallFunction(System.IntPtr L)
	{
		// Unlike the other methods, no fixed count is enforced, because everything after the
		// function name is forwarded as parameters.
		int count = LuaInterface.LuaDLL.lua_gettop(L);
		LuaFramework.LuaManager obj = (LuaFramework.LuaManager)LuaInterface.ToLua.CheckObject(L, 1, typeof(LuaFramework.LuaManager));
		string arg0 = LuaInterface.ToLua.CheckString(L, 2);
		// The parameters start at slot 3 and number count - 2: for mgr:CallFunction("Foo", 1, "a")
		// the top is 4, so 2 values are collected; with only self and a name, zero values are
		// requested.
		object[] arg1 = LuaInterface.ToLua.ToParamsObject(L, 3, count - 2);
		object[] o = null;

		try
		{
			o = obj.CallFunction(arg0, arg1);
		}
		catch(System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}

		LuaInterface.ToLua.Push(L, o);
		return 1;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int LuaGC(System.IntPtr L)
	{
		LuaInterface.ToLua.CheckArgsCount(L, 1);
		LuaFramework.LuaManager obj = (LuaFramework.LuaManager)LuaInterface.ToLua.CheckObject(L, 1, typeof(LuaFramework.LuaManager));

		try
		{
			obj.LuaGC();
		}
		catch(System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}

		return 0;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int Close(System.IntPtr L)
	{
		LuaInterface.ToLua.CheckArgsCount(L, 1);
		LuaFramework.LuaManager obj = (LuaFramework.LuaManager)LuaInterface.ToLua.CheckObject(L, 1, typeof(LuaFramework.LuaManager));

		try
		{
			obj.Close();
		}
		catch(System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}

		return 0;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int op_Equality(System.IntPtr L)
	{
		LuaInterface.ToLua.CheckArgsCount(L, 2);
		// Both operands are cast to UnityEngine.Object, so the comparison below uses Unity's ==
		// overload, under which a destroyed Unity object compares equal to null.
		UnityEngine.Object arg0 = (UnityEngine.Object)LuaInterface.ToLua.ToObject(L, 1);
		UnityEngine.Object arg1 = (UnityEngine.Object)LuaInterface.ToLua.ToObject(L, 2);
		bool o;

		try
		{
			o = arg0 == arg1;
		}
		catch(System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}

		LuaInterface.LuaDLL.lua_pushboolean(L, o);
		return 1;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int Lua_ToString(System.IntPtr L)
	{
		// __tostring pushes nil instead of a string when slot 1 does not resolve to an object.
		object obj = LuaInterface.ToLua.ToObject(L, 1);

		if (obj != null)
		{
			LuaInterface.LuaDLL.lua_pushstring(L, obj.ToString());
		}
		else
		{
			LuaInterface.LuaDLL.lua_pushnil(L);
		}

		return 1;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int get_UpdateEvent(System.IntPtr L)
	{
		// ToObject does no type check here; when the receiver is nil, obj is null and reading the
		// property throws, and the catch below swaps the exception text for a nil-index message.
		LuaFramework.LuaManager obj = (LuaFramework.LuaManager)LuaInterface.ToLua.ToObject(L, 1);
		LuaInterface.LuaEvent ret = null;

		try
		{
			ret = obj.UpdateEvent;
		}
		catch(System.Exception e)
		{
			// For a non-null receiver, the exception's own message is reported as the Lua error.
			return LuaInterface.LuaDLL.luaL_error(L, obj == null ? "attempt to index UpdateEvent on a nil value" : e.Message);
		}

		// PushObject hands the LuaEvent to Lua as a single value, so scripts can work with the
		// same event object that C# holds.
		LuaInterface.ToLua.PushObject(L, ret);
		return 1;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int get_LateUpdateEvent(System.IntPtr L)
	{
		LuaFramework.LuaManager obj = (LuaFramework.LuaManager)LuaInterface.ToLua.ToObject(L, 1);
		LuaInterface.LuaEvent ret = null;

		try
		{
			ret = obj.LateUpdateEvent;
		}
		catch(System.Exception e)
		{
			return LuaInterface.LuaDLL.luaL_error(L, obj == null ? "attempt to index LateUpdateEvent on a nil value" : e.Message);
		}

		LuaInterface.ToLua.PushObject(L, ret);
		return 1;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int get_FixedUpdateEvent(System.IntPtr L)
	{
		LuaFramework.LuaManager obj = (LuaFramework.LuaManager)LuaInterface.ToLua.ToObject(L, 1);
		LuaInterface.LuaEvent ret = null;

		try
		{
			ret = obj.FixedUpdateEvent;
		}
		catch(System.Exception e)
		{
			return LuaInterface.LuaDLL.luaL_error(L, obj == null ? "attempt to index FixedUpdateEvent on a nil value" : e.Message);
		}

		LuaInterface.ToLua.PushObject(L, ret);
		return 1;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int get_out(System.IntPtr L)
	{
		// A new LuaOut instance is created on every read; the getter ignores any receiver in slot
		// 1.
		LuaInterface.ToLua.PushOut(L, new LuaInterface.LuaOut<LuaFramework.LuaManager>());
		return 1;
	}
}
