/*
 * Lets Lua scripts use one game manager object. Register binds each script-facing name to a static
 * callback. Each callback reads its arguments from the Lua stack, calls the manager, pushes any
 * results back and returns how many it pushed. Register must run once on a LuaState before any
 * script touches the class. It opens the class with BeginClass, adds every function, constant and
 * field accessor, then closes it with EndClass, so the order of those calls matters. Every
 * callback finds the manager at stack index 1 and its arguments from index 2 on. Bad arguments are
 * rejected before the manager is called, and exceptions thrown by the manager come back to the
 * script as Lua errors.
 */
using System;
using LuaInterface;

/// <summary>
/// The class holds no state: every member is static and works only on the Lua stack it is given, so
/// once Register has run, scripts may call the entries in any order.
/// </summary>
public class LuaFramework_GameManagerWrap
{
	/// <summary>
	/// Binds each script-visible name to its callback. A name registered through RegVar with a null
	/// setter can be read from Lua but gets no setter, so scripts cannot assign it through this
	/// binding.
	/// </summary>
	public static void Register(LuaState L)
	{
		// Opens the Lua class for the manager type with Base as its parent type, so the parent's
		// registration stays reachable from instances. Every registration until EndClass adds to
		// this class.
		L.BeginClass(typeof(LuaFramework.GameManager), typeof(Base));
		L.RegFunction("setIsSetPos", new LuaCSFunction(setIsSetPos));
		L.RegFunction("getIsSetPos", new LuaCSFunction(getIsSetPos));
		L.RegFunction("setScroll_posY", new LuaCSFunction(setScroll_posY));
		L.RegFunction("getScroll_posY", new LuaCSFunction(getScroll_posY));
		L.RegFunction("SetMusicOn", new LuaCSFunction(SetMusicOn));
		L.RegFunction("SetSoundOn", new LuaCSFunction(SetSoundOn));
		L.RegFunction("SetItemOrder", new LuaCSFunction(SetItemOrder));
		L.RegFunction("IsShowWaitObj", new LuaCSFunction(IsShowWaitObj));
		L.RegFunction("SetVersionText", new LuaCSFunction(SetVersionText));
		L.RegFunction("SetWorldActive", new LuaCSFunction(SetWorldActive));
		L.RegFunction("SetGameCoverEnable", new LuaCSFunction(SetGameCoverEnable));
		L.RegFunction("SetGraphicEnable", new LuaCSFunction(SetGraphicEnable));
		L.RegFunction("ResetGame", new LuaCSFunction(ResetGame));
		L.RegFunction("CheckIsCreateNewAccount", new LuaCSFunction(CheckIsCreateNewAccount));
		L.RegFunction("GetGameState", new LuaCSFunction(GetGameState));
		L.RegFunction("SetCurGameState", new LuaCSFunction(SetCurGameState));
		L.RegFunction("SavePrivateChatList", new LuaCSFunction(SavePrivateChatList));
		L.RegFunction("LoadPrivateChatList", new LuaCSFunction(LoadPrivateChatList));
		L.RegFunction("SaveBlackList", new LuaCSFunction(SaveBlackList));
		L.RegFunction("LoadBlackList", new LuaCSFunction(LoadBlackList));
		L.RegFunction("GetVersionNum", new LuaCSFunction(GetVersionNum));
		L.RegFunction("SetVersionNum", new LuaCSFunction(SetVersionNum));
		L.RegFunction("SetLocalData", new LuaCSFunction(SetLocalData));
		L.RegFunction("GetAccountID", new LuaCSFunction(GetAccountID));
		L.RegFunction("GetServerID", new LuaCSFunction(GetServerID));
		L.RegFunction("GetRegionID", new LuaCSFunction(GetRegionID));
		L.RegFunction("SetDataToDB", new LuaCSFunction(SetDataToDB));
		L.RegFunction("GetRecordAccount", new LuaCSFunction(GetRecordAccount));
		L.RegFunction("GetServerIp", new LuaCSFunction(GetServerIp));
		L.RegFunction("SetServerIp", new LuaCSFunction(SetServerIp));
		L.RegFunction("SetContry", new LuaCSFunction(SetContry));
		L.RegFunction("GetContry", new LuaCSFunction(GetContry));
		L.RegFunction("SetHash", new LuaCSFunction(SetHash));
		L.RegFunction("GetHash", new LuaCSFunction(GetHash));
		L.RegFunction("UpdateUserdata", new LuaCSFunction(UpdateUserdata));
		L.RegFunction("GetUserDataByKey", new LuaCSFunction(GetUserDataByKey));
		L.RegFunction("GetUserDataByKeyArray", new LuaCSFunction(GetUserDataByKeyArray));
		L.RegFunction("GetFlagId", new LuaCSFunction(GetFlagId));
		L.RegFunction("GetMeID", new LuaCSFunction(GetMeID));
		L.RegFunction("Get_land_home_server_id", new LuaCSFunction(Get_land_home_server_id));
		L.RegFunction("Get_location_server_id", new LuaCSFunction(Get_location_server_id));
		L.RegFunction("IsMe", new LuaCSFunction(IsMe));
		L.RegFunction("IsAllianceMember", new LuaCSFunction(IsAllianceMember));
		L.RegFunction("GetCurTime", new LuaCSFunction(GetCurTime));
		L.RegFunction("SetSystemTime", new LuaCSFunction(SetSystemTime));
		L.RegFunction("GetStartTime", new LuaCSFunction(GetStartTime));
		L.RegFunction("GetCurServerTime", new LuaCSFunction(GetCurServerTime));
		L.RegFunction("ShowCoverImage", new LuaCSFunction(ShowCoverImage));
		L.RegFunction("HideCoverImage", new LuaCSFunction(HideCoverImage));
		L.RegFunction("GetMemoryInfo", new LuaCSFunction(GetMemoryInfo));
		L.RegFunction("SetPhoneLevel", new LuaCSFunction(SetPhoneLevel));
		L.RegFunction("GetPhoneLevel", new LuaCSFunction(GetPhoneLevel));
		L.RegFunction("IsOptimize", new LuaCSFunction(IsOptimize));
		L.RegFunction("SetOptimize", new LuaCSFunction(SetOptimize));
		L.RegFunction("SetMarchRootAct", new LuaCSFunction(SetMarchRootAct));
		L.RegFunction("SetGameParseUrlLog", new LuaCSFunction(SetGameParseUrlLog));
		L.RegFunction("SetGameStartLog", new LuaCSFunction(SetGameStartLog));
		L.RegFunction("SetGameLoadEndLog", new LuaCSFunction(SetGameLoadEndLog));
		L.RegFunction("Init", new LuaCSFunction(Init));
		L.RegFunction("SetLoginBtnAct", new LuaCSFunction(SetLoginBtnAct));
		L.RegFunction("GetSystemInfo", new LuaCSFunction(GetSystemInfo));
		L.RegFunction("CanScale", new LuaCSFunction(CanScale));
		L.RegFunction("SetCanScale", new LuaCSFunction(SetCanScale));
		L.RegFunction("SetCameraSize", new LuaCSFunction(SetCameraSize));
		L.RegFunction("SaveSeting", new LuaCSFunction(SaveSeting));
		L.RegFunction("SetLanguage", new LuaCSFunction(SetLanguage));
		L.RegFunction("GetUserAccount", new LuaCSFunction(GetUserAccount));
		L.RegFunction("StartBaseLua", new LuaCSFunction(StartBaseLua));
		L.RegFunction("StartCheckUpdate", new LuaCSFunction(StartCheckUpdate));
		L.RegFunction("ShowTradeAnima", new LuaCSFunction(ShowTradeAnima));
		L.RegFunction("ShowBeAtkAnima", new LuaCSFunction(ShowBeAtkAnima));
		L.RegFunction("OnInitialize", new LuaCSFunction(OnInitialize));
		L.RegFunction("SetTGTS", new LuaCSFunction(SetTGTS));
		L.RegFunction("InitEnd", new LuaCSFunction(InitEnd));
		L.RegFunction("LoadingFirst", new LuaCSFunction(LoadingFirst));
		L.RegFunction("InitializeForEdit", new LuaCSFunction(InitializeForEdit));
		L.RegFunction("preCreateMap", new LuaCSFunction(preCreateMap));
		L.RegFunction("CreateMap", new LuaCSFunction(CreateMap));
		L.RegFunction("CreateCity", new LuaCSFunction(CreateCity));
		L.RegFunction("RefreshByLanguageChange", new LuaCSFunction(RefreshByLanguageChange));
		L.RegFunction("CheckNameRegexp", new LuaCSFunction(CheckNameRegexp));
		L.RegFunction("CheckUserName", new LuaCSFunction(CheckUserName));
		L.RegFunction("CheckPassword", new LuaCSFunction(CheckPassword));
		L.RegFunction("UpdatePanel", new LuaCSFunction(UpdatePanel));
		L.RegFunction("GetMousePos", new LuaCSFunction(GetMousePos));
		L.RegFunction("OnApplicationFocus", new LuaCSFunction(OnApplicationFocus));
		L.RegFunction("OnApplicationQuit", new LuaCSFunction(OnApplicationQuit));
		L.RegFunction("SetClipResult", new LuaCSFunction(SetClipResult));
		L.RegFunction("QuitGameByLocal", new LuaCSFunction(QuitGameByLocal));
		L.RegFunction("QuitGame", new LuaCSFunction(QuitGame));
		// New maps to a callback that always raises a Lua error, so a script cannot build a
		// manager and must work with an instance handed over from C#.
		L.RegFunction("New", _CreateLuaFramework_GameManager);
		// __eq lets the Lua == operator compare two manager references through UnityEngine.Object
		// equality instead of raw userdata identity.
		L.RegFunction("__eq", op_Equality);
		L.RegFunction("__tostring", Lua_ToString);
		// Registers a read-only number whose value is 1024 * 1024 = 1048576. For example, 3145728
		// divided by it gives 3.
		L.RegConstant("m_KBSize", 1024f * 1024f);
		// Each RegVar pairs a getter and a setter, so a script can read gm.name and assign gm.name
		// = value. Both accessors take the object at stack index 1 with ToObject, which does no
		// type check.
		L.RegVar("bDevelopMode", get_bDevelopMode, set_bDevelopMode);
		L.RegVar("nTestPort", get_nTestPort, set_nTestPort);
		L.RegVar("strTestIP", get_strTestIP, set_strTestIP);
		L.RegVar("bLocalServer", get_bLocalServer, set_bLocalServer);
		L.RegVar("bUseSmallPic", get_bUseSmallPic, set_bUseSmallPic);
		L.RegVar("strLocalIP", get_strLocalIP, set_strLocalIP);
		L.RegVar("VerSionText", get_VerSionText, set_VerSionText);
		L.RegVar("CurState", get_CurState, set_CurState);
		L.RegVar("bSoundON", get_bSoundON, set_bSoundON);
		L.RegVar("bMusicON", get_bMusicON, set_bMusicON);
		L.RegVar("ItemOrderON", get_ItemOrderON, set_ItemOrderON);
		L.RegVar("isSetPos", get_isSetPos, set_isSetPos);
		L.RegVar("scroll_posY", get_scroll_posY, set_scroll_posY);
		L.RegVar("bEffectON", get_bEffectON, set_bEffectON);
		L.RegVar("nMusicVolume", get_nMusicVolume, set_nMusicVolume);
		L.RegVar("nSoundVolume", get_nSoundVolume, set_nSoundVolume);
		L.RegVar("bOptimize", get_bOptimize, set_bOptimize);
		L.RegVar("globalConstHash", get_globalConstHash, set_globalConstHash);
		L.RegVar("UIBackFun", get_UIBackFun, set_UIBackFun);
		L.RegVar("fLoadmapStart", get_fLoadmapStart, set_fLoadmapStart);
		// From here on the setter slot is null, so these fields are readable only. China is
		// static, and its getter never looks at the stack.
		L.RegVar("China", get_China, null);
		L.RegVar("GameTrans", get_GameTrans, null);
		L.RegVar("IpText", get_IpText, null);
		L.RegVar("GUIRoot", get_GUIRoot, null);
		L.RegVar("LocalBox", get_LocalBox, null);
		L.RegVar("TopLayerTrans", get_TopLayerTrans, null);
		L.RegVar("UpTrans", get_UpTrans, null);
		L.RegVar("DownTrans", get_DownTrans, null);
		L.RegVar("WindowRoot", get_WindowRoot, null);
		L.RegVar("OtherRoot", get_OtherRoot, null);
		L.RegVar("BottomRoot", get_BottomRoot, null);
		L.RegVar("LoginRoot", get_LoginRoot, null);
		L.RegVar("LineRoot", get_LineRoot, null);
		L.RegVar("GuideRoot", get_GuideRoot, null);
		L.RegVar("UICam", get_UICam, null);
		L.RegVar("MobileID", get_MobileID, null);
		L.RegVar("nGameState", get_nGameState, null);
		L.RegVar("nLang", get_nLang, null);
		L.RegVar("RayCasterScr", get_RayCasterScr, null);
		L.RegVar("Canvascr", get_Canvascr, null);
		L.RegVar("WorldObj", get_WorldObj, null);
		// SeverIP and bNewPlayer break the read-only run: both get a setter, so scripts may assign
		// them.
		L.RegVar("SeverIP", get_SeverIP, set_SeverIP);
		L.RegVar("bNewPlayer", get_bNewPlayer, set_bNewPlayer);
		L.RegVar("WaitObj", get_WaitObj, null);
		L.RegVar("Login_Btn", get_Login_Btn, null);
		L.RegVar("fCurW", get_fCurW, null);
		L.RegVar("fCurH", get_fCurH, null);
		L.RegVar("SceneCamera", get_SceneCamera, null);
		L.RegVar("nBaseLang", get_nBaseLang, null);
		L.RegVar("bInitGame", get_bInitGame, null);
		// Registers ReturnBack as a function, so a script can turn a Lua function into the
		// manager's ReturnBack delegate type before, for example, assigning it to UIBackFun.
		L.RegFunction("ReturnBack", ReturnBack);
		// out is read-only, and each read pushes a newly built LuaOut marker for the manager type.
		L.RegVar("out", get_out, null);
		// Closes the class. Any name registered after this line would no longer belong to it.
		L.EndClass();
	}

