/*
 * Caches world-map tile records keyed by array position, builds them from server hashtables, and
 * recycles them through one pool per build type. AddWorldMapData finds or allocates a record
 * through GetData, fills the common fields, then fills the type-specific fields through the MapFun
 * table, and appends the record to the server batch. CheckData then prunes the cache around a
 * viewing centre and merges nearby cached records into that batch. Callers read the batch with
 * GetServerDataList and reset it with ClearDataListFormServer. GetData, the New* allocators and
 * the AddWorld* fillers pass the current record through the shared WorldBaseData field, so they
 * rely on being called in that order.
 */
using UnityEngine;
using System.Collections;
using LuaFramework;
using System.Collections.Generic;
using System;

public class CacheManager : Base
{
	/// <summary>
	/// These three delegate shapes let Awake map each WorldBuildType to a fill method, a recycle
	/// method and an allocate method. A type missing from any of the three tables throws
	/// KeyNotFoundException when it is looked up.
	/// </summary>
	private delegate void AddMapData(Hashtable hash);
	private delegate void CollectData(MapBaseCacheData data);
	private delegate void NewMapData();
	/// <summary>
	/// Live records keyed by array position, one record per key. A record of another type at the
	/// same key is recycled before it is replaced.
	/// </summary>
	private Dictionary<int, MapBaseCacheData> MapCacheData;
	private List<int> MapPosList;

    /// <summary>
    /// Per-type pools of records removed from MapCacheData. The New* methods take from the front of
    /// a pool before they construct a new object.
    /// </summary>
    List<MapBaseCacheData> TownCollect;
    List<MapBaseCacheData> ResCollect;
    List<MapBaseCacheData> FortCollect;
    List<MapBaseCacheData> LandCollect;
    List<MapBaseCacheData> RebelCollect;
    List<MapBaseCacheData> RelicCollect;

    Dictionary<WorldBuildType, CollectData> CollectFun;
    Dictionary<WorldBuildType, AddMapData> MapFun;
    Dictionary<WorldBuildType, NewMapData> AllocFun;

	/// <summary>
	/// Half-widths, in tiles, of the window that GetDataList returns and CheckData refreshes.
	/// CheckData keeps records within twice these (20 in x, 30 in y) and drops the rest.
	/// </summary>
	private int CacheRangeX = 10;
	private int CacheRangeY = 15;
	/// <summary>
	/// Scratch values shared across calls. AddWorldMapData and GetDataList overwrite them, so they
	/// only describe the latest call.
	/// </summary>
	ushort nX;
	ushort nY;
	int nMinX;
	int nMaxX;
	int nMinY;
	int nMaxY;
	int nPos;
	int nMapX;
	int nMapY;
	/// <summary>
	/// The record being looked up or built. GetData, the New* allocators and the AddWorld* fillers
	/// hand it to each other through this field.
	/// </summary>
	MapBaseCacheData WorldBaseData;
	/// <summary>
	/// Positions already in the current server batch, keyed by nArrayPos, so CheckData can test
	/// membership without scanning NewDataFormServer.
	/// </summary>
	Dictionary<int, int> NewDataFormServerPos=new Dictionary<int, int>();
	List<MapBaseCacheData> RefreshList;
	/// <summary>
	/// Records received since the last ClearDataListFormServer, plus the cached ones that CheckData
	/// merges in.
	/// </summary>
	List<MapBaseCacheData> NewDataFormServer;
	/// <summary>
	/// Keys gathered during CheckData's scan and removed afterwards, because MapCacheData cannot be
	/// modified while it is being enumerated.
	/// </summary>
	List<int> DelList;

