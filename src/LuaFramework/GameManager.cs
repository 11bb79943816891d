/*
 * A Unity component (derived from Base) that boots the client, holds persisted settings and the
 * logged-in user's data, and gives Lua lazily found handles to UI roots and cameras. Awake loads
 * settings and the version text. Init then checks the local database: a stored DB version matching
 * AppConst.strDBVersion opens the file and calls StartBaseLua, while a missing or mismatched file
 * is rebuilt. StartCheckUpdate, OnInitialize, InitEnd and LoadingFirst later hand control to Lua
 * and set bInitGame. Persistent values go to dbmager.SetDBCtr as keyed requests whose results
 * arrive in callbacks, and small settings go through Util and PlayerPrefs. The hashtable passed to
 * SetHash backs the id, server and alliance lookups, and nState decides whether the city or
 * world-map managers react to view changes.
 */
using LuaInterface;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
namespace LuaFramework
{
    public class GameManager : Base
    {
        public int nTestPort = 2016;
        public string strTestIP = string.Empty;
        public string strLocalIP = "192.168.1.15";
        private List<string> downloadFiles = new List<string>();

        /// <summary>
        /// Bytes per megabyte (1024 × 1024). GetMemoryInfo divides the profiler's byte counts by
        /// it, so 3,145,728 bytes is logged as 3, matching the "MB" labels it appends.
        /// </summary>
        public const float m_KBSize = 1024 * 1024;
        private static Font chinesefont;

        /// <summary>
        /// Loaded from Resources on first access and kept in the static field, so every instance
        /// shares one font. If the load or cast yields null, the next access tries again.
        /// </summary>
        public static Font China
        {
            get
            {
                if (chinesefont == null)
                {
                    chinesefont = (Resources.Load("ComingSoon") as Font);
                }

                return chinesefont;
            }
        }


        public GameManager()
        {
        }

        public bool bDevelopMode;
        public bool bLocalServer;
        public bool bSoundON = true;
        public bool bMusicON = true;
        public bool bEffectON = true;
        /// <summary>
        /// Set in Init to true when the device reports 2048 MB of system memory or less.
        /// </summary>
        public bool bUseSmallPic;
        public int nMusicVolume = 100;
        public int nSoundVolume = 100;

        public Text VerSionText;

        /// <summary>
        /// Starts at LEVEL_MAX, which Init treats as "not chosen yet". LoadSetting may replace it
        /// with the saved value, and if it does not, Init calls SetPhoneLevel() to derive it from
        /// system memory.
        /// </summary>
        Phone_Performance_Level mPhoneLevel = Phone_Performance_Level.LEVEL_MAX;

        protected static bool initialize = false;

        /// <summary>
        /// Frame rate applied in Init and restored when the application regains focus. Losing focus
        /// drops the target to 1.
        /// </summary>
        private static int s_TargetFPS = 30;

        /// <summary>
        /// Boot and play phase. SetCurGameState, CheckDB, OnInitialize and LoadingFirst advance it,
        /// and Update uses it to limit click effects to Game_Playing.
        /// </summary>
        public GameState CurState;

        public bool ItemOrderON = false;
        public bool  isSetPos = false;
        public float scroll_posY = 0;

        public Hashtable globalConstHash;

        /// <summary>
        /// Shared by SetLocalData and GetMemoryInfo. Each sets Length to 0 before appending, so
        /// text left by the other caller is discarded.
        /// </summary>
        private System.Text.StringBuilder strBuild = new System.Text.StringBuilder();


        public void setIsSetPos(bool b)
        {
            isSetPos = b;
        }


        public bool getIsSetPos()
        {
            return isSetPos;
        }

        public void setScroll_posY(float pos)
        {
            scroll_posY = pos;
        }

        public float getScroll_posY()
        {
            return scroll_posY;
        }

        /// <summary>
        /// Applies the change to the music manager first and then records the flag. The flag
        /// reaches storage only when SaveSeting runs.
        /// </summary>
        public void SetMusicOn(bool bValue)
        {
            musicMager.EnableMusic(bValue);
            bMusicON = bValue;
        }

        public void SetSoundOn(bool bValue)
        {
            musicMager.EnableSound(bValue);
            bSoundON = bValue;
        }

        public void SetItemOrder(bool bValue)
        {
            ItemOrderON = bValue;
        }

        Transform MainTrans;
        /// <summary>
        /// Cached after the first lookup by the "Main" tag, following the same lazy pattern as the
        /// GUIRoot-based getters below.
        /// </summary>
        public Transform GameTrans {
            get
            { 
                if (MainTrans == null)
                {
                    MainTrans = GameObject.FindGameObjectWithTag("Main").transform;
                }
                return MainTrans;
            }
        }

        /// <summary>
        /// Not cached: each access walks the GUIRoot hierarchy again through Util.Get.
        /// </summary>
        public Text IpText
        {
            get { return Util.Get<Text>(GUIRoot, "Canvas1/ip/Text"); }
        }

        public bool bOptimize;

        Hashtable UserHash;

        GameObject guiparent;
        /// <summary>
        /// Found by the "GUIRoot" tag and cached. Almost every UI getter below resolves its path
        /// relative to this object. Unity's overloaded null check makes a destroyed object compare
        /// equal to null, so these caches are looked up again after their target is destroyed.
        /// </summary>
        public GameObject GUIRoot
        {
            get {
                if (guiparent == null)
                {
                    guiparent = GameObject.FindWithTag("GUIRoot");    
                }
                return guiparent; 
            }
        }

        /// <summary>
        /// Cache for GetMeID, where 0 means "not read yet". ResetGame sets it back to 0 so the next
        /// call reads the new user's id.
        /// </summary>
        long nUserID = 0;

        int land_home_server_id;
        int location_server_id;

        LocalMsgBox msgbox;
        /// <summary>
        /// On first access, instantiates the "loading_tips" prefab under Canvas1/GuiCamera1 with
        /// zero local position and unit scale, then keeps its LocalMsgBox. Later accesses reuse
        /// that instance. CheckDB uses it to report a failed DB open.
        /// </summary>
        public LocalMsgBox LocalBox
        {
            get {
                if (msgbox == null)
                {
                    var prefab = Resources.Load("loading_tips") as GameObject;
                    prefab = Instantiate(prefab);
                    prefab.transform.SetParent(Util.Get<Transform>(GUIRoot, "Canvas1/GuiCamera1"));
                    prefab.transform.localPosition = Vector3.zero;
                    prefab.transform.localScale = Vector3.one;
                    msgbox = prefab.GetComponent<LocalMsgBox>();
                }
                return msgbox; 
            }
        }

        Transform canvas3trans;
        /// <summary>
        /// Caches the "Canvas2" child. SetMarchRootAct switches it on and off together with
        /// LineRoot.
        /// </summary>
        public Transform TopLayerTrans
        {
            get
            {
                if (canvas3trans == null)
                {
                     canvas3trans = Util.Get<Transform>(GUIRoot, "Canvas2"); 
                }
                return canvas3trans; 
            }
        }

        Transform up;
        public Transform UpTrans
        {
            get {
                if (up == null)
                {
                    up = Util.Get<Transform>(GUIRoot, "Canvas1/GuiCamera1/Cover/Up");
                }
                return up; 
            }
        }

        Image down;
        public Image DownTrans
        {
            get
            {
                if (down == null)
                {
                    down = Util.Get<Image>(GUIRoot, "Canvas1/GuiCamera1/Cover/Down");
                }
                return down;
            }
        }
        Transform UIParent;
        /// <summary>
        /// Cached parent for main windows. SetWorldActive switches it through its bMailRootAct
        /// argument.
        /// </summary>
        public Transform WindowRoot
        {
            get
            {
                if (UIParent == null)
                {
                    GameObject findObj = Util.Get<Transform>(GUIRoot, "Canvas1/GuiCamera1/MainRoot").gameObject;
                    if (findObj != null)
                    {
                        UIParent = findObj.transform;
                    }
                }
               
                return UIParent;
            }
        }

        Transform OtherUIParent;
        /// <summary>
        /// Second UI parent next to MainRoot. SetWorldActive switches it through bOtherRootAct.
        /// </summary>
        public Transform OtherRoot
        {
            get
            {
                if (OtherUIParent == null)
                {
                    GameObject findObj = Util.Get<Transform>(GUIRoot, "Canvas1/GuiCamera1/OtherRoot").gameObject;
                    if (findObj != null)
                    {
                        OtherUIParent = findObj.transform;
                    }
                }
                
                return OtherUIParent;
            }
        }

        Transform bottomroot;
        /// <summary>
        /// Unlike the Util.Get lookups, this uses Transform.FindChild with a slash-separated path
        /// relative to GUIRoot. LoginRoot below does the same.
        /// </summary>
        public Transform BottomRoot
        {
            get
            {
                if (bottomroot == null)
                {
                   bottomroot = GUIRoot.transform.FindChild("Canvas1/GuiCamera1/BottomRoot");
                }
                return bottomroot; 
            }
        }

        Transform logintrans;
        public Transform LoginRoot
        {
            get
            {
                if (logintrans == null)
                {
                    logintrans = GUIRoot.transform.FindChild("Canvas1/GuiCamera1/LoginRoot");
                }
                
                return logintrans; 
            }
        }

