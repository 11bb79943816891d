/// <summary>
/// Exposes LuaFramework.TimerManager to Lua through ToLua. Register opens a class table with a
/// parent type, binds each static callback under a Lua name, and then closes the table. Each
/// callback reads its arguments from the Lua stack, checks their count and types, calls the C#
/// member, pushes any result and returns how many values it pushed. Exceptions thrown by the C#
/// calls are turned into Lua errors by toluaL_exception. Register must run on a state before Lua
/// code can use these names.
/// </summary>
public class LuaFramework_TimerManagerWrap
{
	public static void Register(LuaInterface.LuaState L)
	{
		L.BeginClass(typeof(LuaFramework.TimerManager), typeof(Base), null);
		L.RegFunction("Add", new LuaInterface.LuaCSFunction(Add));
		L.RegFunction("StartAllTimer", new LuaInterface.LuaCSFunction(StartAllTimer));
		L.RegFunction("StopAllTimer", new LuaInterface.LuaCSFunction(StopAllTimer));
		// "New" maps to a function that always raises a Lua error, so Lua scripts cannot construct
		// a TimerManager themselves.
		L.RegFunction("New", new LuaInterface.LuaCSFunction(_CreateLuaFramework_TimerManager));
		L.RegFunction("__eq", new LuaInterface.LuaCSFunction(op_Equality));
		L.RegFunction("__tostring", new LuaInterface.LuaCSFunction(Lua_ToString));
		L.RegFunction("TaskFunc", new LuaInterface.LuaCSFunction(TaskFunc));
		L.RegVar("out", new LuaInterface.LuaCSFunction(get_out), null);
		L.EndClass();
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int _CreateLuaFramework_TimerManager(System.IntPtr L)
	{
		return LuaInterface.LuaDLL.luaL_error(L, "LuaFramework.TimerManager class does not have a constructor function");
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int Add(System.IntPtr L)
	{
		// Exactly four stack values are required: the manager, a number, a callback and one more
		// value that is handed on to Add unchanged.
		LuaInterface.ToLua.CheckArgsCount(L, 4);
		LuaFramework.TimerManager obj = (LuaFramework.TimerManager)LuaInterface.ToLua.CheckObject(L, 1, typeof(LuaFramework.TimerManager));
		System.Single arg0 = (float)LuaInterface.LuaDLL.luaL_checknumber(L, 2);
		LuaFramework.TimerManager.TaskFunc arg1 = null;
		LuaInterface.LuaTypes funcType2 = LuaInterface.LuaDLL.lua_type(L, 3);

		// The callback may be a plain Lua function, which DelegateFactory wraps in a new TaskFunc,
		// or an object that CheckObject verifies is already a TaskFunc; any other value fails that
		// check.
		if (funcType2 != LuaInterface.LuaTypes.LUA_TFUNCTION)
		{
			 arg1 = (LuaFramework.TimerManager.TaskFunc)LuaInterface.ToLua.CheckObject(L, 3, typeof(LuaFramework.TimerManager.TaskFunc));
		}
		else
		{
			LuaInterface.LuaFunction func = LuaInterface.ToLua.ToLuaFunction(L, 3);
			arg1 = DelegateFactory.CreateDelegate(L, typeof(LuaFramework.TimerManager.TaskFunc), func) as LuaFramework.TimerManager.TaskFunc;
		}

		// ToVarObject does no type check, so any Lua value can be passed in the fourth position.
		System.Object arg2 = LuaInterface.ToLua.ToVarObject(L, 4);

		try
		{
			System.Int32 o = obj.Add(arg0, arg1, arg2);
			// The int that Add returns becomes the single Lua result.
			LuaInterface.LuaDLL.lua_pushinteger(L, o);
			return 1;
		}
		catch(System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int StartAllTimer(System.IntPtr L)
	{
		LuaInterface.ToLua.CheckArgsCount(L, 1);
		LuaFramework.TimerManager obj = (LuaFramework.TimerManager)LuaInterface.ToLua.CheckObject(L, 1, typeof(LuaFramework.TimerManager));

		try
		{
			obj.StartAllTimer();
			return 0;
		}
		catch(System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int StopAllTimer(System.IntPtr L)
	{
		LuaInterface.ToLua.CheckArgsCount(L, 1);
		LuaFramework.TimerManager obj = (LuaFramework.TimerManager)LuaInterface.ToLua.CheckObject(L, 1, typeof(LuaFramework.TimerManager));

		try
		{
			obj.StopAllTimer();
			return 0;
		}
		catch(System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int op_Equality(System.IntPtr L)
	{
		LuaInterface.ToLua.CheckArgsCount(L, 2);
		// Both operands are cast to UnityEngine.Object, so the == below uses UnityEngine.Object's
		// equality operator rather than a plain reference check.
		UnityEngine.Object arg0 = (UnityEngine.Object)LuaInterface.ToLua.ToObject(L, 1);
		UnityEngine.Object arg1 = (UnityEngine.Object)LuaInterface.ToLua.ToObject(L, 2);

		try
		{
			System.Boolean o = arg0 == arg1;
			LuaInterface.LuaDLL.lua_pushboolean(L, o);
			return 1;
		}
		catch(System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int Lua_ToString(System.IntPtr L)
	{
		// Pushes the object's ToString text, or nil when the first argument yields no object, so
		// __tostring returns exactly one value either way.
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
	static int get_out(System.IntPtr L)
	{
		// Pushes a new LuaOut marker typed to TimerManager, which ToLua uses for out parameters of
		// this type.
		LuaInterface.ToLua.PushOut(L, new LuaInterface.LuaOut<LuaFramework.TimerManager>());
		return 1;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int TaskFunc(System.IntPtr L)
	{
		// Wraps a Lua function in a TaskFunc delegate and returns it to Lua. A delegate made this
		// way takes the non-function branch of the callback check in Add.
		LuaInterface.LuaFunction func = LuaInterface.ToLua.CheckLuaFunction(L, 1);
		System.Delegate arg0 = DelegateFactory.CreateDelegate(L, typeof(LuaFramework.TimerManager.TaskFunc), func);
		LuaInterface.ToLua.Push(L, arg0);
		return 1;
	}
}