	/// <summary>
	/// Raises a Lua error for every call, whatever arguments are passed.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int _CreateLuaFramework_GameManager(IntPtr L)
	{
		return LuaDLL.luaL_error(L, "LuaFramework.GameManager class does not have a constructor function");
	}

	/// <summary>
	/// Expects exactly two stack values, the manager and a boolean, as in gm:setIsSetPos(true). It
	/// pushes nothing back.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int setIsSetPos(IntPtr L)
	{
		// The count includes self. A dot call such as gm.setIsSetPos(true) leaves only one value
		// on the stack and fails here, before anything else is read.
		ToLua.CheckArgsCount(L, 2);
		// CheckObject raises a Lua error when index 1 does not hold a manager, for example when
		// the method is called on the class table instead of an instance.
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		bool arg0 = LuaDLL.luaL_checkboolean(L, 2);
		try
		{
			// The manager is reached only after both the count check and the boolean check have
			// passed, so a bad argument never causes a partial call.
			obj.setIsSetPos(arg0);
			// Returning 0 tells Lua that no results were pushed, so a script that reads a value
			// from this call gets nil.
			return 0;
		}
		catch(Exception e)
		{
			// Turns any exception from the manager into a Lua error that carries the exception's
			// details, so the script sees an ordinary error instead of a C# crash.
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Takes only self and returns one boolean. The result is stored in a local inside the try and
	/// pushed only after the manager call has finished without an exception.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int getIsSetPos(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 1);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		bool o;

		try
		{
			o = obj.getIsSetPos();
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}

		// The push happens outside the try, so only the manager call itself is covered by
		// toluaL_exception.
		LuaDLL.lua_pushboolean(L, o);
		return 1;
	}

	/// <summary>
	/// Reads the number at index 2 as a double and narrows it to float. For example, 0.1 becomes
	/// the nearest float, about 0.100000001, so reading it back can show extra digits.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int setScroll_posY(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 2);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		float arg0 = (float)LuaDLL.luaL_checknumber(L, 2);
		try
		{
			obj.setScroll_posY(arg0);
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Returns one Lua number widened from the manager's float. Every float fits exactly in a
	/// double, so this step loses nothing.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int getScroll_posY(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 1);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		float o;

		try
		{
			o = obj.getScroll_posY();
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}

		LuaDLL.lua_pushnumber(L, o);
		return 1;
	}

	/// <summary>
	/// A boolean setter with the same shape as setIsSetPos: two stack values and no results.
	/// luaL_checkboolean rejects a number or a string where true or false is expected.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SetMusicOn(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 2);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		bool arg0 = LuaDLL.luaL_checkboolean(L, 2);
		try
		{
			obj.SetMusicOn(arg0);
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Same contract as SetMusicOn for the manager's own SetSoundOn. Argument errors come up before
	/// the manager is reached, and exceptions from the manager come up after it.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SetSoundOn(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 2);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		bool arg0 = LuaDLL.luaL_checkboolean(L, 2);
		try
		{
			obj.SetSoundOn(arg0);
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Forwards one checked boolean. Because exactly two values are required, a trailing extra
	/// argument, as in gm:SetItemOrder(true, 1), is rejected rather than ignored.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SetItemOrder(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 2);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		bool arg0 = LuaDLL.luaL_checkboolean(L, 2);
		try
		{
			obj.SetItemOrder(arg0);
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// A query that takes only self and returns the manager's boolean answer as the single result.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int IsShowWaitObj(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 1);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		bool o;

		try
		{
			o = obj.IsShowWaitObj();
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}

		LuaDLL.lua_pushboolean(L, o);
		return 1;
	}

	/// <summary>
	/// The string at index 2 is passed to the manager as it is, and the call returns nothing to
	/// Lua.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SetVersionText(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 2);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		string arg0 = ToLua.CheckString(L, 2);
		try
		{
			obj.SetVersionText(arg0);
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Needs self plus four booleans, five stack values in all. They are read from index 2 to 5 and
	/// passed in that order, so the first flag after self becomes the first parameter.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SetWorldActive(IntPtr L)
	{
		// A call with only three flags leaves four values on the stack and fails here, before any
		// flag is read.
		ToLua.CheckArgsCount(L, 5);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		bool arg0 = LuaDLL.luaL_checkboolean(L, 2);
		bool arg1 = LuaDLL.luaL_checkboolean(L, 3);
		bool arg2 = LuaDLL.luaL_checkboolean(L, 4);
		bool arg3 = LuaDLL.luaL_checkboolean(L, 5);
		try
		{
			obj.SetWorldActive(arg0, arg1, arg2, arg3);
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Forwards one checked boolean to the manager and pushes no result.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SetGameCoverEnable(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 2);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		bool arg0 = LuaDLL.luaL_checkboolean(L, 2);
		try
		{
			obj.SetGameCoverEnable(arg0);
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Same one-boolean contract as SetGameCoverEnable, and no result is returned to the script.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SetGraphicEnable(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 2);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		bool arg0 = LuaDLL.luaL_checkboolean(L, 2);
		try
		{
			obj.SetGraphicEnable(arg0);
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Accepts only self. The manager method takes no arguments, and the script gets no value back.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int ResetGame(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 1);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		try
		{
			obj.ResetGame();
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// The manager receives a LuaFunction reference to the script's function, not a C# delegate.
	/// When that function runs is decided inside the manager.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int CheckIsCreateNewAccount(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 2);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		// CheckLuaFunction raises a Lua error when index 2 holds something such as a number or a
		// string instead of a function.
		LuaFunction arg0 = ToLua.CheckLuaFunction(L, 2);
		try
		{
			obj.CheckIsCreateNewAccount(arg0);
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Takes only self and pushes the manager's int as a Lua integer.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetGameState(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 1);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		int o;

		try
		{
			o = obj.GetGameState();
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}

		LuaDLL.lua_pushinteger(L, o);
		return 1;
	}

	/// <summary>
	/// The double at index 2 is truncated toward zero before the call, so 2.9 becomes 2 and -1.5
	/// becomes -1. The manager's boolean answer is the one result.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SetCurGameState(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 2);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		int arg0 = (int)LuaDLL.luaL_checknumber(L, 2);
		bool o;

		try
		{
			o = obj.SetCurGameState(arg0);
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}

		LuaDLL.lua_pushboolean(L, o);
		return 1;
	}

	/// <summary>
	/// Passes one checked string to the manager and returns nothing.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SavePrivateChatList(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 2);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		string arg0 = ToLua.CheckString(L, 2);
		try
		{
			obj.SavePrivateChatList(arg0);
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Hands the manager a LuaFunction taken from index 2. Nothing is returned directly to the
	/// script.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int LoadPrivateChatList(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 2);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		LuaFunction arg0 = ToLua.CheckLuaFunction(L, 2);
		try
		{
			obj.LoadPrivateChatList(arg0);
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Two strings follow self, at index 2 and index 3, and are passed to the manager in that
	/// order.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SaveBlackList(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 3);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		string arg0 = ToLua.CheckString(L, 2);
		string arg1 = ToLua.CheckString(L, 3);
		try
		{
			obj.SaveBlackList(arg0, arg1);
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// The order is the reverse of SaveBlackList: the function is at index 2 and the string at
	/// index 3. A call written as gm:LoadBlackList("x", fn) therefore fails in CheckLuaFunction.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int LoadBlackList(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 3);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		LuaFunction arg0 = ToLua.CheckLuaFunction(L, 2);
		string arg1 = ToLua.CheckString(L, 3);
		try
		{
			obj.LoadBlackList(arg0, arg1);
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Accepts either a plain Lua function or an object that already is an Action&lt;string&gt;.
	/// The Lua type at index 2 decides which branch builds the delegate.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetVersionNum(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 2);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		System.Action<System.String> arg0 = null;
		LuaTypes funcType4 = LuaDLL.lua_type(L, 2);

		// Any value that is not a Lua function must pass CheckObject as an Action<string>, or a
		// Lua error is raised here.
		if (funcType4 != LuaTypes.LUA_TFUNCTION)
		{
			 arg0 = (System.Action<System.String>)ToLua.CheckObject(L, 2, typeof(System.Action<System.String>));
		}
		else
		{
			LuaFunction func = ToLua.ToLuaFunction(L, 2);
			// DelegateFactory wraps the Lua function in an Action<string>, so when the manager
			// invokes the delegate with a string, the Lua function is called with that string.
			arg0 = DelegateFactory.CreateDelegate(L, typeof(System.Action<System.String>), func) as System.Action<System.String>;
		}

		try
		{
			obj.GetVersionNum(arg0);
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Takes only self and calls the manager method that has no parameters. No value is returned to
	/// Lua.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SetVersionNum(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 1);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		try
		{
			obj.SetVersionNum();
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Takes six strings after self, seven stack values in all. They are checked one by one from
	/// index 2 to 7, and the first bad one stops the call before the manager sees any of them.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SetLocalData(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 7);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		string arg0 = ToLua.CheckString(L, 2);
		string arg1 = ToLua.CheckString(L, 3);
		string arg2 = ToLua.CheckString(L, 4);
		string arg3 = ToLua.CheckString(L, 5);
		string arg4 = ToLua.CheckString(L, 6);
		string arg5 = ToLua.CheckString(L, 7);
		try
		{
			obj.SetLocalData(arg0, arg1, arg2, arg3, arg4, arg5);
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Pushes nothing, so a script that assigns the call's result gets nil. Whatever effect the
	/// call has comes from the manager method itself.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetAccountID(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 1);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		try
		{
			obj.GetAccountID();
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Returns the manager's int as one Lua integer. Only self may be on the stack.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetServerID(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 1);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		int o;

		try
		{
			o = obj.GetServerID();
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}

		LuaDLL.lua_pushinteger(L, o);
		return 1;
	}

	/// <summary>
	/// Same single-integer shape as GetServerID, reading the manager's GetRegionID.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetRegionID(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 1);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		int o;

		try
		{
			o = obj.GetRegionID();
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}

		LuaDLL.lua_pushinteger(L, o);
		return 1;
	}

	/// <summary>
	/// Two strings at index 2 and 3 are followed by a Lua function at index 4. All three are
	/// checked before the manager is called.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SetDataToDB(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 4);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		string arg0 = ToLua.CheckString(L, 2);
		string arg1 = ToLua.CheckString(L, 3);
		LuaFunction arg2 = ToLua.CheckLuaFunction(L, 4);
		try
		{
			obj.SetDataToDB(arg0, arg1, arg2);
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Calls the manager with no arguments and pushes nothing back to the script.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetRecordAccount(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 1);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		try
		{
			obj.GetRecordAccount();
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Returns no Lua results. The Lua function at index 2 is the only thing passed to the manager.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetServerIp(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 2);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		LuaFunction arg0 = ToLua.CheckLuaFunction(L, 2);
		try
		{
			obj.GetServerIp(arg0);
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Passes one checked string to the manager's SetServerIp. The call returns nothing.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SetServerIp(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 2);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		string arg0 = ToLua.CheckString(L, 2);
		try
		{
			obj.SetServerIp(arg0);
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Forwards the string at index 2 to the manager's SetContry and pushes no result.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SetContry(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 2);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		string arg0 = ToLua.CheckString(L, 2);
		try
		{
			obj.SetContry(arg0);
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Unlike most queries here, this one pushes inside the try. An exception from the manager call
	/// or from the push therefore goes through toluaL_exception.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetContry(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 1);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		string o = default(string);
		try
		{
			   o=obj.GetContry();
			   LuaDLL.lua_pushstring(L, o);
			   return 1;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Index 2 must hold a C# Hashtable object that passes CheckObject. A plain Lua table is not
	/// converted into one.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SetHash(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 2);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		System.Collections.Hashtable arg0 = (System.Collections.Hashtable)ToLua.CheckObject(L, 2, typeof(System.Collections.Hashtable));
		try
		{
			obj.SetHash(arg0);
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Pushes the manager's Hashtable with PushObject, so the script receives it as a C# object
	/// rather than as a Lua table.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetHash(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 1);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		System.Collections.Hashtable o = default(System.Collections.Hashtable);
		try
		{
			   o=obj.GetHash();
			   ToLua.PushObject(L, o);
			   return 1;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// The key at index 2 must be a string. The value at index 3 can be any Lua value, because
	/// ToVarObject converts whatever is there into a C# object without a type check.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int UpdateUserdata(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 3);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		string arg0 = ToLua.CheckString(L, 2);
		object arg1 = ToLua.ToVarObject(L, 3);
		try
		{
			obj.UpdateUserdata(arg0, arg1);
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Looks up the value for a string key and pushes it with the general Push, which picks the Lua
	/// form from the object's runtime type.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetUserDataByKey(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 2);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		string arg0 = ToLua.CheckString(L, 2);
		object o;
		try
		{
			   o=obj.GetUserDataByKey(arg0);
			   ToLua.Push(L, o);
			   return 1;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// A variadic call: every value after self is collected into an object array. The manager's
	/// single result is pushed back.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetUserDataByKeyArray(IntPtr L)
	{
		// There is no count check here. The stack height alone decides how many keys are gathered.
		int count = LuaDLL.lua_gettop(L);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		// gm:GetUserDataByKeyArray("a", "b") gives a height of 3, so two values are read starting
		// at index 2. A call with no keys passes a length of 0.
		object[] arg0 = ToLua.ToParamsObject(L, 2, count - 1);
		object o;
		try
		{
			   o=obj.GetUserDataByKeyArray(arg0);
			   ToLua.Push(L, o);
			   return 1;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Pushes the manager's int as one Lua integer.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetFlagId(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 1);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		int o;

		try
		{
			o = obj.GetFlagId();
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}

		LuaDLL.lua_pushinteger(L, o);
		return 1;
	}

	/// <summary>
	/// The long from the manager is pushed with lua_pushnumber, so Lua receives it as a
	/// floating-point number, not as an integer.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetMeID(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 1);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		long o;

		try
		{
			o = obj.GetMeID();
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}

		LuaDLL.lua_pushnumber(L, o);
		return 1;
	}

	/// <summary>
	/// Reports the manager's int through lua_pushinteger. Only self is accepted.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int Get_land_home_server_id(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 1);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		int o;

		try
		{
			o = obj.Get_land_home_server_id();
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}

		LuaDLL.lua_pushinteger(L, o);
		return 1;
	}

	/// <summary>
	/// The same integer-result shape as Get_land_home_server_id, for the manager's location server
	/// id.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int Get_location_server_id(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 1);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		int o;

		try
		{
			o = obj.Get_location_server_id();
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}

		LuaDLL.lua_pushinteger(L, o);
		return 1;
	}

	/// <summary>
	/// Chooses one of two manager overloads from the stack: one takes a string, the other a long.
	/// Both return a boolean, and with only self on the stack neither branch matches.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int IsMe(IntPtr L)
	{
		int count = LuaDLL.lua_gettop(L);
		// The string shape is tested first, so a value that passes both type checks always reaches
		// the string overload.
		if (count == 2 && ToLua.CheckTypes(L, 1, typeof(LuaFramework.GameManager), typeof(string)))
		{
			// ToObject and ToString are used without further checks, because CheckTypes has
			// already matched both stack positions.
			LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);
			string arg0 = ToLua.ToString(L, 2);
			bool o;

			try
			{
				o = obj.IsMe(arg0);
			}
			catch(Exception e)
			{
				return LuaDLL.toluaL_exception(L, e);
			}

			LuaDLL.lua_pushboolean(L, o);
			return 1;
		}
		else if (count == 2 && ToLua.CheckTypes(L, 1, typeof(LuaFramework.GameManager), typeof(long)))
		{
			LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);
			// lua_tonumber gives a double, which is truncated to long. Integers above 2^53 are
			// already rounded in the double, so 9007199254740993 arrives as 9007199254740992.
			long arg0 = (long)LuaDLL.lua_tonumber(L, 2);
			bool o;

			try
			{
				o = obj.IsMe(arg0);
			}
			catch(Exception e)
			{
				return LuaDLL.toluaL_exception(L, e);
			}

			LuaDLL.lua_pushboolean(L, o);
			return 1;
		}
		
		// Reached when neither shape matches, for example when the identifier is missing or a
		// boolean stands in its place.
		LuaDLL.luaL_error(L, "invalid arguments to method: LuaFramework.GameManager.IsMe");
		return 0;
	}

	/// <summary>
	/// The number at index 2 is truncated to int, so 12.7 is passed as 12. The manager's boolean is
	/// the one result.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int IsAllianceMember(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 2);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		int arg0 = (int)LuaDLL.luaL_checknumber(L, 2);
		bool o;

		try
		{
			o = obj.IsAllianceMember(arg0);
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}

		LuaDLL.lua_pushboolean(L, o);
		return 1;
	}

	/// <summary>
	/// The long time value is pushed with lua_pushnumber, so the script receives a double.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetCurTime(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 1);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		long o;

		try
		{
			o = obj.GetCurTime();
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}

		LuaDLL.lua_pushnumber(L, o);
		return 1;
	}

	/// <summary>
	/// Both numbers are truncated from doubles to long before the call. For example, 1500.9 becomes
	/// 1500 and 2.5e3 becomes 2500.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SetSystemTime(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 3);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		long arg0 = (long)LuaDLL.luaL_checknumber(L, 2);
		long arg1 = (long)LuaDLL.luaL_checknumber(L, 3);
		try
		{
			obj.SetSystemTime(arg0, arg1);
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Calls a manager method with two out parameters and returns both values as two Lua results.
	/// The Lua call still has to supply three stack values.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetStartTime(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 3);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		// Index 2 and index 3 are never read. They only satisfy the count of three, so
		// gm:GetStartTime(nil, nil) works, because explicit nils count toward the stack height.
		long arg0;
		long arg1;

		try
		{
			obj.GetStartTime(out arg0, out arg1);
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
		// The values are pushed in parameter order, so in local a, b = gm:GetStartTime(nil, nil),
		// a gets the first out value.
		LuaDLL.lua_pushnumber(L, arg0);
		LuaDLL.lua_pushnumber(L, arg1);
		return 2;
	}

	/// <summary>
	/// Returns the manager's long as a single Lua number.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetCurServerTime(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 1);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		long o;

		try
		{
			o = obj.GetCurServerTime();
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}

		LuaDLL.lua_pushnumber(L, o);
		return 1;
	}

	/// <summary>
	/// Needs a callback at index 2 and a number at index 3, as in gm:ShowCoverImage(fn, 0.5). The
	/// callback is either a Lua function wrapped into an Action or an existing Action object.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int ShowCoverImage(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 3);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		System.Action arg0 = null;
		LuaTypes funcType2 = LuaDLL.lua_type(L, 2);

		if (funcType2 != LuaTypes.LUA_TFUNCTION)
		{
			 arg0 = (System.Action)ToLua.CheckObject(L, 2, typeof(System.Action));
		}
		else
		{
			LuaFunction func = ToLua.ToLuaFunction(L, 2);
			arg0 = DelegateFactory.CreateDelegate(L, typeof(System.Action), func) as System.Action;
		}

		// The number is checked only after the delegate has been built, so a bad second argument
		// fails after the callback has already been wrapped.
		float arg1 = (float)LuaDLL.luaL_checknumber(L, 3);
		try
		{
			obj.ShowCoverImage(arg0, arg1);
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Same argument shape as ShowCoverImage: an Action built from index 2, then a float from index
	/// 3, and no result.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int HideCoverImage(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 3);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		System.Action arg0 = null;
		LuaTypes funcType2 = LuaDLL.lua_type(L, 2);

		if (funcType2 != LuaTypes.LUA_TFUNCTION)
		{
			 arg0 = (System.Action)ToLua.CheckObject(L, 2, typeof(System.Action));
		}
		else
		{
			LuaFunction func = ToLua.ToLuaFunction(L, 2);
			arg0 = DelegateFactory.CreateDelegate(L, typeof(System.Action), func) as System.Action;
		}

		float arg1 = (float)LuaDLL.luaL_checknumber(L, 3);
		try
		{
			obj.HideCoverImage(arg0, arg1);
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Pushes the IEnumerator returned by the manager as a C# object. Nothing here steps through
	/// it.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetMemoryInfo(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 1);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		System.Collections.IEnumerator o;

		try
		{
			o = obj.GetMemoryInfo();
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}

		ToLua.Push(L, o);
		return 1;
	}

	/// <summary>
	/// The double at index 2 is truncated toward zero before the call, so 1.9 becomes 1.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SetPhoneLevel(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 2);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		int arg0 = (int)LuaDLL.luaL_checknumber(L, 2);
		try
		{
			obj.SetPhoneLevel(arg0);
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Returns the manager's int as a Lua integer and accepts only self.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetPhoneLevel(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 1);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		int o;

		try
		{
			o = obj.GetPhoneLevel();
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}

		LuaDLL.lua_pushinteger(L, o);
		return 1;
	}

	/// <summary>
	/// Index 2 must hold a Phone_Performance_Level that passes CheckObject. The boolean answer is
	/// the only result.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int IsOptimize(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 2);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		Phone_Performance_Level arg0 = (Phone_Performance_Level)ToLua.CheckObject(L, 2, typeof(Phone_Performance_Level));
		bool o;

		try
		{
			o = obj.IsOptimize(arg0);
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}

		LuaDLL.lua_pushboolean(L, o);
		return 1;
	}

	/// <summary>
	/// Forwards one checked boolean. Nothing is pushed back.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SetOptimize(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 2);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		bool arg0 = LuaDLL.luaL_checkboolean(L, 2);
		try
		{
			obj.SetOptimize(arg0);
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// The same one-boolean setter shape. luaL_checkboolean fails for anything other than true or
	/// false.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SetMarchRootAct(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 2);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		bool arg0 = LuaDLL.luaL_checkboolean(L, 2);
		try
		{
			obj.SetMarchRootAct(arg0);
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// The number at index 2 is truncated to int before it reaches the manager, so 4.0 and 4.99
	/// both pass 4.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SetGameParseUrlLog(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 2);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		int arg0 = (int)LuaDLL.luaL_checknumber(L, 2);
		try
		{
			obj.SetGameParseUrlLog(arg0);
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Picks one of four manager overloads by stack height and argument types. The first argument
	/// is either an int or a GameStartTimeNode, optionally followed by a string.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SetGameStartLog(IntPtr L)
	{
		int count = LuaDLL.lua_gettop(L);
		// Branches are tested in this order: two values with an int, two with a GameStartTimeNode,
		// three with a node and a string, three with an int and a string. The first match wins.
		if (count == 2 && ToLua.CheckTypes(L, 1, typeof(LuaFramework.GameManager), typeof(int)))
		{
			// No further checks are needed here, because CheckTypes has just confirmed the manager
			// at index 1 and an int at index 2.
			LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);
			int arg0 = (int)LuaDLL.lua_tonumber(L, 2);
			try
			{
				obj.SetGameStartLog(arg0);
				return 0;
			}
			catch(Exception e)
			{
				return LuaDLL.toluaL_exception(L, e);
			}
		}
		else if (count == 2 && ToLua.CheckTypes(L, 1, typeof(LuaFramework.GameManager), typeof(GameStartTimeNode)))
		{
			LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);
			GameStartTimeNode arg0 = (GameStartTimeNode)ToLua.ToObject(L, 2);
			try
			{
				obj.SetGameStartLog(arg0);
				return 0;
			}
			catch(Exception e)
			{
				return LuaDLL.toluaL_exception(L, e);
			}
		}
		else if (count == 3 && ToLua.CheckTypes(L, 1, typeof(LuaFramework.GameManager), typeof(GameStartTimeNode), typeof(string)))
		{
			LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);
			GameStartTimeNode arg0 = (GameStartTimeNode)ToLua.ToObject(L, 2);
			string arg1 = ToLua.ToString(L, 3);
			try
			{
				obj.SetGameStartLog(arg0, arg1);
				return 0;
			}
			catch(Exception e)
			{
				return LuaDLL.toluaL_exception(L, e);
			}
		}
		else if (count == 3 && ToLua.CheckTypes(L, 1, typeof(LuaFramework.GameManager), typeof(int), typeof(string)))
		{
			LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);
			int arg0 = (int)LuaDLL.lua_tonumber(L, 2);
			string arg1 = ToLua.ToString(L, 3);
			try
			{
				obj.SetGameStartLog(arg0, arg1);
				return 0;
			}
			catch(Exception e)
			{
				return LuaDLL.toluaL_exception(L, e);
			}
		}
		
		// Reached when the stack is neither two nor three values of the accepted types, for
		// example a string alone after self.
		LuaDLL.luaL_error(L, "invalid arguments to method: LuaFramework.GameManager.SetGameStartLog");
		return 0;
	}

	/// <summary>
	/// Chooses between the int overload and the GameStartTimeNode overload. Both need exactly two
	/// stack values, and neither returns a result.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SetGameLoadEndLog(IntPtr L)
	{
		int count = LuaDLL.lua_gettop(L);
		if (count == 2 && ToLua.CheckTypes(L, 1, typeof(LuaFramework.GameManager), typeof(int)))
		{
			LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);
			int arg0 = (int)LuaDLL.lua_tonumber(L, 2);
			try
			{
				obj.SetGameLoadEndLog(arg0);
				return 0;
			}
			catch(Exception e)
			{
				return LuaDLL.toluaL_exception(L, e);
			}
		}
		else if (count == 2 && ToLua.CheckTypes(L, 1, typeof(LuaFramework.GameManager), typeof(GameStartTimeNode)))
		{
			LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);
			GameStartTimeNode arg0 = (GameStartTimeNode)ToLua.ToObject(L, 2);
			try
			{
				obj.SetGameLoadEndLog(arg0);
				return 0;
			}
			catch(Exception e)
			{
				return LuaDLL.toluaL_exception(L, e);
			}
		}
		
		// Any other stack shape, including a third argument, ends here with a Lua error.
		LuaDLL.luaL_error(L, "invalid arguments to method: LuaFramework.GameManager.SetGameLoadEndLog");
		return 0;
	}

	/// <summary>
	/// Takes only self and calls the manager's parameterless Init. No value is returned.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int Init(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 1);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		try
		{
			obj.Init();
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Passes one checked boolean to SetLoginBtnAct and pushes nothing.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SetLoginBtnAct(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 2);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		bool arg0 = LuaDLL.luaL_checkboolean(L, 2);
		try
		{
			obj.SetLoginBtnAct(arg0);
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Takes one string and returns the manager's string. The push is inside the try, as in
	/// GetContry.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetSystemInfo(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 2);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		string arg0 = ToLua.CheckString(L, 2);
		string o=default(string);
		try
		{
			o=obj.GetSystemInfo(arg0);
			LuaDLL.lua_pushstring(L, o);
			return 1;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Returns the manager's boolean as the one result.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int CanScale(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 1);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		bool o;

		try
		{
			o = obj.CanScale();
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}

		LuaDLL.lua_pushboolean(L, o);
		return 1;
	}

	/// <summary>
	/// The setter paired with CanScale: a single checked boolean and no result.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SetCanScale(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 2);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		bool arg0 = LuaDLL.luaL_checkboolean(L, 2);
		try
		{
			obj.SetCanScale(arg0);
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// The number at index 2 is narrowed to float before the call, so 5.25 arrives unchanged while
	/// 0.3 arrives as the nearest float.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SetCameraSize(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 2);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		float arg0 = (float)LuaDLL.luaL_checknumber(L, 2);
		try
		{
			obj.SetCameraSize(arg0);
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Truncates the number at index 2 to int and passes it to SaveSeting.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SaveSeting(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 2);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		int arg0 = (int)LuaDLL.luaL_checknumber(L, 2);
		try
		{
			obj.SaveSeting(arg0);
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// The same int contract as SaveSeting: for example, 2.6 passes as 2. Nothing is returned.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SetLanguage(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 2);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		int arg0 = (int)LuaDLL.luaL_checknumber(L, 2);
		try
		{
			obj.SetLanguage(arg0);
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Returns the manager's string as one result, pushed inside the try.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetUserAccount(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 1);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		string o=default(string);
		try
		{
			o=obj.GetUserAccount();
			LuaDLL.lua_pushstring(L, o);
			return 1;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Takes only self and calls StartBaseLua. The script gets no value back.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int StartBaseLua(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 1);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		try
		{
			obj.StartBaseLua();
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Same shape as StartBaseLua: self only and no result.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int StartCheckUpdate(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 1);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		try
		{
			obj.StartCheckUpdate();
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// One checked boolean is forwarded to ShowTradeAnima.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int ShowTradeAnima(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 2);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		bool arg0 = LuaDLL.luaL_checkboolean(L, 2);
		try
		{
			obj.ShowTradeAnima(arg0);
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Same contract as ShowTradeAnima, for ShowBeAtkAnima.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int ShowBeAtkAnima(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 2);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		bool arg0 = LuaDLL.luaL_checkboolean(L, 2);
		try
		{
			obj.ShowBeAtkAnima(arg0);
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Takes only self and runs the manager's OnInitialize. No result is pushed.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int OnInitialize(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 1);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		try
		{
			obj.OnInitialize();
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Like SetHash, this needs a C# Hashtable object at index 2 that passes CheckObject.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SetTGTS(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 2);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		System.Collections.Hashtable arg0 = (System.Collections.Hashtable)ToLua.CheckObject(L, 2, typeof(System.Collections.Hashtable));
		try
		{
			obj.SetTGTS(arg0);
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Takes only self and calls InitEnd. Nothing is returned.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int InitEnd(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 1);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		try
		{
			obj.InitEnd();
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Takes a C# Hashtable at index 2, checked with CheckObject, and returns nothing.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int LoadingFirst(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 2);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		System.Collections.Hashtable arg0 = (System.Collections.Hashtable)ToLua.CheckObject(L, 2, typeof(System.Collections.Hashtable));
		try
		{
			obj.LoadingFirst(arg0);
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Calls InitializeForEdit with no arguments beyond self.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int InitializeForEdit(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 1);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		try
		{
			obj.InitializeForEdit();
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Takes only self and calls preCreateMap. No result is pushed.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int preCreateMap(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 1);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		try
		{
			obj.preCreateMap();
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Passes one checked string to CreateMap. The script gets nothing back.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int CreateMap(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 2);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		string arg0 = ToLua.CheckString(L, 2);
		try
		{
			obj.CreateMap(arg0);
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Calls CreateCity with only self on the stack.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int CreateCity(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 1);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		try
		{
			obj.CreateCity();
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Takes only self and calls RefreshByLanguageChange.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int RefreshByLanguageChange(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 1);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		try
		{
			obj.RefreshByLanguageChange();
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Two strings at index 2 and index 3 go to the manager in order. Its boolean answer is the one
	/// result.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int CheckNameRegexp(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 3);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		string arg0 = ToLua.CheckString(L, 2);
		string arg1 = ToLua.CheckString(L, 3);
		bool o;

		try
		{
			o = obj.CheckNameRegexp(arg0, arg1);
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}

		LuaDLL.lua_pushboolean(L, o);
		return 1;
	}

	/// <summary>
	/// Takes one string and returns the manager's boolean verdict on it.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int CheckUserName(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 2);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		string arg0 = ToLua.CheckString(L, 2);
		bool o;

		try
		{
			o = obj.CheckUserName(arg0);
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}

		LuaDLL.lua_pushboolean(L, o);
		return 1;
	}

	/// <summary>
	/// Same one-string, one-boolean shape as CheckUserName.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int CheckPassword(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 2);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		string arg0 = ToLua.CheckString(L, 2);
		bool o;

		try
		{
			o = obj.CheckPassword(arg0);
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}

		LuaDLL.lua_pushboolean(L, o);
		return 1;
	}

	/// <summary>
	/// Passes one checked string to UpdatePanel and returns nothing.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int UpdatePanel(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 2);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		string arg0 = ToLua.CheckString(L, 2);
		try
		{
			obj.UpdatePanel(arg0);
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Pushes the manager's Vector3 with ToLua's Vector3 overload of Push, so the script receives a
	/// Vector3 value.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetMousePos(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 1);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		UnityEngine.Vector3 o;

		try
		{
			o = obj.GetMousePos();
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}

		ToLua.Push(L, o);
		return 1;
	}

	/// <summary>
	/// Lets a script call the manager's OnApplicationFocus directly with any boolean it chooses.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int OnApplicationFocus(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 2);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		bool arg0 = LuaDLL.luaL_checkboolean(L, 2);
		try
		{
			obj.OnApplicationFocus(arg0);
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Runs the manager's OnApplicationQuit when a script calls it. Only self is accepted.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int OnApplicationQuit(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 1);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		try
		{
			obj.OnApplicationQuit();
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Passes one checked string to SetClipResult and pushes nothing.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SetClipResult(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 2);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		string arg0 = ToLua.CheckString(L, 2);
		try
		{
			obj.SetClipResult(arg0);
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Takes only self and calls QuitGameByLocal.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int QuitGameByLocal(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 1);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		try
		{
			obj.QuitGameByLocal();
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Same contract as QuitGameByLocal, for QuitGame.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int QuitGame(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 1);
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.CheckObject(L, 1, typeof(LuaFramework.GameManager));
		try
		{
			obj.QuitGame();
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Backs the Lua == operator with UnityEngine.Object equality, under which a destroyed object
	/// compares equal to null.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int op_Equality(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 2);
		UnityEngine.Object a1 = (UnityEngine.Object)ToLua.ToObject(L, 1);
		UnityEngine.Object a2 = (UnityEngine.Object)ToLua.ToObject(L, 2);
		bool o;

		try
		{
			o = a1==a2;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}

		LuaDLL.lua_pushboolean(L, o);
		return 1;
	}

	/// <summary>
	/// Backs tostring(). It pushes the object's ToString text, or nil when no C# object is found at
	/// index 1.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int Lua_ToString(IntPtr L)
	{
		object obj = ToLua.ToObject(L, 1);

		if (obj != null)
		{
			LuaDLL.lua_pushstring(L, obj.ToString());
		}
		else
		{
			LuaDLL.lua_pushnil(L);
		}

		return 1;
	}

	/// <summary>
	/// The pattern shared by every field getter: read the object, read the field inside a try, then
	/// push one value.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_bDevelopMode(IntPtr L)
	{
		// ToObject does no type check. If index 1 holds nil, obj is null and reading the field
		// throws.
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);
		bool ret;

		try
		{
					ret=obj.bDevelopMode;
		}
		catch(Exception e)
		{
			// When obj is null, the message names the field as indexed on a nil value. Otherwise
			// the exception's own message is used.
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index bDevelopMode on a nil value" : e.Message);
		}

		LuaDLL.lua_pushboolean(L, ret);
		return 1;
	}

	/// <summary>
	/// Returns nTestPort as a Lua integer.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_nTestPort(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);
		int ret;

		try
		{
					ret=obj.nTestPort;
		}
		catch(Exception e)
		{
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index nTestPort on a nil value" : e.Message);
		}

		LuaDLL.lua_pushinteger(L, ret);
		return 1;
	}

	/// <summary>
	/// Returns strTestIP as a Lua string.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_strTestIP(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);
		string ret;

		try
		{
					ret=obj.strTestIP;
		}
		catch(Exception e)
		{
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index strTestIP on a nil value" : e.Message);
		}

		LuaDLL.lua_pushstring(L, ret);
		return 1;
	}

	/// <summary>
	/// Returns the bLocalServer flag as a boolean.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_bLocalServer(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);
		bool ret;

		try
		{
					ret=obj.bLocalServer;
		}
		catch(Exception e)
		{
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index bLocalServer on a nil value" : e.Message);
		}

		LuaDLL.lua_pushboolean(L, ret);
		return 1;
	}

	/// <summary>
	/// Returns the bUseSmallPic flag as a boolean.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_bUseSmallPic(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);
		bool ret;

		try
		{
					ret=obj.bUseSmallPic;
		}
		catch(Exception e)
		{
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index bUseSmallPic on a nil value" : e.Message);
		}

		LuaDLL.lua_pushboolean(L, ret);
		return 1;
	}

	/// <summary>
	/// Returns strLocalIP through lua_pushstring.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_strLocalIP(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);
		string ret;

		try
		{
					ret=obj.strLocalIP;
		}
		catch(Exception e)
		{
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index strLocalIP on a nil value" : e.Message);
		}

		LuaDLL.lua_pushstring(L, ret);
		return 1;
	}

	/// <summary>
	/// Pushes the Text component held in VerSionText with the general Push.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_VerSionText(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);
		UnityEngine.UI.Text ret;

		try
		{
					ret=obj.VerSionText;
		}
		catch(Exception e)
		{
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index VerSionText on a nil value" : e.Message);
		}

		ToLua.Push(L, ret);
		return 1;
	}

	/// <summary>
	/// Pushes the GameState value of CurState with the general Push, so the script gets a C# value,
	/// not a plain integer.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_CurState(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);
		GameState ret;

		try
		{
					ret=obj.CurState;
		}
		catch(Exception e)
		{
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index CurState on a nil value" : e.Message);
		}

		ToLua.Push(L, ret);
		return 1;
	}

	/// <summary>
	/// Returns the bSoundON flag as a boolean.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_bSoundON(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);
		bool ret;

		try
		{
					ret=obj.bSoundON;
		}
		catch(Exception e)
		{
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index bSoundON on a nil value" : e.Message);
		}

		LuaDLL.lua_pushboolean(L, ret);
		return 1;
	}

	/// <summary>
	/// Returns the bMusicON flag.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_bMusicON(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);
		bool ret;

		try
		{
					ret=obj.bMusicON;
		}
		catch(Exception e)
		{
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index bMusicON on a nil value" : e.Message);
		}

		LuaDLL.lua_pushboolean(L, ret);
		return 1;
	}

	/// <summary>
	/// Returns the ItemOrderON flag as a boolean.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_ItemOrderON(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);
		bool ret;

		try
		{
					ret=obj.ItemOrderON;
		}
		catch(Exception e)
		{
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index ItemOrderON on a nil value" : e.Message);
		}

		LuaDLL.lua_pushboolean(L, ret);
		return 1;
	}

	/// <summary>
	/// Field access to isSetPos, alongside the setIsSetPos and getIsSetPos methods registered
	/// above.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_isSetPos(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);
		bool ret;

		try
		{
					ret=obj.isSetPos;
		}
		catch(Exception e)
		{
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index isSetPos on a nil value" : e.Message);
		}

		LuaDLL.lua_pushboolean(L, ret);
		return 1;
	}

	/// <summary>
	/// Pushes the float field scroll_posY as a Lua number.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_scroll_posY(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);
		float ret;

		try
		{
					ret=obj.scroll_posY;
		}
		catch(Exception e)
		{
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index scroll_posY on a nil value" : e.Message);
		}

		LuaDLL.lua_pushnumber(L, ret);
		return 1;
	}

	/// <summary>
	/// Returns the bEffectON flag.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_bEffectON(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);
		bool ret;

		try
		{
					ret=obj.bEffectON;
		}
		catch(Exception e)
		{
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index bEffectON on a nil value" : e.Message);
		}

		LuaDLL.lua_pushboolean(L, ret);
		return 1;
	}

	/// <summary>
	/// Returns nMusicVolume as a Lua integer.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_nMusicVolume(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);
		int ret;

		try
		{
					ret=obj.nMusicVolume;
		}
		catch(Exception e)
		{
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index nMusicVolume on a nil value" : e.Message);
		}

		LuaDLL.lua_pushinteger(L, ret);
		return 1;
	}

	/// <summary>
	/// Returns nSoundVolume as a Lua integer.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_nSoundVolume(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);
		int ret;

		try
		{
					ret=obj.nSoundVolume;
		}
		catch(Exception e)
		{
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index nSoundVolume on a nil value" : e.Message);
		}

		LuaDLL.lua_pushinteger(L, ret);
		return 1;
	}

	/// <summary>
	/// Returns the bOptimize field. This is separate from the IsOptimize method, which takes a
	/// level argument.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_bOptimize(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);
		bool ret;

		try
		{
					ret=obj.bOptimize;
		}
		catch(Exception e)
		{
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index bOptimize on a nil value" : e.Message);
		}

		LuaDLL.lua_pushboolean(L, ret);
		return 1;
	}

	/// <summary>
	/// Pushes the globalConstHash table with PushObject, so the script gets the C# Hashtable
	/// object.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_globalConstHash(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);
		System.Collections.Hashtable ret;

		try
		{
					ret=obj.globalConstHash;
		}
		catch(Exception e)
		{
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index globalConstHash on a nil value" : e.Message);
		}

		ToLua.PushObject(L, ret);
		return 1;
	}

	/// <summary>
	/// Pushes the ReturnBack delegate stored in UIBackFun with the general Push.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_UIBackFun(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);
		LuaFramework.GameManager.ReturnBack ret;

		try
		{
					ret=obj.UIBackFun;
		}
		catch(Exception e)
		{
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index UIBackFun on a nil value" : e.Message);
		}

		ToLua.Push(L, ret);
		return 1;
	}

	/// <summary>
	/// Pushes the float fLoadmapStart as a Lua number.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_fLoadmapStart(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);
		float ret;

		try
		{
					ret=obj.fLoadmapStart;
		}
		catch(Exception e)
		{
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index fLoadmapStart on a nil value" : e.Message);
		}

		LuaDLL.lua_pushnumber(L, ret);
		return 1;
	}

	/// <summary>
	/// A static read: it needs no object, ignores the stack, cannot throw a null-object error here,
	/// and always pushes one value.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_China(IntPtr L)
	{
		ToLua.Push(L, (UnityEngine.Object)LuaFramework.GameManager.China);
		return 1;
	}

	/// <summary>
	/// Returns the GameTrans Transform. The field is read-only from Lua.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_GameTrans(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);
		UnityEngine.Transform ret;

		try
		{
					ret=obj.GameTrans;
		}
		catch(Exception e)
		{
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index GameTrans on a nil value" : e.Message);
		}

		ToLua.Push(L, ret);
		return 1;
	}

	/// <summary>
	/// Returns the Text component in IpText.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_IpText(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);
		UnityEngine.UI.Text ret;

		try
		{
					ret=obj.IpText;
		}
		catch(Exception e)
		{
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index IpText on a nil value" : e.Message);
		}

		ToLua.Push(L, ret);
		return 1;
	}

	/// <summary>
	/// Returns the GUIRoot GameObject.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_GUIRoot(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);
		UnityEngine.GameObject ret;

		try
		{
					ret=obj.GUIRoot;
		}
		catch(Exception e)
		{
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index GUIRoot on a nil value" : e.Message);
		}

		ToLua.Push(L, ret);
		return 1;
	}

	/// <summary>
	/// Returns the LocalMsgBox held in LocalBox.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_LocalBox(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);
		LocalMsgBox ret;

		try
		{
					ret=obj.LocalBox;
		}
		catch(Exception e)
		{
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index LocalBox on a nil value" : e.Message);
		}

		ToLua.Push(L, ret);
		return 1;
	}

	/// <summary>
	/// Returns the TopLayerTrans Transform.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_TopLayerTrans(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);
		UnityEngine.Transform ret;

		try
		{
					ret=obj.TopLayerTrans;
		}
		catch(Exception e)
		{
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index TopLayerTrans on a nil value" : e.Message);
		}

		ToLua.Push(L, ret);
		return 1;
	}

	/// <summary>
	/// Returns the UpTrans Transform.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_UpTrans(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);
		UnityEngine.Transform ret;

		try
		{
					ret=obj.UpTrans;
		}
		catch(Exception e)
		{
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index UpTrans on a nil value" : e.Message);
		}

		ToLua.Push(L, ret);
		return 1;
	}

	/// <summary>
	/// Pushes the value of DownTrans, whose type is Image.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_DownTrans(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);
		UnityEngine.UI.Image ret;

		try
		{
					ret=obj.DownTrans;
		}
		catch(Exception e)
		{
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index DownTrans on a nil value" : e.Message);
		}

		ToLua.Push(L, ret);
		return 1;
	}

	/// <summary>
	/// Returns the WindowRoot Transform.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_WindowRoot(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);
		UnityEngine.Transform ret;

		try
		{
					ret=obj.WindowRoot;
		}
		catch(Exception e)
		{
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index WindowRoot on a nil value" : e.Message);
		}

		ToLua.Push(L, ret);
		return 1;
	}

	/// <summary>
	/// Returns the OtherRoot Transform.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_OtherRoot(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);
		UnityEngine.Transform ret;

		try
		{
					ret=obj.OtherRoot;
		}
		catch(Exception e)
		{
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index OtherRoot on a nil value" : e.Message);
		}

		ToLua.Push(L, ret);
		return 1;
	}

	/// <summary>
	/// Returns the BottomRoot Transform.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_BottomRoot(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);
		UnityEngine.Transform ret;

		try
		{
					ret=obj.BottomRoot;
		}
		catch(Exception e)
		{
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index BottomRoot on a nil value" : e.Message);
		}

		ToLua.Push(L, ret);
		return 1;
	}

	/// <summary>
	/// Returns the LoginRoot Transform.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_LoginRoot(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);
		UnityEngine.Transform ret;

		try
		{
					ret=obj.LoginRoot;
		}
		catch(Exception e)
		{
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index LoginRoot on a nil value" : e.Message);
		}

		ToLua.Push(L, ret);
		return 1;
	}

	/// <summary>
	/// Returns the LineRoot Transform.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_LineRoot(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);
		UnityEngine.Transform ret;

		try
		{
					ret=obj.LineRoot;
		}
		catch(Exception e)
		{
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index LineRoot on a nil value" : e.Message);
		}

		ToLua.Push(L, ret);
		return 1;
	}

	/// <summary>
	/// Returns the GuideRoot Transform.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_GuideRoot(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);
		UnityEngine.Transform ret;

		try
		{
					ret=obj.GuideRoot;
		}
		catch(Exception e)
		{
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index GuideRoot on a nil value" : e.Message);
		}

		ToLua.Push(L, ret);
		return 1;
	}

	/// <summary>
	/// Returns the UICam Camera.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_UICam(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);
		UnityEngine.Camera ret;

		try
		{
					ret=obj.UICam;
		}
		catch(Exception e)
		{
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index UICam on a nil value" : e.Message);
		}

		ToLua.Push(L, ret);
		return 1;
	}

	/// <summary>
	/// Returns MobileID as a Lua string.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_MobileID(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);
		string ret;

		try
		{
					ret=obj.MobileID;
		}
		catch(Exception e)
		{
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index MobileID on a nil value" : e.Message);
		}

		LuaDLL.lua_pushstring(L, ret);
		return 1;
	}

	/// <summary>
	/// Returns nGameState as an integer. This read-only field sits beside the GetGameState method.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_nGameState(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);
		int ret;

		try
		{
					ret=obj.nGameState;
		}
		catch(Exception e)
		{
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index nGameState on a nil value" : e.Message);
		}

		LuaDLL.lua_pushinteger(L, ret);
		return 1;
	}

