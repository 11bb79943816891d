/*
 * Bridges Lua and C# by registering static callbacks into the Lua global table. Each callback
 * reads its arguments from the Lua stack and pushes at most one result. One group converts Lua
 * tables into nested Hashtable objects and hands them to game managers fetched from the AppFacade
 * stored at registration. Another converts numbers to and from byte strings, and a third formats
 * and converts times counted from the Unix epoch held in initTime. Register must run before Lua
 * calls any of these callbacks, because it stores the LuaState, the facade and the epoch they
 * read. The stream, reader and string builder are static and reused by every call, so each result
 * is copied out before its callback returns.
 */
using UnityEngine;
using System.Collections;
using LuaInterface;
using LuaFramework;

using System.Collections.Generic;
using System;
using System.IO;
using System.Text;

public static class DataConver
{
    /// <summary>
    /// Scratch buffer behind reader. Init creates it lazily, and each impl_readFloat call truncates
    /// it to empty at the start.
    /// </summary>
    static MemoryStream memStream = null;
    static private BinaryReader reader = null;
    /// <summary>
    /// Source of the managers that the callbacks fetch by name. It is null until Register runs.
    /// </summary>
    static private AppFacade Appinstance;

    /// <summary>
    /// Lua state used by GetTable, GetPanelData and LuaAddComponent to look up tables and read
    /// arguments.
    /// </summary>
    static private LuaState luastate;
    /// <summary>
    /// Shared builder for GetUTCTime. It is cleared at the start of each call rather than
    /// reallocated.
    /// </summary>
    static private StringBuilder strbuild = new StringBuilder();
    /// <summary>
    /// Unix epoch as a DateTime. It is the zero point for ConverToUTC (milliseconds) and GetUTCTime
    /// (seconds).
    /// </summary>
    static private DateTime initTime;

    /// <summary>
    /// Registers every callback under its Lua name in the global table, because BeginModule is
    /// given null. It then stores the facade and the epoch, so Lua code must not call these
    /// functions until this method has returned.
    /// </summary>
    public static void Register(LuaState state,AppFacade instance)
    {
        luastate = state;
        // 在全局表中创建一个table，把所有C#函数注册到这个table中
        state.BeginModule(null);

        state.RegFunction("impl_readFloat", impl_readFloat);

        state.RegFunction("impl_ShortToStream", impl_ShortToStream);
        state.RegFunction("impl_UShortToStream", impl_UShortToStream);
        state.RegFunction("impl_IntToStream", impl_IntToStream);
        state.RegFunction("impl_UIntToStream", impl_UIntToStream);
        state.RegFunction("impl_Int64ToStream", impl_Int64ToStream);

        state.RegFunction("GetTable",  GetTable);
        state.RegFunction("NotifyPanelUpdate", NotifyPanelUpdate);

        state.RegFunction("GetTime",GetTime);
        state.RegFunction("GetUTCTime", GetUTCTime);
        state.RegFunction("RemoveMapPos", RemoveMapPos);

        state.RegFunction("GetNewMsgTable", GetNewMsgTable);
        state.RegFunction("GetGiftTable", GetGiftTable);

        state.RegFunction("GetNewSharePosTable", GetNewSharePosTable);
        state.RegFunction("GetNewShareReport", GetNewShareReport);

        state.RegFunction("SetTGTS", SetTGTS);

        // Registered under a Lua name that differs from its C# method name.
        state.RegFunction("get_system_language",GetSystemLanguage );
        state.RegFunction("SetTextAnchor", SetTextAnchor);

        state.RegFunction("ConverToUTC", ConverToUTC);
        state.RegFunction("LuaAddComponent", LuaAddComponent);

        state.EndModule();

        Appinstance = instance;

        // Kind is Unspecified, so ConverToUTC and GetUTCTime apply no time-zone conversion.
        initTime = new DateTime(1970, 1, 1, 0, 0, 0);
    }
    