        Transform lineparent;
        /// <summary>
        /// Lives inside the Canvas3 scroll view's map content, so it moves with the world map.
        /// SetMarchRootAct switches it on and off with TopLayerTrans.
        /// </summary>
        public Transform LineRoot
        {
            get
            {
                if (lineparent == null)
                {
                    lineparent = Util.Get<Transform>(GUIRoot, "Canvas3/ScrollView/Viewport/Content/Map/LineRoot");
                }
                return lineparent;
            }
        }

        Transform guideparent;
        public Transform GuideRoot
        {
            get
            {
                if (guideparent == null)
                {
                    guideparent = Util.Get<Transform>(GUIRoot, "Canvas1/GuiCamera1/GuideRoot");
                }

                return guideparent;
            }
        }

        Camera uicamera;
        /// <summary>
        /// The Canvas1 UI camera. Update and GetMousePos use it to turn the mouse position into
        /// world coordinates.
        /// </summary>
        public Camera UICam
        {
            get
            {
                if (uicamera == null)
                {
                    uicamera = Util.Get<Camera>(GUIRoot, "Canvas1/GuiCamera1");
                }

                return uicamera;
            }
        }

        /// <summary>
        /// Filled in Init from SystemInfo.deviceUniqueIdentifier. It is empty before Init runs.
        /// </summary>
        string strmachineid = string.Empty;
        public string MobileID { get { return strmachineid; } }
        /// <summary>
        /// View mode. CreateCity sets 0 and CreateMap sets 1, and SetWorldActive and
        /// RefreshByLanguageChange branch on it.
        /// </summary>
        int nState = 0;
        public int nGameState { get { return nState;} }

        /// <summary>
        /// Defaults to 2. LoadSetting overwrites it with the saved language, or with nBaseLang when
        /// nothing is saved.
        /// </summary>
        int nLanguage = 2;
        public int nLang { get { return nLanguage; } }

        UnityEngine.UI.GraphicRaycaster RayCaster;
        public UnityEngine.UI.GraphicRaycaster RayCasterScr
        {
            get
            {
                if (RayCaster == null)
                {
                    RayCaster = Util.Get<UnityEngine.UI.GraphicRaycaster>(GUIRoot, "Canvas");
                }

                return RayCaster;
            }
        }

        Canvas canva = null;
        /// <summary>
        /// The "Canvas" child. In city mode (nState 0), SetWorldActive switches this object and
        /// compares against its active state to detect a change.
        /// </summary>
        public Canvas Canvascr
        {
            get 
            {
                if (canva == null)
                {
                    canva = Util.Get<Canvas>(GUIRoot, "Canvas");
                }
                return canva;
            }
        }

        Transform worldtran = null;
        /// <summary>
        /// The "Canvas3" object holding the world map. SetWorldActive switches it when nState is
        /// not 0.
        /// </summary>
        public Transform WorldObj
        {
            get
            {
                if (worldtran == null)
                {
                    worldtran = Util.Get<Transform>(GUIRoot, "Canvas3");
                }
                return worldtran;
            }
        }

        string strContry = string.Empty;

        GameObject beatkeffect = null;
        /// <summary>
        /// Private lazy handle to the BeAtk effect under GuiCamera1. ShowBeAtkAnima switches it on
        /// and off.
        /// </summary>
        GameObject BeAtk {
            get {
                if (beatkeffect == null)
                {
                    beatkeffect = GUIRoot.transform.FindChild("Canvas1/GuiCamera1/BeAtk").gameObject;
                }
                return beatkeffect;
            }
        }

        GameObject tradeObj = null;
        GameObject TradeEffect
        {
            get
            {
                if (tradeObj == null)
                {
                    tradeObj = GUIRoot.transform.FindChild("Canvas1/GuiCamera1/Trade").gameObject;
                }
                return tradeObj;
            }
        }

        public string SeverIP
        {
            get { return strSever; }
            set { strSever = value; }
        }

	    string strSever = string.Empty;
        /// <summary>
        /// Six account fields in the order account, password, user id, server id, region id,
        /// account type. Awake fills every slot with an empty string, so GetServerID and
        /// GetRegionID parse to 0 before any data arrives.
        /// </summary>
        string[] strAccountArray = new string[6];
        bool bNew = false;

        /// <summary>
        /// Read from the "newplayer" preference in Awake. SetContry clears it once a country is
        /// chosen.
        /// </summary>
        public bool bNewPlayer
        {
            get { return bNew; }
            set { bNew = value; }
        }

        WaitPanel waitscr;
        /// <summary>
        /// On first access, instantiates the "WaitPanel" prefab under LoginRoot at zero local
        /// position and unit scale, and caches its WaitPanel component.
        /// </summary>
        public WaitPanel WaitObj
        {
            get {
                if (waitscr == null)
                {
                    var prefab = Resources.Load("WaitPanel") as GameObject;
                    prefab = Instantiate(prefab);
                    prefab.transform.SetParent(LoginRoot);
                    prefab.transform.localPosition = Vector3.zero;
                    prefab.transform.localScale = Vector3.one;
                    waitscr = prefab.GetComponent<WaitPanel>();
                }
            
                return waitscr; 
            }
        }

        /// <summary>
        /// Reads the cached panel without going through WaitObj, so asking never creates the
        /// prefab. It returns false when the panel was never created.
        /// </summary>
        public bool IsShowWaitObj()
        {
            if (waitscr == null)
            {
                return false;
            }
        
            return waitscr.gameObject.activeSelf;
        }

        /// <summary>
        /// Unity calls this before Init. It prepares the account slots, the cover colours and the
        /// version label, then loads saved settings, so later steps see persisted values.
        /// </summary>
        private void Awake()
		{
            for (int i = 0; i < 6; i++)
            {
                strAccountArray[i] = string.Empty;
            }

            // Transparent and opaque black: the two ends of the cover fade that ShowCoverImage and
            // HideCoverImage apply to DownTrans.
            HideColor = new Color(0,0,0,0);
            ShowColor = new Color(0, 0, 0, 1);

            DateTime start = DateTime.Now;
            // GameObject.Find only returns active objects. If the label is missing or inactive,
            // VerSionText stays null and SetVersionText does nothing.
            var uiGameobject = GameObject.Find("GUIRoot/Canvas1/GuiCamera1/Cover/loading/Text");
            if (uiGameobject != null)
            {
                VerSionText = uiGameobject.GetComponent<Text>();
                if (VerSionText != null)
                {
                    VerSionText.text = ("Version:" + AppConst.strGameVersion);
                }
            }

            Debug.Log("**********************************************************load settings");
            // Runs here, before Init, so the saved phone level and language are in place when Init
            // decides whether to detect the phone level.
            LoadSetting();

            // The key is deleted as soon as it is read, so bNewPlayer is true only on the first
            // run that sees the stored 1.
            bNewPlayer = Util.GetInt("newplayer", 0) == 1;
            if (bNewPlayer)
            {
                Util.RemoveData("newplayer");
            }
		}

        public delegate void ReturnBack();
        public ReturnBack UIBackFun;
        /// <summary>
        /// Rewrites the loading label with a "Version:" prefix. It does nothing if Awake did not
        /// find the label.
        /// </summary>
        public void SetVersionText(string str)
        {
            if (VerSionText != null)
            {
                VerSionText.text = ("Version:" + str);
            }
        }

        /// <summary>
        /// Shows or hides the world layer and the three UI roots. City mode switches the "Canvas"
        /// object, and map mode switches Canvas3 and resumes or exits the map animations. City
        /// animations are stopped or restarted only when the world visibility actually changes
        /// while in city mode.
        /// </summary>
        public void SetWorldActive(bool bWorldAct, bool bMailRootAct, bool bOtherRootAct, bool bBottomAct)
        {
            // True when the requested world state differs from Canvas's current active state, i.e.
            // this call changes visibility. It is read before the SetActive below changes that
            // state.
            bool bLastStateIsWorld = Canvascr.gameObject.activeSelf != bWorldAct;
            if (nState == 0)
            {
                Canvascr.gameObject.SetActive(bWorldAct);
            }
            else
            {
                WorldObj.gameObject.SetActive(bWorldAct);
                if (bWorldAct)
                {
                    mapManager.ReSetAnima();
                }
                else
                {
                    mapManager.ExitAnima();
                }
            }
            WindowRoot.gameObject.SetActive(bMailRootAct);
            BottomRoot.gameObject.SetActive(bBottomAct);
            OtherRoot.gameObject.SetActive(bOtherRootAct);

            if (bLastStateIsWorld && nGameState == 0)
            {
                if (!bWorldAct)
                {
                    citymager.StopAllAnima();
                }
                else
                {
                    citymager.StartAllAnima();
                    // Started by method name, so renaming Useef breaks this call without a compile
                    // error.
                    StartCoroutine("Useef");
                }
            }
        }

        /// <summary>
        /// Waits one second after city animations restart, then calls CloseBuildClick on the Lua
        /// panel_cityeffect.
        /// </summary>
        IEnumerator Useef()
        {
            yield return new WaitForSeconds(1.0f);
            Util.CallMethod("panel_cityeffect", "CloseBuildClick");
        }

        /// <summary>
        /// The Image and the BoxCollider on Cover are switched together, so UI raycasts and physics
        /// raycasts are blocked or let through as one.
        /// </summary>
        public void SetGameCoverEnable(bool bValue)
        {
            Image imgRaycast = Util.Get<Image>(GUIRoot, "Canvas1/GuiCamera1/Cover");
            imgRaycast.enabled = bValue;

            BoxCollider boxRaycast = Util.Get<BoxCollider>(GUIRoot, "Canvas1/GuiCamera1/Cover");
            boxRaycast.enabled = bValue;
        }

