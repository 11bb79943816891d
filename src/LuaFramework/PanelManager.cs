/*
 * Loads UI panels and other prefabs from asset bundles and keeps track of the Lua-driven panels on
 * screen. Each request asks dbmager.SetDBCtr for an AssetBundle, then a coroutine loads the named
 * GameObject asynchronously, instantiates it, hands the result to a C# callback or to the Lua
 * "panel_create" module, and schedules the bundle for release. Panels get a LuaBehaviour and are
 * kept in _panelStack, whose top is the most recently pushed or refocused panel. panelCur marks
 * the focused panel, and WaitToCreateList blocks a second request for a name while its load is
 * pending. Names in MainUiList are never closed or hidden by the bulk operations and do not count
 * in CheckUIActive.
 */
using UnityEngine;
using System;
using LuaInterface;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

namespace LuaFramework
{
    public class PanelManager : Base
    {

        private Transform parent;               //面板的Root
        /// <summary>
        /// Tracked panels, newest on top; GetUI, StickElement and the Remove/Clear methods rebuild
        /// or scan it, and every rebuild keeps the relative order of the panels that remain.
        /// </summary>
        private Stack<LuaBehaviour> _panelStack = new Stack<LuaBehaviour>();
        /// <summary>
        /// Focused panel; PushPanel skips a request for its name and may disable it before showing
        /// another panel.
        /// </summary>
        private LuaBehaviour panelCur = null; 
        /// <summary>
        /// Names whose creation is in flight; an entry is removed on each success or failure path
        /// of CreatePanel/createui, or at once when the panel already exists.
        /// </summary>
        private List<string> WaitToCreateList = new List<string>();
        /// <summary>
        /// Used only as a set of names (the byte value is never read); filled in Awake.
        /// </summary>
        private Dictionary<string, byte> MainUiList = new Dictionary<string, byte>();



        public PanelManager()
        {
            
        }


        /// <summary>
        /// Caches the transform of the object tagged "GuiCamera" on first use; if none is found it
        /// returns null and searches again on the next access.
        /// </summary>
        Transform Parent
        {
            get
            {
                if (parent == null)
                {
                    GameObject go = GameObject.FindWithTag("GuiCamera");
                    if (go != null)
                    {
                        parent = go.transform;
                    }
                }
                return parent;
            }
        }

        void Awake()
        {
            MainUiList.Add("panel_main", 1);
            MainUiList.Add("panel_bottom_group", 1);
            MainUiList.Add("panel_world", 1);
            MainUiList.Add("panel_progressList", 1);
            MainUiList.Add("panel_clickbutton", 1);
            MainUiList.Add("panel_cityeffect", 1);
            MainUiList.Add("tips", 1);
            MainUiList.Add("panel_reward", 1);
            MainUiList.Add("panel_server_notice", 1);
        }

        /// <summary>
        /// Returns true as soon as one tracked, active panel whose name is not in MainUiList is
        /// found; inactive panels and main UI never count, so an empty stack gives false.
        /// </summary>
        public bool CheckUIActive()
        {
            foreach (LuaBehaviour ui in _panelStack)
            {
                if (ui.gameObject.activeSelf)
                {
                    if (MainUiList.ContainsKey(ui.name))
                        continue;

                    return true;
                }

            }
            return false;
        }

        /// <summary>
        /// Calls CloseUI on each active, non-main panel, leaving out the panel whose name equals
        /// str; inactive panels are left untouched.
        /// </summary>
        public void CloseAllUI(string str = "")
        {
            foreach (LuaBehaviour ui in _panelStack)
            {
                if (ui.name == str)
                    continue;

                if (ui.gameObject.activeSelf)
                {
                    if (MainUiList.ContainsKey(ui.name))
                        continue;

                    ui.CloseUI();
                }

            }
        }

        /// <summary>
        /// A cached prefab is instantiated synchronously and the clone passed to call; with no
        /// cache entry, the bundle is loaded and createroot runs with bSave true so later calls hit
        /// the cache.
        /// </summary>
        public void GetEffectObj(string strName, Action<GameObject> call)
        {
            if (ObjPreList.ContainsKey(strName))
            {
                if (call != null)
                {
                    GameObject go;
                    go = GameObject.Instantiate((GameObject)ObjPreList[strName]) as GameObject;
                    call(go);
                }
                return;
            }

            dbmager.SetDBCtr(DBCtrlType.Type_Get, strName, null, null, (ab) =>
            {
                if (ab == null)
                {
                    Util.Log(strName + " is Load fail");
                    return;
                }

                StartCoroutine(createroot(strName, ab, call, true));

            }, true);
        }




