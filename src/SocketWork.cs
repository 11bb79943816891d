/*
 * Exposes connect, send, receive and local-IP lookup to Lua scripts as plain functions. Each one
 * reads its arguments off the Lua stack, forwards the call to the NetworkManager given at
 * registration, and turns any thrown exception into a Lua error. Register must run before any
 * script calls these, because every wrapper uses the static network field that it sets.
 */
using LuaInterface;
using UnityEngine;
using System;
using LuaFramework;
using System.Net.NetworkInformation;
using System.Net.Sockets;

public static class SocketWork
{
	static NetworkManager network;

	public static void Register(LuaState state, NetworkManager net)
	{
		// A null module name puts the functions at the top level rather than inside a named Lua
		// table.
		state.BeginModule(null);
		state.RegFunction("impl_connect", impl_connect);
        state.RegFunction("impl_send", impl_send);
        state.RegFunction("impl_receive", impl_receive);
        state.RegFunction("GetLocalIP",GetLocalIP);
		state.EndModule();
		// Every wrapper below reads this shared field.
		network = net;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int impl_connect(IntPtr L)
	{
		// Exactly two arguments are expected, host then port, and the port is truncated to int, so
		// 8080.9 becomes 8080.
		ToLua.CheckArgsCount(L, 2);
		string host = ToLua.CheckString(L, 1);
        int port    = (int)LuaDLL.luaL_checknumber(L, 2);
        Util.Log("Connect Sever " + host + ", Port " + port, true);

		try
		{
			network.ConnectSever(host, port);
		}
		catch(Exception e)
		{
			// The exception is raised as a Lua error, so the calling script sees an error instead
			// of a C# exception crossing the native call.
			return LuaDLL.toluaL_exception(L, e);
		}
		return 0;
	}
	
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int impl_send(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 1);
		// The Lua string argument arrives here as raw bytes and is handed to SendMessage
		// unchanged.
		byte[] data = ToLua.CheckByteBuffer(L, 1);

		try
		{
			network.SendMessage(data);
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
		return 0;
	}
	
	// 读消息
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int impl_receive(IntPtr L)
	{
		// A requested length under 1 pushes nil and clears the receive flag without asking the
		// network for any data.
		int len = (int)LuaDLL.luaL_checknumber(L, 1);
		byte[] data = null;
		if (len < 1)     //错误处理
		{
			LuaDLL.lua_pushnil(L);
			network.SetReciveFlag(false);
			return 0;
		}

		try
		{
			data = network.GetMsg(len);
			if (data == null)    //之前处理消息时，超过单帧最大允许时间，退出消息处理，继续再次处理
			{
				data = null;
				LuaDLL.lua_pushnil(L);
				network.SetReciveFlag(false);
				return 0;
			}
			// Exactly len bytes are pushed as a Lua string, so the buffer from GetMsg must hold at
			// least len bytes.
			LuaDLL.lua_pushlstring(L, data, len);//将读到的消息返回给Lua
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int InsertMsg(IntPtr L)
	{
		ToLua.CheckArgsCount(L, 1);
		byte[] data = ToLua.CheckByteBuffer(L, 1);
		try
		{
			network.InsertMsg (data, 0);
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
		return 0;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetLocalIP(IntPtr L)
	{
		// The first IPv4 unicast address on the first adapter that has one wins, so the result
		// depends on the order in which the system lists its adapters.
		NetworkInterface[] allNetWorks = NetworkInterface.GetAllNetworkInterfaces ();
		foreach(NetworkInterface adapter in allNetWorks)
		{
			if(adapter.Supports(NetworkInterfaceComponent.IPv4))
			{
				UnicastIPAddressInformationCollection ips = adapter.GetIPProperties ().UnicastAddresses;
				if(ips.Count >0)
				{
					foreach(UnicastIPAddressInformation ip in ips)
					{
						if(ip.Address.AddressFamily == AddressFamily.InterNetwork)
						{
							LuaDLL.lua_pushstring(L,ip.Address.ToString());
							return 1;
						}
					}
				}
			}
		}
		LuaDLL.lua_pushnil(L);
		return 0;
	}
}
