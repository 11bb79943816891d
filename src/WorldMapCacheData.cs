/*
 * Holds cached data for world-map tiles, plus an object that waits for an image to load.
 * MapBaseCacheData carries the fields every tile shares, and its virtual getters return zero, null
 * or empty. Each subclass sets BuildType in its constructor, overrides SetData to read a
 * positional object array, and overrides only the getters it has data for. MapBundleOperation
 * starts a texture or image load in its constructor and reports completion through IsDone, which
 * MapBundleIterator.MoveNext turns into an enumerator that keeps going until the load callback
 * runs.
 */
using UnityEngine;
using System.Collections;
using LuaFramework;

//建城数据
public class MapBaseCacheData
{
    public Vector3 vPos;
    public int nX;
    public int nY;
    public int nArrayPos;
    public WorldBuildType BuildType;
    public string strName;
    public int nIndex;
    public string abbr;
    public string alliance_name;
    public int col;
    public string strLV;
    public int nGuildID;
    public string strLandabbr = string.Empty;
    public string strLandGuideName = string.Empty;
    public int nLandGuildID;
    public int nLandColor;
    public int land_home_server_id;
    public long nLandTime;
    public long nEndTime;   

    public MapBaseCacheData()
    {
        
    }
    /// <summary>
    /// Does nothing here; each subclass reads array slots in its own fixed order.
    /// </summary>
    virtual public void SetData(params object[] array)
    {

    }
    virtual public long GetOwnID()
    {
        return 0;
    }
    virtual public ushort GetFlag()
    {
        return 0;
    }
    virtual public ResType GetResType()
    {
        return ResType.None;
    }
    virtual public ushort GetDataType()
    {
        return 0;
    }
    virtual public ushort GetCfgID()
    {
        return 0;
    }
    virtual public ushort GetCityStatus()
    {
        return 0;
    }

    virtual public int GetAllianceID()
    {
        return 0;
    }

    virtual public long GetCurHp()
    {
        return 0;
    }

    virtual public long GetMaxHp()
    {
        return 0;
    }

    virtual public Hashtable GetCaptive()
    {
        return null;
    }

    virtual public long GetInvade()
    {
        return 0;
    }

    virtual public string Getpic()
    {
        return string.Empty;
    }

    virtual public long GetEndTime()
    {
        return 0;
    }

    virtual public long GetLandTime()
    {
        return 0;
    }
}

public class WorldTownData : MapBaseCacheData
{
    public long nOwnID;
    public ushort nFlag;
    public ushort nCityStatus;
    public bool bFighting;
    public Hashtable CaptiveList;
    public WorldTownData()
    {
        BuildType = WorldBuildType.Type_City;
    }


    /// <summary>
    /// Slots: 0 owner id, 1 level as text, 2 flag, 3 city status, 4 fighting, 5 a Hashtable.
    /// CaptiveList is cleared first, so a table without "list" leaves it null rather than stale,
    /// and a non-Hashtable slot 5 makes the cast throw.
    /// </summary>
    public override void SetData(params object[] array)
    {
        nOwnID = System.Convert.ToInt64(array[0]);
        strLV = array[1].ToString();
        nFlag = System.Convert.ToUInt16(array[2]);
        nCityStatus = System.Convert.ToUInt16(array[3]);
        bFighting = System.Convert.ToBoolean(array[4]);
        Hashtable table = (Hashtable)array[5];
        CaptiveList = null;
        if (table.ContainsKey("list"))
        {
            CaptiveList = (Hashtable)table["list"];
        }
    }

    /// <summary>
    /// Returns the base nGuildID field, which SetData does not fill.
    /// </summary>
    public override int GetAllianceID()
    {
        return nGuildID;
    }

    public override long GetOwnID()
    {
        return nOwnID;
    }
    public override ushort GetCityStatus()
    {
        return nCityStatus;
    }
    public override ushort GetFlag()
    {
        return nFlag;
    }
    public override Hashtable GetCaptive()
    {
        return CaptiveList;
    }
}

public class WorldResData : MapBaseCacheData
{
    public long nOwnID;
    public ResType nType;
    public byte nResStatus;
    public WorldResData()
    {
        BuildType = WorldBuildType.Type_Res;
    }

    /// <summary>
    /// Slots: 0 owner id, 1 level as text, 2 resource type read as a 16-bit number, 3 resource
    /// status.
    /// </summary>
    public override void SetData(params object[] array)
    {
        nOwnID = System.Convert.ToInt64(array[0]);
        strLV = array[1].ToString();
        nType = (ResType)System.Convert.ToInt16(array[2]);
        nResStatus = System.Convert.ToByte(array[3]);
    }
    /// <summary>
    /// The byte status is returned widened as the city status.
    /// </summary>
    public override ushort GetCityStatus()
    {
        return nResStatus;
    }
    public override long GetOwnID()
    {
        return nOwnID;
    }
    public override ResType GetResType()
    {
        return nType;
    }
}

