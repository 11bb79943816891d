/*
 * Passes the callback name from an animation event to the global Lua function ui_anima_complated;
 * null or empty names are ignored.
 */
using UnityEngine;
using LuaInterface;

public class AnimaCallBack : MonoBehaviour {
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void oncomplete(string call_back)
	{
		if( call_back != null && call_back != string.Empty )
		{
			Util.CallGlobalMethod("ui_anima_complated", new object[]{call_back});
			call_back = string.Empty;
		}
	}
}