	/// <summary>
	/// Returns nLang as a Lua integer.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_nLang(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);
		int ret;

		try
		{
					ret=obj.nLang;
		}
		catch(Exception e)
		{
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index nLang on a nil value" : e.Message);
		}

		LuaDLL.lua_pushinteger(L, ret);
		return 1;
	}

	/// <summary>
	/// Returns the GraphicRaycaster held in RayCasterScr.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_RayCasterScr(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);
		UnityEngine.UI.GraphicRaycaster ret;

		try
		{
					ret=obj.RayCasterScr;
		}
		catch(Exception e)
		{
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index RayCasterScr on a nil value" : e.Message);
		}

		ToLua.Push(L, ret);
		return 1;
	}

	/// <summary>
	/// Returns the Canvas held in Canvascr.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_Canvascr(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);
		UnityEngine.Canvas ret;

		try
		{
					ret=obj.Canvascr;
		}
		catch(Exception e)
		{
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index Canvascr on a nil value" : e.Message);
		}

		ToLua.Push(L, ret);
		return 1;
	}

	/// <summary>
	/// Returns the WorldObj Transform.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_WorldObj(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);
		UnityEngine.Transform ret;

		try
		{
					ret=obj.WorldObj;
		}
		catch(Exception e)
		{
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index WorldObj on a nil value" : e.Message);
		}

		ToLua.Push(L, ret);
		return 1;
	}

	/// <summary>
	/// Returns SeverIP as a Lua string. This field has a setter too.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_SeverIP(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);
		string ret;

		try
		{
					ret=obj.SeverIP;
		}
		catch(Exception e)
		{
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index SeverIP on a nil value" : e.Message);
		}

		LuaDLL.lua_pushstring(L, ret);
		return 1;
	}

	/// <summary>
	/// Returns the bNewPlayer flag, which scripts may also assign.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_bNewPlayer(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);
		bool ret;

		try
		{
					ret=obj.bNewPlayer;
		}
		catch(Exception e)
		{
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index bNewPlayer on a nil value" : e.Message);
		}

		LuaDLL.lua_pushboolean(L, ret);
		return 1;
	}

	/// <summary>
	/// Returns the WaitPanel held in WaitObj.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_WaitObj(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);
		WaitPanel ret;

		try
		{
					ret=obj.WaitObj;
		}
		catch(Exception e)
		{
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index WaitObj on a nil value" : e.Message);
		}

		ToLua.Push(L, ret);
		return 1;
	}

	/// <summary>
	/// Returns the Button held in Login_Btn.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_Login_Btn(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);
		UnityEngine.UI.Button ret;

		try
		{
					ret=obj.Login_Btn;
		}
		catch(Exception e)
		{
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index Login_Btn on a nil value" : e.Message);
		}

		ToLua.Push(L, ret);
		return 1;
	}

	/// <summary>
	/// Pushes the float fCurW as a Lua number.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_fCurW(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);
		float ret;

		try
		{
					ret=obj.fCurW;
		}
		catch(Exception e)
		{
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index fCurW on a nil value" : e.Message);
		}

		LuaDLL.lua_pushnumber(L, ret);
		return 1;
	}

	/// <summary>
	/// Pushes the float fCurH as a Lua number.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_fCurH(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);
		float ret;

		try
		{
					ret=obj.fCurH;
		}
		catch(Exception e)
		{
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index fCurH on a nil value" : e.Message);
		}

		LuaDLL.lua_pushnumber(L, ret);
		return 1;
	}

	/// <summary>
	/// Returns the SceneCamera Camera.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_SceneCamera(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);
		UnityEngine.Camera ret;

		try
		{
					ret=obj.SceneCamera;
		}
		catch(Exception e)
		{
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index SceneCamera on a nil value" : e.Message);
		}

		ToLua.Push(L, ret);
		return 1;
	}

	/// <summary>
	/// Returns nBaseLang as a Lua integer.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_nBaseLang(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);
		int ret;

		try
		{
					ret=obj.nBaseLang;
		}
		catch(Exception e)
		{
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index nBaseLang on a nil value" : e.Message);
		}

		LuaDLL.lua_pushinteger(L, ret);
		return 1;
	}

	/// <summary>
	/// Returns the bInitGame flag. Scripts can only read it.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_bInitGame(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);
		bool ret;

		try
		{
					ret=obj.bInitGame;
		}
		catch(Exception e)
		{
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index bInitGame on a nil value" : e.Message);
		}

		LuaDLL.lua_pushboolean(L, ret);
		return 1;
	}

	/// <summary>
	/// The pattern shared by every setter: index 1 is the object, index 2 is the new value, and no
	/// value is returned.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_bDevelopMode(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);

		// The new value is checked before the try, so a wrong type raises a Lua error directly.
		// Only the assignment is guarded.
		bool arg0=LuaDLL.luaL_checkboolean(L,2);

		try
		{
					obj.bDevelopMode=arg0;
		}
		catch(Exception e)
		{
			// The assignment throws only when obj is null, and the message then names the field as
			// indexed on a nil value.
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index bDevelopMode on a nil value" : e.Message);
		}

		return 0;
	}

	/// <summary>
	/// The number is truncated to int before it is stored, so gm.nTestPort = 8080.7 stores 8080.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_nTestPort(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);

		int arg0=(int)LuaDLL.luaL_checknumber(L,2);

		try
		{
					obj.nTestPort=arg0;
		}
		catch(Exception e)
		{
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index nTestPort on a nil value" : e.Message);
		}

		return 0;
	}

	/// <summary>
	/// Stores the string at index 2 in strTestIP.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_strTestIP(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);

		string arg0=ToLua.CheckString(L,2);

		try
		{
					obj.strTestIP=arg0;
		}
		catch(Exception e)
		{
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index strTestIP on a nil value" : e.Message);
		}

		return 0;
	}

	/// <summary>
	/// Stores a checked boolean in bLocalServer.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_bLocalServer(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);

		bool arg0=LuaDLL.luaL_checkboolean(L,2);

		try
		{
					obj.bLocalServer=arg0;
		}
		catch(Exception e)
		{
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index bLocalServer on a nil value" : e.Message);
		}

		return 0;
	}

	/// <summary>
	/// Stores a checked boolean in bUseSmallPic.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_bUseSmallPic(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);

		bool arg0=LuaDLL.luaL_checkboolean(L,2);

		try
		{
					obj.bUseSmallPic=arg0;
		}
		catch(Exception e)
		{
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index bUseSmallPic on a nil value" : e.Message);
		}

		return 0;
	}

	/// <summary>
	/// Stores the string at index 2 in strLocalIP.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_strLocalIP(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);

		string arg0=ToLua.CheckString(L,2);

		try
		{
					obj.strLocalIP=arg0;
		}
		catch(Exception e)
		{
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index strLocalIP on a nil value" : e.Message);
		}

		return 0;
	}

	/// <summary>
	/// CheckUnityObject requires a Text component at index 2 before anything is assigned.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_VerSionText(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);

		UnityEngine.UI.Text arg0=(UnityEngine.UI.Text)ToLua.CheckUnityObject(L,2,typeof(UnityEngine.UI.Text));

		try
		{
					obj.VerSionText=arg0;
		}
		catch(Exception e)
		{
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index VerSionText on a nil value" : e.Message);
		}

		return 0;
	}

	/// <summary>
	/// The value must pass CheckObject as a GameState, so the script needs a GameState value rather
	/// than a plain number.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_CurState(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);

		GameState arg0=(GameState)ToLua.CheckObject(L,2,typeof(GameState));

		try
		{
					obj.CurState=arg0;
		}
		catch(Exception e)
		{
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index CurState on a nil value" : e.Message);
		}

		return 0;
	}

	/// <summary>
	/// Stores a checked boolean in bSoundON.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_bSoundON(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);

		bool arg0=LuaDLL.luaL_checkboolean(L,2);

		try
		{
					obj.bSoundON=arg0;
		}
		catch(Exception e)
		{
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index bSoundON on a nil value" : e.Message);
		}

		return 0;
	}

	/// <summary>
	/// Stores a checked boolean in bMusicON.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_bMusicON(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);

		bool arg0=LuaDLL.luaL_checkboolean(L,2);

		try
		{
					obj.bMusicON=arg0;
		}
		catch(Exception e)
		{
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index bMusicON on a nil value" : e.Message);
		}

		return 0;
	}

	/// <summary>
	/// Stores a checked boolean in ItemOrderON.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_ItemOrderON(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);

		bool arg0=LuaDLL.luaL_checkboolean(L,2);

		try
		{
					obj.ItemOrderON=arg0;
		}
		catch(Exception e)
		{
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index ItemOrderON on a nil value" : e.Message);
		}

		return 0;
	}

	/// <summary>
	/// Assigns isSetPos directly. This is a second path to the same field, next to the setIsSetPos
	/// method.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_isSetPos(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);

		bool arg0=LuaDLL.luaL_checkboolean(L,2);

		try
		{
					obj.isSetPos=arg0;
		}
		catch(Exception e)
		{
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index isSetPos on a nil value" : e.Message);
		}

		return 0;
	}

	/// <summary>
	/// Narrows the double to float before storing it in scroll_posY.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_scroll_posY(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);

		float arg0=(float)LuaDLL.luaL_checknumber(L,2);

		try
		{
					obj.scroll_posY=arg0;
		}
		catch(Exception e)
		{
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index scroll_posY on a nil value" : e.Message);
		}

		return 0;
	}

	/// <summary>
	/// Stores a checked boolean in bEffectON.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_bEffectON(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);

		bool arg0=LuaDLL.luaL_checkboolean(L,2);

		try
		{
					obj.bEffectON=arg0;
		}
		catch(Exception e)
		{
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index bEffectON on a nil value" : e.Message);
		}

		return 0;
	}

	/// <summary>
	/// Truncates toward zero, so gm.nMusicVolume = 7.9 stores 7.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_nMusicVolume(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);

		int arg0=(int)LuaDLL.luaL_checknumber(L,2);

		try
		{
					obj.nMusicVolume=arg0;
		}
		catch(Exception e)
		{
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index nMusicVolume on a nil value" : e.Message);
		}

		return 0;
	}

	/// <summary>
	/// The same truncation applies to nSoundVolume: 0.5 stores 0.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_nSoundVolume(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);

		int arg0=(int)LuaDLL.luaL_checknumber(L,2);

		try
		{
					obj.nSoundVolume=arg0;
		}
		catch(Exception e)
		{
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index nSoundVolume on a nil value" : e.Message);
		}

		return 0;
	}

	/// <summary>
	/// Stores a checked boolean in bOptimize.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_bOptimize(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);

		bool arg0=LuaDLL.luaL_checkboolean(L,2);

		try
		{
					obj.bOptimize=arg0;
		}
		catch(Exception e)
		{
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index bOptimize on a nil value" : e.Message);
		}

		return 0;
	}

	/// <summary>
	/// Requires a C# Hashtable object at index 2. A Lua table does not pass CheckObject.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_globalConstHash(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);

		System.Collections.Hashtable arg0=(System.Collections.Hashtable)ToLua.CheckObject(L,2,typeof(System.Collections.Hashtable));

		try
		{
					obj.globalConstHash=arg0;
		}
		catch(Exception e)
		{
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index globalConstHash on a nil value" : e.Message);
		}

		return 0;
	}

	/// <summary>
	/// Accepts either a Lua function, which DelegateFactory wraps into a ReturnBack, or an existing
	/// ReturnBack delegate object.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_UIBackFun(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);

		LuaFramework.GameManager.ReturnBack arg0 = null;
		LuaTypes funcType2 = LuaDLL.lua_type(L, 2);

		// The Lua type at index 2 picks the branch. Any value that is not a function must already
		// be a ReturnBack, or CheckObject raises an error.
		if (funcType2 != LuaTypes.LUA_TFUNCTION)
		{
			 arg0 = (LuaFramework.GameManager.ReturnBack)ToLua.CheckObject(L, 2, typeof(LuaFramework.GameManager.ReturnBack));
		}
		else
		{
			LuaFunction func = ToLua.ToLuaFunction(L, 2);
			arg0 = DelegateFactory.CreateDelegate(L, typeof(LuaFramework.GameManager.ReturnBack), func) as LuaFramework.GameManager.ReturnBack;
		}

		try
		{
					obj.UIBackFun=arg0;
		}
		catch(Exception e)
		{
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index UIBackFun on a nil value" : e.Message);
		}

		return 0;
	}

	/// <summary>
	/// Narrows the double to float before storing it in fLoadmapStart.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_fLoadmapStart(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);

		float arg0=(float)LuaDLL.luaL_checknumber(L,2);

		try
		{
					obj.fLoadmapStart=arg0;
		}
		catch(Exception e)
		{
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index fLoadmapStart on a nil value" : e.Message);
		}

		return 0;
	}

	/// <summary>
	/// Stores the string at index 2 in SeverIP.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_SeverIP(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);

		string arg0=ToLua.CheckString(L,2);

		try
		{
					obj.SeverIP=arg0;
		}
		catch(Exception e)
		{
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index SeverIP on a nil value" : e.Message);
		}

		return 0;
	}

	/// <summary>
	/// Stores a checked boolean in bNewPlayer.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_bNewPlayer(IntPtr L)
	{
		LuaFramework.GameManager obj = (LuaFramework.GameManager)ToLua.ToObject(L, 1);

		bool arg0=LuaDLL.luaL_checkboolean(L,2);

		try
		{
					obj.bNewPlayer=arg0;
		}
		catch(Exception e)
		{
			return LuaDLL.luaL_error(L, obj == null ? "attempt to index bNewPlayer on a nil value" : e.Message);
		}

		return 0;
	}

	/// <summary>
	/// Pushes a new LuaOut marker for the manager type each time out is read.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_out(IntPtr L)
	{
		ToLua.PushOut(L, new LuaOut<LuaFramework.GameManager>());
		return 1;
	}

	/// <summary>
	/// Called as the ReturnBack function registered in the class. It wraps the Lua function at
	/// index 1 into a ReturnBack delegate and returns that delegate as the single result.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int ReturnBack(IntPtr L)
	{
		LuaFunction func = ToLua.CheckLuaFunction(L, 1);
		Delegate arg0 = DelegateFactory.CreateDelegate(L, typeof(LuaFramework.GameManager.ReturnBack), func);
		ToLua.Push(L, arg0);
		return 1;
  }
}
