/*
 * The world map manager (key "MapManager"), written from its callers. The server's tiles (Lua's
 * GetTable("_GameData.grid_info") → SetHash) go into CacheManager, and the cache's answer is shown as pooled
 * BuildData views under Canvas3/ScrollView/Viewport/Content/Map/Build, at MathScr.CacluateVectorByBuild; when the
 * view's centre tile moves, the views are refreshed from the cache alone. Taps handed over by WorldTouch call
 * the Lua handlers (mapview.ClickMap / ClickCaptiveHero / ClickGovernment / ClickWonder, panel_landmap.ClickLandMap).
 * Server tile coordinates: x counts half tiles and has the parity of y; the tile map under Map/BG is staggered with
 * 256 x 128 tiles, so row y is the tile map's row and x = 2 * column, less 1 on odd rows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace LuaFramework
{
	public class MapManager : Base
	{
		/// <summary>
		/// ScreenToPos clamps tile coordinates to 0..nMaxArrayX-1 and 0..nMaxArrayY-1. GetBuildByXY
		/// turns x and y into a view key with both bounds.
		/// </summary>
		public ushort nMaxArrayX = 512;
		public ushort nMaxArrayY = 512;
		public float m_MiniMapStartShowScale = 0.5f;
		public NoviceGuideCtr GuideScr;

		Transform maproot;
		Camera MapCamera;
		ScrollView4Map MoveScr;
		Transform MapTrans;
		Transform BuildRoot;
		Transform TextParent;
		GameObject BuildPre;
		/// <summary>
		/// Init fills the seven slots from the children CityEffect0 to CityEffect6 under BuildRoot,
		/// leaving null where a child is missing. The array is handed to SetCityStatus.
		/// </summary>
		GameObject[] CityEffectPre = new GameObject[7];

		Hashtable GridHash;
		/// <summary>
		/// Keyed by double, so SetBuild casts the flag id to double before it looks it up.
		/// </summary>
		Hashtable FlagHash;
		Hashtable AllianceColor;
		Hashtable MiniMapHash;

		/// <summary>
		/// Update refreshes only while the map is shown, no press is held (bPress) and the finger
		/// is up (bFingerUp).
		/// </summary>
		bool bShowMap;
		bool bPress;
		bool bFingerUp = true;
		/// <summary>
		/// -1 never equals a clamped tile coordinate, so setting it makes the next RefreshCenter
		/// reload even when the centre has not moved. RefreshBuildData relies on this.
		/// </summary>
		int nCenterX = -1;
		int nCenterY = -1;
		/// <summary>
		/// Shown views keyed by their cache array position; BuildPool holds freed views for reuse.
		/// </summary>
		Dictionary<int, BuildData> BuildList = new Dictionary<int, BuildData>();
		List<BuildData> BuildPool = new List<BuildData>();
		Dictionary<int, BuildEffectData> EffectHash = new Dictionary<int, BuildEffectData>();
		/// <summary>
		/// Maps array position to its index in the refresh list; ShowBuildList reads only its keys.
		/// DelList collects keys to drop so that BuildList is not changed while it is enumerated.
		/// </summary>
		Dictionary<int, int> RefreshPos = new Dictionary<int, int>();
		List<int> DelList = new List<int>();

		/// <summary>
		/// Runs once, guarded by maproot. Each entry point that touches the scene calls it first.
		/// BuildRoot needs a "BuildObj" child, which serves as the prefab for every view.
		/// </summary>
		void Init()
		{
			if (maproot != null) return;
			maproot = gamemager.WorldObj;
			MapCamera = Util.Get<Camera>(maproot, "MapCamera");
			MoveScr = Util.Get<ScrollView4Map>(maproot, "ScrollView");
			MoveScr.Init();
			MapTrans = Util.Get<Transform>(maproot, "ScrollView/Viewport/Content/Map");
			BuildRoot = MapTrans.FindChild("Build");
			TextParent = MapTrans.FindChild("BuildText");
			BuildPre = BuildRoot.FindChild("BuildObj").gameObject;
			for (int i = 0; i < CityEffectPre.Length; i++)
			{
				Transform pre = BuildRoot.FindChild("CityEffect" + i);
				CityEffectPre[i] = pre != null ? pre.gameObject : null;
			}
		}

		//地图信息
		public void SetHash(Hashtable hash)
		{
			GridHash = hash;
			Init();
			// Only values that are Hashtables are cached. A tile without "type" converts to 0,
			// which is Type_City.
			foreach (DictionaryEntry item in GridHash)
			{
				Hashtable tile = item.Value as Hashtable;
				if (tile != null)
				{
					Cachemager.AddWorldMapData(tile, (WorldBuildType)Convert.ToInt32(tile["type"]));
				}
			}
			// The centre is stored so that the next Update's RefreshCenter rebuilds nothing until
			// the centre tile changes.
			ScreenToPos(new Vector2(Screen.width * 0.5f, Screen.height * 0.5f), out nCenterX, out nCenterY);
			Cachemager.CheckData(nCenterX, nCenterY);
			ShowBuildList(Cachemager.GetServerDataList(), Cachemager.GetServerDataPosList());
			// Cleared only after ShowBuildList has read the server list and its positions.
			Cachemager.ClearDataListFormServer();
		}

		public void SetFlagHash(Hashtable hash) { FlagHash = hash; }
		public void InitAlliance_color(Hashtable hash) { AllianceColor = hash; }
		public void RefreshMiniMap(Hashtable hash) { MiniMapHash = hash; }

		public void preLoadLocalMap()
		{
			Init();
		}

		public void LoadLocalMap()
		{
			Init();
			maproot.gameObject.SetActive(true);
			bShowMap = true;
			Util.CallMethod("audio", "playworldbackmusic", GetBackMusic());
			// Forces a rebuild from the cache, because ExitMap emptied BuildList.
			RefreshBuildData();
			gamemager.HideCoverImage(null, 0.5f);
		}

		public void ExitMap()
		{
			Init();
			bShowMap = false;
			// Every view goes back to the pool; BuildList is cleared after the loop because it
			// cannot change during enumeration.
			foreach (BuildData build in BuildList.Values)
			{
				FreeBuild(build);
			}
			BuildList.Clear();
			maproot.gameObject.SetActive(false);
		}

		public void ExitAnima()
		{
			// Only hides the effects; the entries in EffectHash stay.
			foreach (BuildEffectData data in EffectHash.Values)
			{
				data.HideEffect();
			}
		}

		public void ReSetAnima()
		{
			foreach (BuildData build in BuildList.Values)
			{
				// Throughout this class, -10 is the value given to shown views and parts and -3000
				// the value given to hidden ones.
				build.SetAct(build.BuildObj.transform.localPosition, -10);
			}
		}

		public void RefreshBuildData()
		{
			nCenterX = -1;
			RefreshCenter();
		}

		public int GetBackMusic()
		{
			return 0;
		}

		void Update()
		{
			if (!bShowMap || bPress || !bFingerUp) return;
			RefreshCenter();
		}

		//中心格子变化时由缓存刷新
		void RefreshCenter()
		{
			int nX, nY;
			ScreenToPos(new Vector2(Screen.width * 0.5f, Screen.height * 0.5f), out nX, out nY);
			// Example: the screen centre stays on tile (9, 3) while dragging, so nothing is
			// queried; the first frame it lands on (11, 3), the cache is asked for that centre.
			if (nX == nCenterX && nY == nCenterY) return;
			nCenterX = nX;
			nCenterY = nY;
			// Fills the local refresh list that the next line reads.
			Cachemager.GetDataList(nX, nY);
			List<MapBaseCacheData> list = Cachemager.GetLocalRefreshList();
			RefreshPos.Clear();
			for (int i = 0; i < list.Count; i++)
			{
				RefreshPos[list[i].nArrayPos] = i;
			}
			ShowBuildList(list, RefreshPos);
		}

		/// <summary>
		/// Views whose position is not a key of posList are freed. Each entry then reuses the view
		/// already at its position or takes a free one. Two entries with one position share a view,
		/// and the later one wins.
		/// </summary>
		void ShowBuildList(List<MapBaseCacheData> list, Dictionary<int, int> posList)
		{
			DelList.Clear();
			foreach (KeyValuePair<int, BuildData> pair in BuildList)
			{
				if (!posList.ContainsKey(pair.Key)) DelList.Add(pair.Key);
			}
			for (int i = 0; i < DelList.Count; i++)
			{
				FreeBuild(BuildList[DelList[i]]);
				BuildList.Remove(DelList[i]);
			}
			for (int i = 0; i < list.Count; i++)
			{
				BuildData build;
				if (!BuildList.TryGetValue(list[i].nArrayPos, out build))
				{
					build = GetFreeBuild();
					BuildList.Add(list[i].nArrayPos, build);
				}
				SetBuild(build, list[i]);
			}
		}

		BuildData GetFreeBuild()
		{
			BuildData build;
			// The pool is last-in first-out. Pooled views stay active and are only moved away, so
			// they are not parented or initialised again.
			if (BuildPool.Count > 0)
			{
				build = BuildPool[BuildPool.Count - 1];
				BuildPool.RemoveAt(BuildPool.Count - 1);
				return build;
			}
			GameObject obj = GameObject.Instantiate(BuildPre);
			obj.transform.SetParent(BuildRoot);
			obj.transform.localScale = Vector3.one;
			obj.SetActive(true);
			build = obj.GetComponent<BuildData>();
			build.Init();
			return build;
		}

		void FreeBuild(BuildData build)
		{
			// Status 0 goes to SetCityStatus and every part is hidden before the view is pooled.
			build.SetCityStatus(0, CityEffectPre, BuildRoot, this);
			HideParts(build);
			build.SetAct(build.BuildObj.transform.localPosition, -3000);
			BuildPool.Add(build);
		}

		void HideParts(BuildData build)
		{
			ExternFunction.SetAct(build.playerText, -3000);
			ExternFunction.SetAct(build.resText, -3000);
			ExternFunction.SetAct(build.flagTrans, -3000);
			ExternFunction.SetAct(build.buildNameBg.transform, -3000);
			ExternFunction.SetAct(build.resNameBg.transform, -3000);
			ExternFunction.SetAct(build.RebelBg.transform, -3000);
			ExternFunction.SetAct(build.ResStatus.transform, -3000);
			ExternFunction.SetAct(build.HpBack.transform, -3000);
			ExternFunction.SetAct(build.HpBanner.transform, -3000);
			ExternFunction.SetAct(build.HeroCaptiveBg.transform, -3000);
		}

		void SetBuild(BuildData build, MapBaseCacheData data)
		{
			build.name = data.nArrayPos.ToString();
			build.nX = data.nX;
			build.nY = data.nY;
			build.nPos = data.nArrayPos;
			build.BuildType = data.BuildType;
			build.strName = data.strName;
			build.strNameText = data.strName;
			build.strLVText = data.strLV;
			build.strUnion = data.abbr;
			build.nID = data.GetOwnID();
			build.nType = data.BuildType == WorldBuildType.Type_Res ? (int)data.GetResType() : data.GetDataType();
			// A level that does not parse leaves nLv at 0.
			int.TryParse(data.strLV, out build.nLv);
			build.nCurHP = data.GetCurHp();
			build.nMaxHP = data.GetMaxHp();
			// Every part is hidden first; the switches below show only the parts of this tile
			// type. Land tiles get no parts, and Relic tiles get only a picture.
			HideParts(build);
			build.SetAct(data.vPos, data.vPos.z);
			switch (data.BuildType)
			{
				case WorldBuildType.Type_City:
				case WorldBuildType.Type_Fort:
					build.playerName.text = data.strName;
					build.unionName.text = data.abbr;
					build.LvText.text = data.strLV;
					ExternFunction.SetAct(build.playerText, -10);
					ExternFunction.SetAct(build.buildNameBg.transform, -10);
					break;
				case WorldBuildType.Type_Res:
				case WorldBuildType.Type_Rebel:
					build.resName.text = data.strName;
					build.resLv.text = data.strLV;
					ExternFunction.SetAct(build.resText, -10);
					break;
			}
			switch (data.BuildType)
			{
				case WorldBuildType.Type_City:
					ExternFunction.SetAct(build.flagTrans, -10);
					// A missing FlagHash or a missing flag falls back to the picture "w4".
					string strFlag = FlagHash != null ? FlagHash[(double)data.GetFlag()] as string : null;
					imagemager.LoadImage2("worldbuild", strFlag ?? "w4", build.flag);
					Hashtable captive = data.GetCaptive();
					build.bCaptive = captive != null && captive.Count > 0;
					ExternFunction.SetAct(build.HeroCaptiveBg.transform, build.bCaptive ? -10 : -3000);
					build.SetCityStatus(data.GetCityStatus(), CityEffectPre, BuildRoot, this);
					break;
				case WorldBuildType.Type_Res:
					ExternFunction.SetAct(build.resNameBg.transform, -10);
					ExternFunction.SetAct(build.ResStatus.transform, data.GetCityStatus() != 0 ? -10 : -3000);
					break;
				case WorldBuildType.Type_Rebel:
					ExternFunction.SetAct(build.RebelBg.transform, -10);
					ExternFunction.SetAct(build.HpBack.transform, -10);
					ExternFunction.SetAct(build.HpBanner.transform, -10);
					// Example: 30 of 120 hp fills 0.25. A max of 0 gives 0 and avoids division by
					// zero.
					build.HpBanner.fillAmount = build.nMaxHP > 0 ? (float)build.nCurHP / build.nMaxHP : 0f;
					break;
				case WorldBuildType.Type_Relic:
					build.strAB = "worldbuild";
					build.strPic = data.Getpic();
					imagemager.LoadImage2(build.strAB, build.strPic, build.BuildPic);
					break;
			}
		}

		//屏幕坐标转为地图格子坐标
		void ScreenToPos(Vector2 vScreen, out int nX, out int nY)
		{
			Vector2 vTile = MoveScr.ConvertScreenToTileCoord(vScreen);
			nY = Mathf.Clamp((int)vTile.y, 0, nMaxArrayY - 1);
			// Example: tile (5.7, 3.2) gives nY = 3 and nX = 5 * 2 - 1 = 9. The cast truncates
			// toward zero, so -0.5 becomes 0, and on row 1 column 0 gives -1, which is clamped to
			// 0.
			nX = Mathf.Clamp((int)vTile.x * 2 - (nY & 1), 0, nMaxArrayX - 1);
		}

		public void SetFingerStatus(bool bValue)
		{
			bFingerUp = bValue;
		}

		public void OnClickMap()
		{
			bPress = true;
		}

		public void OnBtnUpByMap()
		{
			bPress = false;
		}

		public void ClickLandMapCallBack(Vector3 vHit, Vector3 vPos, Transform parent)
		{
			// The hit's offset from vPos, in the parent's local space, so Lua receives it
			// unaffected by the map's placement.
			Vector3 vOffset = parent.InverseTransformPoint(vHit) - parent.InverseTransformPoint(vPos);
			Util.CallMethod("panel_landmap", "ClickLandMap", vOffset);
		}

		public void MapClick()
		{
			int nX, nY;
			// Uses the mouse position rather than the screen centre, so the tap's own tile goes to
			// Lua.
			ScreenToPos(Input.mousePosition, out nX, out nY);
			Util.CallMethod("mapview", "ClickMap", nX, nY);
		}

		public void ClickCaptiveHeroBtn(GameObject obj)
		{
			BuildData build = obj.GetComponent<BuildData>();
			if (build == null) return;
			Util.CallMethod("mapview", "ClickCaptiveHero", build.nX, build.nY);
		}

		public void GovernmentCallback()
		{
			Util.CallMethod("mapview", "ClickGovernment");
		}

		public void WonderCallback(Transform trans)
		{
			Util.CallMethod("mapview", "ClickWonder", trans.name);
		}

		/// <summary>
		/// Finds only views currently shown; a tile outside the loaded area returns null.
		/// </summary>
		public BuildData GetBuildByXY(int x, int y)
		{
			BuildData build;
			BuildList.TryGetValue(MathScr.CoverArrayPosToPos(nMaxArrayX, nMaxArrayY, x, y), out build);
			return build;
		}

		public bool IsMePos(int x, int y)
		{
			BuildData build = GetBuildByXY(x, y);
			// An nID of 0 counts as no owner and is never the player's.
			return build != null && build.nID != 0 && gamemager.IsMe(build.nID);
		}

		//相机四角在地图上的位置
		public Vector2[] GetCameraRect()
		{
			// The corners come back in this order: bottom-left, top-left, top-right, bottom-right
			// of the screen.
			Init();
			float fW = Screen.width, fH = Screen.height;
			Vector2[] vRect = new Vector2[4];
			vRect[0] = TMXLayer.RayCrossWithPlaneXY(MapCamera.ScreenPointToRay(new Vector3(0, 0, 0)), MapTrans);
			vRect[1] = TMXLayer.RayCrossWithPlaneXY(MapCamera.ScreenPointToRay(new Vector3(0, fH, 0)), MapTrans);
			vRect[2] = TMXLayer.RayCrossWithPlaneXY(MapCamera.ScreenPointToRay(new Vector3(fW, fH, 0)), MapTrans);
			vRect[3] = TMXLayer.RayCrossWithPlaneXY(MapCamera.ScreenPointToRay(new Vector3(fW, 0, 0)), MapTrans);
			return vRect;
		}

		public Transform GetTextParent()
		{
			Init();
			return TextParent;
		}

		public List<CityEffectData> GetCityEffectList(int nPos)
		{
			BuildEffectData data;
			// Null when no effect was recorded at nPos.
			return EffectHash.TryGetValue(nPos, out data) ? data.EffectList : null;
		}

		public GameObject GetCityEffect(int nType, int nPos)
		{
			List<CityEffectData> list = GetCityEffectList(nPos);
			if (list == null) return null;
			CityEffectData effect = list.Find(d => d.nType == nType);
			return effect != null ? effect.EffectObj : null;
		}

		/// <summary>
		/// Holds at most one object per type at each position. A second call replaces the stored
		/// object without destroying the old one.
		/// </summary>
		public void SetCityEffect(int nType, int nPos, GameObject obj)
		{
			BuildEffectData data;
			if (!EffectHash.TryGetValue(nPos, out data))
			{
				data = new BuildEffectData();
				data.nPos = nPos;
				EffectHash.Add(nPos, data);
			}
			CityEffectData effect = data.EffectList.Find(d => d.nType == nType);
			if (effect == null)
			{
				effect = new CityEffectData();
				effect.nType = nType;
				data.EffectList.Add(effect);
			}
			effect.EffectObj = obj;
		}
	}
}
