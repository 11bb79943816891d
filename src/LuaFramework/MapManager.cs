/*
 * The world map manager (key "MapManager"). Here it keeps the data its callers hand it and answers
 * their queries; the world-map view is filled in by its own job.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace LuaFramework
{
	public class MapManager : Base
	{
		public ushort nMaxArrayX = 512;
		public ushort nMaxArrayY = 512;
		public float m_MiniMapStartShowScale = 0.5f;
		public NoviceGuideCtr GuideScr;
		public Transform TextParent;
		Hashtable gridHash, flagHash, allianceColor, miniMapHash;
		bool bFingerOn = true;
		readonly Dictionary<int, List<CityEffectData>> cityEffects = new Dictionary<int, List<CityEffectData>>();

		public void SetHash(Hashtable hash) { gridHash = hash; }
		public void SetFlagHash(Hashtable hash) { flagHash = hash; }
		public void InitAlliance_color(Hashtable hash) { allianceColor = hash; }
		public void RefreshMiniMap(Hashtable hash) { miniMapHash = hash; }

		public void preLoadLocalMap() { }
		public void LoadLocalMap() { }
		public void ExitMap() { }
		public void ExitAnima() { }
		public void ReSetAnima() { }
		public void RefreshBuildData() { }
		public int GetBackMusic() { return 0; }

		public void SetFingerStatus(bool bValue) { bFingerOn = bValue; }
		public void OnClickMap() { }
		public void OnBtnUpByMap() { }
		public void ClickLandMapCallBack(Vector3 vHit, Vector3 vPos, Transform parent) { }
		public void MapClick() { }
		public void ClickCaptiveHeroBtn(GameObject obj) { }
		public void GovernmentCallback() { }
		public void WonderCallback(Transform trans) { }

		public BuildData GetBuildByXY(int x, int y) { return null; }
		public bool IsMePos(int x, int y) { return false; }
		public Vector2[] GetCameraRect() { return new Vector2[4]; }
		public Transform GetTextParent() { return TextParent != null ? TextParent : transform; }

		public List<CityEffectData> GetCityEffectList(int nPos)
		{
			List<CityEffectData> list;
			cityEffects.TryGetValue(nPos, out list);
			return list;
		}

		public GameObject GetCityEffect(int nType, int nPos)
		{
			List<CityEffectData> list = GetCityEffectList(nPos);
			if (list == null)
				return null;
			CityEffectData data = list.Find(d => d.nType == nType);
			return data != null ? data.EffectObj : null;
		}

		public void SetCityEffect(int nType, int nPos, GameObject obj)
		{
			if (!cityEffects.ContainsKey(nPos))
				cityEffects[nPos] = new List<CityEffectData>();
			List<CityEffectData> list = cityEffects[nPos];
			CityEffectData data = list.Find(d => d.nType == nType);
			if (data == null)
				list.Add(data = new CityEffectData { nType = nType });
			data.EffectObj = obj;
		}
	}
}
