/// <summary>
/// Exposes LuaFramework.NetworkManager to Lua. Register declares a Lua class with Base as its
/// parent type and binds each exported name to a static callback in this class. Each callback reads
/// its inputs from the Lua stack by position, calls the matching NetworkManager member, pushes any
/// result and returns the number of values it pushed. Argument checks run before each try block, so
/// malformed Lua input raises a Lua error before the manager is reached. Exceptions thrown by the
/// manager itself are caught and turned into Lua errors. Fields are reached through get_/set_
/// callbacks, and the class cannot be constructed from Lua because its New entry only raises an
/// error.
/// </summary>
public class LuaFramework_NetworkManagerWrap
{
	/// <summary>
	/// BeginClass opens the class table and EndClass closes it, so every RegFunction and RegVar
	/// call must stay between the two. Passing typeof(Base) registers Base as the parent type of
	/// the Lua class.
	/// </summary>
	public static void Register(LuaInterface.LuaState L)
	{
		L.BeginClass(typeof(LuaFramework.NetworkManager), typeof(Base));
		L.RegFunction("StartHeartMsg", new LuaInterface.LuaCSFunction(StartHeartMsg));
		L.RegFunction("ParseUrlToIp", new LuaInterface.LuaCSFunction(ParseUrlToIp));
		L.RegFunction("TestReconnect", new LuaInterface.LuaCSFunction(TestReconnect));
		L.RegFunction("StopHeartMsg", new LuaInterface.LuaCSFunction(StopHeartMsg));
		L.RegFunction("ReciveHeartMsg", new LuaInterface.LuaCSFunction(ReciveHeartMsg));
		L.RegFunction("GetCurServerIP", new LuaInterface.LuaCSFunction(GetCurServerIP));
		L.RegFunction("IsSelSever", new LuaInterface.LuaCSFunction(IsSelSever));
		L.RegFunction("SetIsSelServer", new LuaInterface.LuaCSFunction(SetIsSelServer));
		L.RegFunction("SetNewSelIP", new LuaInterface.LuaCSFunction(SetNewSelIP));
		L.RegFunction("CompareIP", new LuaInterface.LuaCSFunction(CompareIP));
		L.RegFunction("ConnectSever", new LuaInterface.LuaCSFunction(ConnectSever));
		L.RegFunction("IsLocalIPV4", new LuaInterface.LuaCSFunction(IsLocalIPV4));
		L.RegFunction("GetLocalIPType", new LuaInterface.LuaCSFunction(GetLocalIPType));
		L.RegFunction("Reconnect", new LuaInterface.LuaCSFunction(Reconnect));
		L.RegFunction("SetIsReconnect", new LuaInterface.LuaCSFunction(SetIsReconnect));
		L.RegFunction("StartReconnect", new LuaInterface.LuaCSFunction(StartReconnect));
		L.RegFunction("SetReciveFlag", new LuaInterface.LuaCSFunction(SetReciveFlag));
		L.RegFunction("SendMessage", new LuaInterface.LuaCSFunction(SendMessage));
		L.RegFunction("Closed", new LuaInterface.LuaCSFunction(Closed));
		L.RegFunction("GetMsg", new LuaInterface.LuaCSFunction(GetMsg));
		L.RegFunction("CoverMsgToList", new LuaInterface.LuaCSFunction(CoverMsgToList));
		L.RegFunction("InsertMsg", new LuaInterface.LuaCSFunction(InsertMsg));
		L.RegFunction("CallMethod", new LuaInterface.LuaCSFunction(CallMethod));
		L.RegFunction("Reset", new LuaInterface.LuaCSFunction(Reset));
		// New, __eq and __tostring are bound to plain method groups rather than wrapped in a
		// LuaCSFunction. Both forms produce the same delegate type, so the registration is the
		// same.
		L.RegFunction("New", _CreateLuaFramework_NetworkManager);
		L.RegFunction("__eq", op_Equality);
		L.RegFunction("__tostring", Lua_ToString);
		// send_time_out_set is the only variable given a setter. The others pass null, so Lua can
		// read them but has no setter to assign through.
		L.RegVar("send_time_out_set", get_send_time_out_set, set_send_time_out_set);
		L.RegVar("bReconnecting", get_bReconnecting, null);
		L.RegVar("PingValue", get_PingValue, null);
		L.RegVar("strNewIP", get_strNewIP, null);
		// "out" has a getter only and produces a fresh LuaOut wrapper on each read; see get_out.
		L.RegVar("out", get_out, null);
		L.EndClass();
	}

