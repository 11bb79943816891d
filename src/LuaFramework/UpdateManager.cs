/*
 * Runs the client's startup update: it finds and animates a loading bar, gets version data and Lua
 * files from a gateway over a raw TCP request or over HTTP with WWW, stores downloaded bundles
 * through dbmager, and then hands control back to gamemager. The Lua script update_check drives
 * the sequence. GetLocalVersion loads it and calls its connectserver. Lua then calls
 * StartUpdateData to set the CDN path and file count, and StartUpdateByHash to run DownLoadByHash.
 * Progress is shared state: nProcessIndex is a base percentage, RefreshProcess sets the target
 * fDest, and Update moves the bar toward it each frame. Gateway requests queued with AddGatewayReq
 * are polled in Update once StartGatewayReq sets the flag.
 */
using UnityEngine;
using System.Collections;
using System;
using System.IO;
using System.Collections.Generic;
using LuaInterface;
using UnityEngine.UI;
using System.Threading;
using System.Net.Sockets;

namespace LuaFramework
{
    /// <summary>
    /// 资源更新管理器
    /// </summary>
    public class UpdateManager : Base
    {

        /// <summary>
        /// Target image for the first sprite built in TestDownLoad.
        /// </summary>
        public Image pic;

        /// <summary>
        /// Target image for the second sprite built in TestDownLoad.
        /// </summary>
        public Image pic1;

        /// <summary>
        /// HTTP base used by GetLuaDataFormSeverByBuildModel; Init builds it from
        /// gamemager.strLocalIP and port 9999.
        /// </summary>
        private string strDownUrl = string.Empty;

        /// <summary>
        /// Fill image of the loading bar, animated by Update through fillAmount (0..1). Init also
        /// uses it as its done flag: while it is non-null, Init returns at once.
        /// </summary>
        private Image ProcessPic = null;

        private Text ProcessText = null;

        /// <summary>
        /// Files that failed the first pass of DownLoadByHash, mapped to their folder number, so
        /// that the second pass can retry each of them once.
        /// </summary>
        private Dictionary<string, int> ErrorList = new Dictionary<string, int>();

        /// <summary>
        /// One TCP connection reused by every getGaywayFile call; null means not connected.
        /// ConnectGateWay creates it and CloseGateWaySocket drops it.
        /// </summary>
        private Socket m_gateWaySock = null;

        private GameObject UpdateUI;
        
        /// <summary>
        /// nMapX * nMapY is added to the expected file total in build-model mode for players who
        /// are not new (8 * 4 = 32 with the defaults).
        /// </summary>
        public int nMapX = 8;

        public int nMapY = 4;

        /// <summary>
        /// Pending HTTP requests; a caller's handle to a request is its position in this list,
        /// passed as i to GetGatewayReq, DoGatewayFile and ParseProtoCol.
        /// </summary>
        public List<WWW> gatewayReq = new List<WWW>();

        /// <summary>
        /// While true, Update checks gatewayReq every frame until all requests are done.
        /// </summary>
        public bool gatewayReqStart = false;

        /// <summary>
        /// First gateway IP passed to GetDataFromGate or ConnectGateWayByIp; later calls reuse it
        /// until GetLocalVersion clears it.
        /// </summary>
        private string strGateIP = string.Empty;

        /// <summary>
        /// First CDN base passed to StartUpdateData; kept for later calls until GetLocalVersion
        /// clears it.
        /// </summary>
        private string strcdn = string.Empty;
        
        /// <summary>
        /// Base percentage of the bar for the current phase: 50 after GetLocalVersion, 30 in
        /// build-model mode, 70 after StartUpdateData. Gateway steps add 1 each.
        /// </summary>
        private int nProcessIndex = 0;

        /// <summary>
        /// Denominator for progress; it holds a file count, a second count for SetTimeProcess, or
        /// an estimate in build-model mode, depending on the caller.
        /// </summary>
        private int nTotal = 0;

        /// <summary>
        /// CDN path for bundles, strcdn + "android/" + "AB/"; a folder number and a file name are
        /// appended to it.
        /// </summary>
        private string strCurUrl = string.Empty;

        /// <summary>
        /// Count of successful downloads. StartUpdateData and SetTimeProcess reset it;
        /// DownLoadByHash does not.
        /// </summary>
        private int nComplete = 0;

        private string strProcess = string.Empty;

        /// <summary>
        /// While true, Update rewrites ProcessText once per second with the elapsed seconds and the
        /// nComplete/nTotal count.
        /// </summary>
        private bool bRecordTime = false;

        /// <summary>
        /// Start of the current one-second tick; the elapsed-time display and the timed progress
        /// both read and reset it.
        /// </summary>
        private float fStartTime = 0.0f;

        private int nCostTime = 0;

        /// <summary>
        /// When true, an incomplete DownLoadByHash asks Lua to retry instead of continuing to
        /// gamemager.OnInitialize.
        /// </summary>
        private bool bMandatoryUpdate = false;

        /// <summary>
        /// Count of DownLoadByHash runs since StartUpdateData, used in the log keys "updateok N"
        /// and "updatefail N".
        /// </summary>
        private int nUpdateCount = 0;

        private bool bStartProcesAnima = false;

        /// <summary>
        /// Target fill (0..1) that Update moves ProcessPic toward.
        /// </summary>
        private float fDest = 0.0f;

        /// <summary>
        /// Lua callback run once when the timed progress started by SetTimeProcess reaches nTotal.
        /// </summary>
        private LuaFunction CompleteCall = null;