    private void Awake()
    {
		DelList = new List<int>();
		RefreshList = new List<MapBaseCacheData>();
		NewDataFormServer = new List<MapBaseCacheData>();
        MapCacheData = new Dictionary<int, MapBaseCacheData>();
        MapPosList = new List<int>();
        MapPosList.Sort(ComparePos);
        MapFun = new Dictionary<WorldBuildType, AddMapData>();
        MapFun.Add(WorldBuildType.Type_City, AddWorldCity);
        MapFun.Add(WorldBuildType.Type_Res, AddWorldRes);
        MapFun.Add(WorldBuildType.Type_Fort, AddWorldFort);
        MapFun.Add(WorldBuildType.Type_Land, AddWorldLand);
        MapFun.Add(WorldBuildType.Type_Rebel, AddWorldRebel);
        MapFun.Add(WorldBuildType.Type_Relic, AddWorldRelic);

        TownCollect = new List<MapBaseCacheData>();
        ResCollect = new List<MapBaseCacheData>();
        FortCollect = new List<MapBaseCacheData>();
        LandCollect = new List<MapBaseCacheData>();
        RebelCollect = new List<MapBaseCacheData>();
        RelicCollect = new List<MapBaseCacheData>();

        CollectFun = new Dictionary<WorldBuildType, CollectData>();
        CollectFun.Add(WorldBuildType.Type_City, CollectTownData);
        CollectFun.Add(WorldBuildType.Type_Res, CollectResData);
        CollectFun.Add(WorldBuildType.Type_Fort, CollectFortData);
        CollectFun.Add(WorldBuildType.Type_Land, CollectLandData);
        CollectFun.Add(WorldBuildType.Type_Rebel, CollectRebelData);
        CollectFun.Add(WorldBuildType.Type_Relic, CollectRelic);

        AllocFun = new Dictionary<WorldBuildType, NewMapData>();
        AllocFun.Add(WorldBuildType.Type_City, NewTownData);
        AllocFun.Add(WorldBuildType.Type_Res, NewResData);
        AllocFun.Add(WorldBuildType.Type_Fort, NewFortData);
        AllocFun.Add(WorldBuildType.Type_Land, NewLandData);
        AllocFun.Add(WorldBuildType.Type_Rebel, NewRebelData);
        AllocFun.Add(WorldBuildType.Type_Relic, NewRelic);
    }

    /// <summary>
    /// Returns the cached record for the hash's position, filled from the hash, or null for an
    /// unsupported type. The same object is also appended to the server batch.
    /// </summary>
    public MapBaseCacheData AddWorldMapData(Hashtable hash,WorldBuildType nType) 
	{
        // Only the six types that have entries in the lookup tables pass; any other type returns
        // null before any state changes.
        switch(nType)
        {
            case WorldBuildType.Type_City:
            case WorldBuildType.Type_Res:
            case WorldBuildType.Type_Fort:
            case WorldBuildType.Type_Land:
            case WorldBuildType.Type_Rebel:
            case WorldBuildType.Type_Relic:
                break;
            default:
                return null;
        }

        

        nY = Convert.ToUInt16(hash["y"]);
		nX = Convert.ToUInt16(hash["x"]);

		// Coordinates above the map maximum are clamped to it; for example, x 900 with nMaxArrayX
		// 600 becomes 600.
		nX = nX > mapManager.nMaxArrayX ? mapManager.nMaxArrayX : nX;
		nY = nY > mapManager.nMaxArrayY ? mapManager.nMaxArrayY : nY;

		// Key arithmetic example: x 3 and y 2 give 2 * 512 + 3 = 1027.
		nPos = nY * 512 + nX;
        

		// GetData leaves the reused or newly allocated record in WorldBaseData, and the rest of
		// this method writes into it.
		if(!GetData(nPos,nType))
        {
            return null;
        }

		WorldBaseData.nX = nX;
		WorldBaseData.nY = nY;
		WorldBaseData.nArrayPos = nPos;

		WorldBaseData.vPos = MathScr.CacluateVectorByBuild(nX, nY);
		WorldBaseData.strName = (string)hash["name"];

        // A zero value, including a missing key because Convert.ToInt32 of null is 0, falls back
        // to home_server_id.
        WorldBaseData.land_home_server_id = Convert.ToInt32(hash["land_home_server_id"]);
        if (WorldBaseData.land_home_server_id == 0)
        {
            WorldBaseData.land_home_server_id = Convert.ToInt32(hash["home_server_id"]);
        }

        // The tag is reset on every call because the record may be a reused one that still holds a
        // previous tile's value.
        WorldBaseData.abbr = string.Empty;

        // Relics ignore alliance data even when the hash carries it.
        if (hash.ContainsKey("alliance") && nType != WorldBuildType.Type_Relic)
		{
			Hashtable alliancehash=hash["alliance"] as Hashtable;
            WorldBaseData.abbr = string.Empty;
            WorldBaseData.nGuildID = 0;
			if(alliancehash.ContainsKey("abbr")) 
			{
				WorldBaseData.abbr = (string)alliancehash["abbr"];
			}
            if (alliancehash.ContainsKey("id"))
            {
                WorldBaseData.nGuildID = Convert.ToInt32(alliancehash["id"]);
            }
		}

        if (hash.ContainsKey("landalliance"))
        {
            Hashtable landallihash = hash["landalliance"] as Hashtable;
            if (landallihash.ContainsKey("abbr"))
            {
                WorldBaseData.strLandabbr = (string)landallihash["abbr"];
            }
            if (landallihash.ContainsKey("alliance_id"))
            {
                WorldBaseData.nLandGuildID = Convert.ToInt32(landallihash["alliance_id"]);
            }
            if (landallihash.ContainsKey("name"))
            {
                WorldBaseData.strLandGuideName = Convert.ToString(landallihash["name"]);
            }
            if (landallihash.ContainsKey("logo"))
            {
                WorldBaseData.nLandColor = Convert.ToInt32(landallihash["logo"]);
            }
        }

        // Type-specific fields are filled last, and then the record joins the batch with its batch
        // index. Dictionary.Add throws if the same position is added twice before
        // ClearDataListFormServer.
        MapFun[nType](hash);
        NewDataFormServerPos.Add(WorldBaseData.nArrayPos, NewDataFormServer.Count);
		NewDataFormServer.Add(WorldBaseData);

	    return WorldBaseData;
	}