	/// <summary>
	/// The Lua-side New entry lands here and unconditionally raises a Lua error, so
	/// NetworkManager.New() from Lua fails. The return statement only satisfies the C# signature.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int _CreateLuaFramework_NetworkManager(System.IntPtr L)
	{
		return LuaInterface.LuaDLL.luaL_error(L, "LuaFramework.NetworkManager class does not have a constructor function");
	}

	/// <summary>
	/// This is the shape shared by the instance wrappers. Self is stack slot 1 because Lua calls
	/// them as mgr:StartHeartMsg(). The method returns 0 since nothing is pushed back.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int StartHeartMsg(System.IntPtr L)
	{
		// With colon syntax self counts as an argument, so 1 means "no further arguments". Any
		// other count raises a Lua error before the manager is touched.
		LuaInterface.ToLua.CheckArgsCount(L, 1);
		// CheckObject raises a Lua error when slot 1 is nil or not a NetworkManager. The cast
		// below therefore always receives a matching object.
		LuaFramework.NetworkManager obj = (LuaFramework.NetworkManager)LuaInterface.ToLua.CheckObject(L, 1, typeof(LuaFramework.NetworkManager));

        try
        {
            obj.StartHeartMsg();
            return 0;
        }
        catch(System.Exception e)
        {
            // The managed exception is converted into a Lua error here, so a throw from the
            // manager surfaces in Lua instead of unwinding through native code.
            return LuaInterface.LuaDLL.toluaL_exception(L, e);
        }
	}

