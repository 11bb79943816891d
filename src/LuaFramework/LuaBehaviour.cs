/*
 * The component PanelManager adds to each panel it creates. The panel's Lua module (named as the
 * panel) may say its UI type through GetUIType: type 1 leaves the panel below it shown.
 */
using UnityEngine;

namespace LuaFramework
{
	public class LuaBehaviour : MonoBehaviour
	{
		public void Enable()
		{
			gameObject.SetActive(true);
		}

		public void Disable()
		{
			gameObject.SetActive(false);
		}

		public void CloseUI()
		{
			Disable();
		}

		public void Free()
		{
			Destroy(gameObject);
		}

		public int GetUIType()
		{
			object[] ret = Util.CallMethod(name, "GetUIType");
			return ret != null && ret.Length > 0 && ret[0] != null ? System.Convert.ToInt32(ret[0]) : 0;
		}
	}
}