    /// <summary>
    /// Creates the shared stream and reader once. Later calls return at once, so calling it at the
    /// start of every conversion costs only a null check.
    /// </summary>
    public static void Init()
    {
        if (memStream != null) return;
        memStream = new MemoryStream();
        reader = new BinaryReader(memStream);
    }
    /// <summary>
    /// 时间转换:把表格上的时间(年-月-日-时-分-秒)转换成服务器上的毫秒值
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static int ConverToUTC(System.IntPtr L)
    {
        ToLua.CheckArgsCount(L, 1);
        string strVlaue = ToLua.CheckString(L, 1);
        // Expects fields separated by '-' in the order year, month, day, hour, minute, second.
        // Fields beyond the sixth are ignored.
        string[] strarrary = strVlaue.Split('-');
        int[] nArrary = new int[6];
        for (int i = 0; i < strarrary.Length && i < 6; i++)
        {
            // A missing or unparsable field stays 0. DateTime rejects a month or day of 0, so an
            // input with fewer than three fields throws ArgumentOutOfRangeException.
            int.TryParse(strarrary[i], out nArrary[i]);
        }
        DateTime dtvalue = new DateTime(nArrary[0], nArrary[1], nArrary[2], nArrary[3], nArrary[4], nArrary[5]);        
        // Milliseconds since initTime, so a time one day after the epoch gives 86400000. The long
        // is pushed to Lua as a double.
        long llvalue = Convert.ToInt64((dtvalue - initTime).TotalMilliseconds);
        LuaDLL.lua_pushnumber(L, llvalue);
        return 1;
    }

