/*
 * The one place the managers are kept by name. Main registers each manager component of the object
 * that holds them all (AppGameManager, the object carrying Main); GetManager returns null for a name
 * that was never added or an object of another type.
 */
using System.Collections.Generic;
using UnityEngine;

public class AppFacade
{
	static AppFacade instance;
	readonly Dictionary<string, Object> managers = new Dictionary<string, Object>();
	GameObject appGameManager;

	public static AppFacade Instance
	{
		get
		{
			if (instance == null)
				instance = new AppFacade();
			return instance;
		}
	}

	public GameObject AppGameManager
	{
		get
		{
			if (appGameManager == null)
			{
				LuaFramework.Main main = Object.FindObjectOfType<LuaFramework.Main>();
				appGameManager = main != null ? main.gameObject : null;
			}
			return appGameManager;
		}
	}

	public void AddManager(string name, Object obj)
	{
		managers[name] = obj;
	}

	public T GetManager<T>(string name) where T : class
	{
		Object obj;
		managers.TryGetValue(name, out obj);
		return obj as T;
	}
}
