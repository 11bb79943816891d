/*
 * Stores game asset bundles and version text as blobs in one SQLite table and runs every database
 * command through a single coroutine, one at a time. Callers pass get, update, delete, open and
 * close commands to SetDBCtr, which lower-cases the key, builds the SQL and enqueues the command.
 * ProcessDBOrder drains that queue against one shared handle, and while a key is in flight it
 * parks further gets of the same key instead of reading again. Finished commands go to a
 * result queue that ProcessDBResultData, polled from Awake, pops one at a time to load bundles
 * into the cache and fire callbacks for the first request and any parked ones. On Android the
 * bundled database is first copied out of streaming assets into persistent storage, then opened,
 * and only then is the game started.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Runtime.InteropServices;
using SQLiteExtension;
using UnityEngine;

// 数据库控制器
namespace LuaFramework
{
    /// <summary>
    /// The queues, running-key list and bundle cache below are shared between the command coroutine
    /// and the polled result handler, both of which Unity runs on the main thread between frames.
    /// </summary>
    public class DBManager : Manager
    {
        public static bool bShowFps = true;
        public static string strTempLog = string.Empty;
        private static Action<DBCtrData> kr;

        // DB文件名
        private const string DBFileName = "DataFile.db";

        /// <summary>
        /// Streaming-assets path of the bundled database, set by LoadFormWWWForAndroid and reused
        /// by CreateDBFile.
        /// </summary>
        string strPath = string.Empty;
        string strFolderPath = string.Empty;

        // SqLite 
        SQLiteDB DB = null;
        /// <summary>
        /// The one handle every query runs through; while it is null, ProcessDBOrder acts only on
        /// open commands and dequeues all others without producing a result.
        /// </summary>
        SQLiteExt.Handle DBHandle = null;

        float fFps;

        /// <summary>
        /// Loaded bundles keyed by the lower-cased key; after RemoveBundleData a key can stay here
        /// with a null value, and ContainsKey still reports it.
        /// </summary>
        Dictionary<string, AssetBundle> BundleList = new Dictionary<string, AssetBundle>();
        
        GUIStyle titleStyle2 = new GUIStyle();

        public DBManager()
        {
        }

        /// <summary>
        /// Each poll handles at most one result, so at 0.1 s intervals no more than ten results are
        /// delivered per second.
        /// </summary>
        void Awake()
        {
            titleStyle2.normal.textColor = Color.green;
            titleStyle2.fontSize = 50;

            InvokeRepeating("ProcessDBResultData", 0, 0.1f);
        }

        /// <summary>
        /// Appends "name":"value" and then a comma unless bEnd is set; the value is written
        /// verbatim, without escaping.
        /// </summary>
        private void FormatStringToJson(string name, string strValue, ref StringBuilder strBuild, bool bEnd = false)
        {
            strBuild.Append("\"");
            strBuild.Append(name);
            strBuild.Append("\":");
            strBuild.Append("\"");
            strBuild.Append(strValue);
            strBuild.Append("\"");
            if (!bEnd)
                strBuild.Append(",");
        }

        /// <summary>
        /// Same as FormatStringToJson but without quotes around the value, so strValue must already
        /// be a JSON number literal.
        /// </summary>
        private void FormatNumToJson(string name, string strValue, ref StringBuilder strBuild, bool bEnd = false)
        {
            strBuild.Append("\"");
            strBuild.Append(name);
            strBuild.Append("\":");
            strBuild.Append(strValue);
            if (!bEnd)
                strBuild.Append(",");
        }

        /// <summary>
        /// Builds the version JSON by hand and queues it as an update under a fixed key, with
        /// decompression off so it is stored as raw bytes and never loaded as a bundle.
        /// </summary>
        public void SaveVerSion(Hashtable hash)
        {
            if (hash == null)
                return;

            int nver = 0;
            StringBuilder strBuild = new StringBuilder();
            strBuild.Append("{");
            FormatStringToJson("gameversion", Convert.ToString(hash["gameversion"]), ref strBuild);
            // fileversion defaults to 1 when the table has no such key; a present value must
            // convert to an int or Convert throws.
            nver = 1;
            if (hash.ContainsKey("fileversion"))
            {
                nver = Convert.ToInt32(hash["fileversion"]);
            }
            FormatNumToJson("fileversion", nver.ToString(), ref strBuild, !hash.ContainsKey("abversion"));

            // Example: gameversion "1.2", no fileversion, abversion {a:3} gives
            // {"gameversion":"1.2","fileversion":1,"abversion":{"a":3}}.
            if(hash.ContainsKey("abversion"))
            {
                strBuild.Append("\"abversion\":{");

                int Index = 1;
                // abversion must hold a Hashtable; any other type throws InvalidCastException
                // here.
                Hashtable hash_Data = (Hashtable)hash["abversion"];
                foreach (DictionaryEntry v in hash_Data)
                {
                    string strKey = Convert.ToString(v.Key);
                    nver = Convert.ToInt32(v.Value);
                    // Index counts from 1, so only the entry where Index equals Count gets bEnd;
                    // with two entries the comma follows the first only.
                    FormatNumToJson(strKey, nver.ToString(), ref strBuild, Index == hash_Data.Count);
                    Index += 1;
                }

                // Closes both the abversion object and the outer object.
                strBuild.Append("}}");
            }
            else
            {
                strBuild.Append("}"); 
            }

            // 存储版本文件
            byte[] byteData = System.Text.Encoding.UTF8.GetBytes(strBuild.ToString());
            SetDBCtr(DBCtrlType.Type_Updata, "uy_local_version", byteData, null, null, false);
        }

        /// <summary>
        /// Parses a line-based text format: line one is label:fileversion, line two (remote lists
        /// only) is label:groups, and every later non-empty line is name,version. Example
        /// "v:5\ng:a,b;c\nx,2" with bIsLocal false gives nFileVerSion 5, FileGroup [[a,b],[c]] and
        /// FileVersion {x:2}.
        /// </summary>
        public static VersionData ParseByteToVerSion(string strData, bool bIsLocal = false)
        {
            if (strData == string.Empty)
                return null;

            VersionData VData = new VersionData();
            VData.FileVersion = new Dictionary<string, int>();
            string[] d = null;
            int index = 0;
            int nnn = 0;
            string[] data = strData.Split('\n');
            if (data.Length == 0)
                return null;

            d = data[index++].Split(':');
            // Stays 1 when the first line has no colon; when there is one, TryParse overwrites it,
            // with 0 for a non-number such as "v:abc".
            VData.nFileVerSion = 1;
            if (d.Length > 1)
            {
                int.TryParse(d[1], out VData.nFileVerSion);
            }

            // Local lists carry no group line, so for them the name,version lines start at the
            // second line.
            if (!bIsLocal)
            { 
                d = data[index++].Split(':');
                VData.FileGroup = new List<List<string>>();
                if (d.Length > 1)
                {
                    // Groups are split by semicolons and members by commas; empty segments are
                    // skipped, so trailing separators add no empty group or name.
                    d = d[1].Split(';');
                    for (int i = 0; i < d.Length; ++i)
                    {
                        if (d[i] == string.Empty)
                            continue;

                        // uie_images--extend -3911,uie_images -425 -2438
                        var strFileGroup = d[i].Split(',');
                        List<string> strTempGroup = new List<string>();
                        for (int j = 0; j < strFileGroup.Length; ++j)
                        {
                            if (strFileGroup[j] == string.Empty)
                                continue;

                            strTempGroup.Add(strFileGroup[j]);
                        } 

                        VData.FileGroup.Add(strTempGroup);
                    }
                }
            }

            // Each remaining line needs a comma, or d[1] throws IndexOutOfRangeException, and a
            // repeated name makes Dictionary.Add throw ArgumentException.
            for (; index < data.Length; ++index)
            {
                if (data[index] == string.Empty)
                    continue;

                d = data[index].Split(',');
                nnn = 0;
                // A version that is not a number is stored as 0.
                int.TryParse(d[1], out nnn);
                VData.FileVersion.Add(d[0], nnn);
            } 

            return VData;
        }

        /// <summary>
        /// Copies exactly Marshal.SizeOf(DestType) bytes into unmanaged memory and marshals a
        /// struct from them; data shorter than that size makes Marshal.Copy throw.
        /// </summary>
        public object SetByteToStruct(byte[] data, Type DestType)
        {
            if (data == null)
                return null;

            // 通过destType获取要转换类型的大小，得到一个指向该类型(结构体类型)的指针
            int size = Marshal.SizeOf(DestType);
            IntPtr destPoint = Marshal.AllocHGlobal(size);

            try
            {
                // 将byte[] 拷贝到指定的内存空间
                Marshal.Copy(data, 0, destPoint, size);

                // 再将 内存空间给转换则为struct 结构体类型
                return Marshal.PtrToStructure(destPoint, DestType);
            }
            finally
            {
                // Runs in finally, so the unmanaged block is freed even when copying or
                // marshalling throws.
                Marshal.FreeHGlobal(destPoint);
            }
        }

        /// <summary>
        /// Queues an open with an empty key, only when the database exists under streaming assets;
        /// its callback ignores the result.
        /// </summary>
        public void InitDataByEdit()
        {
            string strDBPath = Application.streamingAssetsPath + "/" + "DataFolder/DataFile.db";

            if (!System.IO.File.Exists(strDBPath))
            { 
                return;
            }

            SetDBCtr(DBCtrlType.Type_Open, string.Empty, null, (DBCtrData data) => 
            { 
            }, null, false);
        }

        /// <summary>
        /// Reads the bundled database through WWW because on Android streaming assets sit inside
        /// the package and plain file APIs cannot open them; the bytes are then written to
        /// persistent storage and opened from there.
        /// </summary>
        public IEnumerator LoadFormWWWForAndroid()
        {
            strPath = Application.streamingAssetsPath + "/" + "DataFolder/" + DBFileName;
            Util.Log("LoadFormWWWForAndroid path=" + strPath);

            // The existence check only logs; the copy is attempted either way.
            if (System.IO.File.Exists(strPath))
            {
                Util.Log("文件存在！");
            }
            else
            {
                Util.Log("文件不存在！");
            }

            Util.Log("开始转移DB !" + strPath);
            WWW www = new WWW(strPath);
            yield return www;

            // A failed request is logged and reported as an analytics event.
            if (null != www.error)
            {
                Util.Log(www.error);
                Util.Log("转移DB 失败!" + strPath);

                Logmager.AddTalkingDataGAEvent("MoveDBFail");
            }

            if (www.isDone)
            {
                Util.Log("转移DB 成功!" + strPath);
                string strNewPath = Application.persistentDataPath + "/" + DBFileName;

                // DB文件存在就先删除
                if (System.IO.File.Exists(strNewPath))
                {
                    System.IO.File.Delete(strNewPath);
                }

                Util.Log("转移DB 到 "+strNewPath);
                // FileMode.Create creates the file, or truncates it if it still exists, before the
                // whole downloaded byte array is written.
                using (System.IO.FileStream DestF = new System.IO.FileStream(strNewPath, System.IO.FileMode.Create, System.IO.FileAccess.Write))
                {
                    Util.Log("本地DB创建成功,DB 长度 "+ www.bytes.Length);
                    DestF.Write(www.bytes, 0, www.bytes.Length);
                    DestF.Close();
                    DestF.Dispose();
                    www.Dispose();

                    // Progress is set to 40 of 100 before the open is queued and to 45 in the
                    // failure callback.
                    UpdateMager.RefreshProcess(40, 100);
                    // SetDBCtr clears any pending commands and starts ProcessDBOrder; the callback
                    // handles only failure, showing a restart message.
                    SetDBCtr(DBCtrlType.Type_Open, strNewPath, null, (DBCtrData data) => 
                    {
                        if (data == null || data.bSucces == false)
                        {
                            Util.Log("打开db失败");
                            gamemager.LocalBox.OPenMsg("DB Order is error \nPlease restart game.", MsgType.None);
                            Logmager.AddTalkingDataGAEvent("OpenNewDBFail");

                            UpdateMager.RefreshProcess(45, 100);
                            return;
                        }
                    }, null, false);

                    // These run right after the open is queued, without waiting for its callback;
                    // commands the started Lua code queues sit behind the open in the FIFO queue,
                    // so they run once the handle exists.
                    gamemager.SetGameStartLog(GameStartTimeNode.Game_RePlaceDB);
                    gamemager.SetVersionNum();
                    gamemager.StartBaseLua();
                }
            }
        }

        /// <summary>
        /// Replaces any file at strPath with an empty one; the new SQLiteDB object is not opened
        /// here.
        /// </summary>
        public void CreateDBFile()
        {
            DB = new SQLiteDB();
            if (File.Exists(strPath))
            {
                File.Delete(strPath);
            }

            Stream sw;
            FileInfo t = new FileInfo(strPath);
            Debug.Log(strPath);
            if (!t.Exists)
            {
                //创建文件
                sw = t.Create();
            }
            else
            {
                return;
            }

             byte[] array = new byte[0];
             sw.Write(array, 0, 0);

            sw.Close();
            sw.Dispose();
            Debug.Log("DB Create");
        }

        /// <summary>
        /// 创建文件夹
        /// </summary>
        /// <param name="path">根目录</param>
        /// <param name="FolderName">要创建的文件名</param>
        public string CreateFolder(string path, string FolderName)
        {
            //创建目录,创建前，先判断目录是否存在

            string folderpath = path + "/" + FolderName;
            // Creates the folder only when absent and returns the combined path either way;
            // CreateDirectory also creates missing parent folders.
            if (!System.IO.Directory.Exists(folderpath))
            {
                System.IO.Directory.CreateDirectory(folderpath);
            }
            return folderpath;
        }

        // 移除ab
        public void RemoveBundle(string strName)
        {
            // Unload(false) frees the bundle but keeps assets already loaded from it; removing the
            // key makes the next request for it read the database again.
            if (BundleList.ContainsKey(strName))
            {
                if (BundleList[strName] != null)
                {
                    BundleList[strName].Unload(false);
                }
                BundleList[strName] = null;
                BundleList.Remove(strName);
            }
        }

        /// <summary>
        /// Unloads the bundle but keeps the key with a null value, so a later decompressing request
        /// is answered from the cache with null and does not read the database.
        /// </summary>
        public void RemoveBundleData(string strName)
        {
            if (BundleList.ContainsKey(strName))
            {
                if (BundleList[strName] != null)
                {
                    BundleList[strName].Unload(false);
                }
                BundleList[strName] = null;
            }
        }
#region new

        /// <summary>
        /// bDeCompress picks the result path: true loads the bytes as a bundle and calls act2,
        /// false hands the raw DBCtrData to act1.
        /// </summary>
        public void SetDBCtr(DBCtrlType nType, string strKey, byte[] byteArray, Action<DBCtrData> act = null)
        {
            SetDBCtr(nType, strKey, byteArray, act, null, false);
        }

        public void SetDBCtr(DBCtrlType nType, string strKey, byte[] byteArray, Action<DBCtrData> act , Action<AssetBundle> act2 , bool bDeCompress = true)
        {
            string strKey_Lower = (strKey ?? string.Empty).ToLower();
            // Single quotes are doubled because the key is pasted into SQL text; "Ab'X" becomes
            // key "ab'x" and literal 'ab''x'.
            string strKey_Sql = strKey_Lower.Replace("'", "''");
            DBCtrData CtrData = new DBCtrData();

            CtrData.strKey = strKey_Lower;
            CtrData.ByteData = byteArray;
            CtrData.act1 = act;
            CtrData.act2 = act2;
            CtrData.nCtrType = nType;
            CtrData.bNeedDeCompress = bDeCompress;

            switch (CtrData.nCtrType)
            {
                // A get only prepares the SELECT; the blob is read once the row is stepped.
                case DBCtrlType.Type_Get:
                    {
                        if (strKey == null || strKey == string.Empty)
                        {
                            Util.Log("DB Order \"get\"is error");
                            return;
                        }

                        // 查询数据是否存在 query = Query1
                        CtrData.strQuery1 = "SELECT * FROM AssertData WHERE ABName='" + strKey_Sql + "';";
                    }
                    break;
                case DBCtrlType.Type_Del:
                    {
                        if (strKey == null || strKey == string.Empty)
                        {
                            Util.Log("DB Order \"del\"is error");
                            return;
                        }
                        CtrData.strQuery1 = "DELETE FROM AssertData WHERE ABName='" + strKey_Sql + "';";
                    }
                    break;
                // An update carries three statements: a SELECT to test for the row, a DELETE of
                // the old row and an INSERT of the new one.
                case DBCtrlType.Type_Updata:
                    {
                        if (strKey == null || strKey == string.Empty || byteArray == null)
                        {
                            Util.Log("DB Order \"update\"is error");
                            return;
                        }

                        // 查询数据是否存在 query = Query1
                        CtrData.strQuery1 = "SELECT * FROM AssertData WHERE ABName='" + strKey_Sql + "';";
                        CtrData.strQuery2 = "DELETE FROM AssertData WHERE ABName='" + strKey_Sql + "';";
                        // Placeholders keep the key and blob out of the SQL text; they are bound
                        // later in column order, key then data.
                        CtrData.strQuery3 = "INSERT INTO AssertData (ABName,ABData) VALUES(?,?);";
                    }
                    break;
                case DBCtrlType.Type_Open:
                    {
                        // Open discards every pending command, sets the loop flag and starts the
                        // coroutine unless it is already running, then is enqueued itself, so it
                        // is first in line.
                        DataList.Clear();

                        CtrData.strKey = strKey;
                        bDBOpen = true;
                        if (!bOrderRunning)
                        {
                            bOrderRunning = true;
                            StartCoroutine("ProcessDBOrder");
                        }
                    }
                    break;
                // Close needs no SQL; ProcessDBOrder handles it separately.
                case DBCtrlType.Type_Close:
                    break;
                // Unknown command types return without being queued.
                default:
                    return;
            }

            DataList.Enqueue(CtrData);
        }

        /// <summary>
        /// Pending commands in FIFO order, drained by ProcessDBOrder.
        /// </summary>
        Queue<DBCtrData> DataList = new Queue<DBCtrData>();
        /// <summary>
        /// Finished commands waiting for ProcessDBResultData to deliver their callbacks.
        /// </summary>
        Queue<DBCtrData> ResultDataList = new Queue<DBCtrData>();
        /// <summary>
        /// Requests parked per key because the same key was already running; they are answered from
        /// the first request's result.
        /// </summary>
        Dictionary<string, Queue<DBCtrData>> WaitResultList = new Dictionary<string, Queue<DBCtrData>>();
        /// <summary>
        /// Keys of gets dispatched to the database whose result has not yet been delivered.
        /// </summary>
        List<string> RunningList = new List<string>();

        bool bDBOpen = true;
        bool bOrderRunning = false;
        int n = 0;
        /// <summary>
        /// Every step is awaited through yield return StartCoroutine, so one command finishes
        /// completely before the next is dequeued, and each command reuses the one handle.
        /// </summary>
        IEnumerator ProcessDBOrder()
        { 
            while (bDBOpen)
            {
                while (DataList.Count > 0)
                {
                    var CtrData = DataList.Dequeue();

                    // Open and close skip caching and de-duplication and never enter RunningList.
                    if(CtrData.nCtrType != DBCtrlType.Type_Open
                        && CtrData.nCtrType != DBCtrlType.Type_Close )
                    {
                        // A decompressing request for a cached key gets the cached bundle at once
                        // through act2, skipping both the database and the result queue.
                        if (CtrData.bNeedDeCompress && BundleList.ContainsKey(CtrData.strKey))
                        {
                            if (CtrData.act2 != null)
                            {
                                CtrData.act2(BundleList[CtrData.strKey]);
                            }
                            continue;
                        }

                        // 判断队列里面是否已经有相同的任务
                        // Only a get is parked, and only behind a running get: a parked update or
                        // delete would never reach the database, and a get parked behind one would
                        // be answered as failed.
                        if (CtrData.nCtrType == DBCtrlType.Type_Get && RunningList.Contains(CtrData.strKey))
                        {
                            if (WaitResultList.ContainsKey(CtrData.strKey))
                            {
                                WaitResultList[CtrData.strKey].Enqueue(CtrData);
                            }
                            else
                            {
                                Queue<DBCtrData> temp = new Queue<DBCtrData>();
                                temp.Enqueue(CtrData);
                                WaitResultList.Add(CtrData.strKey, temp);
                            }

                            continue;
                        }
                        if (CtrData.nCtrType == DBCtrlType.Type_Get)
                            RunningList.Add(CtrData.strKey);
                    }

                    // 处理结果
                    if (DBHandle != null)
                    {

                        Util.Logred("Loading " + CtrData.strKey);

                        // 执行该次任务
                        DBHandle.Success = false;

                        switch (CtrData.nCtrType)
                        {
                            case DBCtrlType.Type_Open:  break;

                            case DBCtrlType.Type_Close:
                                {
                                    // 关闭数据库
                                    if (DBHandle != null)
                                    {
                                        // On a successful close the handle is dropped; pending
                                        // commands are cleared and the coroutine ends, so a new
                                        // open is needed to start it again.
                                        yield return StartCoroutine(this.SQLiteCloseDatabase(DBHandle));
                                        CtrData.bSucces = DBHandle.Success;
                                        if (CtrData.bSucces)
                                        {
                                            DBHandle = null;
                                        }
                                        ResultDataList.Enqueue(CtrData);
                                    }
                                    DataList.Clear();
                                    bOrderRunning = false;
                                    yield break;
                                }
                            default: break;
                        }

                        // Prepares strQuery1: the SELECT for get and update, the DELETE for
                        // delete.
                        yield return StartCoroutine(SQLiteExtension.SQLiteExt.SQLiteQuery(this, CtrData.strQuery1, DBHandle));
                       
                        if(DBHandle.Success)
                        {
                            switch (CtrData.nCtrType)
                            {
                                case DBCtrlType.Type_Open: break;
                                case DBCtrlType.Type_Updata:
                                    {
                                        // 存储数据
                                        yield return StartCoroutine(SQLiteExtension.SQLiteExt.SQLiteStep(this, DBHandle));

                                        if (DBHandle.Success)
                                        {
                                            yield return StartCoroutine(this.SQLiteRelease(DBHandle));

                                            yield return StartCoroutine(SQLiteExtension.SQLiteExt.SQLiteQuery(this, CtrData.strQuery2, DBHandle));
                                            yield return StartCoroutine(SQLiteExtension.SQLiteExt.SQLiteStep(this, DBHandle));
                                            yield return StartCoroutine(this.SQLiteRelease(DBHandle));

                                            yield return StartCoroutine(SQLiteExtension.SQLiteExt.SQLiteQuery(this, CtrData.strQuery3, DBHandle));
                                            // Binding order matches the placeholders: ABName then
                                            // ABData.
                                            DBHandle.Query.Bind(CtrData.strKey);
                                            DBHandle.Query.Bind(CtrData.ByteData);
                                            yield return StartCoroutine(SQLiteExtension.SQLiteExt.SQLiteStep(this, DBHandle));
                                            // Only the insert's step decides bSucces; the delete's
                                            // outcome is not checked.
                                            CtrData.bSucces = DBHandle.Success;
                                            ResultDataList.Enqueue(CtrData);
                                        }
                                        else
                                        {
                                            yield return StartCoroutine(this.SQLiteRelease(DBHandle));

                                            yield return StartCoroutine(SQLiteExtension.SQLiteExt.SQLiteQuery(this, CtrData.strQuery3, DBHandle));
                                            DBHandle.Query.Bind(CtrData.strKey);
                                            DBHandle.Query.Bind(CtrData.ByteData);
                                            yield return StartCoroutine(SQLiteExtension.SQLiteExt.SQLiteStep(this, DBHandle));
                                            CtrData.bSucces = DBHandle.Success;
                                            ResultDataList.Enqueue(CtrData);
                                        }  
                                    }break;

                                case DBCtrlType.Type_Get:
                                    {
                                        yield return StartCoroutine(SQLiteExtension.SQLiteExt.SQLiteStep(this, DBHandle));

                                        int n = 0;
                                        // Retries at most three times, each re-preparing and
                                        // stepping the SELECT, so a failing get is stepped four
                                        // times in total.
                                        while(!DBHandle.Success && n < 3)
                                        {
                                            n++;
                                            yield return StartCoroutine(this.SQLiteRelease(DBHandle));
                                            yield return StartCoroutine(SQLiteExtension.SQLiteExt.SQLiteQuery(this, CtrData.strQuery1, DBHandle));
                                            yield return StartCoroutine(SQLiteExtension.SQLiteExt.SQLiteStep(this, DBHandle));
                                        }

                                        CtrData.bSucces = DBHandle.Success;

                                        if (DBHandle.Success)
                                        {
                                            // The blob is read by column name; on failure ByteData
                                            // keeps whatever the caller passed in.
                                            CtrData.ByteData = DBHandle.Query.GetBlob("ABData");
                                        }

                                        ResultDataList.Enqueue(CtrData);
                                    }break;

                                case DBCtrlType.Type_Del:
                                    {
                                        yield return StartCoroutine(SQLiteExtension.SQLiteExt.SQLiteStep(this, DBHandle));

                                        CtrData.bSucces = DBHandle.Success;

                                        ResultDataList.Enqueue(CtrData);
                                    }break;

                                default: break;
                            }
                        }
                        else
                        {
                            // A failed prepare still queues a result, so callbacks fire and the
                            // key leaves RunningList.
                            CtrData.bSucces = DBHandle.Success;
                            ResultDataList.Enqueue(CtrData);
                        }
 
                        // Every command releases the statement before the next one reuses the
                        // handle.
                        yield return StartCoroutine(this.SQLiteRelease(DBHandle));
                    }
                    else
                    {
                        if (CtrData.nCtrType == DBCtrlType.Type_Open)
                        {
                            // 生成句柄
                            DBHandle = new SQLiteExt.Handle();
                            // The handle is created before the open so the open coroutine can
                            // report through it, and is dropped again on failure so later commands
                            // are skipped until an open succeeds.
                            yield return StartCoroutine(this.SQLiteOpenDatabase(CtrData.strKey, DBHandle));

                            CtrData.bSucces = DBHandle.Success;
                            if (!CtrData.bSucces)
                            {
                                DBHandle = null;
                            }

                            ResultDataList.Enqueue(CtrData);
                        }
                        else if (CtrData.nCtrType != DBCtrlType.Type_Close)
                        {
                            RunningList.Remove(CtrData.strKey);
                        }
                    } 
                }
                // Yields a frame on each outer pass so an empty queue does not stall the main
                // thread.
                yield return 1;
            }
            bOrderRunning = false;
            yield return 0;
        }

        /// <summary>
        /// Loads a bundle from bytes and caches it, replacing any cached entry without unloading
        /// the previous bundle; null bytes return null and leave the cache unchanged.
        /// </summary>
        public AssetBundle ReloadAB(string strName,byte[] bytedata)
        {
            AssetBundle StrByte = null;
            if (bytedata != null)
            {
                StrByte = AssetBundle.LoadFromMemory(bytedata);
                if (BundleList.ContainsKey(strName))
                {
                    BundleList[strName] = StrByte;
                }
                else
                {
                    BundleList.Add(strName, StrByte);
                }
            }

            return StrByte;
        }

        /// <summary>
        /// Delivers one finished command per call: it loads and caches the bundle or passes the raw
        /// data, then answers every request parked on the same key.
        /// </summary>
        void ProcessDBResultData()
        {
            // 取出成功的数据
            if (ResultDataList.Count > 0)
            {
                DBCtrData data = ResultDataList.Dequeue();
   
                if (data != null)
                {
                    if (data.bNeedDeCompress)
                    {
                        AssetBundle StrByte = null;

                        // With no bytes act2 receives null and nothing is cached.
                        if (data.ByteData != null)
                        {
                            StrByte = AssetBundle.LoadFromMemory(data.ByteData);

                            if (BundleList.ContainsKey(data.strKey))
                            {
                                BundleList[data.strKey] = StrByte;
                            }
                            else
                            {
                                BundleList.Add(data.strKey, StrByte);
                            }
                        }

                        if (data.act2 != null)
                        {
                            data.act2(StrByte);
                        }
                    }
                    else
                    {
                        if (data.act1 != null)
                        {
                            data.act1(data);
                        }
                    }

                    // 回掉波及的队列任务
                    #region
                    // 回掉队列数据
                    if (WaitResultList.ContainsKey(data.strKey))
                    {
                        while (WaitResultList[data.strKey].Count > 0)
                        {
                            var nTemp = WaitResultList[data.strKey].Dequeue();

                            if (nTemp != null)
                            {
                                if (nTemp.bNeedDeCompress)
                                {
                                    if (nTemp.act2 != null)
                                    {
                                        // Parked decompressing requests receive the bundle just
                                        // cached, or null when the first request produced none.
                                        if(BundleList.ContainsKey(data.strKey))
                                        {
                                            nTemp.act2(BundleList[nTemp.strKey]);
                                        }
                                        else
                                        {
                                            nTemp.act2(null);
                                        }
                                    }
                                }
                                else
                                {
                                    if (nTemp.act1 != null)
                                    {
                                        // A parked raw request receives the same byte array object
                                        // as the first request, but its own bSucces is never set.
                                        nTemp.ByteData = data.ByteData;
                                        nTemp.act1(nTemp);
                                    }
                                }
                            }

                        }

                        // 删除队列中的正在执行的任务
                        WaitResultList.Remove(data.strKey);
                    }
                    #endregion

                    // Removing the key only now lets the next request for it reach the database or
                    // the cache again.
                    if (RunningList.Contains(data.strKey))
                    {
                        RunningList.Remove(data.strKey);
                    }
                }
            }
        }

        /// <summary>
        /// Works on the DB object, which is separate from the handle the command coroutine uses.
        /// </summary>
        void OpenDB(string strPath)
        {
            if(DB == null)
                DB = new SQLiteDB();

            DB.Open(strPath);
        }

        void CloseDB()
        {
            if(DB != null)
                DB.Close();
        }

        #region 重载DB的接口

        SQLiteQuery GetDataByType<T>(T data)
        {
            // Returns null when DB has never been created.
            if (DB == null)
                return null;

            var Query = DBUtil<T>.SelectData(ref DB, data);

            return Query;
        }

        #endregion
        #endregion

        void OnGUI()
        {

        }

        void OnDisable()
        {
            bOrderRunning = false;
        }

        /// <summary>
        /// Unloads every cached bundle and drops all queued, parked and running entries; callbacks
        /// of dropped commands never run.
        /// </summary>
        public void ClearBundle()
        {
            foreach (KeyValuePair<string, AssetBundle> v in BundleList)
            {
                if (v.Value != null)
                    v.Value.Unload(false);
            }
            BundleList.Clear();

            DataList.Clear();
            ResultDataList.Clear();
            WaitResultList.Clear();
            RunningList.Clear();
        }

        void OnDestroy()
        {
            // The loop flag is cleared and the coroutine stopped first, so no command runs while
            // the handle is being closed.
            bDBOpen = false;
            StopCoroutine("ProcessDBOrder");
            
            if(DBHandle != null)
                this.SQLiteCloseDatabase(DBHandle);

            DBHandle = null;
            ClearBundle();

            Util.Log("~DBManager was destroyed");
        }
    }
}