        /// <summary>
        /// A Stack enumerates from top to bottom, so when two panels share a name the more recent
        /// one is returned; null when none matches.
        /// </summary>
        public LuaBehaviour GetUI(string strName)
        {
            foreach (LuaBehaviour ui in _panelStack)
            {
                if (ui.name == strName)
                {
                    return ui;
                }

            }

            return null;
        }

        /// <summary>
        /// Pops every panel, frees those named strName and releases their bundle, and collects the
        /// rest in pTempStr in reverse; popping pTempStr back restores the original order. Example:
        /// stack A,B,C (C on top) with strName B gives pTempStr C,A (A on top), then pushing back
        /// yields A,C with C on top.
        /// </summary>
        public void RemoveUI(string strName)
        {
            Stack<LuaBehaviour> pTempStr = new Stack<LuaBehaviour>();
            while (_panelStack.Count > 0)
            {
                LuaBehaviour ui = _panelStack.Pop();
                if (ui.name.Equals(strName))
                {
                    dbmager.RemoveBundle(ui.name);
                    ui.Free();
                }
                else
                {
                    pTempStr.Push(ui);
                }
            }

            _panelStack.Clear();
            while (pTempStr.Count > 0)
            {
                _panelStack.Push(pTempStr.Pop());
            }
        }


        /// <summary>
        /// Moves element to the top of the stack, removing any copies of it found lower down and
        /// keeping the others in order; if element was not tracked it is simply pushed.
        /// </summary>
        private void StickElement(LuaBehaviour element)
        {
            if (element == null)
            {
                return;
            }

            Stack<LuaBehaviour> pTempStr = new Stack<LuaBehaviour>();
            while (_panelStack.Count > 0)
            {
                if (_panelStack.Peek() != element)
                {
                    pTempStr.Push(_panelStack.Pop());
                }
                else
                {
                    _panelStack.Pop();
                }

            }

            _panelStack.Clear();
            while (pTempStr.Count > 0)
            {
                _panelStack.Push(pTempStr.Pop());
            }

            _panelStack.Push(element);
        }

        /// <summary>
        /// Frees every tracked panel and releases each panel's bundle by name; panelCur is not
        /// reset here.
        /// </summary>
        public void ClearAllUI()

        {
            while (_panelStack.Count > 0)
            {
                LuaBehaviour ui = _panelStack.Pop();
                dbmager.RemoveBundle(ui.name);
                ui.Free();
            }
            _panelStack.Clear();
        }

        /// <summary>
        /// Frees only panels whose parent is gamemager.OtherRoot (the root chosen for index 2 in
        /// GetParentByIndex) and keeps the others in their original order.
        /// </summary>
        public void ClearFunctionUI()
        {
            Stack<LuaBehaviour> pTempStr = new Stack<LuaBehaviour>();
            while (_panelStack.Count > 0)
            {
                LuaBehaviour ui = _panelStack.Pop();
                if (ui.transform.parent == gamemager.OtherRoot)
                {
                    dbmager.RemoveBundle(ui.gameObject.name);
                    ui.Free();
                }
                else
                {
                    pTempStr.Push(ui);
                }
            }
            _panelStack.Clear();
            while (pTempStr.Count > 0)
            {
                _panelStack.Push(pTempStr.Pop());
            }
        }

        /// <summary>
        /// Frees the panel on top of the stack, whichever panel that is, then opens strName through
        /// PushPanel. An empty stack or a request for the current panel does nothing.
        /// </summary>
        public void ReplacePanel(string strName, int nFun)
        {
            if (_panelStack.Count < 1)
            {
                Util.Log("_panelStack is null, don't can replace Panel");
                return;
            }

            if (panelCur != null && strName == panelCur.name )
            {
                Util.Log(strName + " is current interface");
                return;
            }

            LuaBehaviour ui = _panelStack.Pop();
            dbmager.RemoveBundle(ui.name);
            ui.Free();
            ui = null;
            // Clearing panelCur means PushPanel neither rejects strName as current nor tries to
            // disable the freed panel.
            panelCur = null;

            PushPanel(strName, nFun);
        }