	/// <summary>
	/// Takes self plus one string and returns one string. mgr:ParseUrlToIp(s) therefore has an
	/// argument count of 2.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int ParseUrlToIp(System.IntPtr L)
	{
		LuaInterface.ToLua.CheckArgsCount(L, 2);
		LuaFramework.NetworkManager obj = (LuaFramework.NetworkManager)LuaInterface.ToLua.CheckObject(L, 1, typeof(LuaFramework.NetworkManager));
		// CheckString raises a Lua error unless slot 2 holds a string-compatible value.
		System.String arg0 = LuaInterface.ToLua.CheckString(L, 2);

        System.String o;
        try
        {
            o = obj.ParseUrlToIp(arg0);
        }
        catch(System.Exception e)
        {
            return LuaInterface.LuaDLL.toluaL_exception(L, e);
        }
        // The push sits after the try block. Only the manager call itself is covered by the
        // exception conversion, and exactly one value is left for Lua, matching the return of 1.
        LuaInterface.LuaDLL.lua_pushstring(L, o);
        return 1;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int TestReconnect(System.IntPtr L)
	{
		LuaInterface.ToLua.CheckArgsCount(L, 1);
		LuaFramework.NetworkManager obj = (LuaFramework.NetworkManager)LuaInterface.ToLua.CheckObject(L, 1, typeof(LuaFramework.NetworkManager));

        try
        {
            obj.TestReconnect();
            return 0;
        }
        catch(System.Exception e)
        {
            return LuaInterface.LuaDLL.toluaL_exception(L, e);
        }
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int StopHeartMsg(System.IntPtr L)
	{
		LuaInterface.ToLua.CheckArgsCount(L, 1);
		LuaFramework.NetworkManager obj = (LuaFramework.NetworkManager)LuaInterface.ToLua.CheckObject(L, 1, typeof(LuaFramework.NetworkManager));

        try
        {
            obj.StopHeartMsg();
            return 0;
        }
        catch(System.Exception e)
        {
            return LuaInterface.LuaDLL.toluaL_exception(L, e);
        }
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int ReciveHeartMsg(System.IntPtr L)
	{
		LuaInterface.ToLua.CheckArgsCount(L, 1);
		LuaFramework.NetworkManager obj = (LuaFramework.NetworkManager)LuaInterface.ToLua.CheckObject(L, 1, typeof(LuaFramework.NetworkManager));

        try
        {
            obj.ReciveHeartMsg();
            return 0;
        }
        catch(System.Exception e)
        {
            return LuaInterface.LuaDLL.toluaL_exception(L, e);
        }
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int GetCurServerIP(System.IntPtr L)
	{
		LuaInterface.ToLua.CheckArgsCount(L, 1);
		LuaFramework.NetworkManager obj = (LuaFramework.NetworkManager)LuaInterface.ToLua.CheckObject(L, 1, typeof(LuaFramework.NetworkManager));

        System.String o;
        try
        {
            o = obj.GetCurServerIP();
        }
        catch(System.Exception e)
        {
            return LuaInterface.LuaDLL.toluaL_exception(L, e);
        }
        LuaInterface.LuaDLL.lua_pushstring(L, o);
        return 1;
	}

	/// <summary>
	/// Returns the manager's boolean as a Lua boolean. It takes no arguments beyond self.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int IsSelSever(System.IntPtr L)
	{
		LuaInterface.ToLua.CheckArgsCount(L, 1);
		LuaFramework.NetworkManager obj = (LuaFramework.NetworkManager)LuaInterface.ToLua.CheckObject(L, 1, typeof(LuaFramework.NetworkManager));

        System.Boolean o;
        try
        {
            o = obj.IsSelSever();
        }
        catch(System.Exception e)
        {
            return LuaInterface.LuaDLL.toluaL_exception(L, e);
        }
        LuaInterface.LuaDLL.lua_pushboolean(L, o);
        return 1;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int SetIsSelServer(System.IntPtr L)
	{
		LuaInterface.ToLua.CheckArgsCount(L, 2);
		LuaFramework.NetworkManager obj = (LuaFramework.NetworkManager)LuaInterface.ToLua.CheckObject(L, 1, typeof(LuaFramework.NetworkManager));
		// Reads slot 2 as a boolean and raises a Lua error when the value there cannot be read as
		// one.
		System.Boolean arg0 = LuaInterface.LuaDLL.luaL_checkboolean(L, 2);

        try
        {
            obj.SetIsSelServer(arg0);
            return 0;
        }
        catch(System.Exception e)
        {
            return LuaInterface.LuaDLL.toluaL_exception(L, e);
        }
	}

	/// <summary>
	/// Forwards a single string argument and pushes nothing back.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int SetNewSelIP(System.IntPtr L)
	{
		LuaInterface.ToLua.CheckArgsCount(L, 2);
		LuaFramework.NetworkManager obj = (LuaFramework.NetworkManager)LuaInterface.ToLua.CheckObject(L, 1, typeof(LuaFramework.NetworkManager));
		System.String arg0 = LuaInterface.ToLua.CheckString(L, 2);

        try
        {
            obj.SetNewSelIP(arg0);
            return 0;
        }
        catch(System.Exception e)
        {
            return LuaInterface.LuaDLL.toluaL_exception(L, e);
        }
	}

	/// <summary>
	/// Takes only self and returns the manager's boolean result.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int CompareIP(System.IntPtr L)
	{
		LuaInterface.ToLua.CheckArgsCount(L, 1);
		LuaFramework.NetworkManager obj = (LuaFramework.NetworkManager)LuaInterface.ToLua.CheckObject(L, 1, typeof(LuaFramework.NetworkManager));

        System.Boolean o;
        try
        {
            o = obj.CompareIP();
        }
        catch(System.Exception e)
        {
            return LuaInterface.LuaDLL.toluaL_exception(L, e);
        }
        LuaInterface.LuaDLL.lua_pushboolean(L, o);
        return 1;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int ConnectSever(System.IntPtr L)
	{
		// Expects self, a string and a number, in that order. For example,
		// mgr:ConnectSever("host", 8080) gives a count of 3.
		LuaInterface.ToLua.CheckArgsCount(L, 3);
		LuaFramework.NetworkManager obj = (LuaFramework.NetworkManager)LuaInterface.ToLua.CheckObject(L, 1, typeof(LuaFramework.NetworkManager));
		System.String arg0 = LuaInterface.ToLua.CheckString(L, 2);
		// Lua numbers arrive as doubles, and the C# cast truncates toward zero. For example,
		// 8080.9 reaches the manager as 8080, and -1.5 reaches it as -1.
		int arg1 = (int)LuaInterface.LuaDLL.luaL_checknumber(L, 3);

        try
        {
            obj.ConnectSever(arg0, arg1);
            return 0;
        }
        catch(System.Exception e)
        {
            return LuaInterface.LuaDLL.toluaL_exception(L, e);
        }
	}

	/// <summary>
	/// This wraps a static member, so no self is read and the count must be 0. Lua calls it with a
	/// dot, as NetworkManager.IsLocalIPV4().
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int IsLocalIPV4(System.IntPtr L)
	{
		LuaInterface.ToLua.CheckArgsCount(L, 0);

        System.Boolean o;
        try
        {
            o = LuaFramework.NetworkManager.IsLocalIPV4();
        }
        catch(System.Exception e)
        {
            return LuaInterface.LuaDLL.toluaL_exception(L, e);
        }
        LuaInterface.LuaDLL.lua_pushboolean(L, o);
        return 1;
	}

	/// <summary>
	/// Static like IsLocalIPV4. The AddressFamily enum value is pushed through ToLua.Push rather
	/// than as a raw number.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int GetLocalIPType(System.IntPtr L)
	{
		LuaInterface.ToLua.CheckArgsCount(L, 0);

        System.Net.Sockets.AddressFamily o;
        try
        {
            o = LuaFramework.NetworkManager.GetLocalIPType();
        }
        catch(System.Exception e)
        {
            return LuaInterface.LuaDLL.toluaL_exception(L, e);
        }
        LuaInterface.ToLua.Push(L, o);
        return 1;
	}

	/// <summary>
	/// The order is self, a number truncated to int, then a boolean. The manager's boolean result
	/// is returned to Lua.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int Reconnect(System.IntPtr L)
	{
		LuaInterface.ToLua.CheckArgsCount(L, 3);
		LuaFramework.NetworkManager obj = (LuaFramework.NetworkManager)LuaInterface.ToLua.CheckObject(L, 1, typeof(LuaFramework.NetworkManager));
		int arg0 = (int)LuaInterface.LuaDLL.luaL_checknumber(L, 2);
		System.Boolean arg1 = LuaInterface.LuaDLL.luaL_checkboolean(L, 3);

        System.Boolean o;
        try
        {
            o = obj.Reconnect(arg0, arg1);
        }
        catch(System.Exception e)
        {
            return LuaInterface.LuaDLL.toluaL_exception(L, e);
        }
        LuaInterface.LuaDLL.lua_pushboolean(L, o);
        return 1;
	}

	/// <summary>
	/// Mirrors SetIsSelServer, passing a single checked boolean from slot 2.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int SetIsReconnect(System.IntPtr L)
	{
		LuaInterface.ToLua.CheckArgsCount(L, 2);
		LuaFramework.NetworkManager obj = (LuaFramework.NetworkManager)LuaInterface.ToLua.CheckObject(L, 1, typeof(LuaFramework.NetworkManager));
		System.Boolean arg0 = LuaInterface.LuaDLL.luaL_checkboolean(L, 2);

        try
        {
            obj.SetIsReconnect(arg0);
            return 0;
        }
        catch(System.Exception e)
        {
            return LuaInterface.LuaDLL.toluaL_exception(L, e);
        }
	}

	/// <summary>
	/// The IEnumerator returned by the manager is pushed to Lua unchanged. This wrapper never calls
	/// MoveNext, so any stepping is left to whatever receives it.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int StartReconnect(System.IntPtr L)
	{
		LuaInterface.ToLua.CheckArgsCount(L, 1);
		LuaFramework.NetworkManager obj = (LuaFramework.NetworkManager)LuaInterface.ToLua.CheckObject(L, 1, typeof(LuaFramework.NetworkManager));

        System.Collections.IEnumerator o;
        try
        {
            o = obj.StartReconnect();
        }
        catch(System.Exception e)
        {
            return LuaInterface.LuaDLL.toluaL_exception(L, e);
        }
        LuaInterface.ToLua.Push(L, o);
        return 1;
	}

	/// <summary>
	/// Same shape as the other boolean setters: self plus one checked boolean, with no result.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int SetReciveFlag(System.IntPtr L)
	{
		LuaInterface.ToLua.CheckArgsCount(L, 2);
		LuaFramework.NetworkManager obj = (LuaFramework.NetworkManager)LuaInterface.ToLua.CheckObject(L, 1, typeof(LuaFramework.NetworkManager));
		System.Boolean arg0 = LuaInterface.LuaDLL.luaL_checkboolean(L, 2);

        try
        {
            obj.SetReciveFlag(arg0);
            return 0;
        }
        catch(System.Exception e)
        {
            return LuaInterface.LuaDLL.toluaL_exception(L, e);
        }
	}

	/// <summary>
	/// CheckByteBuffer turns the value in slot 2 into a byte[] before the call. A value that cannot
	/// be read as a byte buffer raises a Lua error first.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int SendMessage(System.IntPtr L)
	{
		LuaInterface.ToLua.CheckArgsCount(L, 2);
		LuaFramework.NetworkManager obj = (LuaFramework.NetworkManager)LuaInterface.ToLua.CheckObject(L, 1, typeof(LuaFramework.NetworkManager));
		byte[] arg0 = LuaInterface.ToLua.CheckByteBuffer(L, 2);

        try
        {
            obj.SendMessage(arg0);
            return 0;
        }
        catch(System.Exception e)
        {
            return LuaInterface.LuaDLL.toluaL_exception(L, e);
        }
	}

	/// <summary>
	/// Takes only self and pushes nothing.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int Closed(System.IntPtr L)
	{
		LuaInterface.ToLua.CheckArgsCount(L, 1);
		LuaFramework.NetworkManager obj = (LuaFramework.NetworkManager)LuaInterface.ToLua.CheckObject(L, 1, typeof(LuaFramework.NetworkManager));

        try
        {
            obj.Closed();
            return 0;
        }
        catch(System.Exception e)
        {
            return LuaInterface.LuaDLL.toluaL_exception(L, e);
        }
	}

	/// <summary>
	/// The number in slot 2 is truncated to int before GetMsg receives it. The returned byte array
	/// is pushed through ToLua.Push.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int GetMsg(System.IntPtr L)
	{
		LuaInterface.ToLua.CheckArgsCount(L, 2);
		LuaFramework.NetworkManager obj = (LuaFramework.NetworkManager)LuaInterface.ToLua.CheckObject(L, 1, typeof(LuaFramework.NetworkManager));
		int arg0 = (int)LuaInterface.LuaDLL.luaL_checknumber(L, 2);

        System.Byte[] o;
        try
        {
            o = obj.GetMsg(arg0);
        }
        catch(System.Exception e)
        {
            return LuaInterface.LuaDLL.toluaL_exception(L, e);
        }
        LuaInterface.ToLua.Push(L, o);
        return 1;
	}

	/// <summary>
	/// Reads a byte buffer and then a number truncated to int. Both are checked before the try
	/// block, so a bad argument never reaches the manager.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int CoverMsgToList(System.IntPtr L)
	{
		LuaInterface.ToLua.CheckArgsCount(L, 3);
		LuaFramework.NetworkManager obj = (LuaFramework.NetworkManager)LuaInterface.ToLua.CheckObject(L, 1, typeof(LuaFramework.NetworkManager));
		byte[] arg0 = LuaInterface.ToLua.CheckByteBuffer(L, 2);
		int arg1 = (int)LuaInterface.LuaDLL.luaL_checknumber(L, 3);

        try
        {
            obj.CoverMsgToList(arg0, arg1);
            return 0;
        }
        catch(System.Exception e)
        {
            return LuaInterface.LuaDLL.toluaL_exception(L, e);
        }
	}

	/// <summary>
	/// Same argument layout and checks as CoverMsgToList, in the same order.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int InsertMsg(System.IntPtr L)
	{
		LuaInterface.ToLua.CheckArgsCount(L, 3);
		LuaFramework.NetworkManager obj = (LuaFramework.NetworkManager)LuaInterface.ToLua.CheckObject(L, 1, typeof(LuaFramework.NetworkManager));
		byte[] arg0 = LuaInterface.ToLua.CheckByteBuffer(L, 2);
		int arg1 = (int)LuaInterface.LuaDLL.luaL_checknumber(L, 3);

        try
        {
            obj.InsertMsg(arg0, arg1);
            return 0;
        }
        catch(System.Exception e)
        {
            return LuaInterface.LuaDLL.toluaL_exception(L, e);
        }
	}

	/// <summary>
	/// There is no argument-count check because the method is variadic. The stack height tells how
	/// many trailing values to forward. For example, mgr:CallMethod("f", a, b) gives a top of 4.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int CallMethod(System.IntPtr L)
	{
		int count = LuaInterface.LuaDLL.lua_gettop(L);
		LuaFramework.NetworkManager obj = (LuaFramework.NetworkManager)LuaInterface.ToLua.CheckObject(L, 1, typeof(LuaFramework.NetworkManager));
		System.String arg0 = LuaInterface.ToLua.CheckString(L, 2);
		// Everything after the method name is packed into an object array. With a top of 4 that is
		// 4 - 2 = 2 values starting at slot 3, and with only self and name it is 0 values.
		System.Object[] arg1 = LuaInterface.ToLua.ToParamsObject(L, 3, count - 2);

        System.Object[] o;
        try
        {
            o = obj.CallMethod(arg0, arg1);
        }
        catch(System.Exception e)
        {
            return LuaInterface.LuaDLL.toluaL_exception(L, e);
        }
        // The whole object array goes back as a single Lua value, hence the return of 1 rather
        // than one value per element.
        LuaInterface.ToLua.Push(L, o);
        return 1;
	}

	/// <summary>
	/// Takes only self and pushes nothing.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int Reset(System.IntPtr L)
	{
		LuaInterface.ToLua.CheckArgsCount(L, 1);
		LuaFramework.NetworkManager obj = (LuaFramework.NetworkManager)LuaInterface.ToLua.CheckObject(L, 1, typeof(LuaFramework.NetworkManager));

        try
        {
            obj.Reset();
            return 0;
        }
        catch(System.Exception e)
        {
            return LuaInterface.LuaDLL.toluaL_exception(L, e);
        }
	}

	/// <summary>
	/// Serves as the __eq metamethod. It compares with UnityEngine.Object's overloaded ==, so a
	/// destroyed object compares equal to null.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int op_Equality(System.IntPtr L)
	{
		LuaInterface.ToLua.CheckArgsCount(L, 2);
		// ToObject is used instead of CheckObject, so a nil operand becomes null and is compared
		// rather than rejected. Slot 1 goes into arg1 and slot 2 into arg0.
		UnityEngine.Object arg1 = (UnityEngine.Object)LuaInterface.ToLua.ToObject(L, 1);
		UnityEngine.Object arg0 = (UnityEngine.Object)LuaInterface.ToLua.ToObject(L, 2);

        bool o;
        try
        {
            o = arg1 == arg0;
        }
        catch(System.Exception e)
        {
            return LuaInterface.LuaDLL.toluaL_exception(L, e);
        }
        LuaInterface.LuaDLL.lua_pushboolean(L, o);
        return 1;
	}

	/// <summary>
	/// Serves as __tostring. It pushes the object's ToString text, or nil when slot 1 does not
	/// resolve to an object, and always leaves one value.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int Lua_ToString(System.IntPtr L)
	{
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

	/// <summary>
	/// The field getters read self with ToObject, so nil self becomes null. The field access then
	/// throws, and the catch replaces that with an "attempt to index … on a nil value" message. For
	/// a non-null self, the exception's own message is used.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int get_send_time_out_set(System.IntPtr L)
	{
		LuaFramework.NetworkManager obj = (LuaFramework.NetworkManager)LuaInterface.ToLua.ToObject(L, 1);
		float ret;

		try
        {
			ret = obj.send_time_out_set;
		}
		catch (System.Exception e)
        {
			return LuaInterface.LuaDLL.luaL_error(L, obj == null ? "attempt to index send_time_out_set on a nil value" : e.Message);
		}

		// The float is widened to a Lua number. No precision is lost in that direction.
		LuaInterface.LuaDLL.lua_pushnumber(L, ret);
		return 1;
    }

	/// <summary>
	/// Same pattern as get_send_time_out_set, pushing a boolean instead of a number.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int get_bReconnecting(System.IntPtr L)
	{
		LuaFramework.NetworkManager obj = (LuaFramework.NetworkManager)LuaInterface.ToLua.ToObject(L, 1);
		bool ret;

		try
        {
			ret = obj.bReconnecting;
		}
		catch (System.Exception e)
        {
			return LuaInterface.LuaDLL.luaL_error(L, obj == null ? "attempt to index bReconnecting on a nil value" : e.Message);
		}

		LuaInterface.LuaDLL.lua_pushboolean(L, ret);
		return 1;
    }

	/// <summary>
	/// Same pattern as get_send_time_out_set. PingValue is a float pushed as a Lua number.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int get_PingValue(System.IntPtr L)
	{
		LuaFramework.NetworkManager obj = (LuaFramework.NetworkManager)LuaInterface.ToLua.ToObject(L, 1);
		float ret;

		try
        {
			ret = obj.PingValue;
		}
		catch (System.Exception e)
        {
			return LuaInterface.LuaDLL.luaL_error(L, obj == null ? "attempt to index PingValue on a nil value" : e.Message);
		}

		LuaInterface.LuaDLL.lua_pushnumber(L, ret);
		return 1;
    }

	/// <summary>
	/// Same pattern again, pushing the string field as a Lua string.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int get_strNewIP(System.IntPtr L)
	{
		LuaFramework.NetworkManager obj = (LuaFramework.NetworkManager)LuaInterface.ToLua.ToObject(L, 1);
		string ret;

		try
        {
			ret = obj.strNewIP;
		}
		catch (System.Exception e)
        {
			return LuaInterface.LuaDLL.luaL_error(L, obj == null ? "attempt to index strNewIP on a nil value" : e.Message);
		}

		LuaInterface.LuaDLL.lua_pushstring(L, ret);
		return 1;
    }

	/// <summary>
	/// Slot 2 is checked as a number before the try block, so a non-number raises a Lua error
	/// without touching the field. The double is narrowed to float, so for example 0.1 is stored as
	/// the nearest float, about 0.100000001.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int set_send_time_out_set(System.IntPtr L)
	{
		LuaFramework.NetworkManager obj = (LuaFramework.NetworkManager)LuaInterface.ToLua.ToObject(L, 1);
		float arg0 = (float)LuaInterface.LuaDLL.luaL_checknumber(L, 2);

		try
        {
			obj.send_time_out_set = arg0;
		}
		catch (System.Exception e)
        {
			return LuaInterface.LuaDLL.luaL_error(L, obj == null ? "attempt to index send_time_out_set on a nil value" : e.Message);
		}

		// Assignments push nothing back to Lua.
		return 0;
    }

	/// <summary>
	/// Ignores the stack entirely and pushes a new LuaOut&lt;NetworkManager&gt; on every read, so
	/// two reads of "out" yield two separate objects.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int get_out(System.IntPtr L)
	{
		LuaInterface.ToLua.PushOut<LuaFramework.NetworkManager>(L, new LuaInterface.LuaOut<LuaFramework.NetworkManager>());
		return 1;
	}
}
