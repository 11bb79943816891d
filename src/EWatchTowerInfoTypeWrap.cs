/// <summary>
/// Exposes the EWatchTowerInfoType enum to Lua: Register opens an enum table, binds each member
/// name to a getter callback, adds IntToEnum and closes the table. Each callback takes the raw Lua
/// state pointer, pushes one value and returns how many it pushed.
/// </summary>
public class EWatchTowerInfoTypeWrap
{
	public static void Register(LuaInterface.LuaState L)
	{
		L.BeginEnum(typeof(EWatchTowerInfoType)); //begin enum
		// Passing null as the setter makes each member read-only from Lua.
		L.RegVar("EWT_INFO_NONE", get_EWT_INFO_NONE, null); //enum field
		L.RegVar("EWT_INFO_BEGIN_BATTLE", get_EWT_INFO_BEGIN_BATTLE, null); //enum field
		L.RegVar("EWT_INFO_BATTLE", get_EWT_INFO_BATTLE, null); //enum field
		L.RegVar("EWT_INFO_END_BATTLE", get_EWT_INFO_END_BATTLE, null); //enum field
		L.RegVar("EWT_INFO_BUILDING", get_EWT_INFO_BUILDING, null); //enum field
		L.RegVar("EWT_INFO_ATTACHED", get_EWT_INFO_ATTACHED, null); //enum field
		L.RegFunction("IntToEnum", IntToEnum);
		L.EndEnum(); //end enum
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int get_EWT_INFO_NONE(System.IntPtr L)
	{
		LuaInterface.ToLua.Push(L, EWatchTowerInfoType.EWT_INFO_NONE);
		// Returning 1 tells Lua the pushed enum value is the single result.
		return 1;
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int get_EWT_INFO_BEGIN_BATTLE(System.IntPtr L)
	{
		LuaInterface.ToLua.Push(L, EWatchTowerInfoType.EWT_INFO_BEGIN_BATTLE);
		return 1;
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int get_EWT_INFO_BATTLE(System.IntPtr L)
	{
		LuaInterface.ToLua.Push(L, EWatchTowerInfoType.EWT_INFO_BATTLE);
		return 1;
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int get_EWT_INFO_END_BATTLE(System.IntPtr L)
	{
		LuaInterface.ToLua.Push(L, EWatchTowerInfoType.EWT_INFO_END_BATTLE);
		return 1;
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int get_EWT_INFO_BUILDING(System.IntPtr L)
	{
		LuaInterface.ToLua.Push(L, EWatchTowerInfoType.EWT_INFO_BUILDING);
		return 1;
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int get_EWT_INFO_ATTACHED(System.IntPtr L)
	{
		LuaInterface.ToLua.Push(L, EWatchTowerInfoType.EWT_INFO_ATTACHED);
		return 1;
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int IntToEnum(System.IntPtr L)
	{
		// Reads argument 1 as a Lua number and truncates toward zero, so 2.9 becomes 2; a
		// non-number reads as 0.
		int arg0 = (int)LuaInterface.LuaDLL.lua_tonumber(L, 1);
		// The cast checks no range, so any integer yields an enum value even if no member has it.
		EWatchTowerInfoType o = (EWatchTowerInfoType)arg0;
		LuaInterface.ToLua.Push(L, o);
		return 1;
	}
}