        /// <summary>
        /// Shows panel strName under the root chosen by nFun. A tracked panel is enabled, focused
        /// and moved to the top; an untracked one that already exists under the root is only
        /// reactivated; otherwise it is created asynchronously by CreatePanel.
        /// </summary>
        public void PushPanel(string strName, int nFun)
        {
            if (panelCur != null && strName == panelCur.name)
            {
                Debug.Log(strName + " is current interface");
                return;
            }

            if (WaitToCreateList.Contains(strName))
            {
                Util.Log("UI " + strName + "Is Creating! Wait!!");
                return;
            }

            // Marked as pending before any branch so that a second call during the asynchronous
            // load is rejected above.
            WaitToCreateList.Add(strName);

            // The current panel is hidden unless its GetUIType is 1 or the incoming panel is a
            // main UI.
            if (panelCur != null && panelCur.GetUIType() != 1)
            {
                if (!MainUiList.ContainsKey(strName))
                {
                    panelCur.Disable();
                }                   
            }

            LuaBehaviour ui = GetUI(strName);
            if (ui == null)
            {
                Transform parent = GetParentByIndex(nFun);
                Transform exitOBj = Util.Get<Transform>(parent, strName);
                if (exitOBj == null)
                {
                    CreatePanel(strName, nFun);
                }
                else
                {
                    // A child found under the root is reactivated but not added to _panelStack,
                    // and panelCur is left unchanged.
                    WaitToCreateList.Remove(strName);
                    exitOBj.gameObject.SetActive(true);
                }
            }
            else
            {
                WaitToCreateList.Remove(strName);
                panelCur = ui;
                ui.Enable();
                StickElement(panelCur);
            }
        }


        /// <summary>
        /// Loads the prefab named strAB and reports to Lua through panel_create.CallPanelFinish
        /// with nFun and the clone, or with null when the asset is missing. No LuaBehaviour is
        /// attached and nothing is stacked.
        /// </summary>
        IEnumerator createObj(string strAB, AssetBundle ab, int nFun)
        {
            if (ab == null)
            {
                yield break;
            }

            AssetBundleRequest request = ab.LoadAssetAsync<GameObject>(strAB);
            yield return request;

            if (request == null || request.asset == null)
            {
                Util.CallMethod("panel_create", "CallPanelFinish", new object[] { nFun, null });
                yield break;
            }

            UnityEngine.Object pre = request.asset as UnityEngine.Object;
            GameObject go;
            go = GameObject.Instantiate(pre) as GameObject;

            Util.CallMethod("panel_create", "CallPanelFinish", new object[] { nFun, go });

            // The bundle name travels as the timer parameter p and is released via RemoveBundle
            // after a 10.0 delay.
            TimerManager.Add(10.0f, (p) =>
            {
                dbmager.RemoveBundle((string)p);
            }, strAB);

            yield return 0;
        }


        /// <summary>
        /// Shared by GetEffectObj (bSave true) and LoadCityRoot (bSave false). On a failed load
        /// call receives null; on success the prefab is optionally cached in ObjPreList,
        /// overwriting any earlier entry, and a fresh clone is passed to call.
        /// </summary>
        IEnumerator createroot(string strAB, AssetBundle ab, Action<GameObject> call, bool bSave = false)
        {
            if (ab == null)
            {
                yield break;
            }

            AssetBundleRequest request = ab.LoadAssetAsync<GameObject>(strAB);
            
            yield return request;

            if (request == null || request.asset == null)
            {
                if (call != null)
                {
                    call(null);
                }

                Util.Log(strAB + " is load fail!!");
                yield break;
            }

            UnityEngine.Object pre = request.asset as UnityEngine.Object;
            if (pre == null)
            {
                if (call != null)
                {
                    call(null);
                }
                Util.Log(strAB + " is load fail!!");
                yield break;
            }


            if (bSave)
            {
                if (ObjPreList.ContainsKey(strAB) == true)
                {
                    ObjPreList[strAB] = pre as GameObject;
                }
                else
                {
                    ObjPreList.Add(strAB, pre as GameObject);
                }
            }

            GameObject  go = GameObject.Instantiate(pre) as GameObject;
            if (call != null)
            {
                call(go);
            }

            TimerManager.Add(10.0f, (p) =>
            {
                dbmager.RemoveBundle((string)p);
            }, strAB);
            yield return 0;
        }