        /// <summary>
        /// While true, Update adds one to nComplete each second and refreshes the bar.
        /// </summary>
        private bool bTimeProcess = false;

        private string strTimeInfo = string.Empty;


        private void Awake()
        {
        }

        /// <summary>
        /// Downloads two images with WWW, writes re-encoded copies (PNG, then JPG) under
        /// streamingAssetsPath, and shows them as sprites in pic and pic1.
        /// </summary>
        IEnumerator TestDownLoad()
        {
            WWW www = new WWW("http://192.168.1.15:9898/android/testpic/512.png");
            yield return www;
            if(www.isDone)
            {
                Texture2D tex = www.texture;
                tex.filterMode = FilterMode.Bilinear;
                tex.wrapMode = TextureWrapMode.Clamp;
                byte[] bytes = tex.EncodeToPNG();
                File.WriteAllBytes(Application.streamingAssetsPath +  "/test1.png", bytes);
                // The sprite covers the whole texture with its pivot at the bottom-left corner.
                Sprite tempSp = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0, 0));
                pic.sprite = tempSp;
            }

            www.Dispose();

            www = new WWW("http://192.168.1.15:9898/android/testpic/icon_union_alliance_lv4.png");
            yield return www;
            if (www.isDone)
            {
                Texture2D tex = www.texture;
                tex.filterMode = FilterMode.Bilinear;
                tex.wrapMode = TextureWrapMode.Clamp;
                byte[] bytes = tex.EncodeToJPG();
                File.WriteAllBytes(Application.streamingAssetsPath + "/test2.jpg", bytes);
                // LoadImage decodes the JPG bytes into tex1 and resizes it to the image. The
                // sprite is created only when decoding succeeds, and it is built from the
                // downloaded tex.
                Texture2D tex1 = new Texture2D(64, 64);
                if(tex1.LoadImage(bytes))
                {
                    Sprite tempSp = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0, 0));
                    pic1.sprite = tempSp;
                }
            }

            www.Dispose();
        }

        /// <summary>
        /// 初始化
        /// </summary>
        void Init()
        {
            // Runs only once until Reset sets ProcessPic back to null. SetProcessText and the text
            // updates in Update rely on it having run already.
            if (ProcessPic != null) return;
            strDownUrl = "http://" + gamemager.strLocalIP + ":9999/";
            Util.Log(strDownUrl);
            // Requires the hierarchy GUIRoot/Canvas1/GuiCamera1 with Cover/loading under it; the
            // bar image and text are looked up by path below that.
            GameObject obj = GameObject.Find("GUIRoot/Canvas1/GuiCamera1");
            UpdateUI = obj.transform.FindChild("Cover/loading").gameObject;
            ProcessPic = Util.Get<Image>(UpdateUI, "Image/Image/Image");
            ProcessText = Util.Get<Text>(UpdateUI, "Image/Text");
        }

        /// <summary>
        /// 开始访问网关
        /// </summary>
        public void StartGatewayReq()
        {
            // Update checks the queued requests from the next frame on and calls the Lua
            // onGatewayReqFinish when all are done.
            gatewayReqStart = true;
        }

        /// <summary>
        /// 添加访问网关的数据
        /// </summary>
        public void AddGatewayReq(string url)
        {
            // A WWW starts its request when it is constructed, so the request is in flight before
            // StartGatewayReq is called.
            WWW www = new WWW(url);
            gatewayReq.Add(www);

        }

        /// <summary>
        /// 获取gatewayreq的数据
        /// </summary>
        public string GetGatewayReq(int i)
        {
            // Three outcomes the caller can tell apart: "index_error" for a bad index, an empty
            // string for a failed request, or the response text.
            if (i < 0 || i > gatewayReq.Count - 1)
            {
                return "index_error";
            }

            if (gatewayReq[i].error != null)
            {
                return string.Empty;
            }

            return gatewayReq[i].text;
        }


        public string DoGatewayFile(string filename, int i)
        {
            if (i < 0 || i > gatewayReq.Count - 1)
            {
                return "index_error";
            }

            string strResultTable = gatewayReq[i].text;

            // Runs the response as a Lua chunk named filename; the text goes back to bytes with
            // the platform's default encoding.
            LuaManager.DoFileByByte(filename, System.Text.Encoding.Default.GetBytes(strResultTable));
            
            return "ok";
        }

        /// <summary>
        /// 显示更新界面
        /// </summary>
        public void ShowUpDateUI()
        {
            Init();
            if (UpdateUI != null)
            {
                // Stops every coroutine on this component, including a running DownLoadByHash or
                // DownLoadData, and freezes the bar at its current fill.
                StopAllCoroutines();
                UpdateUI.SetActive(true);
                bStartProcesAnima = false;
            }
        }

        /// <summary>
        /// 隐藏更新界面
        /// </summary>
        public void HideUpDateUI()
        {
            Init();
            if (UpdateUI != null)
            {
                StopAllCoroutines();
                // Fills the bar and shows nTotal/nTotal before hiding, so the screen shows as
                // finished if it is shown again.
                ProcessPic.fillAmount = 1;
                ProcessText.text = nTotal + "/" + nTotal;
                UpdateUI.SetActive(false);
                bStartProcesAnima = false;
            }
        }

        /// <summary>
        /// 获取主表信息
        /// </summary>
        public void GetLocalVersion()
        {
            // Clearing these lets the next gateway and CDN calls choose new addresses, because
            // both fields keep only their first value.
            strGateIP = string.Empty;
            strcdn = string.Empty;
            gamemager.CurState = GameState.Game_Update;
            nProcessIndex = 50;
            // Sets the bar target to 50% and moves the base to 51 for the next step.
            RefreshProcess(nProcessIndex++, 100);
            Init();

            // Loads the stored proto_all Lua data if the database has it; ParseProtoCol is the
            // method that stores it there.
            dbmager.SetDBCtr(DBCtrlType.Type_Get, "proto_all", null, (data) =>
            {
                if (data != null && data.ByteData != null)
                {
                    LuaManager.SetFileData("proto_all.lua", data.ByteData);
                    LuaManager.DoFile("proto_all");
                }
            });

            gamemager.SetGameStartLog(GameStartTimeNode.Game_DoFile, "update_check");
            // update_check is loaded here, before the version callback below calls its
            // connectserver function.
            LuaManager.DoFile("update_check");
            gamemager.SetGameStartLog(GameStartTimeNode.Game_DoFile, "update_check");
            dbmager.SetDBCtr(DBCtrlType.Type_Get, "uy_local_version", null, (data) =>
                {
                    gamemager.SetGameStartLog(GameStartTimeNode.Game_GetLocalVersion);
                    string strVersionInfo = string.Empty;
                    if (data != null && data.ByteData != null)
                    {
                        // An empty string goes to connectserver when no local version is stored.
                        strVersionInfo = System.Text.Encoding.UTF8.GetString(data.ByteData);
                    }

                    ProcessText.text = "Connect Update Sever....";
                    Util.CallMethod("update_check", "connectserver", strVersionInfo);
                    
                    RefreshProcess(nProcessIndex++, 100);
                });
        }

        /// <summary>
        /// 连接网关
        /// </summary>
        public bool GetDataFromGate(string strcmd, string strIP, int port, string domain, int port2, string strFile, LuaFunction func)
        {
            // Returns false for a null IP before any logging or progress step.
            if (strIP == null)
            {
                return false;
            }

            byte[] byteRet = null;
            Logmager.AddDataToList("boot", "getdataformgate", "boot");
            Util.Log("Donwload " + strcmd);
            Util.Log("Download " + strFile);
            if (strGateIP == string.Empty) strGateIP = strIP;
            // Each gateway fetch adds one percent to the bar.
            RefreshProcess(nProcessIndex++, 100);
            gamemager.SetGameStartLog(GameStartTimeNode.Game_ConnectGate, "Start DownLoad " + strcmd);
            string strRes = getGaywayFile(strcmd, strGateIP, port, domain, port2, strFile, ref byteRet);

            gamemager.SetGameStartLog(GameStartTimeNode.Game_ConnectGate, strcmd);
            Util.Log("download " + strRes);
            if (strRes == "ok")
            {
                // The body is decoded as UTF-8 and passed to the Lua callback as a single string.
                string strTableObj = System.Text.Encoding.UTF8.GetString(byteRet);
                if (func != null)
                {
                    func.Call(strTableObj);
                }
                gamemager.SetGameStartLog(GameStartTimeNode.Game_ConnectGate, strcmd + " fun costtime ");

                return true;
            }

            Util.Log("Download Fail " + strFile);
            Logmager.AddDataToList("boot", "connectgatefail", "boot");
            // On any non-"ok" result, a Lua panel is told to show its no-network state, and the
            // method returns false.
            Util.CallMethod("panel_tongzhi", "InitData", "nonet");

            return false;
        }

        /// <summary>
        /// 连接网关
        /// </summary>
        public bool ConnectGateWayByIp(string strIP, int port, string domain, int port2, string strFile, LuaFunction func)
        {

            if (strIP == null)
            {
                return false;
            }

            byte[] byteRet = null;
            Logmager.AddDataToList("boot", "get" + strFile + "formgate", "boot");
            Util.Log("Download " + strFile);
            if (strGateIP == string.Empty) strGateIP = strIP;
            RefreshProcess(nProcessIndex++, 100);
            gamemager.SetGameStartLog(GameStartTimeNode.Game_ConnectGate, "Start DownLoad " + strFile);
            // Always uses the command "file" and asks for strFile with ".txt" added.
            string strRes = getGaywayFile("file", strGateIP, port, domain, port2, strFile + ".txt", ref byteRet);

            gamemager.SetGameStartLog(GameStartTimeNode.Game_ConnectGate, "DownLoad " + strFile);
            Util.Log("download " + strRes);
            // A response of 100 bytes or fewer counts as failure even when the transfer itself
            // succeeded.
            if (strRes == "ok" && byteRet.Length > 100)
            {
                string strTableObj = System.Text.Encoding.UTF8.GetString(byteRet);
                // The bytes run as a Lua chunk named strFile; func is then called with no
                // arguments.
                LuaManager.DoFileByByte(strFile, byteRet);

                if (func != null)
                {
                    func.Call();
                }
                gamemager.SetGameStartLog(GameStartTimeNode.Game_ConnectGate, strFile + " fun costtime ");

                return true;
            }

            Logmager.AddDataToList("boot", "get" + strFile + "fail", "boot");
            Util.CallMethod("panel_tongzhi", "InitData", "nonet");

            return false;
        }

        /// <summary>
        /// 安装模式启动更新
        /// </summary>
        public IEnumerator GetLuaDataFormSeverByBuildModel()
        {
            // HTTP mode: fetches a comma-separated file list from strDownUrl, then fetches each
            // listed file and hands it to LuaManager.
            Init();
            // The string form of StopCoroutine stops only coroutines that were started by that
            // name.
            StopCoroutine("StartGameByBar");
            nProcessIndex = 30;
            string filePath = strDownUrl + "FileList.txt";
            WWW www = new WWW(filePath);
            yield return www;

            // If the list itself fails, the loading UI is destroyed and startup continues with no
            // files.
            if (www.error != null)
            {
                Util.Log("FileList DownLoad Fail", true, true);
                Destroy(UpdateUI);
                UpdateUI = null;
                gamemager.InitEnd();
                www.Dispose();
                yield break;
            }

            string[] strList = null;
            if (www.isDone)
            {
                string fileList = System.Text.Encoding.UTF8.GetString(www.bytes);
                // An empty entry, for example from a trailing comma, is skipped in the loop below.
                strList = fileList.Split(new char[] { ',' });
                www.Dispose();
            }

            if (gamemager.bNewPlayer)
            {
                nTotal = strList.Length;
            }
            else
            {
                // Example: 10 list entries for a player who is not new gives 10 + 32 + 11 = 53.
                // The bar then reaches only part of its 20-point span during this loop.
                nTotal = strList.Length + (nMapX * nMapY) + 11;
            }
            
            for (int nIndex = 0; nIndex < strList.Length; nIndex++)
            {
                if (strList[nIndex] == string.Empty) continue;
                www = new WWW(strDownUrl + strList[nIndex]);

                yield return www;
                if (www.error != null)
                {
                    Util.Log(strList[nIndex] + " DownLoad Fail", true, true);
                    www.Dispose();
                }
                else if (www.isDone)
                {
                    // The target is 30 + 20 * nIndex / nTotal, truncated. For nIndex 5 and nTotal
                    // 53: 20 * 5 / 53 = 1.88, giving 31%. It counts list positions, not successes.
                    UpdateDownLoadProcess(nIndex, nTotal, 20);
                    string[] name = strList[nIndex].Split(new char[] { '/' });
                    // Stored under the last path segment only, so "a/b.lua" becomes "b.lua"; two
                    // entries with the same final name overwrite each other.
                    LuaManager.SetFileData(name[name.Length - 1], www.bytes);
                    Util.Log(strList[nIndex] + "is Download ok!!!");
                    www.Dispose();
                }
            }

            // Runs after the loop whether or not single files failed.
            gamemager.InitEnd();
            Util.Log("InitEnd");
        }


        /// <summary>
        /// 开始升级
        /// </summary>
        public void StartUpdateData(string strUrl, int nFileCount, bool bValue)
        {
            // Must run before StartUpdateByHash, since it sets strCurUrl and the counters that
            // DownLoadByHash reads.
            nComplete = 0;
            nTotal = nFileCount;
            if (strcdn == string.Empty) strcdn = strUrl;
            // Example: a CDN base "x/" gives "x/android/AB/".
            strCurUrl = strcdn + GetCurPlatform() + "AB/";
            bMandatoryUpdate = bValue;

            nProcessIndex = 70;
            RefreshProcess(nProcessIndex, 100);
            nUpdateCount = 0;
        }

        /// <summary>
        /// 通过hash表升级
        /// </summary>
        public void StartUpdateByHash(Hashtable hash)
        {
            nCostTime = 0;
            fStartTime = Time.time;
            // Starts the once-per-second elapsed-time display in Update.
            bRecordTime = true;
            strProcess = "File downLoading";
            StopCoroutine("StartGameByBar");
            // Runs the download as a coroutine; ShowUpDateUI and HideUpDateUI stop it through
            // StopAllCoroutines.
            StartCoroutine(DownLoadByHash(hash));
        }

        /// <summary>
        /// 通过哈希表下载数据
        /// </summary>
        IEnumerator DownLoadByHash(Hashtable hash)
        {
            // The hash maps file names to folder numbers. Each file is fetched once, and files
            // that fail are fetched a second time after the first pass.
            nUpdateCount++;
            ErrorList.Clear();
            float fTime = Time.realtimeSinceStartup;
            Logmager.AddDataToList("boot", "startdownload", "boot");
            gamemager.SetGameStartLog(GameStartTimeNode.Game_DownLoadBundle);
            
            foreach (DictionaryEntry item in hash)
            {
                string strFile = Convert.ToString(item.Key);
                int nFolder = Convert.ToInt32(item.Value);

                Util.Log(strCurUrl + nFolder + "/" + strFile);
                // URL form: strCurUrl + folder + "/" + file, for example "…/AB/3/ui3".
                WWW www = new WWW(strCurUrl + nFolder + "/" + strFile);
                gamemager.SetGameStartLog(GameStartTimeNode.Game_DownLoadBundle, "Start DownLoad " + strFile);
                yield return www;

                if (www.error != null)
                {
                    gamemager.SetGameStartLog(GameStartTimeNode.Game_DownLoadBundle, "DownLoad " + strFile + " Fail");
                    // Adds each file at most once.
                    if(!ErrorList.ContainsKey(strFile))
                    {
                        ErrorList.Add(strFile, nFolder);
                    }
                    
                    Util.Log(strFile + "DownLoad Fail!");
                }
                else
                {
                    if (www.isDone)
                    {
                        gamemager.SetGameStartLog(GameStartTimeNode.Game_DownLoadBundle, "DownLoad " + strFile + " OK");
                        nComplete++;
                        // The bar target is 70 + 10 * nComplete / nTotal, truncated. For 3 of 7:
                        // 70 + 4 = 74%.
                        UpdateDownLoadProcess(nComplete, nTotal, 10);
                        // The bytes are written to the database first, then hot-reloaded if they
                        // are lua or ui3, and only then is Lua told the file is done.
                        dbmager.SetDBCtr(DBCtrlType.Type_Updata, strFile, www.bytes);
                        CheckReLoad(strFile, www.bytes);
                        Util.CallMethod("update_check", "addtodonelist", strFile, nFolder);

                        Util.Log(strFile + "DownLoad Succes!!!!");
                        Util.Log(strFile + "len " + www.bytes.Length);
                    }
                    www.Dispose();
                }
            }

            // Second and last pass; a file that fails again is reported to Lua through
            // addtoerrorlist.
            foreach(KeyValuePair<string, int> item in ErrorList)
            {
                WWW www = new WWW(strCurUrl + item.Value + "/" + item.Key);
                Util.Log(strCurUrl + item.Value + "/" + item.Key);
                gamemager.SetGameStartLog(GameStartTimeNode.Game_DownLoadBundle, "Start DownLoad " + item.Key);
                yield return www;

                if (www.error != null)
                {
                    gamemager.SetGameStartLog(GameStartTimeNode.Game_DownLoadBundle, "DownLoad " + item.Key + " Fail");
                    Util.CallMethod("update_check", "addtoerrorlist", item.Key, item.Value);
                    Util.Log(item.Key + "DownLoad Fail again!");
                }
                else
                {
                    if (www.isDone)
                    {
                        gamemager.SetGameStartLog(GameStartTimeNode.Game_DownLoadBundle, "DownLoad " + item.Key + " OK");
                        nComplete++;
                        UpdateDownLoadProcess(nComplete, nTotal, 10);
                        dbmager.SetDBCtr(DBCtrlType.Type_Updata, item.Key, www.bytes);
                        CheckReLoad(item.Key, www.bytes);
                        Util.CallMethod("update_check", "addtodonelist", item.Key, item.Value);
                        Util.Log(item.Key + "DownLoad Succes!!!!");
                    }
                }
                www.Dispose();
            }
            bRecordTime = false;
            // Success means nComplete reached nTotal. Because nComplete carries over between runs,
            // files from an earlier run count toward this total.
            if (nComplete >= nTotal)
            {
                gamemager.SetGameStartLog(GameStartTimeNode.Game_DownLoadComplete);
                ProcessText.text = "Complete";
                LocalVerSionData curdata = new LocalVerSionData();
                // Lua saves the server version only when every file arrived.
                Util.CallMethod("update_check", "saveserverversion");
                Logmager.AddDataToList("boot", "downloadcomplete", "boot");
                fTime = Time.realtimeSinceStartup - fTime;
                // Logs the run's duration in seconds with four decimals, keyed by the attempt
                // number.
                Logmager.AddDataToList("updateok " + nUpdateCount, fTime.ToString("F4"), string.Empty);
                
                yield return new WaitForSeconds(1);
            }
            else
            {
                // Shows the number of missing files, for example nTotal 20 and nComplete 17 give
                // "3File Update Fail"; the local version is kept.
                ProcessText.text = (nTotal - nComplete) + "File Update Fail";
                Util.CallMethod("update_check", "savelocalversion");
                fTime = Time.realtimeSinceStartup - fTime;
                // A mandatory update waits, shows "Retry...", asks Lua to retry and exits, so
                // OnInitialize is not reached on this path.
                if (bMandatoryUpdate)
                {
                    yield return new WaitForSeconds(1);
                    ProcessText.text = "Retry...";
                    yield return new WaitForSeconds(1);
                    Util.CallMethod("update_check", "retrydownload");
                    Logmager.AddDataToList("updatefail " + nUpdateCount, fTime.ToString("F4"), string.Empty);

                    yield break;
                }

                Logmager.AddDataToList("updatefail " + nUpdateCount, fTime.ToString("F4"), string.Empty);
            }

            // Reached after full success or after a failed optional update, so the game can start
            // with part of the files updated.
            gamemager.OnInitialize();
        }

        /// <summary>
        /// Hot-reloads two bundles by name: "lua" goes to LuaManager and "ui3" to imagemager. Other
        /// names are only stored. Each old bundle is released before the new one loads from the
        /// bytes.
        /// </summary>
        private void CheckReLoad(string strName, byte[] bytedata)
        {
            switch(strName)
            {
                case "lua":
                    LuaManager.ClearLuaBundle();
                    dbmager.RemoveBundle("lua");
                    AssetBundle luaab = dbmager.ReloadAB(strName, bytedata);
                    if(luaab != null)
                    {
                        LuaManager.SetLuaBundle(luaab);
                    }

                    break;
                case "ui3":
                    dbmager.RemoveBundle("ui3");
                    AssetBundle imageab = dbmager.ReloadAB(strName, bytedata);
                    if(imageab != null)
                    {
                        imagemager.SetABToDependImage(imageab);
                    }
                    break;
            }
        }

        /// <summary>
        /// 下载单个文件
        /// </summary>
        public void DownLoadDataByName(string strFile, string strFolder)
        {
            // Fetches one file outside the hash flow; Lua drives the next step through tonext.
            StartCoroutine(DownLoadData(strFile, strFolder));
        }

        /// <summary>
        /// 下载数据任务
        /// </summary>
        /// <param name="strFile">文件名</param>
        /// <param name="strFolder">目录</param>
        IEnumerator DownLoadData(string strFile, string strFolder)
        {
            // Uses strCurUrl, so it depends on StartUpdateData having run.
            WWW www = new WWW(strCurUrl + strFolder + "/" + strFile);
            yield return www;

            if (www.error != null)
            {
                Util.Log(strFile + "DownLoad Fail!");
                Util.CallMethod("update_check", "addtoerrorlist", strFile);
            }
            else if (www.isDone)
            {
                nComplete++;
                // Unlike the hash path, the bar here shows nComplete/nTotal directly, with no base
                // offset.
                RefreshProcess(nComplete, nTotal);
                dbmager.SetDBCtr(DBCtrlType.Type_Updata, strFile, www.bytes);
                Util.CallMethod("update_check", "tonext");
                Util.Log(strFile + "DownLoad Succes!!!!");
            }

            www.Dispose();
        }

        /// <summary>
        /// Runs four independent per-frame tasks: the elapsed-time text, the timed progress, the
        /// bar animation and the gateway request polling.
        /// </summary>
        void Update()
        {
            if(bRecordTime)
            {
                // Fires when more than one second has passed since the last tick, and then
                // restarts the tick.
                if(Time.time - fStartTime > 1)
                {
                    fStartTime = Time.time;
                    nCostTime++;
                    ProcessText.text = strProcess + " " + nCostTime + "s" + "(" + nComplete + "/" + nTotal + ")";
                }
            }

            if(bTimeProcess)
            {
                if(Time.time - fStartTime > 1)
                {
                    fStartTime = Time.time;

                    // Adds one step per second. When nComplete reaches nTotal, the timer stops and
                    // CompleteCall runs once.
                    nComplete++;
                    RefreshProcess(nComplete, nTotal);
                    if(nComplete >= nTotal)
                    {
                        bTimeProcess = false;
                        if (CompleteCall != null)
                        {
                            CompleteCall.Call();
                        }
                    }
                }
            }

            if(bStartProcesAnima)
            {
                if (ProcessPic != null)
                {
                    // The bar only grows, by 0.01 per frame; a target below the current fill stops
                    // the animation at once. Going from 0.50 to 0.53 takes about three frames.
                    if (ProcessPic.fillAmount < fDest)
                    {
                        ProcessPic.fillAmount = ProcessPic.fillAmount + 0.01f;
                    }
                    else
                    {
                        bStartProcesAnima = false;
                    }

                    // Shows the fill as a whole percentage, for example 0.53 gives "53 / 100".
                    ProcessText.text = ((int)((float)100 * ProcessPic.fillAmount)).ToString() + " / 100";
                }
            }

            if (gatewayReqStart)
            {
                bool bCheckFin = true;
                // With an empty list, bCheckFin stays true, so the finish call happens on the next
                // frame.
                if (gatewayReq.Count > 0)
                {
                    for (int i = 0; i < gatewayReq.Count; ++i)
                    {
                        WWW www = gatewayReq[i];
                        if (!www.isDone)
                        {
                            bCheckFin = false;
                        }

                        // A failed request is logged again every frame until all requests are
                        // done.
                        if (www.error != null)
                        {
                            Util.Log("URL:" + www.url + " ||| Error:" + www.error);
                        }

                        if (AppConst.bPostInfoToServer) Util.Log("*****wocao" + www.progress + "**************");
                    }
                }

                if (bCheckFin)
                {
                    gatewayReqStart = false;
                    // The flag is cleared first, so the Lua finish callback runs once for each
                    // StartGatewayReq.
                    Util.CallMethod("update_check", "onGatewayReqFinish");
                }
            }

        }

        /// <summary>
        /// Fake progress over time: nCount one-second steps, then call. The bar target starts at 0.
        /// </summary>
        public void SetTimeProcess(string strinfo, int nCount, LuaFunction call)
        {
            strTimeInfo = strinfo;
            nTotal = nCount;
            nComplete = 0;
            CompleteCall = call;
            bTimeProcess = true;
            fStartTime = Time.time;
            RefreshProcess(0, nTotal);
        }

        public void EndTimeProcess()
        {
            nTotal = 0;
            nComplete = 0;
            bTimeProcess = false;
            // A total of 0 becomes 1 in RefreshProcess, so the target is 0.
            RefreshProcess(0, 0);
        }

        /// <summary>
        /// Maps a fraction of the work to nPer points above nProcessIndex. Example: nCur 3, nTotal
        /// 7, nPer 10 gives 4.28, truncated to 4, so with base 70 the target is 74%.
        /// </summary>
        private void UpdateDownLoadProcess(int nCur, int nTotal, int nPer = 10)
        {
            float per = (float)nCur / (float)nTotal; //0--1.0f
            per *= nPer;
            RefreshProcess(nProcessIndex + (int)per, 100);
        }


        /// <summary>
        /// 更新进度条
        /// </summary>
        public void RefreshProcess(int nCur, int nTotal = 100)
        {
            Init();
            // A total of 0 is treated as 1 so the division cannot be by zero.
            nTotal = nTotal == 0 ? 1 : nTotal;
            bStartProcesAnima = true;
            fDest = (float)nCur / nTotal;

            // Each target value is also cached to the log under "process".
            Logmager.AddDataToCache(nCur.ToString(), string.Empty, "process");
        }

        /// <summary>
        /// 设置显示信息
        /// </summary>
        public void SetProcessText(string strInfo)
        {
            // ProcessText must already be set by Init.
            ProcessText.text = strInfo;
        }


        //安卓默认
        public string GetCurPlatform()
        {
            // There is no branch on the running platform, so bundle paths use "android/" on every
            // build.
            string strPlatform = string.Empty;
            strPlatform = "android" + "/";
            return strPlatform;
        }

        /// <summary>
        /// Accepts the request only if its index is valid and it has at least 100 bytes. The bytes
        /// are given to Lua as proto_all.lua and stored, so the next GetLocalVersion can load them.
        /// </summary>
        public bool ParseProtoCol(int i)
        {
            if (i < 0 || i > gatewayReq.Count - 1)
            {
                return false;
            }

            if(gatewayReq[i].bytes == null || gatewayReq[i].bytes.Length < 100)
            {
                return false;
            }

            LuaManager.SetFileData("proto_all.lua", gatewayReq[i].bytes);
            dbmager.SetDBCtr(DBCtrlType.Type_Updata, "proto_all", gatewayReq[i].bytes);

            return true;
        }

        public void ClearGateWayRea()
        {
            // Indices start again at 0 for the next AddGatewayReq batch.
            gatewayReq.Clear();
        }

        /// <summary>
        /// 连接服务器
        /// </summary>
        private bool ConnectGateWay(string ip, int port, string domain, int port2)
        {
            // Reuses the open socket. Otherwise it connects to ip:port, and on failure resolves
            // domain through NetworkManager and tries port2. Each connect time is cached as
            // connecttime1 or connecttime2.
            int nConnectCount = 1;
            float fTime = 0;
            if (m_gateWaySock == null)
            {
                // InterNetwork limits this socket to IPv4 addresses.
                m_gateWaySock = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                try
                {
                    fTime = Time.realtimeSinceStartup;
                    m_gateWaySock.Connect(ip, port);
                    fTime = Time.realtimeSinceStartup - fTime;
                    Util.Log("delay " + fTime, true);
                    Logmager.AddDataToCache("connecttime" + nConnectCount, fTime.ToString("F4"));
                }
                catch (SocketException exp)
                {
                    m_gateWaySock.Close();
                    m_gateWaySock = null;

                    NetworkManager networkManager = AppFacade.Instance.GetManager<NetworkManager>("NetworkManager");
                    if(networkManager != null)
                    {
                        string strIp2 = networkManager.ParseUrlToIp(domain);

                        m_gateWaySock = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                        try
                        {
                            nConnectCount++;
                            fTime = Time.realtimeSinceStartup;
                            m_gateWaySock.Connect(strIp2, port2);
                            fTime = Time.realtimeSinceStartup - fTime;
                            Util.Log("delay " + fTime, true);
                            Logmager.AddDataToCache("connecttime" + nConnectCount, fTime.ToString("F4"));
                            // Records that the domain fallback was used.
                            Logmager.AddDataToCache("connectcdn", domain);
                        }
                        catch (SocketException e)
                        {
                            if (m_gateWaySock != null)
                            {
                                m_gateWaySock.Close();
                                m_gateWaySock = null;
                                return false;
                            }
                        }

                        // Reached when the fallback connect succeeded.
                        return true;
                    }
                    return false;
                }
            }

            // A socket that no longer reports Connected is closed and built again through the same
            // two-step connect.
            if (!m_gateWaySock.Connected)
            {
                CloseGateWaySocket();
                return ConnectGateWay(ip, port, domain, port2);
            }

            return true;
        }



        /// <summary>
        /// 获取Gateway做数据
        /// </summary>
        /// <param name="strcmd">处理函数</param>
        /// <param name="name">文件名</param>
        /// <param name="ret">返回流</param>
        /// <returns>返回获取文件结果</returns>
        public string getGaywayFile(string strcmd, string ip, int port, string domain, int port2, string name, ref byte[] ret, bool bRetry = true)
        {
            
            if (!ConnectGateWay(ip, port, domain, port2))
            {
                return "connect_error";
            }

            //cmd 4位长度 json数据
            string strJsonData = "{\"cmd\":\"" + strcmd + "\",\"name\":\"" + name + "\"}";
            // Packet is a 6-byte header plus the JSON text. Byte 1 holds length + 4, byte 5 holds
            // length, and the rest are 0. Convert.ToByte throws if a value passes 255, so the JSON
            // may be at most 249 characters.
            byte dataSize = Convert.ToByte(strJsonData.Length);
            // Example: {"cmd":"file","name":"a.txt"} is 29 characters, so byte 1 is 33, byte 5 is
            // 29, and 35 bytes are sent.
            byte totalSize = Convert.ToByte(dataSize + 4);
            byte sendSize = Convert.ToByte(dataSize + 6);
            byte[] byteHead = new byte[sendSize];

            Array.Clear(byteHead, 0, byteHead.Length);
            byteHead.SetValue(totalSize, 1);
            byteHead.SetValue(dataSize, 5);
            byte[] byteJson = System.Text.Encoding.UTF8.GetBytes(strJsonData);
            // The length counts characters, and only that many UTF-8 bytes are copied, so the JSON
            // is sent whole only when it is ASCII.
            for (int j = 0; j < dataSize; j++)
            {
                byteHead[j + 6] = byteJson[j];
            }

            try
            {
                int iSend = m_gateWaySock.Send(byteHead);
                if (iSend <= 0)
                {
                    CloseGateWaySocket();
                    // A send failure closes the socket and tries once more on a new connection;
                    // bRetry false stops further retries.
                    return bRetry ? getGaywayFile(strcmd, ip, port, domain, port2, name, ref ret, false) : "send_error";
                }
            }
            catch (SocketException e)
            {
                CloseGateWaySocket();
                return bRetry ? getGaywayFile(strcmd, ip, port, domain, port2, name, ref ret, false) : "send_error";
            }

            int iRet = 0;
            byte[] byteRecieve = new byte[6];
            try
            {
                iRet = m_gateWaySock.Receive(byteRecieve);
            }
            catch(SocketException e)
            {
                return "read_error";
            }

            if (iRet == 0)
            {
                CloseGateWaySocket();
                // Zero bytes means the peer closed the connection; this gets the same single
                // reconnect and retry as a failed send.
                return bRetry ? getGaywayFile(strcmd, ip, port, domain, port2, name, ref ret, false) : "read_error";
            }

            // A short header read returns "len_error" and leaves the socket open.
            if (iRet != 6)
            {
                return "len_error";
            }

            // Bytes 4 and 5 of the reply give the body length big-endian, for example 0x01 0x2C is
            // 300, so at most 65535.
            int iLen = byteRecieve[4] * 256 + byteRecieve[5];
            byte[] byteCfg = new byte[iLen];
            int iReadLen = 0;
            try
            {
                Util.Log("Text len is " + iLen);
                // Reads until the whole body arrives; a read of 0 bytes in between gives
                // "read_error2". Callers check only for "ok".
                while (iReadLen < iLen)
                {
                    iRet = m_gateWaySock.Receive(byteCfg, iReadLen, iLen - iReadLen, 0);
                    if (iRet > 0)
                    {
                        iReadLen += iRet;
                    }
                    else
                    {
                        Util.Log("Text cur len is " + iReadLen);
                        return "read_error2";
                    }
                }
            }
            catch (SocketException e)
            {
                return "read_error";
            }

            ret = byteCfg;

            return "ok";
        }

        public void CloseGateWaySocket()
        {
            if (m_gateWaySock != null)
            {
                m_gateWaySock.Close();
                m_gateWaySock = null;
            }
        }

        /// <summary>
        /// Closes the socket first, then returns the fields to their start values; nMapX, nMapY and
        /// nUpdateCount keep theirs. With ProcessPic null, the next Init looks up the UI again.
        /// </summary>
        public override void Reset()
        {
            CloseGateWaySocket();
            pic = null;
            pic1 = null;
            strDownUrl = string.Empty;
            ProcessPic = null;
            ProcessText = null;
            ErrorList = new Dictionary<string, int>();
            m_gateWaySock = null;
            UpdateUI = null;
            gatewayReq = new List<WWW>();
            gatewayReqStart = false;
            strGateIP = string.Empty;
            strcdn = string.Empty;
            nProcessIndex = 0;
            nTotal = 0;
            strCurUrl = string.Empty;
            nComplete = 0;
            strProcess = string.Empty;
            bRecordTime = false;
            fStartTime = 0.0f;
            nCostTime = 0;
            bMandatoryUpdate = false;
            bStartProcesAnima = false;
            fDest = 0.0f;
            CompleteCall = null;
            bTimeProcess = false;
            strTimeInfo = string.Empty;
        }

        /// <summary>
        /// Accepts dotted IPv4 text whose first four parts are non-empty and where every part
        /// parses to 0..255. A string with more parts, such as 1.2.3.4.5, also passes if each part
        /// is in range.
        /// </summary>
        public static bool CheckIPAddr(string strIP)
        {
            if(string.IsNullOrEmpty(strIP))
            {
                return false;
            }

            bool isIPV4 = true;
            int nCheck = 0;
            string[] strIPList = strIP.Split(new char[] { '.' });
            if (strIPList.Length < 4 || string.IsNullOrEmpty(strIPList[0]) || string.IsNullOrEmpty(strIPList[1]) || string.IsNullOrEmpty(strIPList[2]) || string.IsNullOrEmpty(strIPList[3]))
            {
                isIPV4 = false;
            }
            else
            {
                for (int i = 0; i < strIPList.Length; ++i)
                {
                    if (!int.TryParse(strIPList[i], out nCheck) || nCheck < 0 || nCheck > 255)
                    {
                        isIPV4 = false;
                        break;
                    }
                }
            }

            return isIPV4;
        }

        /// <summary>
        /// Resolves strIP with port "80", starts a Unity Ping, and blocks the calling thread for up
        /// to 10 × 100 ms. It returns the round-trip time, or -1 if the ping has not finished by
        /// then.
        /// </summary>
        public static long TestNetConnectity(string strIP)
        {
            string ip;
            AddressFamily addType;
            CompatibilityIP.GetIpType(strIP, "80", out ip, out addType);
            Ping ping = new Ping(ip);

            int nCheckCount = 0;
            while (ping.isDone != true && nCheckCount < 10)
            {
                nCheckCount++;
                System.Threading.Thread.Sleep(100);
            }

            if (ping.isDone)
            {
                Debug.Log("Ping " + strIP + " real ip = " + ip +  " time = " + ping.time);
                return ping.time;
            }
            else
            {
                Debug.Log("Ping " + strIP + " real ip = " + ip + " timeout!");
                return -1;
            }
        }
    }

    /// <summary>
    /// Plain holder pairing an Animator with an animation type and a direction; it has no
    /// behaviour.
    /// </summary>
    public class SoilderData
    {
        public AnimaType type;
        public Animator anima;
        public AnimaDir nDir;
    }

    /// <summary>
    /// Plain holder for a position and a direction number.
    /// </summary>
    public class AtkDirData
    {
        public Vector3 vPos;
        public int nDir;
    }

    /// <summary>
    /// Bundles an animator, war and march data, a direction, an animation type and a position into
    /// one object for passing around together.
    /// </summary>
    public class FunParms
    {
        public Animator anima;
        public WarData data;
        public WarMarchData Marchdata;
        public int nDir;
        public AnimaType animatype;
        public Vector3 vPos;
    }
}