        public void SetGraphicEnable(bool bVlaue)
        {
        }

        /// <summary>
        /// Tears down the map, city, marches, wars, cached map data and UI, then forgets the user.
        /// GetMeID re-reads the id and GetUserDataByKey returns null until SetHash runs again.
        /// </summary>
        public void ResetGame()
        {
            mapManager.ExitMap();
            citymager.ReSetCity();
            marchmager.ResetMarch();
            Warmager.ResetWarMarch();
            Cachemager.ClearCurMapData();
            Panelmager.ClearAllUI();
            nUserID = 0;
            UserHash = null;
        }

        /// <summary>
        /// Requests a read of "loginout" and then a delete of the same key. The Lua function
        /// receives data.bSucces from the read, i.e. whether the entry was found.
        /// </summary>
        public void CheckIsCreateNewAccount(LuaFunction func)
        {
            dbmager.SetDBCtr(DBCtrlType.Type_Get, "loginout", null, delegate(DBCtrData data)
            {
                if (func != null)
                {
                    func.Call(data.bSucces);
                }
            });

            dbmager.SetDBCtr(DBCtrlType.Type_Del, "loginout", null);
        }

        public int GetGameState()
        {
            return (int)CurState;
        }

        /// <summary>
        /// Records the new phase and returns a gate result to the caller. Most states simply return
        /// true.
        /// </summary>
        public bool SetCurGameState(int nState)
        {
            // Values outside 0–12 leave CurState unchanged and report true, the same answer as a
            // state that needs no check.
            if (nState < 0 || nState > 12)
            {
                return true;
            }

            CurState = (GameState)nState;
            switch (CurState)
            {
                case GameState.Game_CheckDB:
                    break;
                case GameState.Game_Update:
                    break;
                case GameState.Game_LoadLua:
                    break;
                // The connect, start-game and login-failed states return NetManager.CompareIP() to
                // the caller instead of true.
                case GameState.Game_ConnectSever:
                    return NetManager.CompareIP();
                case GameState.Game_ReciveDataAndLoad:
                    break;
                case GameState.Game_StartGame:
                    return NetManager.CompareIP();
                case GameState.Game_LogFail:
                    return NetManager.CompareIP();
                case GameState.Game_Playing:
                    // Entering play calls the Lua global start_city_effects on each transition
                    // into Game_Playing.
                    Util.CallGlobalMethod("start_city_effects");
                    break;
                default: break;
            }

            return true;
        }

        /// <summary>
        /// Stores the Lua-serialised chat list as UTF-8 bytes under "privatechat" without a
        /// completion callback.
        /// </summary>
        public void SavePrivateChatList(string data)
        {
            dbmager.SetDBCtr(DBCtrlType.Type_Updata, "privatechat", System.Text.Encoding.UTF8.GetBytes(data), null);
        }

        public void LoadPrivateChatList(LuaFunction func)
        {
            // Missing data (ByteData null) reaches Lua as an empty string, so callers see "nothing
            // saved" and "empty list" the same way.
            dbmager.SetDBCtr(DBCtrlType.Type_Get, "privatechat", null, delegate(DBCtrData data)
            {
                if (data.ByteData == null)
                {
                    if (func != null)
                    {
                        func.Call(string.Empty);
                    }
                }
                else
                {
                    string str = System.Text.Encoding.UTF8.GetString(data.ByteData);
                    if (func != null)
                    {
                        func.Call(str);
                    }
                }
                
            });
        }

        /// <summary>
        /// Same encoding as SavePrivateChatList, but the caller picks the key, so separate lists
        /// can share this path.
        /// </summary>
        public void SaveBlackList(string data, string key)
        {
            dbmager.SetDBCtr(DBCtrlType.Type_Updata, key, System.Text.Encoding.UTF8.GetBytes(data), null);
        }

        //加载静音列表
        public void LoadBlackList(LuaFunction func, string key)
        {
            // Counterpart of SaveBlackList under the caller's key. Null data becomes an empty
            // string, and otherwise the stored bytes are decoded as UTF-8.
            dbmager.SetDBCtr(DBCtrlType.Type_Get, key, null, delegate(DBCtrData data)
            {
                if (data.ByteData == null)
                {
                    if (func != null)
                    {
                        func.Call(string.Empty);
                    }
                }
                else
                {
                    string str = System.Text.Encoding.UTF8.GetString(data.ByteData);
                    if (func != null)
                    {
                        func.Call(str);
                    }
                }

            });
        }

        /// <summary>
        /// Reads the "versionid" DB entry as UTF-8 text, or an empty string when nothing is stored.
        /// The callback runs when dbmager completes the request.
        /// </summary>
        public void GetVersionNum(System.Action<string> call)
        {
            dbmager.SetDBCtr(DBCtrlType.Type_Get, "versionid", null, delegate(DBCtrData data)
            {
                if (data.ByteData == null)
                {
                    if (call != null)
                    {
                        call(string.Empty);
                    }
                }
                else
                {
                    if (call != null)
                    {
                        string str = System.Text.Encoding.UTF8.GetString(data.ByteData);
                        call(str);
                    }
                }
            });
        }

        /// <summary>
        /// Stores AppConst.strDBVersion under set_dbversion. CheckDB compares the stored value with
        /// AppConst.strDBVersion to decide whether the DB file can be reused.
        /// </summary>
        public void SetVersionNum()
        {
            Util.SetString(SettingType.set_dbversion.ToString(), AppConst.strDBVersion);
        }

        /// <summary>
        /// Saves the login fields as one comma-joined string under "userdata" and mirrors them into
        /// strAccountArray. The stored order puts account type fourth, e.g. "name,pw,42,1,7,3" for
        /// type 1, server 7 and region 3. No value may contain a comma, because GetAccountID splits
        /// on it.
        /// </summary>
        public void SetLocalData(string straccount, string strpass, string struserid,string serverid,string regionid,string accounttype)
        {
            strBuild.Length = 0;
            strBuild.Append(straccount); 
            strBuild.Append(",");
            strBuild.Append(strpass); 
            strBuild.Append(",");
            strBuild.Append(struserid);
            strBuild.Append(",");
            strBuild.Append(accounttype);
            strBuild.Append(",");
            strBuild.Append(serverid);
            strBuild.Append(",");
            strBuild.Append(regionid);
            

            dbmager.SetDBCtr(DBCtrlType.Type_Updata, "userdata", System.Text.Encoding.UTF8.GetBytes(strBuild.ToString()), null);

            // Array slots follow the in-memory layout (server 3, region 4, type 5), not the order
            // of the stored string.
            strAccountArray[0] = straccount;
            strAccountArray[1] = strpass;
            strAccountArray[2] = struserid;
            strAccountArray[5] = accounttype;
            strAccountArray[3] = serverid;
            strAccountArray[4] = regionid;
        }

        /// <summary>
        /// Reads back the "userdata" string written by SetLocalData and maps it into
        /// strAccountArray. On a failed read, or with fewer than six fields, the array keeps its
        /// previous contents. StartBaseLua calls this, so the result arrives while Lua boots.
        /// </summary>
        public void GetAccountID()
        {
            dbmager.SetDBCtr(DBCtrlType.Type_Get, "userdata", null, delegate(DBCtrData data)
            {
                if (data.bSucces)
                {
                   string str = System.Text.Encoding.UTF8.GetString(data.ByteData);
                   string[] array = str.Split(',');

                   if (array.Length >= 6)
                   {
                       strAccountArray[0] = array[0];
                       strAccountArray[1] = array[1];
                       strAccountArray[2] = array[2];
                       // Stored field 3 is the account type, so it goes to slot 5. Stored fields 4
                       // and 5 move to slots 3 and 4.
                       strAccountArray[5] = array[3];
                       strAccountArray[3] = array[4];
                       strAccountArray[4] = array[5];
                   }
                }
            });
        }

        /// <summary>
        /// Parses slot 3. An empty or non-numeric value leaves TryParse's output at 0, so "" gives
        /// 0 and "7" gives 7.
        /// </summary>
        public int GetServerID()
        {
            int nServerID = 0;
            Int32.TryParse(strAccountArray[3], out nServerID);
            return nServerID;
        }

        /// <summary>
        /// Same as GetServerID, but for slot 4, the region id.
        /// </summary>
        public int GetRegionID()
        {
            int nRegionID = 0;
            Int32.TryParse(strAccountArray[4], out nRegionID);
            return nRegionID;
        }

        /// <summary>
        /// General UTF-8 write under any key. The optional Lua function runs with no arguments once
        /// dbmager reports completion, without checking data.bSucces.
        /// </summary>
        public void SetDataToDB(string strKey, string strInfo, LuaFunction func = null)
        {
            dbmager.SetDBCtr(DBCtrlType.Type_Updata, strKey, System.Text.Encoding.UTF8.GetBytes(strInfo), delegate(DBCtrData data)
            {
                if (func != null)
                {
                    func.Call();
                }
            });
        }

        /// <summary>
        /// Passes all six cached fields to the Lua global getuseid in slot order, so Lua receives
        /// server id and region id before account type.
        /// </summary>
        public void GetRecordAccount()
        {
            Util.CallGlobalMethod("getuseid", strAccountArray[0], strAccountArray[1], strAccountArray[2], strAccountArray[3], strAccountArray[4], strAccountArray[5]);
        }

