/*
 * Exposes LuaFramework.PanelManager to Lua through the tolua binding. Register builds a class
 * table whose base is Base and binds each static callback below under a Lua-visible name. Every
 * callback takes the raw Lua state pointer and checks the argument count and types. It then
 * unwraps the PanelManager instance from stack slot 1 and calls the matching C# method inside a
 * try block. Each callback returns how many values it pushed back onto the Lua stack: 0 for void
 * methods and 1 for those with a result.
 */
using LuaInterface;

public class LuaFramework_PanelManagerWrap
{
	/// <summary>
	/// Must run once against a LuaState before Lua code can call these members on a PanelManager
	/// instance.
	/// </summary>
	public static void Register(LuaInterface.LuaState L)
	{
		// Every RegFunction and RegVar call must sit between BeginClass and EndClass, or the names
		// would not attach to this class table.
		L.BeginClass(typeof(LuaFramework.PanelManager), typeof(Base), null);
		L.RegFunction("CheckUIActive", new LuaInterface.LuaCSFunction(CheckUIActive));
		L.RegFunction("CloseAllUI", new LuaInterface.LuaCSFunction(CloseAllUI));
		L.RegFunction("GetEffectObj", new LuaInterface.LuaCSFunction(GetEffectObj));
		L.RegFunction("GetUI", new LuaInterface.LuaCSFunction(GetUI));
		L.RegFunction("RemoveUI", new LuaInterface.LuaCSFunction(RemoveUI));
		L.RegFunction("ClearAllUI", new LuaInterface.LuaCSFunction(ClearAllUI));
		L.RegFunction("ClearFunctionUI", new LuaInterface.LuaCSFunction(ClearFunctionUI));
		L.RegFunction("ReplacePanel", new LuaInterface.LuaCSFunction(ReplacePanel));
		L.RegFunction("PushPanel", new LuaInterface.LuaCSFunction(PushPanel));
		L.RegFunction("LoadCityBuildBoard", new LuaInterface.LuaCSFunction(LoadCityBuildBoard));
		L.RegFunction("LoadObj", new LuaInterface.LuaCSFunction(LoadObj));
		L.RegFunction("LoadCityRoot", new LuaInterface.LuaCSFunction(LoadCityRoot));
		L.RegFunction("AddPanelToStack", new LuaInterface.LuaCSFunction(AddPanelToStack));
		L.RegFunction("CreatePanelObj", new LuaInterface.LuaCSFunction(CreatePanelObj));
		L.RegFunction("CreateOtherObj", new LuaInterface.LuaCSFunction(CreateOtherObj));
		L.RegFunction("GetConfig", new LuaInterface.LuaCSFunction(GetConfig));
		// Lua-side construction is blocked: "New" maps to a callback that only raises an error, so
		// instances must come from C#.
		L.RegFunction("New", new LuaInterface.LuaCSFunction(_CreateLuaFramework_PanelManager));
		// Makes Lua's == on two wrapped objects use UnityEngine.Object equality instead of
		// reference identity of the userdata.
		L.RegFunction("__eq", new LuaInterface.LuaCSFunction(op_Equality));
		L.RegFunction("__tostring", new LuaInterface.LuaCSFunction(Lua_ToString));
		// The setter is null, so "out" is read-only from Lua.
		L.RegVar("out", new LuaInterface.LuaCSFunction(get_out), null);
		L.EndClass();
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int _CreateLuaFramework_PanelManager(System.IntPtr L)
	{
		// luaL_error raises a Lua error with this message; the int return only satisfies the
		// LuaCSFunction signature.
		return LuaDLL.luaL_error(L, "LuaFramework.PanelManager class does not have a constructor function");
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int CheckUIActive(System.IntPtr L)
	{
		// With method-call syntax (manager:CheckUIActive()) the instance itself is the single
		// counted argument. Any other count raises a Lua error before any C# code runs.
		ToLua.CheckArgsCount(L, 1);
		// Slot 1 must hold a PanelManager; otherwise CheckObject raises a Lua error naming the
		// expected type.
		LuaFramework.PanelManager obj = (LuaFramework.PanelManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.PanelManager));
		bool o;

		try
		{
			o = obj.CheckUIActive();
		}
		catch (System.Exception e)
		{
			// Turns the C# exception into a Lua error, so the failure shows up in Lua instead of
			// unwinding through the native call boundary.
			return LuaDLL.toluaL_exception(L, e);
		}

		LuaDLL.lua_pushboolean(L, o);
		// One result: the boolean pushed just above.
		return 1;
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int CloseAllUI(System.IntPtr L)
	{
		// Two slots: the instance plus the string argument.
		ToLua.CheckArgsCount(L, 2);
		LuaFramework.PanelManager obj = (LuaFramework.PanelManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.PanelManager));
		string arg0 = ToLua.CheckString(L, 2);

		try
		{
			obj.CloseAllUI(arg0);
		}
		catch (System.Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}

		return 0;
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int GetEffectObj(System.IntPtr L)
	{
		ToLua.CheckArgsCount(L, 3);
		LuaFramework.PanelManager obj = (LuaFramework.PanelManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.PanelManager));
		string arg0 = ToLua.CheckString(L, 2);
		System.Action<UnityEngine.GameObject> arg1 = null;
		// The type in slot 3 decides how the callback is read: a Lua function gets wrapped, and
		// anything else must already be a delegate object.
		LuaTypes funcType3 = LuaDLL.lua_type(L, 3);

		if (funcType3 != LuaTypes.LUA_TFUNCTION)
		{
			// Non-function values must be a C# delegate userdata of exactly this type; otherwise
			// CheckObject raises a Lua error.
			arg1 = (System.Action<UnityEngine.GameObject>)ToLua.CheckObject(L, 3, typeof(System.Action<UnityEngine.GameObject>));
		}
		else
		{
			LuaFunction func = ToLua.ToLuaFunction(L, 3);
			// DelegateFactory wraps the Lua function so C# can later call it with a GameObject,
			// after this binding has returned.
			arg1 = (System.Action<UnityEngine.GameObject>)DelegateFactory.CreateDelegate(L, typeof(System.Action<UnityEngine.GameObject>), func);
		}

		try
		{
			obj.GetEffectObj(arg0, arg1);
		}
		catch (System.Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}

		return 0;
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int GetUI(System.IntPtr L)
	{
		ToLua.CheckArgsCount(L, 2);
		LuaFramework.PanelManager obj = (LuaFramework.PanelManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.PanelManager));
		string arg0 = ToLua.CheckString(L, 2);
		LuaFramework.LuaBehaviour o;

		try
		{
			// The returned LuaBehaviour is pushed after the try, so a failure in Push is not
			// converted by the catch below.
			o = obj.GetUI(arg0);
		}
		catch (System.Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}

		ToLua.Push(L, o);
		// One result: the LuaBehaviour pushed above.
		return 1;
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int RemoveUI(System.IntPtr L)
	{
		ToLua.CheckArgsCount(L, 2);
		LuaFramework.PanelManager obj = (LuaFramework.PanelManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.PanelManager));
		string arg0 = ToLua.CheckString(L, 2);

		try
		{
			obj.RemoveUI(arg0);
		}
		catch (System.Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}

		return 0;
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int ClearAllUI(System.IntPtr L)
	{
		ToLua.CheckArgsCount(L, 1);
		LuaFramework.PanelManager obj = (LuaFramework.PanelManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.PanelManager));

		try
		{
			obj.ClearAllUI();
		}
		catch (System.Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}

		return 0;
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int ClearFunctionUI(System.IntPtr L)
	{
		ToLua.CheckArgsCount(L, 1);
		LuaFramework.PanelManager obj = (LuaFramework.PanelManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.PanelManager));

		try
		{
			obj.ClearFunctionUI();
		}
		catch (System.Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}

		return 0;
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int ReplacePanel(System.IntPtr L)
	{
		ToLua.CheckArgsCount(L, 3);
		LuaFramework.PanelManager obj = (LuaFramework.PanelManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.PanelManager));
		string arg0 = ToLua.CheckString(L, 2);
		// luaL_checknumber yields a double and the cast truncates toward zero. For example, 2.9
		// becomes 2 and -1.5 becomes -1. A non-number in slot 3 raises a Lua error.
		int arg1 = (int)LuaDLL.luaL_checknumber(L, 3);

		try
		{
			obj.ReplacePanel(arg0, arg1);
		}
		catch (System.Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}

		return 0;
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int PushPanel(System.IntPtr L)
	{
		ToLua.CheckArgsCount(L, 3);
		LuaFramework.PanelManager obj = (LuaFramework.PanelManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.PanelManager));
		string arg0 = ToLua.CheckString(L, 2);
		// Read the same way as in ReplacePanel, so fractional numbers from Lua are truncated
		// before PushPanel sees them.
		int arg1 = (int)LuaDLL.luaL_checknumber(L, 3);

		try
		{
			obj.PushPanel(arg0, arg1);
		}
		catch (System.Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}

		return 0;
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int LoadCityBuildBoard(System.IntPtr L)
	{
		ToLua.CheckArgsCount(L, 3);
		LuaFramework.PanelManager obj = (LuaFramework.PanelManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.PanelManager));
		string arg0 = ToLua.CheckString(L, 2);
		System.Action<UnityEngine.GameObject> arg1 = null;
		// Same callback handling as GetEffectObj: a Lua function is wrapped, and a delegate object
		// is checked for this exact type.
		LuaTypes funcType3 = LuaDLL.lua_type(L, 3);

		if (funcType3 != LuaTypes.LUA_TFUNCTION)
		{
			arg1 = (System.Action<UnityEngine.GameObject>)ToLua.CheckObject(L, 3, typeof(System.Action<UnityEngine.GameObject>));
		}
		else
		{
			LuaFunction func = ToLua.ToLuaFunction(L, 3);
			arg1 = (System.Action<UnityEngine.GameObject>)DelegateFactory.CreateDelegate(L, typeof(System.Action<UnityEngine.GameObject>), func);
		}

		try
		{
			obj.LoadCityBuildBoard(arg0, arg1);
		}
		catch (System.Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}

		return 0;
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int LoadObj(System.IntPtr L)
	{
		ToLua.CheckArgsCount(L, 3);
		LuaFramework.PanelManager obj = (LuaFramework.PanelManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.PanelManager));
		string arg0 = ToLua.CheckString(L, 2);
		// Truncated to int the same way as the ReplacePanel argument.
		int arg1 = (int)LuaDLL.luaL_checknumber(L, 3);

		try
		{
			obj.LoadObj(arg0, arg1);
		}
		catch (System.Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}

		return 0;
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int LoadCityRoot(System.IntPtr L)
	{
		ToLua.CheckArgsCount(L, 3);
		LuaFramework.PanelManager obj = (LuaFramework.PanelManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.PanelManager));
		string arg0 = ToLua.CheckString(L, 2);
		System.Action<UnityEngine.GameObject> arg1 = null;
		// The callback in slot 3 is resolved exactly as in GetEffectObj before LoadCityRoot is
		// called.
		LuaTypes funcType3 = LuaDLL.lua_type(L, 3);

		if (funcType3 != LuaTypes.LUA_TFUNCTION)
		{
			arg1 = (System.Action<UnityEngine.GameObject>)ToLua.CheckObject(L, 3, typeof(System.Action<UnityEngine.GameObject>));
		}
		else
		{
			LuaFunction func = ToLua.ToLuaFunction(L, 3);
			arg1 = (System.Action<UnityEngine.GameObject>)DelegateFactory.CreateDelegate(L, typeof(System.Action<UnityEngine.GameObject>), func);
		}

		try
		{
			obj.LoadCityRoot(arg0, arg1);
		}
		catch (System.Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}

		return 0;
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int AddPanelToStack(System.IntPtr L)
	{
		ToLua.CheckArgsCount(L, 2);
		LuaFramework.PanelManager obj = (LuaFramework.PanelManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.PanelManager));
		// CheckUnityObject is used because LuaBehaviour is a Unity object; a value of another type
		// in slot 2 raises a Lua error.
		LuaFramework.LuaBehaviour arg0 = (LuaFramework.LuaBehaviour)ToLua.CheckUnityObject(L, 2, typeof(LuaFramework.LuaBehaviour));

		try
		{
			obj.AddPanelToStack(arg0);
		}
		catch (System.Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}

		return 0;
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int CreatePanelObj(System.IntPtr L)
	{
		// Four slots: instance, string, number, and a parameterless callback.
		ToLua.CheckArgsCount(L, 4);
		LuaFramework.PanelManager obj = (LuaFramework.PanelManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.PanelManager));
		string arg0 = ToLua.CheckString(L, 2);
		int arg1 = (int)LuaDLL.luaL_checknumber(L, 3);
		System.Action arg2 = null;
		// The callback sits in slot 4 here, so the type check looks there instead of slot 3.
		LuaTypes funcType4 = LuaDLL.lua_type(L, 4);

		if (funcType4 != LuaTypes.LUA_TFUNCTION)
		{
			arg2 = (System.Action)ToLua.CheckObject(L, 4, typeof(System.Action));
		}
		else
		{
			LuaFunction func = ToLua.ToLuaFunction(L, 4);
			// Wrapped as a plain System.Action, so the Lua function is called with no arguments.
			arg2 = (System.Action)DelegateFactory.CreateDelegate(L, typeof(System.Action), func);
		}

		try
		{
			obj.CreatePanelObj(arg0, arg1, arg2);
		}
		catch (System.Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}

		return 0;
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int CreateOtherObj(System.IntPtr L)
	{
		ToLua.CheckArgsCount(L, 3);
		LuaFramework.PanelManager obj = (LuaFramework.PanelManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.PanelManager));
		string arg0 = ToLua.CheckString(L, 2);
		System.Action<UnityEngine.GameObject> arg1 = null;
		// Slot 3 follows the same function-or-delegate rule as the other loaders.
		LuaTypes funcType3 = LuaDLL.lua_type(L, 3);

		if (funcType3 != LuaTypes.LUA_TFUNCTION)
		{
			arg1 = (System.Action<UnityEngine.GameObject>)ToLua.CheckObject(L, 3, typeof(System.Action<UnityEngine.GameObject>));
		}
		else
		{
			LuaFunction func = ToLua.ToLuaFunction(L, 3);
			arg1 = (System.Action<UnityEngine.GameObject>)DelegateFactory.CreateDelegate(L, typeof(System.Action<UnityEngine.GameObject>), func);
		}

		try
		{
			obj.CreateOtherObj(arg0, arg1);
		}
		catch (System.Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}

		return 0;
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int GetConfig(System.IntPtr L)
	{
		ToLua.CheckArgsCount(L, 2);
		LuaFramework.PanelManager obj = (LuaFramework.PanelManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.PanelManager));
		string arg0 = ToLua.CheckString(L, 2);
		byte[] o;

		try
		{
			// The byte array comes back from C# and is pushed to Lua after the try, producing one
			// result.
			o = obj.GetConfig(arg0);
		}
		catch (System.Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}

		ToLua.Push(L, o);
		return 1;
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int op_Equality(System.IntPtr L)
	{
		ToLua.CheckArgsCount(L, 2);
		// ToObject does no type check, unlike CheckObject. The casts assume both slots hold Unity
		// objects or nil.
		UnityEngine.Object arg0 = (UnityEngine.Object)ToLua.ToObject(L, 1);
		UnityEngine.Object arg1 = (UnityEngine.Object)ToLua.ToObject(L, 2);
		bool o;

		try
		{
			// UnityEngine.Object's == overload treats a destroyed object as equal to null, so this
			// comparison can differ from plain reference equality.
			o = arg0 == arg1;
		}
		catch (System.Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}

		LuaDLL.lua_pushboolean(L, o);
		return 1;
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int Lua_ToString(System.IntPtr L)
	{
		// No argument-count check: only slot 1 is read. Extra values are ignored.
		object obj = ToLua.ToObject(L, 1);

		if (obj != null)
		{
			LuaDLL.lua_pushstring(L, obj.ToString());
		}
		else
		{
			// A nil or unmapped value yields nil instead of a string.
			LuaDLL.lua_pushnil(L);
		}

		return 1;
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int get_out(System.IntPtr L)
	{
		// Each read of "out" pushes a new LuaOut<PanelManager>, so no state is shared between
		// reads.
		ToLua.PushOut(L, new LuaInterface.LuaOut<LuaFramework.PanelManager>());
		return 1;
	}
}