	/// <summary>
	/// Rebuilds RefreshList from the cached records inside the CacheRangeX by CacheRangeY window
	/// around the centre, clamped to the map. For example, centre (5, 40) scans x 0..15 and y
	/// 25..55 on a large enough map.
	/// </summary>
	public void GetDataList(int nCenterX,int nCenterY)
	{
		RefreshList.Clear ();
		LuaFramework.MapManager mapManager = this.mapManager;
		
		//x
		nMinX=Math.Max (nCenterX - CacheRangeX, 0);
		nMaxX=Math.Min (nCenterX + CacheRangeX, mapManager.nMaxArrayX - 1);
		
		//y
		nMinY=Math.Max (nCenterY - CacheRangeY, 0);
		nMaxY=Math.Min (nCenterY + CacheRangeY, mapManager.nMaxArrayY - 1);
		
		for(int y=nMinY;y<=nMaxY;y++)
		{
			for(int x=nMinX;x<=nMaxX;x++)
			{
				// The row width used here is nMaxArrayX, so lookups match the keys only when
				// records were stored with the same width.
				nPos=y * mapManager.nMaxArrayX + x;
				if(MapCacheData.ContainsKey(nPos))
				{
					RefreshList.Add (MapCacheData[nPos]);	
				}
			}
		}
	}

	/// <summary>
	/// Returns the shared list itself, so its contents change on the next GetDataList or CheckData
	/// call.
	/// </summary>
	public List<MapBaseCacheData> GetLocalRefreshList()
	{
		return RefreshList;
	}

    /// <summary>
    /// Turns map coordinates into a cache key with MathScr.CoverArrayPosToPos and recycles the
    /// record into its pool before removing it. Unknown positions are ignored.
    /// </summary>
    public void RemoveDataByPos(int nPosX, int nPosY)
    {
        int nPos = MathScr.CoverArrayPosToPos(mapManager.nMaxArrayX,mapManager.nMaxArrayY, nPosX, nPosY);
        if (MapCacheData.ContainsKey(nPos))
        {
            CollectFun[MapCacheData[nPos].BuildType](MapCacheData[nPos]);
            MapCacheData.Remove(nPos);
        }
    }

	public void ClearDataListFormServer()
	{
		NewDataFormServer.Clear ();
		NewDataFormServerPos.Clear ();
	}

