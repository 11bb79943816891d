public class EWatchTowerInfoTypeWrap
{
	public static void Register(LuaInterface.LuaState L)
	{
		L.BeginEnum(typeof(EWatchTowerInfoType)); //begin enum
		L.RegVar("type_match", get_type_match, null); //enum field
		L.RegVar("type_scout", get_type_scout, null); //enum field
		L.RegFunction("IntToEnum", IntToEnum);
		L.EndEnum(); //end enum
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int get_type_match(System.IntPtr L)
	{
		LuaInterface.ToLua.Push(L, EWatchTowerInfoType.type_match);
		return 1;
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int get_type_scout(System.IntPtr L)
	{
		LuaInterface.ToLua.Push(L, EWatchTowerInfoType.type_scout);
		return 1;
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int IntToEnum(System.IntPtr L)
	{
		int arg0 = (int)LuaInterface.LuaDLL.lua_tonumber(L, 1);
		EWatchTowerInfoType o = (EWatchTowerInfoType)arg0;
		LuaInterface.ToLua.Push(L, o);
		return 1;
	}
}