        /// <summary>
        /// Reads the saved server string and passes Lua two values. "a,b" gives (a, b), "a" alone
        /// gives (a, "none"), and a failed read gives ("none", "none").
        /// </summary>
        public void GetServerIp(LuaFunction func = null)
        {
            dbmager.SetDBCtr(DBCtrlType.Type_Get, "serverip", null, delegate(DBCtrData data)
            {
                if (data.bSucces)
                {
                    string str = System.Text.Encoding.UTF8.GetString(data.ByteData);
                    string[] array = str.Split(',');

                    if (func != null)
                    {
                        func.Call(array[0], array.Length > 1 ? array[1] : "none");
                    }
                }
                else
                {
                    if (func != null)
                    {
                        func.Call("none", "none");
                    }
                }

            });
        }

        /// <summary>
        /// Stores the string as given. GetServerIp later splits it on commas, so two comma-joined
        /// values come back as separate arguments.
        /// </summary>
        public void SetServerIp(string strIP)
        {
            dbmager.SetDBCtr(DBCtrlType.Type_Updata, "serverip", System.Text.Encoding.UTF8.GetBytes(strIP), null);
        }

        /// <summary>
        /// Caches the country and writes it to PlayerPrefs "contry". Choosing a country also ends
        /// the new-player state.
        /// </summary>
        public void SetContry(string str)
        {
            strContry = str;
            PlayerPrefs.SetString("contry", str);
            if (bNewPlayer)
            {
                bNewPlayer = false;
            }
        }

        /// <summary>
        /// Uses PlayerPrefs only while the cache is empty. If nothing is stored, every call reads
        /// PlayerPrefs again and returns the empty string.
        /// </summary>
        public string GetContry()
        {
            if (strContry == string.Empty)
            {
                strContry = PlayerPrefs.GetString("contry");
            }

             return strContry;
        }

        /// <summary>
        /// Keeps the server's user hashtable, which backs every GetUserData*, IsMe and server-id
        /// lookup below.
        /// </summary>
        public void SetHash(Hashtable hash)
        {
            UserHash = hash;

            // With the SDK flag on, the account id, current server and name go to SDKMager. Any
            // exception is logged and does not interrupt login, because UserHash is already
            // assigned.
            if (AppConst.bUseVelroZoSDK)
            {
                try
                {
                    SDKMager.SetAccountid(Convert.ToString(UserHash["id"]));
                    SDKMager.SetServer(strSever);
                    SDKMager.SetUserName(Convert.ToString(UserHash["name"]));              
                }
                catch (Exception e)
                {
                    Logmager.AddDataToList("SDKError1", e.ToString(), string.Empty);
                    Util.Log("Melvero sdk is erroe by set attribe", true);
                }
            }
        }

        public Hashtable GetHash()
        {
            return UserHash;
        }

        /// <summary>
        /// Only replaces keys that already exist, so a key absent from the server hash is ignored.
        /// Before SetHash it does nothing.
        /// </summary>
        public void UpdateUserdata(string strKey, System.Object dataobj)
        {
            if (UserHash == null)
            {
                return;
            }

            if (UserHash.ContainsKey(strKey))
            {
                UserHash[strKey] = dataobj;
            }
        }

        /// <summary>
        /// Returns null before SetHash. Otherwise it returns Hashtable's indexer result, which is
        /// null for a missing key.
        /// </summary>
        public System.Object GetUserDataByKey(string strkey)
        {
            if (UserHash == null)
            {
                return null;
            }
            return UserHash[strkey];
        }

        /// <summary>
        /// Walks nested hashtables by key path: ("alliance", "id") returns
        /// UserHash["alliance"]["id"]. It returns null with no keys, no user hash, or a missing
        /// first key.
        /// </summary>
        public System.Object GetUserDataByKeyArray(params object[] strKey)
        {
            if (UserHash == null || strKey.Length == 0)
            {
                return null;
            }

            int nCount = strKey.Length;

            System.Object _UserHash = UserHash[(string)strKey[0]];
            if (_UserHash == null)
            {
                return null;
            }

            // Each later key indexes the value found at the previous step, which must be a
            // Hashtable for the cast to hold.
            for (int i = 1; i < nCount; i++)
            {
                _UserHash = ((Hashtable)_UserHash)[(string)strKey[i]];
            }

            return _UserHash;
        }

        /// <summary>
        /// Requires SetHash to have run. Convert.ToInt32 turns a missing "national_flag" value
        /// (null) into 0.
        /// </summary>
        public int GetFlagId()
        {
            return System.Convert.ToInt32(UserHash["national_flag"]);
        }

        /// <summary>
        /// Reads "id" once and caches it. A stored 0 is re-read on every call, because 0 also means
        /// "not cached".
        /// </summary>
        public long GetMeID()
        {
            if (nUserID == 0)
            {
                nUserID = System.Convert.ToInt64(UserHash["id"]);
            }
            return nUserID;
        }
        /// <summary>
        /// Re-reads on every call. If "land_home_server_id" is 0 or missing (null converts to 0),
        /// it falls back to "home_server_id", e.g. land 0 and home 12 gives 12.
        /// </summary>
        public int Get_land_home_server_id()
        {
            land_home_server_id = System.Convert.ToInt32(UserHash["land_home_server_id"]);
            if (land_home_server_id == 0)
            {
                land_home_server_id = System.Convert.ToInt32(UserHash["home_server_id"]);
            }
            return land_home_server_id;
        }
        /// <summary>
        /// Re-reads "location_server_id" each call, and the field only mirrors the last result.
        /// </summary>
        public int Get_location_server_id()
        {
            location_server_id = System.Convert.ToInt32(UserHash["location_server_id"]);

            return location_server_id;
        }

        /// <summary>
        /// Compares through GetMeID, so the first call also fills the id cache.
        /// </summary>
        public bool IsMe(long nID)
        {
            return GetMeID() == nID;
        }

        /// <summary>
        /// Ordinal, case-sensitive comparison of the hash's "name" value with the argument.
        /// </summary>
        public bool IsMe(string strName)

        {
            
            string str = System.Convert.ToString(UserHash["name"]);
            return str.Equals(strName);
            
        }

        /// <summary>
        /// Compares with the nested alliance id. Rejecting ids of 0 or less matters because a
        /// missing alliance converts to 0, so without this check 0 would match a player with no
        /// alliance.
        /// </summary>
        public bool IsAllianceMember(int nID)
        {
            if (nID <= 0)
            {
                return false;
            }

            return nID == System.Convert.ToInt32(GetUserDataByKeyArray("alliance", "id"));
        }

        /// <summary>
        /// Server timestamp from the last SetSystemTime, and the local millisecond value recorded
        /// when it arrived.
        /// </summary>
        long SystemTime = 0;
        long GameTime = 0;

        /// <summary>
        /// Casts unscaledTime to long before multiplying, so the value moves in whole seconds: 12.7
        /// s gives 12000.
        /// </summary>
        public long GetCurTime()
        {
            return (long)Time.unscaledTime * 1000L;
        }

        /// <summary>
        /// Pairs the server time with the current local time, in the same whole-second resolution
        /// as GetCurTime, so GetCurServerTime can extrapolate from it.
        /// </summary>
        public void SetSystemTime(long time1, long time2)
        {
            SystemTime = time1;
            GameTime = (long)Time.unscaledTime * 1000L;
        }

        public void GetStartTime(out long SeverTime, out long LocalTime)
        {
            SeverTime = SystemTime;
            LocalTime = GameTime;
        }
        
        /// <summary>
        /// Adds local elapsed time to the last server stamp. With SystemTime 1,000,000 set at 20.4
        /// s (GameTime 20000), a call at 35.9 s gives 35000 − 20000 = 15000, returning 1,015,000.
        /// </summary>
        public long GetCurServerTime()
        {
            long nTime = (long)Time.unscaledTime * 1000L - GameTime;

            return SystemTime + nTime;
        }

        System.Action ShowEventCall;
        System.Action HideEventCall;

        /// <summary>
        /// Invoked by name from the iTween "oncomplete" set in ShowCoverImage. The callback is
        /// cleared after running so it fires once per fade.
        /// </summary>
        void ProcessCoverAction()
        {
            if (ShowEventCall != null)
            {
                ShowEventCall();
            }

            ShowEventCall = null;
        }

        /// <summary>
        /// Invoked by name when the hide fade ends. It runs and clears the callback, then
        /// deactivates both cover halves.
        /// </summary>
        void ProcessHideCoverAction()
        { 
            if (HideEventCall != null)
            {
                HideEventCall();
            }

            HideEventCall = null;
            UpTrans.gameObject.SetActive(false);
            DownTrans.gameObject.SetActive(false);
        }

        Color HideColor;
        Color ShowColor;

        /// <summary>
        /// Activates the Down cover fully transparent, then fades it to opaque over fWaitTime
        /// seconds. The callback runs only after the fade ends, so work inside it happens behind a
        /// black screen.
        /// </summary>
        public void ShowCoverImage(System.Action call = null, float fWaitTime = 0.5f)
        {
            DownTrans.gameObject.SetActive(true);
            DownTrans.GetComponent<Graphic>().color = HideColor;

            iTween.FadeTo(DownTrans.gameObject, iTween.Hash("color", ShowColor, "time", fWaitTime, "oncomplete", "ProcessCoverAction", "oncompletetarget", gameObject));
            // Only the latest callback is kept: a second call before the fade ends replaces the
            // first.
            ShowEventCall = call;
        }

        public void HideCoverImage(System.Action call = null, float fWaitTime = 0.2f)
        {
            // Fades Down back to transparent. The completion handler is looked up by method name
            // on this GameObject, so renaming ProcessHideCoverAction breaks it.
            iTween.FadeTo(DownTrans.gameObject, iTween.Hash("color", HideColor, "time", fWaitTime, "oncomplete", "ProcessHideCoverAction", "oncompletetarget", gameObject));
            HideEventCall = call;
        }