	/// <summary>
	/// Takes the bounding box of the current server batch and sweeps the cache around (nMoveX,
	/// nMoveY). It then drops records, merges nearby ones into the batch, sorts the batch and
	/// returns its size.
	/// </summary>
	public int CheckData(int nMoveX,int nMoveY)
	{
		//find all data
		int nXMin = mapManager.nMaxArrayX;
		int nXMax = 0;
		int nYMin = mapManager.nMaxArrayY;
		int nYMax = 0;
		for(int i=0;i<NewDataFormServer.Count;i++)
		{
			if(NewDataFormServer[i].nX < nXMin)
			{
				nXMin=NewDataFormServer[i].nX;
			}
			if(NewDataFormServer[i].nX > nXMax)
			{
				nXMax=NewDataFormServer[i].nX;
			}
			if(NewDataFormServer[i].nY < nYMin)
			{
				nYMin=NewDataFormServer[i].nY;
			}
			if(NewDataFormServer[i].nY > nYMax)
			{
				nYMax=NewDataFormServer[i].nY;
			}
		}

		DelList.Clear ();
		RefreshList.Clear ();
		foreach(KeyValuePair<int,MapBaseCacheData> pair in MapCacheData)
		{
			// The tests run in a fixed order. Distance pruning beats the batch box, and the batch
			// box beats the refresh window. For example, with a move centre of (50, 50), a record
			// at x 75 lies past 50 + 20 and is dropped.
			MapBaseCacheData Data=pair.Value;
			//not in cache rect
			if(Data.nX < nMoveX-CacheRangeX*2 
			   || Data.nX > nMoveX+CacheRangeX*2 
			   || Data.nY < nMoveY-CacheRangeY*2 
			   || Data.nY > nMoveY+CacheRangeY*2)
			{
				//remove
				DelList.Add(pair.Key);

				continue;//next
			}

			//in new list rect
			if(Data.nX >= nXMin && Data.nX <= nXMax 
			   && Data.nY >= nYMin && Data.nY <= nYMax)
			{
				//not in new list
				if(!NewDataFormServerPos.ContainsKey(Data.nArrayPos))
				{
					// The record lies inside the area the server just reported but was not sent,
					// so it is treated as gone from the map.
					DelList.Add(pair.Key);
				}
				
				// Records inside the box that the server did send are already in the batch, so
				// they are skipped here.
				continue;//next
			}

			//in Cache rect
			if(Data.nX >= nMoveX-CacheRangeX && Data.nX <= nMoveX+CacheRangeX 
			   && Data.nY >= nMoveY-CacheRangeY && Data.nY <= nMoveY+CacheRangeY)
			{
				//add to refresh list
				RefreshList.Add(pair.Value);

				continue;//next
			}
		}
		
		// Each removed record goes back to its type's pool before its key is deleted.
		for(int i=0;i<DelList.Count;i++)
		{
			CollectFun[MapCacheData[DelList[i]].BuildType](MapCacheData[DelList[i]]);
            MapCacheData.Remove(DelList[i]);
		}

		// Records near the centre that the server did not send this time are appended, so the
		// batch covers the whole visible window.
		for(int i=0;i<RefreshList.Count;i++)
		{
			if(!NewDataFormServerPos.ContainsKey(RefreshList[i].nArrayPos))
			{
				NewDataFormServer.Add(RefreshList[i]);
				NewDataFormServerPos.Add(RefreshList[i].nArrayPos,RefreshList[i].nArrayPos);
			}
		}

		// Sorts ascending by nArrayPos. After this sort, the values in NewDataFormServerPos are
		// not list indices; only its keys are read in this file.
		NewDataFormServer.Sort ((MapBaseCacheData data1, MapBaseCacheData data2) => {
			if (data1.nArrayPos > data2.nArrayPos)
			{
				return 1;
			}
			else if (data1.nArrayPos == data2.nArrayPos)
			{
				return 0;
			}
			
			return -1;
		});

		return NewDataFormServer.Count;
	}

