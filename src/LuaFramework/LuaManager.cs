/*
 * Owns the Lua state. A script is found by name in what SetFileData cached, then in the "lua"
 * bundle when AppConst.LuaBundleMode, else in the Lua folder (LuaRoot, set by the host). InitStart
 * registers every binding; InitLuaBundle loads the bundle and goes on to the update check;
 * RunGameLua runs the entry script. UpdateEvent and its siblings let Lua run each frame.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using LuaInterface;

namespace LuaFramework
{
	public class LuaManager : Base
	{
		public const string EntryScript = "main";
		public static string LuaRoot = Path.Combine(Application.dataPath, "Lua");
		LuaState lua;
		AssetBundle luaBundle;
		readonly Dictionary<string, byte[]> fileData = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);
		public LuaEvent UpdateEvent;
		public LuaEvent LateUpdateEvent;
		public LuaEvent FixedUpdateEvent;

		void Awake()
		{
			lua = new LuaState();
			lua.Loader = LoadScript;
			lua.AddSearchPath(LuaRoot);
		}

		byte[] LoadScript(string name)
		{
			byte[] bytes;
			if (fileData.TryGetValue(name, out bytes) || fileData.TryGetValue(Path.GetFileName(name), out bytes))
				return bytes;
			string asset = Path.GetFileNameWithoutExtension(name);
			if (AppConst.LuaBundleMode && luaBundle != null && luaBundle.Contains(asset))
				return luaBundle.LoadAsset<TextAsset>(asset).bytes;
			return null;
		}

		public void InitStart()
		{
			ToLua.DelegateConverter = DelegateFactory.CreateDelegate;
			LuaBinder.Bind(lua);
			DataConver.Register(lua, AppFacade.Instance);
			SocketWork.Register(lua, NetManager);
			lua.Start();
			UpdateEvent = new LuaEvent();
			LateUpdateEvent = new LuaEvent();
			FixedUpdateEvent = new LuaEvent();
		}

		/// <summary>Loads the "lua" bundle from the database when Lua comes from bundles.</summary>
		public void InitBaseLuaBundle()
		{
			LoadLuaBundle(null);
		}

		public void InitLuaBundle()
		{
			LoadLuaBundle(gamemager.StartCheckUpdate);
		}

		void LoadLuaBundle(Action done)
		{
			if (!AppConst.LuaBundleMode)
			{
				if (done != null)
					done();
				return;
			}
			dbmager.SetDBCtr(DBCtrlType.Type_Get, "lua", null, null, (ab) =>
			{
				if (ab != null)
					SetLuaBundle(ab);
				if (done != null)
					done();
			});
		}

		public void RunGameLua()
		{
			DoFile(EntryScript);
		}

		public void ClearLuaBundle()
		{
			if (luaBundle != null)
				luaBundle.Unload(true);
			luaBundle = null;
		}

		public void SetLuaBundle(AssetBundle ab)
		{
			luaBundle = ab;
		}

		public void SetFileData(string name, byte[] bytes)
		{
			fileData[name] = bytes;
		}

		public object[] DoFile(string name)
		{
			return lua.DoFile(name);
		}

		/// <summary>Runs a config script and returns what it returns.</summary>
		public object DoConfigFile(string name)
		{
			object[] ret = DoFile(name);
			return ret != null && ret.Length > 0 ? ret[0] : null;
		}

		public object[] DoFileByByte(string name, byte[] bytes)
		{
			return lua.DoBuffer(bytes, name);
		}

		/// <summary>Calls a global Lua function by its dotted name; null when there is none.</summary>
		public object[] CallFunction(string funcName, params object[] args)
		{
			if (lua == null)
				return null;
			LuaFunction func = lua.GetFunction(funcName, false);
			if (func == null)
				return null;
			try
			{
				return func.Call(args);
			}
			finally
			{
				func.Dispose();
			}
		}

		public void LuaGC()
		{
			if (lua != null)
				lua.LuaGC(LuaGCOptions.LUA_GCCOLLECT);
		}

		public void Close()
		{
			if (lua == null)
				return;
			if (UpdateEvent != null)
			{
				UpdateEvent.Dispose();
				LateUpdateEvent.Dispose();
				FixedUpdateEvent.Dispose();
			}
			lua.Dispose();
			lua = null;
		}

		void Update()
		{
			if (UpdateEvent != null)
				UpdateEvent.Call();
		}

		void LateUpdate()
		{
			if (LateUpdateEvent != null)
				LateUpdateEvent.Call();
		}

		void FixedUpdate()
		{
			if (FixedUpdateEvent != null)
				FixedUpdateEvent.Call();
		}
	}
}
