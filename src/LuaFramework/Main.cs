/*
 * Sets up the GUI camera for a portrait layout, then registers the game's manager components with
 * the AppFacade singleton and starts the GameManager. Start looks up GUIRoot/Canvas1/GuiCamera1
 * and returns early if any step of that lookup fails, and in that case no manager is registered at
 * all. Each manager is fetched as a component of AppFacade.Instance.AppGameManager and stored
 * under a string key. GameManager is registered last and only then initialized, so every other
 * manager is already registered when its Init runs.
 */
using UnityEngine;
using LuaFramework;
using UnityEngine.UI;

namespace LuaFramework
{
    public class Main : MonoBehaviour {
        void Start()
        {
            Object obj = null;


            GameObject objgui = GameObject.Find("GUIRoot");
            if(objgui==null)
            {
                return;
            }
            Transform parentobj = objgui.transform.FindChild("Canvas1/GuiCamera1");
            if (parentobj == null)
            {
                return;
            }
            Camera camera = parentobj.GetComponent<Camera>();
            if (null == camera)
            {
                return;
            }
            // 640 is the orthographic half-height for the reference 9:16 layout. At exactly 9:16
            // the half-width is 640 × 0.5625 = 360, so 720 units span the screen width.
            camera.orthographicSize = 640;
            
            float fscreenwidth = Screen.width;
            float fscreenheight = Screen.height;
            // Only screens narrower than 9:16 are adjusted; wider screens keep 640 and show extra
            // space at the sides. For 720×1600, 0.45 < 0.5625, so the size becomes 1600 × (9/720)
            // × 640/16 = 800, and 800 × 0.45 keeps the half-width at 360. The division is floating
            // point because fscreenwidth is a float.
            if ((fscreenwidth / fscreenheight) < 0.5625f)
            {           
                //如果当前屏幕比固定小，就按比例放大  
                camera.orthographicSize =  fscreenheight * (9 / fscreenwidth) * 640f / 16f;
            }
            // obj is reused for every lookup, and AddManager receives whatever GetComponent
            // returns, including null if that component is not on AppGameManager.
            obj = AppFacade.Instance.AppGameManager.GetComponent<UpdateManager>();
            AppFacade.Instance.AddManager("UpdateManager", obj);
            obj = AppFacade.Instance.AppGameManager.GetComponent<ImageManger>();
            AppFacade.Instance.AddManager("ImageManager", obj);
            obj = AppFacade.Instance.AppGameManager.GetComponent<PanelManager>();
            AppFacade.Instance.AddManager("PanelManager", obj);       
            obj = AppFacade.Instance.AppGameManager.GetComponent<TimerManager>();
            AppFacade.Instance.AddManager("TimerManager", obj);
            obj = AppFacade.Instance.AppGameManager.GetComponent<DBManager>();
            AppFacade.Instance.AddManager("DBManager", obj);
            obj = AppFacade.Instance.AppGameManager.GetComponent<NetworkManager>();
            AppFacade.Instance.AddManager("NetworkManager", obj);
            obj = AppFacade.Instance.AppGameManager.GetComponent<MapManager>();
            AppFacade.Instance.AddManager("MapManager", obj);
            obj = AppFacade.Instance.AppGameManager.GetComponent<CityManager>();
            AppFacade.Instance.AddManager("CityManager", obj);
            obj = AppFacade.Instance.AppGameManager.GetComponent<MusicManager>();
            AppFacade.Instance.AddManager("MusicManager", obj);
            obj = AppFacade.Instance.AppGameManager.GetComponent<LuaManager>();
            AppFacade.Instance.AddManager("LuaManager", obj);
            obj = AppFacade.Instance.AppGameManager.GetComponent<MarchManager>();
            AppFacade.Instance.AddManager("MarchManager", obj);
            obj = AppFacade.Instance.AppGameManager.GetComponent<WarManager>();
            AppFacade.Instance.AddManager("WarManager", obj);
            obj = AppFacade.Instance.AppGameManager.GetComponent<CacheManager>();
            AppFacade.Instance.AddManager("CacheManager", obj);
            obj = AppFacade.Instance.AppGameManager.GetComponent<ChatManager>();
            AppFacade.Instance.AddManager("ChatManager", obj);
            obj = AppFacade.Instance.AppGameManager.GetComponent<SDKManager>();
            // SDKManager is registered under the key "SDK", not under its type name, so lookups
            // must use that key.
            AppFacade.Instance.AddManager("SDK", obj);
            obj = AppFacade.Instance.AppGameManager.GetComponent<LogManager>();
            AppFacade.Instance.AddManager("LogManager", obj);

            obj = AppFacade.Instance.AppGameManager.GetComponent<GameManager>();
            AppFacade.Instance.AddManager("GameManager", obj);
            (obj as GameManager).Init();   
        }
    }
}
