/*
 * Turns a Lua function into the C# delegate a wrap or a reflected member asks for. Each delegate
 * calls the function with its arguments; OnValidateInput takes the character code it returns.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LuaInterface;
using LuaFramework;

public static class DelegateFactory
{
	static readonly Dictionary<Type, Func<LuaFunction, Delegate>> makers = new Dictionary<Type, Func<LuaFunction, Delegate>>
	{
		{ typeof(Action), f => new Action(() => f.Call()) },
		{ typeof(Action<GameObject>), f => new Action<GameObject>(go => f.Call(go)) },
		{ typeof(Action<string>), f => new Action<string>(s => f.Call(s)) },
		{ typeof(TimerManager.TaskFunc), f => new TimerManager.TaskFunc(p => f.Call(p)) },
		{ typeof(GameManager.ReturnBack), f => new GameManager.ReturnBack(() => f.Call()) },
		{ typeof(InputField.OnValidateInput), f => new InputField.OnValidateInput((text, index, c) =>
			{
				object[] ret = f.Call(text, index, c);
				return ret != null && ret.Length > 0 && ret[0] != null ? (char)Convert.ToInt32(ret[0]) : c;
			}) },
	};

	/// <summary>The delegate for a type this factory knows; null for others.</summary>
	public static Delegate CreateDelegate(IntPtr L, Type t, LuaFunction func)
	{
		Func<LuaFunction, Delegate> make;
		if (func == null || !makers.TryGetValue(t, out make))
			return null;
		return make(func);
	}
}