	void CheckCacheSize()
	{
		if (MapCacheData.Count > 3600)
		{
		}
	}

	/// <summary>
	/// Linear search of RefreshList by position, returning the index or -1.
	/// </summary>
	int IsInLocalRefrshList(int nPos)
	{
		for (int i=0; i<RefreshList.Count; i++)
		{
			if (RefreshList[i].nArrayPos == nPos)
			{
				return i;
			}
		}
		return -1;
	}

	public List<MapBaseCacheData> GetServerDataList()
	{
		return NewDataFormServer;
	}

	public Dictionary<int,int> GetServerDataPosList()
	{
		return NewDataFormServerPos;
	}
	
	/// <summary>
	/// Linear search of the server batch by position.
	/// </summary>
	bool IsInDataList(int nPos)
	{
		for (int i=0; i<NewDataFormServer.Count; i++)
		{
			if (NewDataFormServer[i].nArrayPos == nPos)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Recycles every cached record into its pool and then empties the cache. The pools and the
	/// server batch are kept, so later loads reuse these objects.
	/// </summary>
	public void ClearCurMapData()
	{
        foreach(KeyValuePair<int,MapBaseCacheData> pair in MapCacheData)
        {
            CollectFun[pair.Value.BuildType](pair.Value);
        }
		MapCacheData.Clear ();
		MapPosList.Clear ();
		RefreshList.Clear ();
        WorldBaseData = null;
	}

	/// <summary>
	/// Empties the cache, the refresh list, and the town, resource, fort and land pools; OnDestroy
	/// calls it.
	/// </summary>
	void ReMoveAllData()
	{ 
		MapCacheData.Clear ();
		MapPosList.Clear ();
		RefreshList.Clear ();
        TownCollect.Clear();
        ResCollect.Clear();
        FortCollect.Clear();
        LandCollect.Clear();
        WorldBaseData = null;
    }

	/// <summary>
	/// Plain ascending integer comparison, used as the sort order for MapPosList.
	/// </summary>
	int ComparePos(int obj1, int obj2)
	{
		if (obj1 == obj2)
		{
			return 0;
		}
		
		if (obj1 < obj2)
		{
			return -1;
		}
		
		return 1;
	}

	/// <summary>
	/// Leaves the record for nCurPos in WorldBaseData and returns false only if allocation produced
	/// nothing. It reuses the cached record when its BuildType matches; otherwise it takes one of
	/// nType from the pool or creates one, then registers it in MapCacheData and MapPosList.
	/// </summary>
	bool GetData(int nCurPos,WorldBuildType nType)
	{
        WorldBaseData = null;
		if(MapCacheData.ContainsKey(nCurPos))
		{
			WorldBaseData = MapCacheData[nCurPos];
            // The type has changed at this tile, for example a resource replaced by a fort. The
            // old object goes to its own type's pool, so it is never reused as the wrong subclass.
            if(WorldBaseData.BuildType != nType)
            {
                CollectFun[WorldBaseData.BuildType](WorldBaseData);
                WorldBaseData = null;
                MapCacheData.Remove(nCurPos);
                MapPosList.Remove(nCurPos);
            }
		}
        if(WorldBaseData==null)
        {
            AllocFun[nType]();
            if(WorldBaseData==null)
            {
                return false;
            }
            MapCacheData.Add(nCurPos, WorldBaseData);
            MapPosList.Add(nCurPos);
        }
        return true;
	}

    /// <summary>
    /// The Hashtable indexer returns null for a missing key, so absent fields reach SetData as null
    /// rather than failing here.
    /// </summary>
    void AddWorldCity(Hashtable hash)
    {
        if(WorldBaseData==null||hash==null)
        {
            return;
        }
        WorldBaseData.SetData(hash["owner"], hash["level"], hash["flag"], hash["city_status"], hash["fighting"],hash["captives"]);
    }

    void AddWorldRes(Hashtable hash)
    {
        if (WorldBaseData == null || hash == null)
        {
            return;
        }

        WorldBaseData.SetData(hash["owner"], hash["level"], hash["res_type"], hash["status"]);
    }

    void AddWorldFort(Hashtable hash) 
    {
        if (WorldBaseData == null || hash == null)
        {
            return;
        }
        WorldBaseData.SetData(hash["owner"], hash["base_type"], hash["land_time"], hash["end_time"]);
    }

    void AddWorldLand(Hashtable hash)
    {
        if (WorldBaseData == null || hash == null)
        {
            return;
        }
        WorldBaseData.SetData(hash["base_type"], hash["invade"]);
    }

    void AddWorldRebel(Hashtable hash)
    {
        if (WorldBaseData == null || hash == null)
        {
            return;
        }
        WorldBaseData.SetData(hash["cur_hp"], hash["hp_max"], hash["cfg_id"],hash["stat"]);
    }

    void AddWorldRelic(Hashtable hash)
    {
        if (WorldBaseData == null || hash == null)
        {
            return;
        }
        WorldBaseData.SetData(hash["pic"]);
    }

    /// <summary>
    /// The Contains check keeps a record from being pooled twice, which would let two tiles later
    /// share one object.
    /// </summary>
    void CollectTownData(MapBaseCacheData data)
    {
        if (!TownCollect.Contains(data))
        {
            TownCollect.Add(data);
        }
    }

    void CollectResData(MapBaseCacheData data)
    {
        if (!ResCollect.Contains(data))
        {
            ResCollect.Add(data);
        }
    }

    void CollectFortData(MapBaseCacheData data)
    {
        if (!FortCollect.Contains(data))
        {
            FortCollect.Add(data);
        }
    }

    void CollectLandData(MapBaseCacheData data)
    {
        if (!LandCollect.Contains(data))
        {
            LandCollect.Add(data);
        }
    }

    void CollectRebelData(MapBaseCacheData data)
    {
        if (!RebelCollect.Contains(data))
        {
            RebelCollect.Add(data);
        }
    }

    void CollectRelic(MapBaseCacheData data)
    {
        if (!RelicCollect.Contains(data))
        {
            RelicCollect.Add(data);
        }
    }

    /// <summary>
    /// Takes the oldest pooled town record, or a new WorldTownData when the pool is empty, and
    /// leaves it in WorldBaseData for GetData. The other New* methods follow the same pattern.
    /// </summary>
    void NewTownData()
    {
        WorldBaseData = null;
        if (TownCollect.Count > 0)
        {
            WorldBaseData = TownCollect[0];
            TownCollect.RemoveAt(0);
        }
        else
        {
            WorldBaseData = new WorldTownData();
        }
    }

    void NewResData()
    {
        WorldBaseData = null;
        if (ResCollect.Count > 0)
        {
            WorldBaseData = ResCollect[0];
            ResCollect.RemoveAt(0);
        }
        else
        {
            WorldBaseData = new WorldResData();
        }
    }

    void NewFortData()
    {
        WorldBaseData = null;
        if (FortCollect.Count > 0)
        {
            WorldBaseData = FortCollect[0];
            FortCollect.RemoveAt(0);
        }
        else
        {
            WorldBaseData = new WorldFortData();
        }
    }

    void NewLandData()
    {
        WorldBaseData = null;
        if (LandCollect.Count > 0)
        {
            WorldBaseData = LandCollect[0];
            LandCollect.RemoveAt(0);
        }
        else
        {
            WorldBaseData = new WorldLandData();
        }
    }

    void NewRebelData()
    {
        WorldBaseData = null;
        if (RebelCollect.Count > 0)
        {
            WorldBaseData = RebelCollect[0];
            RebelCollect.RemoveAt(0);
        }
        else
        {
            WorldBaseData = new WorldRebelData();
        }
    }

    void NewRelic()
    {
        WorldBaseData = null;
        if (RelicCollect.Count > 0)
        {
            WorldBaseData = RelicCollect[0];
            RelicCollect.RemoveAt(0);
        }
        else
        {
            WorldBaseData = new WorldRelicData();
        }
    }

    /// <summary>
    /// Unloads assets no longer referenced once the cache has been dropped.
    /// </summary>
    void OnDestroy()
    {
        ReMoveAllData();
        Resources.UnloadUnusedAssets();
    }
}