        /// <summary>
        /// On a missing bundle it only logs, and call is never invoked.
        /// </summary>
        public void LoadCityBuildBoard(string strAB, Action<GameObject> call)
        {
            dbmager.SetDBCtr(DBCtrlType.Type_Get, strAB, null, null, (ab) =>
            {
                if (ab == null)
                {
                    Util.Log(strAB + "is load Faile");
                    return;

                }

                StartCoroutine(createbuildboard(strAB, ab, call));
            }, true);

        }


        /// <summary>
        /// LoadAssetAsync sits in a try/catch while the yield stays outside it, because C# forbids
        /// yield return inside a try block that has a catch clause; an exception ends the coroutine
        /// after logging, without invoking call.
        /// </summary>
        IEnumerator createbuildboard(string strAB, AssetBundle ab, Action<GameObject> call)
        {
            if (ab == null)
            {
                yield break;
            }

            AssetBundleRequest request = null;
            try
            {
                request = ab.LoadAssetAsync<GameObject>(strAB);

            }
            catch (Exception e)
            {
                Util.Log( e.ToString());
                yield break;
            }

            yield return request;

            if (request == null)
            {
               
                if (call != null)
                {
                    call(null);
                }
                Util.Log(strAB + " is load fail!!");
                yield break;
            }

            UnityEngine.Object pre = request.asset as UnityEngine.Object;
            if (pre == null)
            {
                if (call != null)
                {
                    call(null);
                }
                Util.Log(strAB + " is load fail!!");
                yield break;
            }

            GameObject go = GameObject.Instantiate(pre) as GameObject;
            if (call != null)
            {
                call(go);
            }

            TimerManager.Add(10.0f, (p) =>
            {
                dbmager.RemoveBundle((string)p);
            }, strAB);

            yield return 0;
        }

        /// <summary>
        /// The bundle is looked up by the lowercased name while the asset inside it is loaded by
        /// the name as given, so "Hero" asks for bundle "hero" and asset "Hero". Lua receives null
        /// for nFun when the bundle is missing.
        /// </summary>
        public void LoadObj(string strAB, int nFun)
        {
            dbmager.SetDBCtr(DBCtrlType.Type_Get, strAB.ToLower(), null, null, (ab) =>
            {
                if (ab == null)
                {
                    Util.CallMethod("panel_create", "CallPanelFinish", new object[] { nFun, null });
                    return;
                }

                StartCoroutine(createObj(strAB, ab, nFun));
            }, true);
        }


        public void LoadCityRoot(string strAB, Action<GameObject> call)
        {
            dbmager.SetDBCtr(DBCtrlType.Type_Get, strAB, null, null, (ab) =>
            {
                if (ab == null)
                {
                    Util.Log(strAB + "is load Faile");
                    return;
                }

                StartCoroutine(createroot(strAB, ab, call, false));
            }, true);
        }