    /// <summary>
    /// 装载表格后通知界面更新
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static int NotifyPanelUpdate(System.IntPtr L)
    {
        ToLua.CheckArgsCount(L, 1);
        string strName = ToLua.CheckString(L, 1);
        // Forwards the table name to GameManager.UpdatePanel. No value is returned to Lua.
        GameManager manager = Appinstance.GetManager<GameManager>(ManagerName.Game);
        manager.UpdatePanel(strName);
        return 0;
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static int RemoveMapPos(System.IntPtr L)
    {
        ToLua.CheckArgsCount(L, 2);
        // The cast truncates numbers toward zero, so 3.9 becomes 3.
        int nPosx = (int)LuaDLL.luaL_checknumber(L, 1);
        int nPosy = (int)LuaDLL.luaL_checknumber(L, 2);
        CacheManager cacheManager = Appinstance.GetManager<CacheManager>("CacheManager");
        cacheManager.RemoveDataByPos(nPosx, nPosy);
        return 1;
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static int GetNewMsgTable(System.IntPtr L)
    {
        ToLua.CheckArgsCount(L, 1);
        // Converts the Lua table argument into a fresh nested Hashtable through SetTable, which
        // also disposes the LuaTable reference, and then passes it to ChatManager. The next three
        // callbacks and SetTGTS follow the same pattern with a different receiver.
        LuaTable table = ToLua.CheckLuaTable(L, 1);
        ChatManager manager = Appinstance.GetManager<ChatManager>("ChatManager");
        Hashtable hash = new Hashtable();
        SetTable(table, ref hash);
        manager.SetNewMsgHash(hash);
        return 1;
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static int GetNewSharePosTable(System.IntPtr L)
    {
        ToLua.CheckArgsCount(L, 1);
        LuaTable table = ToLua.CheckLuaTable(L, 1);
        ChatManager manager = Appinstance.GetManager<ChatManager>("ChatManager");
        Hashtable hash = new Hashtable();
        SetTable(table, ref hash);
        manager.SetNewPositionMsgHash(hash);
        return 1;
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static int GetNewShareReport(System.IntPtr L)
    {
        ToLua.CheckArgsCount(L, 1);
        LuaTable table = ToLua.CheckLuaTable(L, 1);
        ChatManager manager = Appinstance.GetManager<ChatManager>("ChatManager");
        Hashtable hash = new Hashtable();
        SetTable(table, ref hash);
        manager.SetNewMailMsgHash(hash);
        return 1;
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static int GetGiftTable(System.IntPtr L)
    {
        ToLua.CheckArgsCount(L, 1);
        LuaTable table = ToLua.CheckLuaTable(L, 1);
        ChatManager manager = Appinstance.GetManager<ChatManager>("ChatManager");
        Hashtable hash = new Hashtable();
        SetTable(table, ref hash);
        manager.SetNewGiftHash(hash);
        return 1;
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static int SetTGTS(System.IntPtr L)
    {
        ToLua.CheckArgsCount(L, 1);
        LuaTable table = ToLua.CheckLuaTable(L, 1);
        GameManager manager = Appinstance.GetManager<GameManager>(ManagerName.Game);
        Hashtable hash = new Hashtable();
        SetTable(table, ref hash);
        manager.SetTGTS(hash);
        return 1;
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static int SetTextAnchor(System.IntPtr L)
    {
        ToLua.CheckArgsCount(L, 1);
        // Maps 0 to 8 onto TextAnchor in row-major order: n / 3 picks the row (upper, middle,
        // lower) and n % 3 picks the column (left, center, right). For example, 5 gives row 1,
        // column 2, which is MiddleRight.
        int nValue = (int)ToLua.CheckLuaInteger64(L, 1);
        switch (nValue)
        {
            case 0:
                ToLua.Push(L, TextAnchor.UpperLeft);
                break;
            case 1:
                ToLua.Push(L, TextAnchor.UpperCenter);
                break;
            case 2:
                ToLua.Push(L, TextAnchor.UpperRight);
                break;
            case 3:
                ToLua.Push(L, TextAnchor.MiddleLeft);
                break;
            case 4:
                ToLua.Push(L, TextAnchor.MiddleCenter);
                break;
            case 5:
                ToLua.Push(L, TextAnchor.MiddleRight);
                break;
            case 6:
                ToLua.Push(L, TextAnchor.LowerLeft);
                break;
            case 7:
                ToLua.Push(L, TextAnchor.LowerCenter);
                break;
            case 8:
                ToLua.Push(L, TextAnchor.LowerRight);
                break;
            // Values outside 0 to 8 push nothing.
            default:
                break;
        }
        return 1;
    }

    /// <summary>
    /// 获取系统C#层面赋值的Hash表
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static int GetTable(System.IntPtr L)
    {
        ToLua.CheckArgsCount(L, 1);
        // The name both locates the Lua table and selects which receiver gets the converted
        // Hashtable in the switch below.
        string strTbleName = ToLua.CheckString(L, 1);
        string strValue = strTbleName;
        
        LuaTable table = luastate.GetTable(strTbleName);
        // A missing table returns without dispatching anything.
        if (table == null)
        {
            return 0;
        }
        // ParseTable reads the table at the top of the stack, so the table must be pushed here
        // first. The C# reference is disposed once the copy is made.
        luastate.Push(table);
        int nIndex = LuaDLL.lua_gettop(L);
        Hashtable hashValue = ParseTable(luastate, L, nIndex);
        table.Dispose();

        // Each known name hands the Hashtable to one receiver. An unknown name still parses the
        // table and then drops the result.
        switch (strValue)
        {
            case "chat_uilist.ChildSizeList":///聊天界面冗余数据设置
                UIChatList.SetTable(hashValue);
                break;
            case "flag_data":///旗帜数据
                MapManager mapManager = Appinstance.GetManager<MapManager>("MapManager");
                mapManager.SetFlagHash(hashValue);
                break;
            case "_GameData.user_info":///玩家信息
                GameManager gameManager = Appinstance.GetManager<GameManager>(ManagerName.Game);
                gameManager.SetHash(hashValue);
                break;
            case "_GameData.grid_info":///地图信息
                MapManager Tmanager = Appinstance.GetManager<MapManager>("MapManager");
                Tmanager.SetHash(hashValue);
                break;
            case "_GameData.building_info_kv":///建筑信息
                CityManager cityManager = Appinstance.GetManager<CityManager>("CityManager");
                cityManager.SetBuildHash(hashValue);
                break;

            case "_GameData.march_list_info":///行军队列列表
                MarchManager marchManager = Appinstance.GetManager<MarchManager>("MarchManager");
                marchManager.SetHash(hashValue);
                break;
            case "GLobalConst":///全局配置
                GameManager Gamemanager = Appinstance.GetManager<GameManager>(ManagerName.Game);
                // Stored directly on the field rather than through a setter.
                Gamemanager.globalConstHash = hashValue;
                break;
            case "update_check.updatetable":///update_check
                UpdateManager updateManager = Appinstance.GetManager<UpdateManager>("UpdateManager");
                updateManager.StartUpdateByHash(hashValue);
                break;
            // Both version tables go to the same DBManager.SaveVerSion call.
            case "game_server_version":///设置最新的版本号
            case "game_local_version":///设置本地的版本号 
                DBManager dbManager = Appinstance.GetManager<DBManager>("DBManager");
                dbManager.SaveVerSion(hashValue);
                break;
            case "alliance_color":///公会颜色
                MapManager mapmanagerss = Appinstance.GetManager<MapManager>("MapManager");
                mapmanagerss.InitAlliance_color(hashValue);
                break;
            case "minimap_mgr.MiniMapData.MapDominionList":///领土占领数据
                MapManager mapmanager = Appinstance.GetManager<MapManager>("MapManager");
                mapmanager.RefreshMiniMap(hashValue);
                break;
            case "load_first.paneltb":
                GameManager gamemanager = Appinstance.GetManager<GameManager>(ManagerName.Game);
                gamemanager.LoadingFirst(hashValue);
                break;
            default:
                break;
        }       
        return 0;
    }

    /// <summary>
    /// 获取系统语言
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static int GetSystemLanguage(System.IntPtr L)
    {
        // The SystemLanguage enum name in lower case; for example, SystemLanguage.English becomes
        // "english".
        String strValue = Application.systemLanguage.ToString();
        LuaDLL.lua_pushstring(L,strValue.ToLower());
        return 1;
    }
    
    /// <summary>
    /// 获取服务器时间
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static int GetTime(System.IntPtr L)
    {
        // Pushes GameManager.GetCurTime to Lua as a number.
        GameManager gameManager = Appinstance.GetManager<GameManager>(ManagerName.Game);
        long ntime = gameManager.GetCurTime();
        LuaDLL.lua_pushnumber(L, ntime);
        return 1;
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static int GetUTCTime(System.IntPtr L)
    {
        ToLua.CheckArgsCount(L, 1);
        // The argument is seconds since initTime. Fractional seconds do not appear in the output.
        double ntime = LuaDLL.luaL_checknumber(L, 1);
        DateTime ntimeValue = initTime.AddSeconds(ntime);
        
        // Builds "year/MM/dd HH:mm:ss", padding month, day, hour, minute and second to two digits
        // and leaving the year unpadded. For example, 3661 seconds gives a time part of "01:01:01"
        // on the epoch day.
        strbuild.Length = 0;
        strbuild.Append(ntimeValue.Year+"/");
        if (ntimeValue.Month < 10)
        {
            strbuild.Append("0"+ntimeValue.Month + "/");
        }
        else
        {
            strbuild.Append(ntimeValue.Month + "/");
        }
        if (ntimeValue.Day < 10)
        {
            strbuild.Append("0" + ntimeValue.Day + " ");
        }
        else
        {
            strbuild.Append(ntimeValue.Day + " ");
        }
        if (ntimeValue.Hour < 10)
        {
            strbuild.Append("0" + ntimeValue.Hour + ":");
        }
        else
        {
            strbuild.Append(ntimeValue.Hour + ":");
        }
        if (ntimeValue.Minute < 10)
        {
            strbuild.Append("0" + ntimeValue.Minute + ":");
        }
        else
        {
            strbuild.Append(ntimeValue.Minute + ":");
        }
        if (ntimeValue.Second < 10)
        {
            strbuild.Append("0" + ntimeValue.Second);
        }
        else
        {
            strbuild.Append(ntimeValue.Second);
        }
        // ToString copies the text before the next call reuses the shared builder.
        LuaDLL.lua_pushstring(L, strbuild.ToString());
        return 1;
    }    
    /// <summary>
    /// 获取表格值
    /// </summary>
    /// <param name="strName"></param>
    /// <returns></returns>
    public static Hashtable GetPanelData(string strName)
    {
        // Returns the named global Lua table as a nested Hashtable built by SetTable, or null when
        // no such table exists.
        LuaTable table = luastate.GetTable(strName);
        if (table != null)
        {
            Hashtable hash = null;
            SetTable(table, ref hash);
            return hash;
        }
        return null;
    }

    /// <summary>
    /// Fills hash with a copy of table, creating hash if it is null and clearing it first if not.
    /// Each nested LuaTable value becomes its own Hashtable, so the result holds no LuaTable
    /// values. The passed table is disposed, so callers must not use it afterwards.
    /// </summary>
    public static void SetTable(LuaTable table,ref Hashtable hash)
    {
        if (hash == null)
        {
            hash = new Hashtable();
        }
        hash.Clear();
        LuaDictTable itt = table.ToDictTable();
        // The source table is released before the loop, while itt, the source of this enumerator,
        // is disposed only after iteration ends.
        IEnumerator<DictionaryEntry> enumerator = itt.GetEnumerator();
        table.Dispose();
        while (enumerator.MoveNext())
        {
            // The check uses the exact type, so only LuaTable values recurse. Numbers, strings and
            // other objects are stored as they arrive.
            if (enumerator.Current.Value.GetType() == typeof(LuaTable))
            {
                Hashtable tempHash = new Hashtable();
                SetTable((LuaTable)enumerator.Current.Value, ref tempHash);
                hash.Add(enumerator.Current.Key, tempHash);
            }
            else
            {
                hash.Add(enumerator.Current.Key, enumerator.Current.Value);
            }            
        }
        enumerator.Dispose();
        itt.Dispose();
    }
    /// <summary>
    /// Builds the same nested copy as SetTable, but walks the Lua stack directly instead of going
    /// through LuaDictTable.
    /// </summary>
    private static void SetTable2(LuaTable table, ref Hashtable hash)
    {
        if (hash == null)
        {
            hash = new Hashtable();
        }
        hash.Clear();
        LuaState state = table.GetLuaState();
        // Pushing the table and a nil starting key sets up the iteration. The table stays
        // referenced from the stack, so disposing the C# reference here does not cut the traversal
        // short.
        state.Push(table);
        state.Push((object)null);table.Dispose();

        while (state.LuaNext(-2))
        {
            object key = state.ToVariant(-2);
            object value = state.ToVariant(-1);
            // Pops only the value, leaving the key on top for the next LuaNext. The recursive call
            // leaves the stack as it found it, so this key is still in place afterwards.
            state.LuaPop(1);
            if (value.GetType() == typeof(LuaTable))
            {
                Hashtable tempHash = new Hashtable();
                SetTable2((LuaTable)value, ref tempHash);
                hash.Add(key, tempHash);
            }
            else
            {
                hash.Add(key, value);
            }
        }
        // LuaNext pops the last key when iteration ends, so this pop removes the table and
        // restores the stack.
        state.LuaPop(1);
    }

    /// <summary>
    /// Copies the table on top of the Lua stack into a Hashtable, using relative indices: after a
    /// key is pushed the table is at -2, and after each lua_next the key is at -2 and the value at
    /// -1. For example, {10, "a", {true}} becomes keys 1, 2, 3 mapped to 10.0, "a" and a nested
    /// Hashtable {1: true}.
    /// </summary>
    private static Hashtable ParseTable(LuaState state, System.IntPtr L, int nIndex)
    {
        LuaDLL.lua_pushnil(L);
        Hashtable hash = new Hashtable();
        while (LuaDLL.lua_next(L, -2) != 0)
        {
            object key = state.ToVariant(-2);
            // Each value type is converted separately. Numbers become double, so an integer 10
            // arrives as 10.0; userdata becomes the wrapped object, and functions and threads
            // become ToLua wrappers. Types not listed in this switch are not added.
            switch (LuaDLL.lua_type(L, -1))
            {
                case LuaTypes.LUA_TNUMBER:
                    double ntest = LuaDLL.lua_tonumber(L, -1);
                    hash.Add(key, ntest);
                    break;
                case LuaTypes.LUA_TSTRING:
                    string ntestvv = LuaDLL.lua_tostring(L, -1);
                    hash.Add(key, ntestvv);
                    break;
                case LuaTypes.LUA_TTABLE:
                    // The nested table is now the top value, so the recursive call walks it in
                    // place. When that loop ends, lua_next has popped its last key, leaving the
                    // nested table for the pop below.
                    int nNewIndex = LuaDLL.lua_gettop(L);
                    Hashtable hashvb = ParseTable(state, L, nNewIndex);
                    hash.Add(key, hashvb);
                    break;
                case LuaTypes.LUA_TBOOLEAN:
                    bool ntestv = LuaDLL.lua_toboolean(L, -1);
                    hash.Add(key, ntestv);
                    break;
                case LuaTypes.LUA_TNIL:
                    hash.Add(key,null);
                    break;
                case LuaTypes.LUA_TUSERDATA:
                    var info = state.ToObject(-1);
                    hash.Add(key, info);
                    break;
                case LuaTypes.LUA_TLIGHTUSERDATA:
                    var info1 = LuaDLL.lua_touserdata(L, -1);
                    hash.Add(key, info1);
                    break;
                case LuaTypes.LUA_TFUNCTION:
                    var info2 = state.ToLuaFunction(-1);
                    hash.Add(key, info2);
                    break;
                case LuaTypes.LUA_TTHREAD:
                    var info3 = state.ToLuaThread(-1);
                    hash.Add(key, info3);
                    break;
                default:
                    break;
            }
            // Removes the value and keeps the key for the next lua_next.
            LuaDLL.lua_pop(L, 1);
        }
        return hash;
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static int impl_readFloat(System.IntPtr L)
    {
        ToLua.CheckArgsCount(L, 1);
        // The bytes are copied into the shared stream after it is truncated to empty, then read
        // back from position 0.
        byte[] arg0 = ToLua.CheckByteBuffer(L, 1);

        double obj = 0;
        try
        {
            Init();
            memStream.SetLength(0);
            memStream.Seek(0, SeekOrigin.End);
            memStream.Write(arg0, 0, arg0.Length);
            memStream.Seek(0, SeekOrigin.Begin);
            // BinaryReader reads the first eight bytes as a little-endian IEEE double and ignores
            // any extra bytes. Fewer than eight bytes throw EndOfStreamException, which the catch
            // turns into a Lua error.
            obj = reader.ReadDouble();
        }
        catch (Exception c)
        {
            return LuaDLL.toluaL_exception(L, c);
        }
        LuaDLL.lua_pushnumber(L, obj);

        return 1;
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static int impl_ShortToStream(System.IntPtr L)
    {
        ToLua.CheckArgsCount(L, 1);
        // The cast truncates the Lua number to a short.
        short arg0 = (short)LuaDLL.luaL_checknumber(L, 1);
        byte[] tempbytes = null;
        try
        {
            Init();
            // BitConverter uses the host byte order, so reversing yields big-endian bytes on a
            // little-endian host. For example, 258 becomes the bytes 0x01 0x02, pushed as a Lua
            // string.
            tempbytes = BitConverter.GetBytes(arg0);
            Array.Reverse(tempbytes);
            LuaDLL.lua_pushlstring(L, tempbytes, tempbytes.Length);
        }
        catch (Exception e)
        {
            return LuaDLL.toluaL_exception(L, e);
        }

        return 1;
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static int impl_UShortToStream(System.IntPtr L)
    {
        ToLua.CheckArgsCount(L, 1);
        ushort arg0 = (ushort)LuaDLL.luaL_checknumber(L, 1);
        byte[] tempbytes = null;
        try
        {
            Init();
            // Same as impl_ShortToStream, but for an unsigned 16-bit value.
            tempbytes = BitConverter.GetBytes(arg0);
            Array.Reverse(tempbytes);
            LuaDLL.lua_pushlstring(L, tempbytes, tempbytes.Length);
        }
        catch (Exception e)
        {
            return LuaDLL.toluaL_exception(L, e);
        }

        return 1;
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static int impl_IntToStream(System.IntPtr L)
    {
        ToLua.CheckArgsCount(L, 1);
        int arg0 = (int)LuaDLL.luaL_checknumber(L, 1);
        byte[] tempbytes = null;
        try
        {
            Init();
            // Pushes four bytes, most significant first on a little-endian host, so 1 becomes 0x00
            // 0x00 0x00 0x01.
            tempbytes = BitConverter.GetBytes(arg0);
            Array.Reverse(tempbytes);
           LuaDLL.lua_pushlstring(L, tempbytes, tempbytes.Length);
        }
        catch (Exception e)
        {
            return LuaDLL.toluaL_exception(L, e);
        }

        return 1;
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static int impl_UIntToStream(System.IntPtr L)
    {
        ToLua.CheckArgsCount(L, 1);
        uint arg0 = (uint)LuaDLL.luaL_checknumber(L, 1);
        byte[] tempbytes = null;
        try
        {
            Init();
            // Same layout as impl_IntToStream, but for an unsigned 32-bit value.
            tempbytes = BitConverter.GetBytes(arg0);
            Array.Reverse(tempbytes);
            LuaDLL.lua_pushlstring(L, tempbytes, tempbytes.Length);
        }
        catch (Exception e)
        {
            return LuaDLL.toluaL_exception(L, e);
        }

        return 1;
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static int impl_Int64ToStream(System.IntPtr L)
    {
        ToLua.CheckArgsCount(L, 1);
        long arg0 = (long)LuaDLL.luaL_checknumber(L, 1);
        byte[] tempbytes = null;
        try
        {
            Init();
            // Eight bytes in reversed host order. The argument arrives from Lua as a double, so
            // integers beyond 2^53 cannot be represented exactly before the cast.
            tempbytes = BitConverter.GetBytes(arg0);
            Array.Reverse(tempbytes);
            LuaDLL.lua_pushlstring(L, tempbytes, tempbytes.Length);
        }
        catch (Exception e)
        {
            return LuaDLL.toluaL_exception(L, e);
        }

        return 1;
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static int LuaAddComponent(System.IntPtr L)
    {
        string error = string.Empty;
        ToLua.CheckArgsCount(L, 2);
        // Argument 1 is expected to be a GameObject and argument 2 the name of the component type.
        object component = luastate.CheckObject(1, typeof(GameObject), out error);
        string componentType = luastate.CheckString(2, out error);
        // Type.GetType with a name that is not assembly-qualified searches only the calling
        // assembly and mscorlib, so the name must resolve there.
        Type type = Type.GetType(componentType);
        if (component != null && type != null)
        {
            GameObject gameObject = component as GameObject;
            // The lookup by name prevents adding a second component of the same type. An
            // unresolved type or a non-GameObject argument adds nothing.
            if (gameObject != null && gameObject.GetComponent(componentType) == null)
            {
                gameObject.AddComponent(type);
            }
        }
        return 1;
    }
} 