        /// <summary>
        /// Endless coroutine that sends five profiler figures, in megabytes, to the server log
        /// every 30 seconds until it is stopped.
        /// </summary>
        public IEnumerator GetMemoryInfo()
        {
            while (true)
            {
                //占用的内存总量
                float totalMemory = (float)UnityEngine.Profiler.GetTotalAllocatedMemory() / m_KBSize;

                //显示出进程从操作系统那边保留的内存总量
                float totalReservedMemory = (float)UnityEngine.Profiler.GetTotalReservedMemory() / m_KBSize;

                //返回当前保留内存中尚未占用的部分
                float totalUnusedReservedMemory = (float)UnityEngine.Profiler.GetTotalUnusedReservedMemory() / m_KBSize;

                //当前分配的Mono堆大小
                float monoHeapSize = (float)UnityEngine.Profiler.GetMonoHeapSize() / m_KBSize;

                //Mono堆当前正在使用的内存量
                float monoUsedSize = (float)UnityEngine.Profiler.GetMonoUsedSize() / m_KBSize;



                strBuild.Length = 0;
                strBuild.Append("chhh:TotalAllocatedMemory：" + totalMemory);
                strBuild.Append("MB\nTotalReservedMemory：" + totalReservedMemory);
                strBuild.Append("MB\nTotalUnusedReservedMemory:" + totalUnusedReservedMemory);
                strBuild.Append("MB\nMonoHeapSize:" + monoHeapSize);
                strBuild.Append("MB\nMonoUsedSize:" + monoUsedSize);
                // Sends the report through Util.LogServer, so each 30-second sample leaves the
                // device.
                Util.LogServer( strBuild.ToString());

                yield return new WaitForSeconds(30);
            }
        }

        /// <summary>
        /// 设置手机等级
        /// </summary>
        protected void SetPhoneLevel()
        {
            // Maps system memory in MB to a level: 1500 or less gives LEVEL_512M, 2000 gives
            // LEVEL_1024M, and 3000 gives LEVEL_2048M.
            if (SystemInfo.systemMemorySize <= 1500)
            {
                mPhoneLevel = Phone_Performance_Level.LEVEL_512M;
            }
            else if (SystemInfo.systemMemorySize > 1500 && SystemInfo.systemMemorySize <= 2500)
            {
                mPhoneLevel = Phone_Performance_Level.LEVEL_1024M;
            }
            else if (SystemInfo.systemMemorySize > 2500)
            {
                mPhoneLevel = Phone_Performance_Level.LEVEL_2048M;
            }
        }

        public void SetPhoneLevel(int nLV)
        {
            // Accepts levels from 1 up to one below LEVEL_MAX. Any other value leaves the current
            // level unchanged.
            if (nLV < 1 || nLV >= (int)Phone_Performance_Level.LEVEL_MAX)
            {
                return;
            }

            mPhoneLevel = (Phone_Performance_Level)nLV;
        }

        /// <summary>
        /// 得到手机等级
        /// </summary>
        public int GetPhoneLevel()
        {
            // Reflects the value loaded by LoadSetting, the one set by SetPhoneLevel, or the
            // detected one.
            return (int)mPhoneLevel;
        }

        /// <summary>
        /// 检出优化
        /// </summary>
        public bool IsOptimize(Phone_Performance_Level level)
        {    
            // With optimisation off, every level passes. With it on, a feature allowed from
            // `level` passes only when the phone's level is at least that level.
            if (bOptimize)
            {
                return ((int)mPhoneLevel >= (int)level);
            }
            
            return true;
        }

        /// <summary>
        /// 设置优化
        /// </summary>
        public void SetOptimize(bool _bOptimize)
        {
            bOptimize = _bOptimize;
        }

        /// <summary>
        /// Switches the Canvas2 top layer and the map's LineRoot together.
        /// </summary>
        public void SetMarchRootAct(bool bAct)
        {
            TopLayerTrans.gameObject.SetActive(bAct);
            LineRoot.gameObject.SetActive(bAct);
        }

        /// <summary>
        /// 游戏加载LOG
        /// </summary>
        ///
        private bool bLogTime = true;
        /// <summary>
        /// Logs the time spent since the previous boot log entry, then resets the timer and
        /// advances the counter, so each entry measures one step. Example: the first entry at 2.5 s
        /// reads "1 &lt;node&gt; CostTime:2.5".
        /// </summary>
        public void SetGameParseUrlLog(int type)
        {
            string strText = nLogIndex + " " + ((GameStartTimeNode)type).ToString() + " CostTime:" + (Time.realtimeSinceStartup - fLoadTime);
            Logmager.AddBootTime(strText , "BootParseUrl");

            if (bLogTime)
            {
                Util.Log("TAG:GameStartLog " + nLogIndex + " " + ((GameStartTimeNode)type).ToString() + " CostTime:" + (Time.realtimeSinceStartup - fLoadTime), true);
            }
            fLoadTime = Time.realtimeSinceStartup;
            ++nLogIndex;
        }

        /// <summary>
        /// Same delta-timing scheme as SetGameParseUrlLog, but written under the "BootTime"
        /// category. The overloads below differ only in accepting an int node and an extra name.
        /// </summary>
        public void SetGameStartLog(GameStartTimeNode type)
        {
            string strText = nLogIndex + " " + type.ToString() + " CostTime:" + (Time.realtimeSinceStartup - fLoadTime);
            Logmager.AddBootTime(strText, "BootTime");

            if (bLogTime)
            {
                Util.Log("TAG:GameStartLog " + nLogIndex + " " + type.ToString() + " CostTime:" + (Time.realtimeSinceStartup - fLoadTime), true);
            }
            fLoadTime = Time.realtimeSinceStartup;
            ++nLogIndex;
        }

        /// <summary>
        /// Int overload for Lua callers. The value is cast to GameStartTimeNode, so it must match
        /// one of its members for a readable name.
        /// </summary>
        public void SetGameStartLog(int type)
        {
            string strText = nLogIndex + " " + ((GameStartTimeNode)type).ToString() + " CostTime:" + (Time.realtimeSinceStartup - fLoadTime);
            Logmager.AddBootTime(strText, "BootTime");

            if (bLogTime)
            {
                Util.Log("TAG:GameStartLog " + nLogIndex + " " + ((GameStartTimeNode)type).ToString() + " CostTime:" + (Time.realtimeSinceStartup - fLoadTime), true);
            }
            fLoadTime = Time.realtimeSinceStartup;
            ++nLogIndex;
        }

        /// <summary>
        /// Int-plus-name overload. The name is inserted between the node and the cost time.
        /// </summary>
        public void SetGameStartLog(int type, string name)
        {
            string strText = nLogIndex + " " + ((GameStartTimeNode)type).ToString() + " " + name + " CostTime:" + (Time.realtimeSinceStartup - fLoadTime);
            Logmager.AddBootTime(strText, "BootTime");

            if (bLogTime)
            {
                Util.Log("TAG:GameStartLog " + nLogIndex + " " + ((GameStartTimeNode)type).ToString() + " " + name + " CostTime:" + (Time.realtimeSinceStartup - fLoadTime), true);
            }
            fLoadTime = Time.realtimeSinceStartup;
            ++nLogIndex;
        }

        /// <summary>
        /// Enum-plus-name overload. The same delta is taken from fLoadTime, which is then reset.
        /// </summary>
        public void SetGameStartLog(GameStartTimeNode type, string name)
        {
            string strText = nLogIndex + " " + type.ToString() + " " + name + "  CostTime:" + (Time.realtimeSinceStartup - fLoadTime);
            Logmager.AddBootTime(strText, "BootTime");

            if (bLogTime)
            {
                Util.Log("TAG:GameStartLog " + nLogIndex + " " + type.ToString() + " " + name + "  CostTime:" + (Time.realtimeSinceStartup - fLoadTime), true);
            }
            fLoadTime = Time.realtimeSinceStartup;
            ++nLogIndex;
        }

        /// <summary>
        /// Unlike SetGameStartLog, this logs the absolute time since startup rather than the step
        /// delta, marking when loading finished. It still resets the timer and advances the
        /// counter.
        /// </summary>
        public void SetGameLoadEndLog(GameStartTimeNode type)
        {
            string strText = nLogIndex + " " + type.ToString()+ "  CostTime:" + Time.realtimeSinceStartup;
            Logmager.AddBootTime(strText, "BootTime");

            if (bLogTime)
            {
                Util.Log("TAG:GameStartLog " + nLogIndex + " " + type.ToString() + "  CostTime:" + Time.realtimeSinceStartup, true);
            }
            fLoadTime = Time.realtimeSinceStartup;
            ++nLogIndex;
        }

        /// <summary>
        /// Int overload of SetGameLoadEndLog for Lua callers.
        /// </summary>
        public void SetGameLoadEndLog(int type)
        {
            string strText = nLogIndex + " " + ((GameStartTimeNode)type).ToString() + "  CostTime:" + Time.realtimeSinceStartup;
            Logmager.AddBootTime(strText, "BootTime");

            if (bLogTime)
            {
                Util.Log("TAG:GameStartLog " + nLogIndex + " " + ((GameStartTimeNode)type).ToString() + "  CostTime:" + Time.realtimeSinceStartup, true);
            }
            fLoadTime = Time.realtimeSinceStartup;
            ++nLogIndex;
        }
        /// <summary>
        /// Time of the previous boot log entry, starting at 0 so the first delta is the time since
        /// startup. nLogIndex numbers the entries from 1.
        /// </summary>
        float fLoadTime = 0;
        int nLogIndex = 1;

