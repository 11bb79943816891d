/*
 * Drives the city map screen: it finds the map's UI nodes, applies server building data to the
 * building slots, and moves or zooms the scrolling map toward a building. The first SetMapData
 * call runs Init, builds the map through CreateMap and InitBuild, and sets bCreateCity; later
 * calls only refresh music, buildings and animations. Building data arrives as a Hashtable of
 * Hashtables via SetBuildHash. RefreshBuild then hands each entry, one per frame, to SetBuild,
 * which fills the matching RootData slot, loads its sprites and adds or removes its construction
 * animation. Init must run before anything that touches maproot, MoveScr, AnimaScr or CityTrans.
 * Ambient sound is an InvokeRepeating loop that ExitCity cancels.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

namespace LuaFramework
{
    public class CityManager : Base
    {
        /// <summary>
        /// Number of bytes in a megabyte (1024 * 1024); GetMemoryInfo divides Profiler byte counts
        /// by it, so its output is in MB.
        /// </summary>
        public const float m_KBSize = 1048576.0f;

        private ScrollViewCityMap MoveScr;
        private Vector2 vCenterScreen;
        private Vector2 vCenterOffset;
        private Dictionary<int, GameObject> FarmAnima = new Dictionary<int, GameObject>();
        private GameObject BuildPre;
        private GameObject build_root;
        private GameObject up;
        private GameObject down;
        private Transform CityTrans;
        private GameObject Repair;
        private string repairname;
        private GameObject citybuildanima;
        /// <summary>
        /// Maps a building slot position (RootData.nPos) to the construction animation object made
        /// for it by AnimaScr; AddBuildAnima fills it and RemoveBuildAnima empties it.
        /// </summary>
        private Dictionary<int, GameObject> BuildAnima = new Dictionary<int, GameObject>();
        public Transform boardParent;
        public Transform boardTxtParent;
        private Vector4 vCurMapLimit = Vector4.zero;
        /// <summary>
        /// Target local scale of the click bounce in ClickBuildAnima; fScaleTime is how long the
        /// scale-up takes and fRecoveTime how long the return to Vector3.one takes.
        /// </summary>
        private Vector3 vNextScale = new Vector3(1.01f, 1.02f, 1f);
        private float fScaleTime = 0.1f;
        private float fRecoveTime = 0.5f;
        private float fStartScale = 1f;
        private float fXMapoffset = 0.22f;
        private float fYMapoffset = 0.1f;
        private Transform buildAnimaParent;
        private NoviceGuideCtr Guidectr;
        private int nBackMusic = 1;
        private Transform maproot;
        private bool bCreateCity;
        private bool bCheckGuide;
        /// <summary>
        /// Holds the three "Center0".."Center2" image nodes that InitBuild finds; an entry stays
        /// null when that child is missing.
        /// </summary>
        private Transform[] CenterTrans;
        private AllAnimaCtr AnimaScr;
        /// <summary>
        /// Set on the first SetBuild for building type 10, so SDKMager.EnterServer is called only
        /// once for each CityManager.
        /// </summary>
        private bool bEnterGame;

        /// <summary>
        /// True once SetMapData has created the map; RefreshBuild does nothing while this is false.
        /// </summary>
        public bool IsCreateCity
        {
            get { return bCreateCity; }
        }

        public bool IsCheckGuide
        {
            set { bCheckGuide = true; }
            get { return bCheckGuide; }
        }

        /*
         * 根据音效数量设置播放数据
         */
        public void SetSoundCount(int nValue, int nValue1)
        {
            // nSoundCount is the highest scene-sound index PlaySceneSound may pick, and
            // nSoundDelay is the base gap in seconds between sounds.
            nSoundCount = nValue;
            nSoundDelay = nValue1;
        }

        public Hashtable GetBuildHash()
        {
            return BuildHash;
        }

        /// <summary>
        /// The hash must use double keys (Lua numbers), because RefreshBuildByID looks entries up
        /// by (double)id. Each value must be a Hashtable with the fields SetBuild reads: pos, id,
        /// build_status, build_type, level, cdtime, bonus and chest.
        /// </summary>
        public void SetBuildHash(Hashtable hash)
        {
            BuildHash = hash;
        }

        /// <summary>
        /// Caches the map's transforms and components under the GUI root and initialises AnimaScr.
        /// It also stores the screen centre and the off-centre focus point that MapAutoMove uses.
        /// </summary>
        private void Init()
        {
            // maproot doubles as the "already initialised" flag, so repeated calls from SetMapData
            // and ExitCity return straight away.
            if (maproot != null) return;
            maproot = Util.Get<Transform>(gamemager.GUIRoot, "Canvas");
            MoveScr = Util.Get<ScrollViewCityMap>(gamemager.GUIRoot, "Canvas/ScrollView");
            boardParent = Util.Get<Transform>(maproot, "ScrollView/Viewport/Content/Map/BoardPic");
            boardTxtParent = Util.Get<Transform>(maproot, "ScrollView/Viewport/Content/Map/BoardText");
            buildAnimaParent = Util.Get<Transform>(maproot, "ScrollView/Viewport/Content/Map/Anima/buildanima");
            CityTrans = Util.Get<Transform>(maproot, "ScrollView/Viewport/Content/Map");
            AnimaScr = Util.Get<AllAnimaCtr>(maproot, "ScrollView/Viewport/Content/Map/Anima");
            AnimaScr.Init();
            Guidectr = GameObject.FindGameObjectWithTag("GuideRoot").GetComponent<NoviceGuideCtr>();
            vCenterScreen = new Vector2(Screen.width * 0.5f, Screen.height * 0.5f);
            // Focus point at 28% of the screen width and 70% of its height; on a 1920x1080 screen
            // that is (537.6, 756). MapAutoMove brings the chosen building to this point instead
            // of to the centre.
            vCenterOffset = new Vector2(Screen.width * 0.28f, Screen.height * 0.7f);
        }

        /// <summary>
        /// Every RootData slot under the "Build" node, gathered once in InitBuild. All lookup
        /// methods below scan this array, so they need InitBuild to have run first.
        /// </summary>
        RootData[] BuildList;
        private Transform BuildRoot;

        Hashtable BuildHash;

        Hashtable BuildIndexHash;

        Hashtable BuildDataHash;

        /// <summary>
        /// Shows the city. On the first call it starts the music and ambient sound loop (first
        /// sound check after 10 s), hides the skip button, fades out the cover image and creates
        /// the map. On later calls it does this only for a non-new player: music, a sound loop that
        /// starts after 1 s, a building refresh, and the guide's "checkui" check.
        /// </summary>
        public void SetMapData(string strName, int nX, int nY, float fW, float fH)
        {
            gamemager.nMusicVolume = 100;
            Init();
            
            maproot.gameObject.SetActive(true);

            if (!bCreateCity)
            {
                gamemager.SetGameStartLog(GameStartTimeNode.Game_StartCreateCity);
                Util.CallMethod("audio", "playcitybackmusic", GetBackMusic());
                InvokeRepeating("PlaySceneSound", 10.0f, 5.0f);
                Transform skipgo = Util.Get<Transform>(gamemager.GUIRoot, "Canvas/GuiCamera/btn_skip");
                if(skipgo != null)
                {
                    skipgo.gameObject.SetActive(false);
                }

                if (gamemager.bNewPlayer)
                {
                    Util.CallMethod("panel_selflag", "InitData", true);
                }
                // The cover image fades out over 0.5 s, and its callback shows the building root
                // only after the fade. This keeps the buildings hidden until the cover is gone.
                gamemager.HideCoverImage(() =>
                {
                    if (BuildRoot != null) BuildRoot.gameObject.SetActive(true);
                    UpdateMager.HideUpDateUI();
                }, 0.5f);

                // CreateMap runs before bCreateCity is set, so nothing that checks IsCreateCity
                // during map creation sees the city as ready yet.
                CreateMap();
                bCreateCity = true;
            }
            else
            {
                if(!gamemager.bNewPlayer)
                {
                    Util.CallMethod("audio", "playcitybackmusic", GetBackMusic());
                    InvokeRepeating("PlaySceneSound", 1.0f, 5.0f);
                    RefreshBuild();
                    UpdateMager.HideUpDateUI();

                    mapManager.GuideScr.StartInvokeFun("checkui");

                    gamemager.HideCoverImage(() =>
                    {
                        if (BuildRoot != null) BuildRoot.gameObject.SetActive(true);
                        AnimaScr.PlayAnima();
                    }, 0.5f);
                }
            }
        }

        /// <summary>
        /// Builds a five-line report of Unity Profiler memory figures in MB. For example, 52428800
        /// allocated bytes / 1048576 gives 50. The shared systemInfo builder is cleared first, so
        /// any text left in it is lost.
        /// </summary>
        public string GetMemoryInfo()
        {
            float mem1 = Profiler.GetTotalAllocatedMemory() / m_KBSize;
            float mem2 = Profiler.GetTotalReservedMemory() / m_KBSize;
            float mem3 = Profiler.GetTotalUnusedReservedMemory() / m_KBSize;
            float mem4 = Profiler.GetMonoHeapSize() / m_KBSize;
            float mem5 = Profiler.GetMonoUsedSize() / m_KBSize;
            // Setting Length to 0 empties the StringBuilder and keeps its buffer for reuse.
            systemInfo.Length = 0;
            systemInfo.Append("chhh:TotalAllocatedMemory：" + mem1);
            systemInfo.Append("MB\nTotalReservedMemory：" + mem2);
            systemInfo.Append("MB\nTotalUnusedReservedMemory:" + mem3);
            systemInfo.Append("MB\nMonoHeapSize:" + mem4);
            systemInfo.Append("MB\nMonoUsedSize:" + mem5);
            return systemInfo.ToString();
        }

        private System.Text.StringBuilder systemInfo = new System.Text.StringBuilder();

        /// <summary>
        /// After a 10 second wait, appends device, GPU and OS details from SystemInfo to systemInfo
        /// and logs them locally. It then clears the builder and sends the GetMemoryInfo report to
        /// the server log.
        /// </summary>
        private IEnumerator showinfo()
        {
            yield return new WaitForSeconds(10.00f);
            systemInfo.Append("\tTitle: 当前系统基础信息：\n设备模型：" + SystemInfo.deviceModel);
            systemInfo.Append("\n设备名称：" + SystemInfo.deviceName + "\n设备类型：" + SystemInfo.deviceType);
            systemInfo.Append("\n设备唯一标识符：" + SystemInfo.deviceUniqueIdentifier);
            systemInfo.Append("\n显卡标识符：" + SystemInfo.graphicsDeviceID);
            systemInfo.Append("\n显卡设备名称：" + SystemInfo.graphicsDeviceName);
            systemInfo.Append("\n显卡厂商：" + SystemInfo.graphicsDeviceVendor);
            systemInfo.Append("\n显卡厂商ID:" + SystemInfo.graphicsDeviceVendorID);
            systemInfo.Append("\n显卡支持版本:" + SystemInfo.graphicsDeviceVersion);
            systemInfo.Append("\n显存（M）：" + SystemInfo.graphicsMemorySize);
            systemInfo.Append("\n显卡像素填充率(百万像素/秒)，-1未知填充率：" + SystemInfo.graphicsPixelFillrate);
            systemInfo.Append("\n显卡支持Shader层级：" + SystemInfo.graphicsShaderLevel);
            systemInfo.Append("\n支持最大图片尺寸：" + SystemInfo.maxTextureSize);
            systemInfo.Append("\nnpotSupport：" + SystemInfo.npotSupport);
            systemInfo.Append("\n操作系统：" + SystemInfo.operatingSystem);
            systemInfo.Append("\nCPU处理核数：" + SystemInfo.processorCount);
            systemInfo.Append("\nCPU类型：" + SystemInfo.processorType);
            systemInfo.Append("\n支持的渲染目标数量：" + SystemInfo.supportedRenderTargetCount);
            systemInfo.Append("\nsupports3DTextures：" + SystemInfo.supports3DTextures);
            systemInfo.Append("\n支持计算着色器：" + SystemInfo.supportsComputeShaders);
            systemInfo.Append("\n支持图像特效：" + SystemInfo.supportsImageEffects);
            systemInfo.Append("\nsupportsInstancing：" + SystemInfo.supportsInstancing);
            systemInfo.Append("\nsupportsRenderTextures：" + SystemInfo.supportsRenderTextures);
            systemInfo.Append("\nsupportsRenderToCubemap：" + SystemInfo.supportsRenderToCubemap);
            systemInfo.Append("\nsupportsShadows：" + SystemInfo.supportsShadows);
            systemInfo.Append("\nsupportsSparseTextures：" + SystemInfo.supportsSparseTextures);
            systemInfo.Append("\nsupportsStencil：" + SystemInfo.supportsStencil);
            systemInfo.Append("\nsupportsVertexPrograms：" + SystemInfo.supportsVertexPrograms);
            systemInfo.Append("\nsupportsVibration：" + SystemInfo.supportsVibration);
            systemInfo.Append("\n内存大小：" + SystemInfo.systemMemorySize);
            Util.Log(systemInfo, true, false, "<color=#ffffff>");
            // The builder is cleared here because GetMemoryInfo writes into the same systemInfo
            // buffer.
            systemInfo.Length = 0;
            Util.LogServer(GetMemoryInfo(), true, false, "<color=#ffffff>");
        }

        Vector3 vMovePos = Vector3.zero;
        /// <summary>
        /// Hides the map, stops all map animations, and cancels both the ambient sound loop and the
        /// guide's "checkui" repeat. It calls Init itself, so it works even if the map was never
        /// shown.
        /// </summary>
        public void ExitCity()
        {
            Init();
            maproot.gameObject.SetActive(false);
            AnimaScr.StopAnima();
            CancelInvoke("PlaySceneSound");
            mapManager.GuideScr.CancelInvokeFun("checkui");
        }

        public void StopAllAnima()
        {
            if(AnimaScr != null)
            {
                AnimaScr.StopAnima();
            }
        }

        public void StartAllAnima()
        {
            if(AnimaScr != null)
            {
                AnimaScr.PlayAnima();
            }
        }

        /// <summary>
        /// Clears the board pictures and board texts, hides the city and removes every construction
        /// animation.
        /// </summary>
        public void ReSetCity()
        {
            if(boardParent != null)
            {
                for(int i=0;i<boardParent.childCount;i++)
                {
                    Transform go = boardParent.GetChild(i);
                    if(go != null)
                    {
                        // Destroy with a 1 second delay does not detach the child at once, so
                        // childCount and the indices stay stable while this loop runs.
                        GameObject.Destroy(go.gameObject, 1.0f);
                    }
                }
            }
            if(boardTxtParent != null)
            {
                for (int i = 0; i < boardTxtParent.childCount; i++)
                {
                    Transform go = boardTxtParent.GetChild(i);
                    if (go != null)
                    {
                        GameObject.Destroy(go.gameObject, 1.0f);
                    }
                }
            }
            ExitCity();
            RemoveAllBuildAnima();
        }

        private int nframe = 0;
        private float fSoundStart = 0.0f;
        private float fTimeDelay = 0.0f;
        /// <summary>
        /// Defaults used until SetSoundCount overrides them: up to 7 different sounds, base gap 5
        /// s.
        /// </summary>
        private int nSoundCount = 7;
        private int nSoundDelay = 5;
        private int nSelPic;
        /// <summary>
        /// Invoked every 5 s, but plays a sound only once the random gap chosen after the last
        /// sound has passed.
        /// </summary>
        void PlaySceneSound()
        {
            if ((Time.time - fSoundStart) > fTimeDelay)
            {
                fSoundStart = Time.time;
                // The next gap is nSoundDelay times a random float in [1, 4]; with nSoundDelay = 5
                // that is 5 to 20 seconds.
                fTimeDelay = nSoundDelay * UnityEngine.Random.Range(1f, 4f);
                // The integer Range excludes its upper bound, so with nSoundCount = 7 this gives
                // 0..7. The 0 is mapped to 1, which makes the result 1..7 with sound 1 twice as
                // likely as each of the others. The upper clamp only matters if nSoundCount is
                // negative.
                int nMusic = UnityEngine.Random.Range(0, nSoundCount + 1);
                nMusic = nMusic == 0 ? 1 : nMusic;
                nMusic = nMusic > nSoundCount ? nSoundCount : nMusic;
                Util.CallMethod("audio", "playcityscenesound", nMusic);
            }
        }

        /// <summary>
        /// Returns the highest level among all slots holding building type nType, or 0 if no slot
        /// has that type.
        /// </summary>
        public int GetBuildLV(int nType)
        {
            int nLv = 0;
            for (int i = 0; i < BuildList.Length; i++)
            {
                if (BuildList[i].nBuildType == nType)
                {
                    nLv = BuildList[i].nLv > nLv ? BuildList[i].nLv : nLv;
                }
            }
            return nLv;
        }

        /// <summary>
        /// Linear search of BuildList by slot position; returns the first match, or null if no slot
        /// has that position.
        /// </summary>
        public RootData GetRoot(int nPos)
        {
            for (int i = 0; i < BuildList.Length; i++)
            {
                if (BuildList[i].nPos == nPos)
                {
                    return BuildList[i];
                }
            }
            return null;
        }

        /*
         * 查找指定建筑类型，查找是否可以升级到lv的建造位置
         * lv  可以建造的建筑等级
         */
        public int CanBuildLVUp(int nBuildType, int nLV)
        {
            // Returns the first slot of this type whose level is exactly nLV - 1, which is a slot
            // that could be upgraded to nLV; returns -1 if there is none.
            for (int i = 0; i < BuildList.Length; i++)
            {
                if (BuildList[i].nBuildType == nBuildType && BuildList[i].nLv == (nLV - 1))
                {
                    return BuildList[i].nPos;
                }
            }
            return -1;
        }

        /// <summary>
        /// Returns the position of the first slot of this type whose build status is 1, or -1 if
        /// there is none.
        /// </summary>
        public int IsExitBuild(int nBuildType)
        {
            for (int i = 0; i < BuildList.Length; i++)
            {
                if (BuildList[i].nBuildType == nBuildType && BuildList[i].nBuildStatus == 1)
                {
                    return BuildList[i].nPos;
                }
            }
            return -1;
        }

        /// <summary>
        /// True only when the slot exists and its nBuildID is 0; an unknown position returns false.
        /// </summary>
        public bool IsPosEmpty(int nPos)
        {
            for (int i = 0; i < BuildList.Length; i++)
            {
                if (BuildList[i].nPos == nPos)
                {
                    return BuildList[i].nBuildID == 0 ? true : false;
                }
            }
            return false;
        }


        /// <summary>
        /// Runs once. It collects the building slots, and sets up the three centre images, which
        /// stay hidden until their sprite has loaded.
        /// </summary>
        private void InitBuild()
        {

            if (BuildRoot == null)
            {
                BuildRoot = Util.Get<Transform>(CityTrans, "Build");
                BuildRoot.gameObject.SetActive(true);

                BuildList = BuildRoot.GetComponentsInChildren<RootData>();
                // "Center" is looked up as a sibling of the "Build" node, under the same parent.
                Transform centerRoot = BuildRoot.parent.FindChild("Center");

                CenterTrans = new Transform[3];
                string bundleName = "build";
                for (int i = 0; i < 3; i++)
                {
                    Transform child = centerRoot.FindChild(("Center" + i));
                    CenterTrans[i] = child;
                    if (CenterTrans[i] == null)
                        continue;
                    Image uipic = CenterTrans[i].GetComponent<Image>();
                    // The image is deactivated before the asynchronous load, and the load callback
                    // enables it again. This way the image never shows without its sprite.
                    CenterTrans[i].gameObject.SetActive(false);
                    imagemager.LoadImage2(bundleName, "build_30_1", uipic, (objarray) => {
                        uipic.enabled = true;
                        child.gameObject.SetActive(true);
                    });
                }

                RefreshBuild();
            }
        }

        /// <summary>
        /// Reapplies one building entry by id; ids not present in BuildHash are ignored.
        /// </summary>
        public void RefreshBuildByID(int nID)
        {
            if(BuildHash == null)
            {
                Util.Log("BuildHash is null!!!");
                return;
            }
            // The key is cast to double because the Lua side stores numeric keys as doubles; an
            // int key would not match.
            if (BuildHash.ContainsKey((double)nID))
            {
                Hashtable childhash = (Hashtable)BuildHash[(double)nID];

                SetBuild(childhash);
            }
        }

        /*
         * 添加建筑建造动画
         */
        public void AddBuildAnima(int nPos)
        {
            // Starts or restarts the construction animation at a slot and shows its "up" and
            // "down" markers. The slot must exist both in BuildList and as a child named by its
            // position under "Build".
            RootData root = GetRoot(nPos);
            if (root == null)
            {
                Util.Log("root" + nPos + " Is Null!!");
                return;
            }
            citybuildanima = CityTrans.FindChild("Build").gameObject;
            build_root = citybuildanima.transform.FindChild(nPos.ToString()).gameObject;
            up = build_root.transform.FindChild("up").gameObject;
            down = build_root.transform.FindChild("down").gameObject;
            // An existing animation object for this slot is reused rather than replaced, so
            // BuildAnima keeps at most one object for each position.
            if (BuildAnima.ContainsKey(nPos))
            {
                AnimaScr.AddBuildAnima(BuildAnima[nPos], root.transform.position);
            }
            else
            {
                BuildAnima.Add(nPos, AnimaScr.AddBuildAnima(root.transform.position));
            }
            up.SetActive(true);
            down.SetActive(true);
            Util.CallMethod("audio", "playsound", "click_bulid");
        }

        /// <summary>
        /// Clears every construction animation without the show effect (bShow false).
        /// </summary>
        public void RemoveAllBuildAnima()
        {
            // The keys are copied first because RemoveBuildAnima removes entries from BuildAnima,
            // and changing a Dictionary while enumerating it throws.
            List<int> lstPos = new List<int>();
            foreach (KeyValuePair<int, GameObject> item in BuildAnima)
            {
                lstPos.Add(item.Key);
            }
            for (int i = 0; i < lstPos.Count; i++)
            {
                RemoveBuildAnima(lstPos[i], false);
            }
        }

        /// <summary>
        /// Stops, hides and destroys the animation at a slot after 1 s, drops it from BuildAnima,
        /// and hides the slot's up/down markers. Positions without an animation are ignored.
        /// </summary>
        public void RemoveBuildAnima(int nPos, bool bShow = true)
        {
            if (BuildAnima.ContainsKey(nPos))
            {
                RootData root = GetRoot(nPos);
                if (root == null)
                {
                    Util.Log("root" + nPos + " Is Null!!");
                    return;
                }
                AnimaScr.RemoveAnima(BuildAnima[nPos], bShow);
                BuildAnima[nPos].SetActive(false);
                GameObject.Destroy(BuildAnima[nPos], 1.0f);
                BuildAnima[nPos] = null;
                BuildAnima.Remove(nPos);
                Transform posRoot = CityTrans.FindChild("Build").FindChild(nPos.ToString());
                posRoot.FindChild("up").gameObject.SetActive(false);
                posRoot.FindChild("down").gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Copies one server entry into its RootData slot, then updates the visuals. It sets the
        /// animation state, resizes the building, loads its sprites and makes sure the slot has its
        /// two board objects. Entries whose pos has no slot are logged and skipped.
        /// </summary>
        private void SetBuild(Hashtable childhash)
        {
            int nPos = Convert.ToInt32(childhash["pos"]);
            RootData root = GetRoot(nPos);
            if (root == null)
            {
                Util.Log("root" + nPos + " Is Null!!");
                return;
            }
            // Convert.ToUInt16 throws OverflowException for negative values or values above 65535.
            root.nBuildID = System.Convert.ToUInt16(childhash["id"]);
            root.nBuildStatus = System.Convert.ToUInt16(childhash["build_status"]);
            // Status 1 removes the construction animation and closes the repair click; status 3
            // adds the animation. Any other status leaves the animation state unchanged.
            switch (root.nBuildStatus)
            {
                case 1:
                    RemoveBuildAnima(nPos);
                    Util.CallMethod("panel_cityeffect", "CloseRepairClick");
                    break;
                case 3:
                    AddBuildAnima(nPos);
                    break;
                default:
                    break;
            }
            root.nBuildType = System.Convert.ToUInt16(childhash["build_type"]);

            root.nLv = System.Convert.ToUInt16(childhash["level"]);

            // Building type 10 drives the account-level calls: its level is reported through
            // SDKMager.SetLV on every update. Above level 9 the guide's "checkui" repeat is
            // cancelled and the guide game is switched off.
            if(root.nBuildType ==10)
            {
                if (!bEnterGame)
                {
                    bEnterGame = true;
                    SDKMager.EnterServer();
                }
                SDKMager.SetLV(root.nLv);
                if(root.nLv > 9)
                {
                    mapManager.GuideScr.CancelInvokeFun("checkui");
                    mapManager.GuideScr.SetValueToGuideGame(false, false);
                }
            }

            root.CdTime = System.Convert.ToInt64(childhash["cdtime"]);
            root.bonus = System.Convert.ToByte(childhash["bonus"]);
            root.chest = System.Convert.ToByte(childhash["chest"]);
            // The size-table key is type * 100 + level; for example, type 5 at level 3 gives 503.
            int nIndex = root.nBuildType * 100 + root.nLv;
            object[] result = Util.CallGlobalMethod("getbuildSize", nIndex.ToString(), 28, 29);
            float fsizeX = 0f, fsizeY = 0f;
            // The size is applied only when the Lua call returns exactly two strings that parse to
            // positive numbers; otherwise the rects keep their current size.
            if (result.Length == 2)
            {
                float.TryParse((string)result[0], out fsizeX);
                float.TryParse((string)result[1], out fsizeY);
            }
            if (fsizeX > 0 && fsizeY > 0)
            {
                for (int i = 0; i < root.DataList.Count; i++)
                {
                    root.DataList[i].BuildRect.sizeDelta = new Vector2(fsizeX, fsizeY);
                }
            }
            
            int nLv = root.nLv;
            nLv = nLv < 1 ? 1 : nLv;
            // The sprite name depends only on the building type; for type 5 it is "build_5_1".
            string str = "build_" + root.nBuildType + "_1";

            if(root.nBuildType == 8)
            {
                int nRand = UnityEngine.Random.Range(0,2);
                switch(nRand)
                {
                    case 0:
                        str += "_1";
                        break;
                    case 1:
                        str += "_1";
                        break;
                    default:
                        str += "_1";
                        break;

                }
            }

            string strBuildAb = "build";

            // The first picture is loaded first; only after its callback are the remaining
            // DataList pictures loaded and their rects reactivated. This requires DataList to have
            // at least one element.
            imagemager.LoadImage2(strBuildAb, str, root.DataList[0].BuildPic, (objarray) => {
                root.DataList[0].BuildPic.gameObject.SetActive(true);

                for (int i = 1; i < root.DataList.Count; i++)
                {
                    str = "build_" + root.nBuildType + "_1";
                    if (root.nBuildType == 8)
                    {
                        int nRand = UnityEngine.Random.Range(0, 2);
                        switch (nRand)
                        {
                            case 0:
                                str += "_1";
                                break;
                            case 1:
                                str += "_1";
                                break;
                            default:
                                str += "_1";
                                break;
                        }
                    }
                    imagemager.LoadImage2(strBuildAb, str, root.DataList[i].BuildPic);
                    root.DataList[i].BuildRect.gameObject.SetActive(true);
                }
            });

            // A board is created only when no child named after this position exists under
            // boardTxtParent; the name set below marks the slot as done.
            if (!boardTxtParent.FindChild(root.nPos.ToString()))
            {
                Panelmager.LoadCityBuildBoard("buildboard_pic", (GameObject obj) =>
                {

                    if (obj != null)
                    {
                        // Parenting to the slot first makes (0, 136, 0) a point just above the
                        // building. SetParent keeps world position by default, so moving the board
                        // to boardParent keeps it at that spot.
                        obj.transform.SetParent(root.transform);
                        Vector3 v3Temp = new Vector3(0, 136, 0);
                        obj.transform.localPosition = v3Temp;
                        obj.transform.SetParent(boardParent);
                        obj.transform.localScale = Vector3.one;
                        obj.name = root.nPos.ToString();
                    }
                });
                Panelmager.LoadCityBuildBoard("buildboard_text", (GameObject obj) =>
                {

                    if (obj != null)
                    {
                        obj.transform.SetParent(root.transform);
                        Vector3 v3Temp = new Vector3(0, 136, 0);
                        obj.transform.localPosition = v3Temp;
                        obj.transform.SetParent(boardTxtParent);
                        obj.transform.localScale = Vector3.one;
                        obj.name = root.nPos.ToString();
                    }
                    // setBuildboard is called only after the text board exists, so the Lua side
                    // can fill it in.
                    Util.CallGlobalMethod("setBuildboard", root.nPos);
                });
            }
            else
            {
                Util.CallGlobalMethod("setBuildboard", root.nPos);
            }
            // A slot may also have its own node under the building animation parent, named by its
            // position; it is reactivated if it was hidden.
            Transform animaroot = buildAnimaParent.FindChild(root.nPos.ToString());
            if (animaroot != null)
            {
                if (animaroot.gameObject.activeSelf == false)
                {
                    animaroot.gameObject.SetActive(true);
                }
            }
        }

        /*
         * 刷新建筑物
         */
        public void RefreshBuild()
        {
            // Does nothing until the map has been created, building data has been set and
            // InitBuild has found the "Build" root.
            if (!bCreateCity) return;
            if (BuildHash == null)
            {
                Util.Log("BuildHash is null!!!");
                return;
            }
            if (BuildRoot == null) return;
            BuildRoot.gameObject.SetActive(true);
            // The running coroutine is stopped by name before restarting, so two passes never
            // write to the slots at the same time. This only works because the coroutine is
            // started by its string name.
            StopCoroutine("CreateAllBuild");

            //释放之前数据，类中含有RawImage，View界面使用，要将其隐藏
            for (int i = 0; i < BuildList.Length; i++)
            {
                for (int j = 0; j < BuildList[i].DataList.Count; j++)
                {
                    BuildList[i].DataList[j].BuildRect.gameObject.SetActive(false);
                }
            }
            // Every building rect is hidden before the pass starts; SetBuild shows each one again
            // once its sprite has loaded.
            StartCoroutine("CreateAllBuild");
        }

        /// <summary>
        /// Applies BuildHash one entry per frame to spread the sprite and board loading across
        /// frames.
        /// </summary>
        IEnumerator CreateAllBuild()
        {
            // Yielding any value other than the special Unity yield instructions waits one frame;
            // the numbers 1 and 4 have no timing effect.
            yield return 1;
            foreach (DictionaryEntry item in BuildHash)
            {
                nSelPic = nSelPic > 3 ? 1 : nSelPic;
                Hashtable childhash = (Hashtable)item.Value;
                SetBuild(childhash);
                yield return 4;
            }
        }

        /// <summary>
        /// Prepares the building slots, logs that loading is complete, sets game state 9 and starts
        /// the map animations.
        /// </summary>
        private void CreateMap()
        {
            InitBuild();
            gamemager.SetGameLoadEndLog(GameStartTimeNode.Game_AllLoadOk);

            gamemager.SetCurGameState(9);
            AnimaScr.PlayAnima();
        }

        //界面关系比较复杂，建筑物中会处理多界面响应，如果使用了gamemager.AnimationFunction，也会出现数据刷新不及时的情况，导致点击建筑物多次触发，故此处添加判断强制控制延时
        private float fBuildCallTime = 0.0f;
        /// <summary>
        /// Handles a building click. The 0.4 s gate drops repeat clicks: a click at 10.0 s is
        /// handled, one at 10.3 s is ignored and one at 10.5 s is handled.
        /// </summary>
        public void BuildCallBack(GameObject obj)
        {
            if ((Time.time - fBuildCallTime) < 0.4f) return;
            fBuildCallTime = Time.time;
            Transform hidGo = obj.transform.FindChild("Image0");
            // The bounce plays only when the building's "Image0" child is active; the buildview
            // and effect calls happen either way.
            if (hidGo.gameObject.activeSelf)
            {
                ClickBuildAnima(obj);
            }
            Util.CallMethod("buildview", "ClickBuild", obj);
            Util.CallGlobalMethod("build_click_effects", obj.name);
        }

        //显示建筑物
        public void ViewBuild(int nType, int nSel)
        {
            RootData rootsel = null;
            // A type of 0 or less hides every picture of slot nSel instead of previewing a
            // building.
            if (nType <= 0)
            {
                rootsel = GetRoot(nSel);
                if (rootsel == null) return;
                for (int n = 0; n < rootsel.DataList.Count; n++)
                {
                    rootsel.DataList[n].BuildRect.gameObject.SetActive(false);
                }
                rootsel = null;
                return;
            }
            rootsel = GetRoot(nSel);
            if (rootsel == null) return;
            int nDataID = 0; ;

            // The preview always uses level 1, so type 7 gives size key 701 and sprite
            // "build_7_1".
            nDataID = nType * 100 + 1;
            string strBulidID = nDataID.ToString();
            object[] result = Util.CallGlobalMethod("getbuildSize", strBulidID, 28, 29);
            float fsizeX = 0f, fsizeY = 0f;
            if (result.Length == 2)
            {
                float.TryParse((string)result[0], out fsizeX);
                float.TryParse((string)result[1], out fsizeY);
            }
            if (fsizeX > 0 && fsizeY > 0)
            {
                for (int i = 0; i < rootsel.DataList.Count; i++)
                {
                    rootsel.DataList[i].BuildRect.sizeDelta = new Vector2(fsizeX, fsizeY);
                }
            }

            string str = "build_" + nType + "_1";
            if(nType == 8)
            {
                str += "_1";
            }

            string strBuildAb = "build";

            imagemager.LoadImage2(strBuildAb, str, rootsel.DataList[0].BuildPic, (objarray) => {
                rootsel.DataList[0].BuildPic.gameObject.SetActive(true);

                for (int i = 1; i < rootsel.DataList.Count; i++)
                {
                    imagemager.LoadImage2(strBuildAb, str, rootsel.DataList[i].BuildPic);
                    rootsel.DataList[i].BuildRect.gameObject.SetActive(true);
                }
            });
        }

        /// <summary>
        /// Plays a short bounce: the object scales to vNextScale over fScaleTime, then a second
        /// tween that starts after fScaleTime returns it to Vector3.one over fRecoveTime.
        /// </summary>
        public void ClickBuildAnima(GameObject obj)
        {
            iTween.ScaleTo(obj, iTween.Hash("scale", vNextScale, "time", fScaleTime, "islocal", true));
            iTween.ScaleTo(obj, iTween.Hash("scale", Vector3.one, "time", fRecoveTime, "islocal", true, "delay", fScaleTime));
        }

        /// <summary>
        /// Scrolls the map over 1 s so that vPos lands on the screen centre.
        /// </summary>
        public void SetAutoMove(Vector3 vPos, float fValue = 4.0f)
        {
            
                // The +2048 / -1024 shift is used by every map move in this class (MoveToPos,
                // MapAutoMove, MapAutoBack, ResumeScale); change them all together.
                vPos.x += 2048;
                vPos.y -= 1024;
                MoveScr.MoveTileToScreenPoint(vCenterScreen, vPos, 1.0f);
            
        }

        /// <summary>
        /// Centres the map on slot nPos and, after the move time, has the novice guide highlight
        /// it. Returns false when the slot is unknown.
        /// </summary>
        public bool MoveToBuild(int nPos, float fMoveTime = 0.2f)
        {
            RootData root = GetRoot(nPos);
            if (root == null) return false;
            MoveToPos(root.gameObject, fMoveTime);
            StartCoroutine(DelayToGuideBuild(root.gameObject, fMoveTime));
            return true;
        }

        public void clicksoidler()
        {
            Util.CallGlobalMethod("showbarrackinfo");
        }

        /// <summary>
        /// The object's name is parsed as the slot position; a name that is not a number sends
        /// position 0.
        /// </summary>
        public void clickHarvestIcon(GameObject obj)
        {
            if (obj != null)
            {
                int buildpos = 0;
                int.TryParse(obj.name, out buildpos);
                Util.CallGlobalMethod("harvest_res", buildpos);
            }
        }

        /// <summary>
        /// Sends the repair effect id with the current server time. The id is the name of the first
        /// child under the repair node.
        /// </summary>
        public void clickrepair()
        {
            GameManager manager = AppFacade.Instance.GetManager<GameManager>("GameManager");
            long nowtime = manager.GetCurServerTime();
            Repair = Util.Get<Transform>(CityTrans, "panel_cityeffect/open/repair").gameObject;
            // With no children, repairname keeps the value it had before; if it was never set,
            // TryParse fails and the id sent is 0.
            if (Repair.transform.childCount > 0)
            {
                repairname = Repair.transform.GetChild(0).name;
            }
            int effectID;
            int.TryParse(repairname, out effectID);
            Util.CallGlobalMethod("click_build_ef", effectID, nowtime);
        }

        public void clickboxef()
        {
            Debug.Log("调用宝箱啊+++++++++++++++++++++");

            Util.CallGlobalMethod("click_build_box");
        }
        /// <summary>
        /// Starts the collect-item animation at the current mouse position.
        /// </summary>
        public void clickitem(GameObject obj)
        {
            Util.CallMethod("ui_anima", "showcollectitemanima", obj, gamemager.GetMousePos());
        }

        /// <summary>
        /// Simulates a building click after fDelay seconds for the novice guide; the guide step is
        /// triggered 1 s later.
        /// </summary>
        public void GuideToClickBuild(GameObject obj, float fDelay = 0.2f)
        {
            StartCoroutine(ClickBuildDelay(obj, fDelay));
        }

        IEnumerator DelayToGuideBuild(GameObject obj, float fdelay)
        {
            yield return new WaitForSeconds(fdelay);
            Guidectr.ShowBuild(obj);
        }

        IEnumerator ClickBuildDelay(GameObject obj, float fDelay = 0.2f)
        {
            yield return new WaitForSeconds(fDelay);

            BuildCallBack(obj);

            // The extra second gives the click's UI time to respond before the guide moves on.
            yield return new WaitForSeconds(1.0f);

            Util.CallMethod("noviceguide", "ActGuide");
        }

        /// <summary>
        /// Resets the zoom to 1 around the screen centre, then scrolls so the object's position
        /// lands on the screen centre.
        /// </summary>
        public void MoveToPos(GameObject obj, float fTime = 0.2f)
        {
            vMovePos = obj.transform.localPosition;
            vMovePos.x += 2048;
            vMovePos.y -= 1024;
            MoveScr.HandleScale(1f, vCenterScreen);
            MoveScr.MoveTileToScreenPoint(vCenterScreen, vMovePos, fTime);
        }
        Vector3 vCenterPos;
        Vector3 vCenterOffsetPos;
        float fMapoffset = 256.0f;
        /// <summary>
        /// Zooms to 1.2 and scrolls so the building appears at the vCenterOffset focus point
        /// instead of the screen centre. ResumeScale undoes this.
        /// </summary>
        public void MapAutoMove(GameObject obj)
        {
            // The current zoom is stored so ResumeScale can restore it; if ResumeScale runs
            // without MapAutoMove before it, fStartScale keeps its value from construction or the
            // last MapAutoMove.
            fStartScale = MoveScr.content.localScale.x;
            vMovePos = obj.transform.localPosition;
            vMovePos.x += 2048;
            vMovePos.y -= 1024;

            MoveScr.HandleScale(1.2f, vCenterScreen);
            // The screen-to-tile conversions run after zooming to 1.2, so both points are measured
            // at the new scale.
            vCenterPos = MoveScr.ConvertScreenToTilePoint(vCenterScreen);
            vCenterOffsetPos = MoveScr.ConvertScreenToTilePoint(vCenterOffset);
            // Adding the difference between the centre and the focus point shifts the target. When
            // the tile point lands on the screen centre, the building sits at the focus point.
            vMovePos = vCenterPos + vMovePos - vCenterOffsetPos;
            // Turned off while zoomed in and restored in ResumeScale.
            MoveScr.bCheckOut = false;
            MoveScr.MoveTileToScreenPoint(vCenterScreen, vMovePos, 0.3f, 1.2f);
        }

        /// <summary>
        /// Scrolls back to centre the object over 1 s without changing the zoom.
        /// </summary>
        public void MapAutoBack(GameObject obj)
        {
            vMovePos = obj.transform.localPosition;
            vMovePos.x += 2048;
            vMovePos.y -= 1024;
            MoveScr.MoveTileToScreenPoint(vCenterScreen, vMovePos, 1.0f);
        }

        /// <summary>
        /// Re-enables bCheckOut and scrolls the object back to the centre while returning to the
        /// zoom saved by MapAutoMove; a null object is ignored.
        /// </summary>
        public void ResumeScale(GameObject obj)
        {
            if (obj == null) return;
            vMovePos = obj.transform.localPosition;
            vMovePos.x += 2048;
            vMovePos.y -= 1024;

            MoveScr.bCheckOut = true;
            MoveScr.MoveTileToScreenPoint(vCenterScreen, vMovePos, 0.3f, fStartScale);
        }

        public void SetMusicCount(int nCount)
        {
            nBackMusic = nCount;
            nBackMusic = 1;
        }

        public int GetBackMusic()
        {
            int nMusic = UnityEngine.Random.Range(0, nBackMusic);
            nMusic = nMusic == 0 ? 1 : nMusic;
            return 1;
        }

        /// <summary>
        /// Hides every building slot at once by deactivating the "Build" root.
        /// </summary>
        public void HideBuild()
        {
            if (BuildRoot != null)
            {
                BuildRoot.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Destroys the guide object, sets game state 9, then unloads unused assets one second
        /// later, so the destroyed guide's assets can be freed.
        /// </summary>
        IEnumerator DestroyGuide(GameObject obj)
        {
            GameObject.Destroy(obj);
            gamemager.SetCurGameState(9);
            yield return new WaitForSeconds(1f);
            Resources.UnloadUnusedAssets();
        }

        /// <summary>
        /// Returns from the novice guide to the normal city: it shows the window, bottom and
        /// building roots and, unless IsCheckGuide was set, the notice panel. It resumes
        /// animations, refreshes buildings, logs the end of the guide animation, restarts the music
        /// and then destroys the guide object.
        /// </summary>
        public void ReStart(GameObject GuideObj)
        {
            //显示界面元素
            gamemager.WindowRoot.gameObject.SetActive(true);
            gamemager.BottomRoot.gameObject.SetActive(true);
            if (BuildRoot != null) BuildRoot.gameObject.SetActive(true);
            // IsCheckGuide can only be set to true, so once it has been set, ReStart no longer
            // opens the notice panel.
            if(!bCheckGuide)
            {
                Util.CallMethod("panel_gonggao", "InitData");
            }
            //新手的动画在这里继续播放
            AnimaScr.PlayAnima();
            RefreshBuild();
            Logmager.AddDataToList("NewBieAnimaEnd", string.Empty, "NewBie");

            Util.CallMethod("audio", "playcitybackmusic", GetBackMusic());

            //销毁新手引导预制
            StartCoroutine(DestroyGuide(GuideObj));
        }

        /// <summary>
        /// Finds the Image at strPath under trans, loads sprite strName from bundle strab into it,
        /// and invokes call when the load completes; call must not be null.
        /// </summary>
        public void LoadImage(string strab, string strName,string strPath,Transform trans, System.Action call)
        {
            Image img = Util.Get<UnityEngine.UI.Image>(trans, strPath);
            imagemager.LoadImage2(strab,strName,img,(objarray)=> {
                call();
            });
        }
    }
}