        /// <summary>
        /// Builds a panel ahead of time without showing it; call is invoked on every path, success
        /// or failure, so the caller always learns the attempt finished.
        /// </summary>
        IEnumerator CreateUIObj(string name, AssetBundle ab, int nfun, Action call = null)
        {
            if (ab == null || name == null)
            {
                if (call != null)
                {
                    call();
                }
                yield break;
            }
          
            Util.Log("createui " + name);

            AssetBundleRequest request = ab.LoadAssetAsync<GameObject>(name);
            
            yield return request;


            if (request == null || request.asset == null)
            {
                Util.Log(name + " is No exit");
                if (call != null)
                {
                    call();
                }
                yield break;
            }

            UnityEngine.Object pre = request.asset as UnityEngine.Object;
            if (pre == null)
            {
                if (call != null)
                {
                    call();
                }
                yield break;
            }


            ((GameObject)pre).SetActive(false);

            GameObject go;
            go = GameObject.Instantiate(pre) as GameObject;

            if(go == null)
            {
                if (call != null)
                {
                    call();
                }
                yield break;
            }

            go.SetActive(false);

            go.name = name;

            // The new panel goes on the stack and becomes panelCur even though it stays hidden.
            LuaBehaviour scr = go.AddComponent<LuaBehaviour>();
            AddPanelToStack(scr);


            Transform parenttrans = null;
            
            // Same mapping as GetParentByIndex: 4 and 5 both use LoginRoot and 6 looks up
            // "Canvas1/GuiCamera1" by path. Any other value leaves parenttrans null, so SetParent
            // places the panel at the scene root.
            switch (nfun)
            {
                case 1:
                {
                    parenttrans = gamemager.WindowRoot;
                    break;
                }
                case 2:
                {
                    parenttrans = gamemager.OtherRoot;
                    break;
                }
                case 3:
                {
                    parenttrans = gamemager.BottomRoot;
                    break;
                }
                case 4:
                {
                    parenttrans = gamemager.LoginRoot;
                    break;
                }
                case 5:
                {
                    parenttrans = gamemager.LoginRoot;
                    break;
                }
                case 6:
                    {
                        parenttrans = GameObject.Find("Canvas1/GuiCamera1").transform;
                        break;
                    }
            }
            
            go.transform.SetParent(parenttrans);
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;

            // Releases the bundle data through RemoveBundleData with a 5.0 delay, not through
            // RemoveBundle as the prefab loaders do.
            TimerManager.Add(5.0f, (p) =>
            {
                dbmager.RemoveBundleData((string)p);
            }, name);

            if (call != null)
            {
                call();
            }

            Util.Log("CreatePanelByInit::>> " + name);
            yield return 0;
        }



        /// <summary>
        /// Maps a panel's root index to its parent transform; unknown indexes give null. PushPanel
        /// relies on it to find a panel instance already present under that root.
        /// </summary>
        Transform GetParentByIndex(int nIndex)
        {
            Transform parenttrans = null;

            switch (nIndex)
            {
                case 1:
                    {
                        parenttrans = gamemager.WindowRoot;
                        break;
                    }
                case 2:
                    {
                        parenttrans = gamemager.OtherRoot;
                        break;
                    }
                case 3:
                    {
                        parenttrans = gamemager.BottomRoot;
                        break;
                    }
                case 4:
                    {
                        parenttrans = gamemager.LoginRoot;
                        break;
                    }
                case 5:
                    {
                        parenttrans = gamemager.LoginRoot;
                        break;
                    }
                case 6:
                    {
                        parenttrans = GameObject.Find("Canvas1/GuiCamera1").transform;
                        break;
                    }
            }

            return parenttrans;
        }


        /// <summary>
        /// Creation path for PushPanel. Each failure notifies Lua with null and clears the pending
        /// entry. On success the clone is named after the panel so later lookups by name find it,
        /// Lua is notified, then a LuaBehaviour is attached and the panel is made current and
        /// pushed.
        /// </summary>
        IEnumerator createui(string name, AssetBundle ab, int nfun)
        {
            if (ab == null || name == null)
            {
                yield break;
            }

            Util.Log("createui " + name);

            AssetBundleRequest request = ab.LoadAssetAsync<GameObject>(name);

            yield return request;


            if (request == null || request.asset == null)
            {
                Util.CallMethod("panel_create", "CallPanelFinish", new object[] { nfun, null });
                Util.Log(name + " is No exit");
                WaitToCreateList.Remove(name);
                yield break;
            }

            UnityEngine.Object pre = request.asset as UnityEngine.Object;
            if (pre == null)
            {
                // When the panel_create call returns null, the module named after the panel itself
                // receives CallPanelFinish instead.
                object[] objarray = Util.CallMethod("panel_create", "CallPanelFinish", new object[] { nfun, null });
                if (objarray == null)
                {
                    Util.CallMethod(name, "CallPanelFinish", null);
                }
                WaitToCreateList.Remove(name);
                yield break;
            }

            GameObject go;
            go = GameObject.Instantiate(pre) as GameObject;
            if (go == null)
            {
                object[] objarray = Util.CallMethod("panel_create", "CallPanelFinish", new object[] { nfun, null });
                if (objarray == null)
                {
                    Util.CallMethod(name, "CallPanelFinish", null);
                }
                WaitToCreateList.Remove(name);
                yield break;
            }


            go.name = name;
            // The notification runs before the LuaBehaviour is added, so the Lua side sees the
            // object before it is stacked or focused.
            object[] array = Util.CallMethod("panel_create", "CallPanelFinish", new object[] { nfun, go });
            if (array == null)
            {
                Util.CallMethod(name, "CallPanelFinish", new object[] { go});
            }

            LuaBehaviour scr = go.AddComponent<LuaBehaviour>();
            panelCur = scr;

            AddPanelToStack(scr);

            if (WaitToCreateList.Contains(name))
            {
                WaitToCreateList.Remove(name);
            }

            TimerManager.Add(5.0f, (p) =>
            {
                dbmager.RemoveBundleData((string)p);
            }, name);

            Util.Log("CreatePanel::>> " + name);
            yield return 0;
        }