        /// <summary>
        /// Initialize the game, and show fonts
        /// </summary>
        public void Init()
        {
            // Registers this instance as Util's game manager before anything else, because later
            // steps reach it through Util and the gamemager property.
            Util.gamemager = this;

            SDKMager.InitSDK();

            // Both this object and GUIRoot persist across scene loads, which keeps every cached UI
            // handle valid.
            DontDestroyOnLoad(gameObject);
            DontDestroyOnLoad(GUIRoot);
           
            bUseSmallPic = (SystemInfo.systemMemorySize <= 2048);

            // Detects the level only when Awake's LoadSetting found no saved value.
            if (mPhoneLevel == Phone_Performance_Level.LEVEL_MAX)
            {
                SetPhoneLevel();
            }
            strmachineid = SystemInfo.deviceUniqueIdentifier;

            Application.targetFrameRate = s_TargetFPS;
            // Keeps the screen awake, keeps running in the background, and disables vSync so
            // targetFrameRate governs the frame rate.
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
            Application.runInBackground = true;
            QualitySettings.vSyncCount = 0;

            MathScr.InitAnimaHash();
            SetGameStartLog(GameStartTimeNode.Game_Start);
             // Starts the DB check that drives the rest of boot, then reports progress 10.
             PostInitialize();
             UpdateMager.RefreshProcess(10);
        }

        public void SetLoginBtnAct(bool bAct)
        {
            // Going through Login_Btn also wires its click handler if this is the first access.
            Login_Btn.gameObject.SetActive(bAct);
        }

        UnityEngine.UI.Button loginbtn;
        /// <summary>
        /// On first lookup the click listener that calls SDKMager.LoginToServer is added. If the
        /// button is later found again, the new instance receives its own listener.
        /// </summary>
        public UnityEngine.UI.Button Login_Btn
        {
            get 
            {
                if (loginbtn == null)
                {
                    loginbtn = Util.Get<Button>(GUIRoot, "Canvas1/GuiCamera1/Cover/loading/loginbtn");
                    loginbtn.onClick.AddListener(OpenLogin);
                }

                return loginbtn; 
            }
        }

        void OpenLogin()
        {
            SDKMager.LoginToServer();
        }

        /// <summary>
        /// Returns a device detail for a known name and an empty string otherwise. "os_version"
        /// also returns empty, "device_name" returns the OS string, and "device_id" returns the
        /// device type.
        /// </summary>
        public string GetSystemInfo(string strName)
        {
            string strRes = string.Empty;
            switch (strName)
            {
                case "platform":
                    {
                        strRes = UnityEngine.Application.platform.ToString();
                    }
                    break;
                case "os_version":
                    {

                    }
                    break;
                case "device_name":
                    {
                        strRes = UnityEngine.SystemInfo.operatingSystem;
                    }
                    break;
                case "device_id":
                    {
                        strRes = UnityEngine.SystemInfo.deviceType.ToString();             
                    }
                    break;
                case "open_udid":
                    {
                        strRes = UnityEngine.SystemInfo.deviceUniqueIdentifier;
                    }
                    break;
            }
            return strRes;
        }

        /// <summary>
        /// Boot continues from Init straight into the DB check.
        /// </summary>
        private void PostInitialize()
        {
            CheckDB();
        }
        
        Camera guicamer;
        /// <summary>
        /// Ratio of the 720×1280 design size to the real screen, set by SetViewPort.
        /// </summary>
        public float fCurW
        {
            get { return fScreenW; }
        }

        public float fCurH
        {
            get { return fScreenH; }
        }

        /// <summary>
        /// The "Canvas/GuiCamera" camera. SetCameraSize changes its orthographic size and
        /// SetViewPort its viewport rect.
        /// </summary>
        public Camera SceneCamera
        {
            get {
                if (guicamer == null)
                {
                    guicamer = Util.Get<Camera>(GUIRoot, "Canvas/GuiCamera");
                }
                return guicamer;
            }
        }

        /// <summary>
        /// Plain flag that Lua reads and writes through CanScale and SetCanScale.
        /// </summary>
        bool bCanScale = true;
        public bool CanScale()
        {
            return bCanScale;
        }

        public void SetCanScale(bool bValue)
        {
            bCanScale = bValue;
        }

        /// <summary>
        /// Scales a 640 base size and clamps it to the range 256–1150: a factor of 2 gives 1150,
        /// 0.3 gives 256, and 1.5 gives 960.
        /// </summary>
        public void SetCameraSize(float fValue = 1.0f)
        {
            float fSize = 640 * fValue;
            fSize = fSize > 1150 ? 1150 : fSize;
            fSize = fSize < 256.0f ? 256.0f : fSize;
            SceneCamera.orthographicSize = fSize;
        }

        float fScreenW, fScreenH;

        /// <summary>
        /// Fits a 9:16 viewport inside the screen. It stores the design-to-screen ratios, and for
        /// non-9:16 screens it centres both cameras horizontally in a narrower rect.
        /// </summary>
        private void SetViewPort()
        {
            int w, h;
            w = Screen.width;
            h = Screen.height;
            fScreenW = 720.0f / w;
            fScreenH = 1280.0f / h;

            float curH = 0;
            float fRatio = 0.5625f;
            float fValue = w * 1.0f / h;
            // Screens within 0.1 of 9:16 keep full-screen cameras. For 1080×1920 the ratio is
            // exactly 0.5625, giving fScreenW = fScreenH = 720/1080 ≈ 0.667.
            if (Mathf.Abs(fRatio - fValue) < 0.1f)
            {
                return;
            }
            float curX = 0f;
            float curY = 0;
            float curW = 1.0f;
            float curWH = 1.0f;

            Util.Log("Cur Screen nW " + w + "nH" + h);
            // Height is capped at 1280 before the target width is derived. For 1536×2048 (ratio
            // 0.75), curH = 1280 and curW1 = 1280 × 0.5625 = 720.
            if(h > 1280)
            {
                curH = 1280.0f;
            }
            else
            {
                curH = h;
            }

            float curW1 = curH * fRatio;
            Util.Log("Cur Screen W " + (curW1).ToString("f3")  + "H " +  curH.ToString("f1"));
            // Only narrows when the 9:16 width is less than the screen width. In the example, curX
            // = (1536 − 720) × 0.5 / 1536 ≈ 0.266 and curW = 720/1536 = 0.46875.
            if (curW1 < w)
            {
                curX = ((w - curW1) * 0.5f) / w;
                curW = (curW1 / w);
                Util.Log("Camera Value X " + curX.ToString("f4") + "WValue " + curW.ToString("f4"));
            }

            // Recomputes the ratio against the visible width. In the example, 720 / (0.46875 ×
            // 1536) = 1.
            fScreenW = 720.0f / (curW * w);

            SceneCamera.rect = new Rect(curX, curY, curW, curWH);

            Camera Uicam = Util.Get<Camera>(GUIRoot, "Canvas1/GuiCamera1");
            Uicam.rect = new Rect(curX, curY, curW, curWH);
         }

        /// <summary>
        /// Missing keys default to on (1) for music, sound and item order. The phone level is read
        /// only if saved, leaving LEVEL_MAX for Init to detect.
        /// </summary>
        void LoadSetting()
        {
            bMusicON = Util.GetInt(SettingType.set_music.ToString(), 1) == 1;
            bSoundON = Util.GetInt(SettingType.set_sound.ToString(), 1) == 1;
            ItemOrderON = Util.GetInt(SettingType.set_item.ToString(), 1) == 1;
            if (Util.HasKey(SettingType.set_phonelv.ToString()))
            {
                mPhoneLevel = (Phone_Performance_Level)Util.GetInt(SettingType.set_phonelv.ToString(), 1);
            }
            nLanguage = Util.GetInt(SettingType.set_Lang.ToString(), nBaseLang);
        }

        /// <summary>
        /// 3 for simplified or general Chinese system language, 2 otherwise.
        /// </summary>
        public int nBaseLang
        {
            get {
                if (UnityEngine.Application.systemLanguage == SystemLanguage.ChineseSimplified || UnityEngine.Application.systemLanguage == SystemLanguage.Chinese)
                {
                    return 3;
                }
                return 2;
            }
        }

        /// <summary>
        /// Writes every setting in one go, including the current phone level. The language comes
        /// from the argument, not from nLanguage.
        /// </summary>
        public void SaveSeting(int nlang)
        {
            Util.Log("****************************************Save settings nLang is " + nlang);
            Util.SetInt(SettingType.set_music.ToString(), bMusicON ? 1 : 0);
            Util.SetInt(SettingType.set_sound.ToString(), bSoundON ? 1 : 0);
            Util.SetInt(SettingType.set_item.ToString(), ItemOrderON ? 1 : 0);
            Util.SetInt(SettingType.set_phonelv.ToString(), (int)mPhoneLevel);
            Util.SetInt(SettingType.set_Lang.ToString(), nlang);
        }

        /// <summary>
        /// Updates the language and saves it at once, unlike SaveSeting, which saves everything.
        /// </summary>
        public void SetLanguage(int nValue)
        {
            nLanguage = nValue;
            Util.SetInt(SettingType.set_Lang.ToString(), nValue);
        }

