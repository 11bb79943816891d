/*
 * Registers LuaOutMetatable with a LuaState as a class with no members.
 */
using LuaInterface;

public class LuaInterface_LuaOutWrap {
	public LuaInterface_LuaOutWrap() {}

	public static void Register(LuaState L)
	{
		L.BeginClass(typeof(LuaOutMetatable), null, null);
		L.EndClass();
	}
}
