/*
 * Helpers shared by the game's components: logging that AppConst.bLog switches off unless a line is
 * marked always, calls into Lua through the LuaManager, child lookups by path, and PlayerPrefs.
 */
using System;
using UnityEngine;
using LuaFramework;

public static class Util
{
	public static GameManager gamemager;

	static LuaManager luaManager
	{
		get { return AppFacade.Instance.GetManager<LuaManager>("LuaManager"); }
	}

	public static void Log(object message)
	{
		Log(message, false);
	}

	/// <summary>An always line is logged even when AppConst.bLog is off; color is a rich-text tag.</summary>
	public static void Log(object message, bool always, bool error = false, string color = null)
	{
		if (!AppConst.bLog && !always)
			return;
		string text = color != null ? color + message + "</color>" : Convert.ToString(message);
		if (error)
			Debug.LogError(text);
		else
			Debug.Log(text);
	}

	public static void Log(string message, object[] args)
	{
		Log(message + " " + string.Join(" ", args));
	}

	public static void Logred(object message)
	{
		Log(message, false, false, "<color=#ff0000>");
	}

	public static void LogError(object message, bool always = false)
	{
		Log(message, always, true);
	}

	public static void LogServer(object message, bool always = false, bool error = false, string color = null)
	{
		Log(message, always, error, color);
	}

	/// <summary>Calls the Lua function module.func; null when Lua is not running.</summary>
	public static object[] CallMethod(string module, string func, params object[] args)
	{
		return CallGlobalMethod(module + "." + func, args);
	}

	public static object[] CallGlobalMethod(string func, params object[] args)
	{
		LuaManager mgr = luaManager;
		if (mgr == null)
			return null;
		return mgr.CallFunction(func, args);
	}

	public static T Get<T>(GameObject go, string path) where T : Component
	{
		return go == null ? null : Get<T>(go.transform, path);
	}

	public static T Get<T>(Component comp, string path) where T : Component
	{
		if (comp == null)
			return null;
		Transform t = comp.transform.Find(path);
		return t == null ? null : t.GetComponent<T>();
	}

	public static int GetInt(string key, int def)
	{
		return PlayerPrefs.GetInt(key, def);
	}

	public static void SetInt(string key, int value)
	{
		PlayerPrefs.SetInt(key, value);
	}

	public static string GetString(string key)
	{
		return PlayerPrefs.GetString(key);
	}

	public static void SetString(string key, string value)
	{
		PlayerPrefs.SetString(key, value);
	}

	public static bool HasKey(string key)
	{
		return PlayerPrefs.HasKey(key);
	}

	public static void RemoveData(string key)
	{
		PlayerPrefs.DeleteKey(key);
	}

	public static void ClearMemory()
	{
		GC.Collect();
		LuaManager mgr = luaManager;
		if (mgr != null)
			mgr.LuaGC();
	}
}