        string strAccount = string.Empty;
        public string GetUserAccount()
        {
            return strAccount;
        }

        /// <summary>
        /// Reuses the persistent DataFile.db only when a stored version exists and equals
        /// AppConst.strDBVersion. Otherwise the file is replaced through SetNewDB.
        /// </summary>
        private void CheckDB()
        {
            //初始化数据库，
            Logmager.AddDataToList("boot", "checkdb", "boot");
            SetGameStartLog(GameStartTimeNode.Game_CheckDB);
            CurState = GameState.Game_CheckDB;

            if (File.Exists(Application.persistentDataPath + "/DataFile.db"))
            {
                string strVersion = Util.GetString(SettingType.set_dbversion.ToString());
                Util.Log("存在DB!!! DBID=" + strVersion + " CurDBVersion=" + AppConst.strDBVersion);

                // An empty stored version is treated like a mismatch, so a DB from a run that
                // never called SetVersionNum is rebuilt.
                if (strVersion.Equals(string.Empty) || !strVersion.Equals(AppConst.strDBVersion))
                {
                    Util.Log("版本比较失败，删除DB，创建新DB");
                    SetNewDB();
                }
                else
                {
                    SetGameStartLog(GameStartTimeNode.Game_CheckDBOK);
                    Util.Log("版本比较成功，开始初始化");
                    // Opens the existing file. A null or failed result shows a restart prompt and
                    // records the failure, and either way progress moves to 15.
                    dbmager.SetDBCtr(DBCtrlType.Type_Open, Application.persistentDataPath + "/DataFile.db", null, delegate(DBCtrData dbdata)
                    {
                        if (dbdata == null || !dbdata.bSucces)
                        {
                            gamemager.LocalBox.OPenMsg("DB Order is error \nPlease restart game.", MsgType.None);
                            Logmager.AddDataToList("boot", "dbopenfail", "boot");
                            Util.Log("DB打开失败");
                            Logmager.AddTalkingDataGAEvent("DBOpenFail");

                        }
                        else
                        {
                            Logmager.AddDataToList("boot", "dbopenok", "boot");
                        }
                        UpdateMager.RefreshProcess(15);
                    });
                    // Called right after requesting the open, not inside its callback, so the Lua
                    // bundle starts without waiting for the open result.
                    StartBaseLua();
                }
            }
            else
            {
                // No DB file yet: progress 12, then SetNewDB copies a fresh one.
                UpdateMager.RefreshProcess(12);
                SetNewDB();
            }
        }

        /// <summary>
        /// Loads the cached account fields asynchronously and starts the Lua bundle.
        /// </summary>
        public void StartBaseLua()
        {
            GetAccountID();
            this.LuaManager.InitLuaBundle();
        }

        /// <summary>
        /// Plays the loading music, starts Lua, preloads the "ui3" images, then either checks for
        /// updates or goes straight to OnInitialize.
        /// </summary>
        public void StartCheckUpdate()
        {
            SetGameStartLog(GameStartTimeNode.Game_LoadBaseLua);
            musicMager.PlayBacksound("loading");

            this.LuaManager.InitStart();
            SetGameStartLog(GameStartTimeNode.Game_LoadLUADll);

            // The load runs in the background and only logs its timing when done. The boot path
            // below does not wait for it.
            imagemager.LoadDependImage("ui3", delegate { SetGameStartLog(GameStartTimeNode.Game_LoadPic_UI3); });
            if (AppConst.UpdateMode)
            {
                Logmager.AddDataToList("boot", "startupdate", "boot");
                Util.Log("开始更新");
                UpdateMager.GetLocalVersion();
            }
            else
            {
                Util.Log("开始加载游戏");
                gamemager.OnInitialize();
            }
        }

        public void ShowTradeAnima(bool bShow)
        {
            TradeEffect.SetActive(bShow);
        }

        public void ShowBeAtkAnima(bool bShow)
        {
           BeAtk.SetActive(bShow);
        }

        /// <summary>
        /// Deletes any existing DataFile.db and starts dbmager's copy coroutine.
        /// </summary>
        void SetNewDB()
        {
            string strDBPath = Application.persistentDataPath + "/DataFile.db";
            if (File.Exists(strDBPath))
            {
                Util.Log("存在DB ! 删除DB");
                try
                {
                    File.Delete(strDBPath);
                    Util.Log("开始转移DB1 !");

                    UpdateMager.RefreshProcess(30);
                    StartCoroutine(dbmager.LoadFormWWWForAndroid());
                }
                catch (Exception e)
                {
                    Util.Log(e.Message);
                }
            }
            else
            {
                
                Util.Log("开始转移DB !");
                StartCoroutine(dbmager.LoadFormWWWForAndroid());
            }
        }
        /// <summary>
        /// Closes the update gateway socket, enters Game_LoadLua, and either fetches Lua from the
        /// server in a coroutine or goes directly to InitEnd at progress 81.
        /// </summary>
        public void OnInitialize()
        {
            UpdateMager.CloseGateWaySocket();
            Logmager.AddDataToList("boot", "startloadgame", "boot");
            CurState = GameState.Game_LoadLua;
            if (AppConst.LuaServerMode)
            {
                StartCoroutine(UpdateMager.GetLuaDataFormSeverByBuildModel());
            }
            else
            {
                UpdateMager.RefreshProcess(81);
                InitEnd();
            }
           
        }

        /// <summary>
        /// Chooses which fields to read from the event name. Each branch reads its params with
        /// ToString or Convert, so the hash must carry "event" and the params that branch names.
        /// </summary>
        public void SetTGTS(Hashtable hash)
        {
            string strFunction = hash["event"].ToString();
            if (strFunction == "trackEnterScene")
            {
                string strParam1 = hash["param1"].ToString();
            }
            else if (strFunction == "trackBeginPay")
            {
                string strParam1 = hash["param1"].ToString();
                string strParam2 = hash["param2"].ToString();
                double dParam3 = Convert.ToDouble(hash["param3"]);
                int nParam4 = Convert.ToInt32(hash["param4"]);
            }
            else if (strFunction == "trackCancelPay")
            {
                string strParam1 = hash["param1"].ToString();
                string strParam2 = hash["param2"].ToString();
                double dParam3 = Convert.ToDouble(hash["param3"]);
                int nParam4 = Convert.ToInt32(hash["param4"]);
            }
            else if (strFunction == "trackEndPayStore")
            {
                string strParam1 = hash["param1"].ToString();
                string strParam2 = hash["param2"].ToString();
                double dParam3 = Convert.ToDouble(hash["param3"]);
                int nParam4 = Convert.ToInt32(hash["param4"]);
                string strParam5 = hash["param5"].ToString();
                bool bParam6 = Convert.ToBoolean(hash["param6"]);
            }
            else if (strFunction == "trackEndPay")
            {
                string strParam1 = hash["param1"].ToString();
                string strParam2 = hash["param2"].ToString();
                double dParam3 = Convert.ToDouble(hash["param3"]);
                int nParam4 = Convert.ToInt32(hash["param4"]);
                string strParam5 = hash["param5"].ToString();
                bool bParam6 = Convert.ToBoolean(hash["param6"]);
            }
            else if (strFunction == "trackEvent")
            {
                string strEventName = hash["eventName"].ToString();
                Dictionary<string, string> paramsHash = new Dictionary<string, string>();
                Hashtable hashdata = (Hashtable)hash["params"];
                IDictionaryEnumerator ator = hashdata.GetEnumerator();
                while (ator.MoveNext())
                {
                    paramsHash[ator.Key.ToString()] = ator.Value.ToString();
                }
            }

        }

        /// <summary>
        /// Both branches run InitializeForEdit. Bundle mode also reports progress 70 afterwards.
        /// </summary>
        public void InitEnd()
        {
            if (AppConst.LuaBundleMode)
            {
                InitializeForEdit();
                UpdateMager.RefreshProcess(70);
            }
            else
            {
                InitializeForEdit();
            }
        }

        bool bInit = false;
        /// <summary>
        /// Becomes true only inside LoadingFirst's flag-image callback, after the game Lua has been
        /// run.
        /// </summary>
        public bool bInitGame
        {
            get {return bInit;}
        }
        /// <summary>
        /// Creates each panel listed in the hash and spreads progress over 70–80. It then loads the
        /// "flag" image set, whose callback starts the game Lua, and queues the other UI image
        /// sets.
        /// </summary>
        public void LoadingFirst(Hashtable hash)
        {
            if (hash.Count > 0)
            {
                // Each panel adds 10/count percent: with 4 panels the step is 2.5. The delegates
                // share the one nIndex variable, so the value reported is the one it holds when
                // each callback runs.
                float fValue = 10.0f / hash.Count;
                int nIndex = 0;
                foreach (DictionaryEntry p in hash)
                {
                    Hashtable sunHash = (Hashtable)p.Value;
                    Panelmager.CreatePanelObj((string)sunHash["name"], Convert.ToInt32(sunHash["fun"]), delegate
                    {
                        UpdateMager.RefreshProcess((int)(70 + fValue * nIndex));
                    });
                    ++nIndex;
                }
            }

            // Game start depends only on this load. When it completes, the state moves to
            // Game_ConnectSever, RunGameLua executes, and bInitGame turns true.
            imagemager.LoadImageAb("flag", "test",
                delegate
                {
                    SetGameStartLog(GameStartTimeNode.Game_LoadGameLua);
                    Logmager.AddDataToList("boot", "startinitgame", "boot");
                    UpdateMager.RefreshProcess(83);
                    CurState = GameState.Game_ConnectSever;
                    Util.Log("Start Game!");
                    this.LuaManager.RunGameLua();
                    SetGameStartLog(GameStartTimeNode.Game_RequireLua);
                    bInit = true;
                });

            // These four image sets load independently and only log their timing. Nothing waits on
            // them.
            imagemager.LoadDependImage("equip_material", delegate { SetGameStartLog(GameStartTimeNode.Game_UiPic_equip_material); });
            imagemager.LoadDependImage("uipic", delegate { SetGameStartLog(GameStartTimeNode.Game_UiPic_uipic); });
            imagemager.LoadDependImage("item", delegate { SetGameStartLog(GameStartTimeNode.Game_UiPic_item); });
            imagemager.LoadDependImage("mapback", delegate { SetGameStartLog(GameStartTimeNode.Game_UiPic_mapback); });
        }

