/*
 * Registers every generated wrap with the Lua state, each in the module of its type's namespace.
 */
using LuaInterface;

public static class LuaBinder
{
	public static void Bind(LuaState L)
	{
		L.BeginModule(null);
		EWatchTowerInfoTypeWrap.Register(L);
		L.BeginModule("LuaFramework");
		LuaFramework_GameManagerWrap.Register(L);
		LuaFramework_NetworkManagerWrap.Register(L);
		LuaFramework_PanelManagerWrap.Register(L);
		LuaFramework_TimerManagerWrap.Register(L);
		LuaFramework_LuaManagerWrap.Register(L);
		L.EndModule();
		L.BeginModule("UnityEngine");
		L.BeginModule("UI");
		UnityEngine_UI_InputFieldWrap.Register(L);
		L.EndModule();
		L.EndModule();
		L.BeginModule("LuaInterface");
		LuaInterface_LuaOutWrap.Register(L);
		L.EndModule();
		L.EndModule();
	}
}