//要塞数据
public class WorldFortData : MapBaseCacheData
{
    public byte nType;
    public long nOwnID;
    /// <summary>
    /// These declarations hide the base fields of the same names, so SetData fills only these;
    /// through a MapBaseCacheData reference, GetLandTime and GetEndTime are the way to reach them.
    /// </summary>
    public long nLandTime;
    public long nEndTime;
    public WorldFortData()
    {
        BuildType = WorldBuildType.Type_Fort;
    }
    /// <summary>
    /// Slots: 0 owner id, 1 fort type, 2 land time, 3 end time.
    /// </summary>
    public override void SetData(params object[] array)
    {
        nOwnID = System.Convert.ToInt64(array[0]);
        nType  = System.Convert.ToByte(array[1]);
        nLandTime = System.Convert.ToInt64(array[2]);
        nEndTime = System.Convert.ToInt64(array[3]);
    }
    public override long GetOwnID()
    {
        return nOwnID;
    }
    public override long GetEndTime()
    {
        return nEndTime;
    }
    public override long GetLandTime()
    {
        return nLandTime;
    }
    /// <summary>
    /// The byte fort type is returned widened through GetDataType.
    /// </summary>
    public override ushort GetDataType()
    {
        return nType;
    }
}

//争夺点数据
public class WorldLandData : MapBaseCacheData
{
    public ushort nType;
    public long nInvade;
    public WorldLandData()
    {
        BuildType = WorldBuildType.Type_Land;
    }
    /// <summary>
    /// Slots: 0 land type, 1 invade value.
    /// </summary>
    public override void SetData(params object[] array)
    {
        nType = System.Convert.ToUInt16(array[0]);
        nInvade = System.Convert.ToInt64(array[1]);
    }
    public override ushort GetDataType()
    {
        return nType;
    }
    public override long GetInvade()
    {
        return nInvade;
    }
}

//怪物野怪数据
public class WorldRebelData : MapBaseCacheData
{
    public long nCurHP;                              
    public long nMaxHp;
    public ushort nCfgID;
    public byte nStat;
    public WorldRebelData()
    {
        BuildType = WorldBuildType.Type_Rebel;
    }
    /// <summary>
    /// Slots: 0 current HP, 1 max HP, 2 config id, 3 state, which no getter here exposes.
    /// </summary>
    public override void SetData(params object[] array)
    {
        nCurHP = System.Convert.ToInt64(array[0]);
        nMaxHp = System.Convert.ToInt64(array[1]);
        nCfgID = System.Convert.ToUInt16(array[2]);
        nStat = System.Convert.ToByte(array[3]);
    }
    public override long GetCurHp()
    {
        return nCurHP;
    }
    public override long GetMaxHp()
    {
        return nMaxHp;
    }
    public override ushort GetCfgID()
    {
        return nCfgID;
    }
}
//野怪神庙数据
public class WorldRelicData : MapBaseCacheData
{
    public string  pic;
    public WorldRelicData()
    {
        BuildType = WorldBuildType.Type_Relic;
    }
    /// <summary>
    /// Slot 0 is converted to the picture name.
    /// </summary>
    public override void SetData(params object[] array)
    {
        pic = System.Convert.ToString(array[0]);
    }
    public override string Getpic()
    {
        return pic;
    }
}
//图片迭代器
public class MapBundleOperation : MapBundleIterator
{
    protected Material RequestUI;
    protected ImageManger Imagemager;
    protected MapManager mapmager;
    /// <summary>
    /// Set to true only by a load callback; IsDone reports it.
    /// </summary>
    protected bool bComplete;
    //地图下载
    public MapBundleOperation(string strMap, Material PicUI, ImageManger mager)
    {
        // bComplete is cleared before the load starts, so a callback that runs at once is not
        // overwritten.
        RequestUI = PicUI;
        bComplete = false;
        mager.LoadTexture(strMap, RequestUI, () =>
        {
            bComplete = true;
        });
    }
    //图片下载
    public MapBundleOperation(string strAB, string strPic, ImageManger mager)
    {
        bComplete = false;
        // Picture name and bundle name are passed through, and completion again comes only from
        // the callback.
        mager.LoadImageAb(strAB, strPic, () =>
        {
            bComplete = true;
        });
    }

    public MapBundleOperation(int nIndex, MapManager mager)
    {
        bComplete = false;
    }
    public override bool IsDone()
    {
        return bComplete;
    }

    public override bool Update()
    {   
        return true;
    }    
}

public abstract class MapBundleIterator : IEnumerator
{
    public object Current
    {
        get
        {
            return null;
        }
    }
    /// <summary>
    /// Returns true while the load is unfinished, so a coroutine yielding this object waits until
    /// IsDone turns true; Current is always null.
    /// </summary>
    public bool MoveNext()
    {
        return !IsDone();
    }
    public void Reset()
    {
                
    }

    public abstract bool Update();
    public abstract bool IsDone();
}
