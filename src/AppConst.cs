/*
 * The game's build switches. The host may change them before the start: nLoginType picks the
 * channel (0 and 1 are the store builds, above 1 a channel with its own exit), and the modes decide
 * whether the start checks for updates, fetches Lua from the developer server, or reads Lua from
 * the "lua" bundle.
 */
public static class AppConst
{
	public static bool bLog = true;
	public static bool bUseVelroZoSDK = true;
	public static int nLoginType = 0;
	public static string strGameVersion = "1.0.0";
	public static string strDBVersion = "1";
	public static bool UpdateMode = true;
	public static bool LuaServerMode = false;
	public static bool LuaBundleMode = false;
	public static bool bPostInfoToServer = false;
	public static bool bTestMode = false;
}