        private Dictionary<string, byte[]> ConfigList = new Dictionary<string, byte[]>();
        private Dictionary<string, GameObject> ObjPreList = new Dictionary<string, GameObject>();      //Prefab对象表

        #region param
        /// <summary>
        /// Ignores a panel already on the stack, so a repeat call neither duplicates it nor changes
        /// panelCur.
        /// </summary>
        public void AddPanelToStack(LuaBehaviour scr)
        {
            if (!_panelStack.Contains(scr))
            {
                panelCur = scr; 
                _panelStack.Push(scr);
            }
        }

        /// <summary>
        /// Entry point for CreateUIObj; a missing bundle still invokes call, matching the
        /// coroutine's failure paths.
        /// </summary>
        public void CreatePanelObj(string name, int nfun, Action call = null)
        {

            dbmager.SetDBCtr(DBCtrlType.Type_Get, name, null, null, (ab) =>
            {
                if (ab == null)
                {
                    if (call != null)
                    {
                        call();
                    }
                    Util.Log(name + "is load Faile");
                    return;               
                }
              
                StartCoroutine(CreateUIObj(name, ab, nfun, call));

            }, true
            );

        }


        /// <summary>
        /// A missing bundle clears the pending entry so PushPanel can retry the same name later;
        /// the Lua side is not notified in that case.
        /// </summary>
        private void CreatePanel(string name, int nfun)
        {

            dbmager.SetDBCtr(DBCtrlType.Type_Get, name, null, null, (ab) =>
                {
                    if (ab == null)
                    {
                        Util.Log(name + "is load Faile");
                        WaitToCreateList.Remove(name);
                        return;

                    }
                    StartCoroutine(createui(name, ab, nfun));
                }, true
                );
        }


        public void CreateOtherObj(string strName, Action<GameObject> call)
        {
            dbmager.SetDBCtr(DBCtrlType.Type_Get, strName, null, null, (ab) =>
            {
                if (ab == null)
                {
                    Util.Log(strName + "is load Faile");
                    return;
                }
               
                StartCoroutine(LoadOtherObj(strName, ab, call));

            }, true);
        }

        /// <summary>
        /// Unlike the other loaders, this one passes the loaded prefab asset itself to call rather
        /// than a clone, and only when it is non-null. The bundle is released with a 2.0 delay,
        /// using the captured strName instead of the timer parameter.
        /// </summary>
        IEnumerator LoadOtherObj(string strName, AssetBundle ab, Action<GameObject> call)
        {
            if (ab == null)
            {
                if (call != null)
                {
                    call(null);
                }
                Util.Log(strName + "Load Fail");
                yield break;
            }

            AssetBundleRequest req = ab.LoadAssetAsync<GameObject>(strName);
            yield return req;
            if (req.asset != null && call != null)
            {
                call((GameObject)req.asset);
            }

            TimerManager.Add(2.0f, p =>
            {
                dbmager.RemoveBundle(strName);
            }, null);
        }

        /// <summary>
        /// Returns the stored bytes for strname, or null when no entry exists.
        /// </summary>
        public byte[] GetConfig(string strname)
        {


            if (ConfigList.ContainsKey(strname))
            {
                return ConfigList[strname];
            }

            return null;
        }







        #endregion

        /// <summary>
        /// Drops the config cache, asks Unity to unload assets no longer referenced, and forces a
        /// garbage collection.
        /// </summary>
        void OnDestroy()
        {
            ConfigList.Clear();
            Resources.UnloadUnusedAssets();
            System.GC.Collect();

            Util.Log("~PanelManager was destroyed");
        }
    }
}