        /// <summary>
        /// Runs the Lua file load_first and calls its startload function, which continues the boot
        /// in Lua.
        /// </summary>
        public void InitializeForEdit()
        {
            LuaManager.DoFile("load_first");
            Util.CallMethod("load_first", "startload");
        }

        /// <summary>
        /// Logs an error and does nothing when mapManager is null. Otherwise it starts preloading
        /// the local map.
        /// </summary>
        public void preCreateMap()
        {
            if (mapManager == null)
            {
                Util.LogError("MapManger is null!!!!");
                return;
            }

            mapManager.preLoadLocalMap();
        }

        int nFocus = 0;
        public float fLoadmapStart = 0;
        /// <summary>
        /// Switches to the world map: nState becomes 1 at once, and the map load and city exit
        /// happen only after the cover has faded to black.
        /// </summary>
        public void CreateMap(string strName)
        {
            if (AppConst.bUseVelroZoSDK)
            {
                try
                {
                }
                catch (Exception)
                {
                    Util.Log("Melvero SDK is error by trackEnterScene(WorldMap)");
                }
            }
           
            nState = 1;
            ShowCoverImage(delegate
            {
                imagemager.ClearAllUiPic();
                // Recorded for timing the map load, after the UI images are cleared.
                fLoadmapStart = Time.realtimeSinceStartup;
                if (mapManager == null)
                {
                    Util.LogError("MapManger is null!!!!");
                    return;
                }


                mapManager.LoadLocalMap();
                citymager.ExitCity();
            });
        }

        /// <summary>
        /// Switches to the city: nState becomes 0 and map animations stop at once. The city data,
        /// map exit and Lua panel updates wait until the cover is black.
        /// </summary>
        public void CreateCity()
        {
            if (AppConst.bUseVelroZoSDK)
            {
                try
                {
                }
                catch (Exception)
                {
                    Util.Log("Melvero SDK is error by TSEventTracker.trackEnterScene(City)");
                }
               
                
            }

            // Loads locally stored order info from the channel SDK when the SDK flag is on and a
            // channel SDK exists.
            if (AppConst.bUseVelroZoSDK && SDKMager.getChannelSDK() != null)
            {
                SDKMager.getChannelSDK().LoadOrderInfoInLocal();
            }
           
            nState = 0;
            mapManager.ExitAnima();
            ShowCoverImage(delegate
            {
                if (citymager.IsCreateCity)
                {
                    imagemager.ClearAllUiPic();
                }
                citymager.SetMapData("cityground", 8, 4, 512, 512);
                mapManager.ExitMap();
                Util.CallMethod("panel_main", "Enable");
                Util.CallMethod("panel_serverlist", "clearcurserver");
            });
            // Runs immediately, outside the fade callback, so the map preload starts while the
            // cover is still fading in.
            preCreateMap();
        }

        /// <summary>
        /// Refreshes only the active view's buildings, chosen by nState.
        /// </summary>
        public void RefreshByLanguageChange()
        {
            if (nState == 0)
            {
                citymager.RefreshBuild();
            }
            else
            {
                mapManager.RefreshBuildData();
            }
        }

        /// <summary>
        /// Compiles the caller's pattern on each call. An invalid pattern makes the Regex
        /// constructor throw.
        /// </summary>
        public bool CheckNameRegexp(string strInfo, string strMatch)
        {
            Regex reg = new Regex(strMatch);
            Match ma = reg.Match(strInfo);

            return ma.Success;
        }

        //验证账号
        public bool CheckUserName(string strInfo)
        {
            // Accepts 4–32 word characters first, e.g. "abcd" or "user_01". Anything else must
            // match the second, address-shaped pattern.
            Regex reg = new Regex("^\\w{4,32}$");
            Match ma = reg.Match(strInfo);

            if (!ma.Success)
            {
                reg = new Regex(@"^[(\w)+(\.\w+)*]{4,30}@(\w)+((\.\w{2,3}){1,3})$");
                ma = reg.Match(strInfo);
                return ma.Success;
            }

            return true;
        }

        //验证密码
        public bool CheckPassword(string strInfo)
        {
            // Accepts only 4–32 word characters, so "abc" fails and "abc1" passes.
            Regex reg = new Regex("^\\w{4,32}$");
            Match ma = reg.Match(strInfo);
            return ma.Success;
        }

        /// <summary>
        /// On destruction, clears Util's memory, closes Lua if present, then unloads unused assets
        /// and forces a GC.
        /// </summary>
        void OnDestroy()
        {
            Util.ClearMemory();
            if (LuaManager != null)
            {
                LuaManager.Close();
            }
            Resources.UnloadUnusedAssets();
            GC.Collect();
            Util.Log("~GameManager was destroyed");
        }

        /// <summary>
        /// Finds the panel by object name. If it has a UIAttrBindParent, it asks it to refresh its
        /// bound data. Missing objects or components are ignored.
        /// </summary>
        public void UpdatePanel(string panelName)
        {
            GameObject goWind = GameObject.Find(panelName);
            if (goWind != null)
            {
                UIAttrBindParent uiscr = goWind.GetComponent<UIAttrBindParent>();
                if (uiscr != null)
                {
                    uiscr.UpdateData();
                }
            }
        }

        /// <summary>
        /// Converts the screen mouse position into the UI camera's world space.
        /// </summary>
        public UnityEngine.Vector3 GetMousePos()
        {
            return UICam.ScreenToWorldPoint(UnityEngine.Input.mousePosition);
        }
        /// <summary>
        /// Escape goes through QuitGame. A left click during Game_Playing sends its world position
        /// to the Lua ClickButtonEffect.
        /// </summary>
        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                QuitGame();
            }

            if (Input.GetMouseButtonDown(0) && GetGameState() == (int)GameState.Game_Playing)
            {
                if (UICam != null)
                {
                    Util.CallGlobalMethod("ClickButtonEffect", UICam.ScreenToWorldPoint(UnityEngine.Input.mousePosition));
                }
            }
        }

        bool bFocus = true;
        /// <summary>
        /// Reacts only to real focus changes and counts them in nFocus. Losing focus drops the
        /// frame rate to 1, and regaining it restores s_TargetFPS.
        /// </summary>
        public void OnApplicationFocus(bool hasFocus)
        {
            if (!AppConst.bUseVelroZoSDK)
            {
                if (bFocus != hasFocus)
                {
                    ++nFocus;
                    bFocus = hasFocus;
                    if (bFocus)
                    {

                        Util.Log("Applicaton is focus");
                        Application.targetFrameRate = s_TargetFPS;

                    }
                    else
                    {
                        Application.targetFrameRate = 1;
                        Util.Log("Applicaton is bPause");
                       
                    }
                }
            }
            else
            {
                if (bFocus != hasFocus)
                {
                    ++nFocus;
                    bFocus = hasFocus;

                    // With the SDK flag on, the frame rate and the analytics session change only
                    // after SDKManager reports initialisation. Before that, only the focus flag
                    // and counter are updated.
                    if (SDKManager.bInitSdk)
                    {
                        if (bFocus)
                        {
                            Util.Log("Applicaton is focus");
                            Application.targetFrameRate = s_TargetFPS;
                            TalkingDataGA.OnStart(KeyConst.strTalkingDataID[AppConst.nLoginType], KeyConst.strTalkingDataChanel[AppConst.nLoginType]);
                        }
                        else
                        {
                            Application.targetFrameRate = 1;
                            Util.Log("Applicaton is bPause");
                            TalkingDataGA.OnEnd();
                        }
                    }
                }
            }
           

        }
        /// <summary>
        /// Only with the SDK flag on does quitting report the kill event to analytics.
        /// </summary>
        public void OnApplicationQuit()
        {
            if (!AppConst.bUseVelroZoSDK)
            {
                return;
            }
            Util.Log("Applicaton bekill");
            TalkingDataGA.OnKill();
        }

        /// <summary>
        /// Tells Lua whether copying to the clipboard succeeded, by comparing the result with "OK".
        /// </summary>
        public void SetClipResult(string str)
        {
            Util.CallMethod("eventNotify", "copy_text", str.Equals("OK"));
        }

        public void QuitGameByLocal()
        {
            Application.Quit();
        }

        /// <summary>
        /// Ends the analytics session when the SDK flag is on. Login types above 1 exit through
        /// SDKMager, and the rest quit the application directly.
        /// </summary>
        public void QuitGame()
        {
    
            // On finish TalkingData
            if (AppConst.bUseVelroZoSDK)
            {
                TalkingDataGA.OnEnd();
            }

            if (AppConst.nLoginType > 1)
            {
                SDKMager.ExitGame();
            }
            else
            {
                Application.Quit();
            }
        }

        
    }
}
