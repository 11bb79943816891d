/*
 * Keeps the map's march lines and their troop objects in step with a server-supplied table of
 * marches. SetHash stores the table and RefreshMarchData rebuilds the line list. Current lines
 * move to a back-up pool. Each unexpired march then joins a shown line with the same source and
 * destination cells, or one reclaimed from the pool or newly instantiated. Pooled lines left
 * unclaimed are destroyed. Update advances every line each frame, drops lines that report no
 * marches, and refreshes again once the map content has scrolled far enough. It also gives
 * WarMarchData shared prefabs, cached animator controllers and a coroutine host.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.UI;

namespace LuaFramework
{
public class SceneObjData
{
	public int nX ;
	public int nY ;
	public int nArrayPos;
	public string strPicName;

	public int nMapX;
	public int nMapY ;
	public int nMapPos;
	public GameObject PicObj;
	public Image UiPic;
	public Vector3 vPos ;
	public float fW;
	public float fH;
	public SceneObjData()
	{
	}
	/// <summary>
	/// Copies every value field, but not PicObj or UiPic, so this object keeps its own scene
	/// references.
	/// </summary>
	public void CopyData(SceneObjData data)
	{
		nArrayPos = data.nArrayPos;
		nX = data.nX;
		nY = data.nY;
		strPicName = data.strPicName;
		nMapX = data.nMapX ;
		nMapY = data.nMapY ;
		nMapPos = data.nMapPos;
		vPos = data.vPos ;	
		fW = data.fW ;
		fH = data.fH ;
	}
}


public class AllianceLand
{
	public List<int> IndexList = new List<int>();
	public int nAllianceID = 0;
	public Color col;
	public AllianceLand()
	{
	}
}

public class LandNameData
{
	public string strName = String.Empty;
	public Vector3 vPos = Vector3.zero;
	public TextMesh text;

	public LandNameData()
	{
	}

}

public class MarchManager : Base
{ 
	/// <summary>
	/// Entries whose values are Hashtables with keys such as src_x, dst_y, prog_end and march_type;
	/// replaced only through SetHash.
	/// </summary>
	private  Hashtable		MarchHash;
	private  Hashtable		Delayhash = null;
	/// <summary>
	/// Lines shown now; GetWarLine is checked before any line is added, so a matching line is
	/// reused rather than duplicated.
	/// </summary>
	List<WarLineData>		LineList = new List<WarLineData>();
	/// <summary>
	/// Lines from the previous refresh, kept only while RefreshMarchData runs so GetFreeWarLine can
	/// reclaim them; the rest are destroyed.
	/// </summary>
	List<WarLineData>		LineBackUpList = new List<WarLineData>();
	GameObject				LinePre;
	GameObject				MarchPre;
	Transform				MarchParent;
	/// <summary>
	/// Content position at the last refresh, compared in Update to decide when to rebuild.
	/// </summary>
	Vector3					vLastCamerPos;
	Transform				vCameraTrans;
	Vector3				vMapPos;
	public	bool 			bTest = false;
	/// <summary>
	/// Filled lazily by GetAnimaCtr, one entry per animation type.
	/// </summary>
	Dictionary<AnimaType,RuntimeAnimatorController>   AnimaCtrList = new Dictionary<AnimaType, RuntimeAnimatorController>();
	/// <summary>
	/// When false, Update does nothing; set through SetLineRootAct.
	/// </summary>
	bool bRefreshLine = true;
	GameObject KnifePre ;
	GameObject SmokePre;
	/// <summary>
	/// Only used to give each instantiated line object a distinct name.
	/// </summary>
	int nlinecount;
	int nrefreshcount;
	/// <summary>
	/// Starting vLastCamerPos at the current content position means the first Update does not
	/// trigger a refresh.
	/// </summary>
	void Awake()
	{
		KnifePre = Resources.Load("Knife") as GameObject;
		SmokePre = Resources.Load("Smoke") as GameObject;
		GameObject buildroot = GameObject.Find("GUIRoot");
		MarchParent = Util.Get<Transform>(buildroot,"Canvas3/ScrollView/Viewport/Content/Map/MarchParent");
		MarchPre = Util.Get<Transform>(buildroot,"Canvas3/ScrollView/Viewport/Content/Map/Build/March").gameObject;
		vCameraTrans = Util.Get<Transform>(buildroot,"Canvas3/ScrollView/Viewport/Content");
		vMapPos = Vector3.zero;
		vLastCamerPos = vCameraTrans.position;
	}
	public WarManager GetWarMager()
	{
		return Warmager;
	}
	public MapManager GetMapManger()
	{
		return mapManager;
	}
	public ImageManger GetImageMager()
	{
		return imagemager;
	}
	public GameObject GetKnife()
	{
		return KnifePre ;
	}
	public GameObject GetSmoke()
	{
		return SmokePre ;
	}
	/// <summary>
	/// Loads the controller whose resource name equals the enum name on first request; a failed
	/// load stores null, and later calls return that null from the cache.
	/// </summary>
	public RuntimeAnimatorController GetAnimaCtr(AnimaType ntype)
	{
		if(AnimaCtrList.ContainsKey(ntype))
		{
			return  AnimaCtrList[ntype];
		}
		AnimaCtrList.Add(ntype,Resources.Load(ntype.ToString())as RuntimeAnimatorController);
		return AnimaCtrList[ntype];

	}
	public Vector2[] GetCameraRect(float foffset = 1)
	{
		return mapManager.GetCameraRect();
	}
	public long GetCurServerTime()
	{
		return gamemager.GetCurServerTime();
	}
	public bool IsMe(long nID)
	{
		return gamemager.IsMe(nID);
	}
	public Hashtable GetMarchHash()
	{
		return MarchHash;
	}
	/// <summary>
	/// Setting the table rebuilds the lines at once, so callers need no separate refresh call.
	/// </summary>
	public void SetHash(Hashtable hash)
	{
		MarchHash = hash;
		RefreshMarchData();
	}

	/// <summary>
	/// Linear search that returns the first line matching both endpoints, or null.
	/// </summary>
	private WarLineData GetWarLine(int	nSx,int nSy,int nDx ,int nDy)
	{
		for(int i = 0 ;i < LineList.Count;i++)
		{
			if(LineList[i].IsMe(nSx, nSy,nDx,nDy) )
				return LineList[i];
		}
		return null;
	}
	/// <summary>
	/// Prefers a pooled line with the same endpoints that still has its LineScr, removing it from
	/// the pool so the end-of-refresh cleanup skips it. Otherwise it instantiates the WarLine
	/// prefab, loaded once, under LineRoot. The result is in neither list; callers set its
	/// coordinates, call SetLineData and add it to LineList.
	/// </summary>
	private WarLineData GetFreeWarLine(int	nSx,int nSy,int nDx ,int nDy)
	{
		WarLineData scr = null;
		for(int i = 0 ;i < LineBackUpList.Count;i++)
		{
			if(LineBackUpList[i].IsMe(nSx, nSy,nDx,nDy) )
			{
				scr = LineBackUpList[i];
				if(scr != null && scr.LineScr != null)
				{
					LineBackUpList.RemoveAt(i);
					return scr;
				}
			}
		}
		if(LinePre == null)
		{
			LinePre = Resources.Load("WarLine") as GameObject;
		}
		GameObject obj = GameObject.Instantiate(LinePre) as GameObject;
		obj.transform.SetParent(gamemager.LineRoot);
		obj.transform.localScale = Vector3.one ;
		obj.name = nlinecount.ToString();
		nlinecount++;
		scr = new WarLineData();
		scr.LineScr = obj.GetComponent<LineAnima>();
		return scr;
	}
	/// <summary>
	/// Puts a single march, such as one turned back by WarMarchData.BackToHomeAnima, on an existing
	/// line or on a new one built from the march's own endpoints.
	/// </summary>
	public void AddMarch(WarMarchData data)
	{
		WarLineData Linescr = GetWarLine(data.nSrcX,data.nSrcY,data.nDestX,data.nDestY);
		if(Linescr != null)
		{
			Linescr.AddNewMarchiObj(data,marchmager.GetCurServerTime());
		}
		else
		{
			Linescr = GetFreeWarLine(data.nSrcX,data.nSrcY,data.nDestX,data.nDestY);
			Linescr.nSrcX = data.nSrcX;
			Linescr.nSrcY = data.nSrcY;
			Linescr.nDestX = data.nDestX;
			Linescr.nDestY = data.nDestY;
			Linescr.vSrcPos = data.vSrcPos;
			Linescr.vDestPos = data.vDestPos;
			Linescr.AddNewMarchiObj(data,marchmager.GetCurServerTime());
			Linescr.LineScr.SetLineData(Linescr.vSrcPos,Linescr.vDestPos,this,GetLineType(data.nOwnID,data.nAllianceID));
			LineList.Add(Linescr);
		}
	}
	/// <summary>
	/// Searches only the back-up pool; both results stay null when no line holds the bind id.
	/// </summary>
	private WarMarchData GetMarch(int nID, out WarLineData scr)
	{
		scr = null;
		WarMarchData MarchData  = null;
		for(int i = 0 ;i < LineBackUpList.Count;i++)
		{
			MarchData = LineBackUpList[i].LineScr.GetMarchDataByBindid(nID);
			if(MarchData != null)
			{
				scr = LineBackUpList[i];
				break ;
			}			
		}
		return MarchData;
	}
	/// <summary>
	/// Destroys the line objects in both lists and empties them, leaving nothing to reclaim.
	/// </summary>
	public void ResetMarch()
	{
		for(int j = 0 ;j < LineBackUpList.Count;j++)
		{
			Util.Log("Clear Back List" + LineBackUpList.Count ,true,false,"<color=#ffffff>");
			LineBackUpList[j].LineScr.DestroyME();
			LineBackUpList[j].LineScr = null;
		}
		LineBackUpList.Clear();
		for(int i = 0 ;i < LineList.Count;i++)
		{
			LineList[i].LineScr.DestroyME();
			LineList[i].LineScr = null;
		}
		LineList.Clear();
	}

	/// <summary>
	/// Only result 2 from GetCrossPt counts as visible; results 0 and 1 return false.
	/// </summary>
	private bool IsInView(Vector3 vSrc,Vector3 vDest)
	{
		Vector3[]  vArray = null;
		int nresulte = MathScr.GetCrossPt(GetCameraRect(1f),vSrc,vDest, out vArray);
		switch(nresulte)
		{
			case 0:
				break;
			case 1:
				break;
			case 2:
				return true;
		}
		return false;
	}

	private bool ProcessTwo(Vector3[] vCross,Vector3 vSrc,Vector3 vDest)
	{
		return true;
	}

	/// <summary>
	/// True when either endpoint lies within the enlarged camera rect; ProcessZero below needs
	/// both.
	/// </summary>
	private bool ProcessOne(Vector3 vSrc,Vector3 vDest)
	{
		Vector3 vCross = Vector3.zero;
		if(MathScr.IsInRect(GetCameraRect(1.5f),vSrc,1280f))
		{
			return true ;
		}
		if(MathScr.IsInRect(GetCameraRect(1.5f),vDest,1280f))
		{
			return true ;
		}
		return false ;
	}
	private bool ProcessZero(Vector3 vSrc,Vector3 vDest)
	{
		if(MathScr.IsInRect(marchmager.GetCameraRect(1.5f),vSrc,1280f))
		{
			if(MathScr.IsInRect(marchmager.GetCameraRect(1.5f),vDest,1280f))
			{
				return true;
			}
		}
		return false ;
	}

	public void RefreshMarchData()
	{
		if(MarchHash == null)
		{
			return ;
		}
		// Pool entries left from an earlier refresh are destroyed first so the pool holds only the
		// lines shown until now.
		for(int j = 0 ;j < LineBackUpList.Count;j++)
		{
				Util.Log("Clear Back List" + LineBackUpList.Count ,true,false,"<color=#ffffff>");
			LineBackUpList[j].LineScr.DestroyME();
				LineBackUpList[j].LineScr = null;
		}
		LineBackUpList.Clear();
		// Flags are reset before the move so a reclaimed line starts clean.
		for(int i = 0 ;i < LineList.Count;i++)
		{
			LineList[i].LineScr.ResetFlag();
			LineBackUpList.Add(LineList[i]);
		}
		LineList.Clear();
		Util.Log("MarchList.count " + MarchHash.Count,true,false,"<color=#ffffff>");

		Vector3[]  vList = null;
		foreach (DictionaryEntry de in MarchHash)
		{		
			Hashtable fieldsTable = (Hashtable)de.Value;
			int nsrcy 				= Convert.ToInt32(fieldsTable["src_y"]);
			int nsrcx				= Convert.ToInt32(fieldsTable["src_x"]);
			int nDestY				= Convert.ToInt32(fieldsTable["dst_y"]); 
			int nDestx				= Convert.ToInt32(fieldsTable["dst_x"]);
			Vector3 vSrcPos 		= MathScr.CacluateVectorByBuild(nsrcx, nsrcy);
			Vector3 vDestPos 		= MathScr.CacluateVectorByBuild(nDestx,nDestY);
				
			long Begintime			= Convert.ToInt64(fieldsTable["prog_start"]);
			long Endtime			= Convert.ToInt64(fieldsTable["prog_end"]);
			int nMarchBindid		= Convert.ToInt32(fieldsTable["march_id"]);
			long curtime = GetCurServerTime();
			// Only marches whose end time is already past are dropped; one ending exactly now is
			// still drawn.
			if(curtime > Endtime )
			{
				continue;
			}
			int nmarchtype		    = Convert.ToInt32(fieldsTable["march_type"]);
			ushort nOccupyType	    = Convert.ToUInt16(fieldsTable["occupy_type"]);
			long nownid			    = Convert.ToInt64(fieldsTable["owner"]);
			Util.Log("Scr" + nsrcx + "," + nsrcy + "Dest" + nDestx + "," + nDestY + "type" + nmarchtype + "own" +nownid  + "   " +nrefreshcount++,true,false,"<color=#ff0000>");
			WarLineData scr = null;
			// A Colonize march is skipped only if it is the player's own, does not target an
			// alliance center, and its march_bindid already has war data. For example, an own
			// Colonize with existing WarData is not redrawn; every other march reaches the line
			// code.
			switch(nmarchtype)
			{
				case (byte)MarchType.Colonize:
					if(nOccupyType == (ushort)LandType.AllianceCenter)
					{
						break;
					}
					if(gamemager.IsMe(nownid) == false)
					{
						break ;
					}
					int minfantryid = Convert.ToInt32(fieldsTable["march_bindid"]);
					WarData data = Warmager.GetWarData(minfantryid);
					if(data != null)
					{
				continue;
					}
				break ;
			}
			Util.Log(" march! " + nsrcx + "_" + nsrcy + " To " + nDestx + "_" + nDestY ,true,false,"<color=#ffffff>");
				scr = GetWarLine(nsrcx,nsrcy,nDestx,nDestY);
				if(scr != null)
				{
					scr.CreateNewMarchObj(fieldsTable,gamemager.GetCurServerTime(),MarchParent,MarchPre);
				}
				else
				{
					scr = GetFreeWarLine(nsrcx,nsrcy,nDestx,nDestY);
					// The alliance id is read from the nested "alliance" table only when a new
					// line is needed, to pick the line colour type.
					int nallianceid = Convert.ToInt32(((Hashtable)fieldsTable["alliance"])["id"]);
					scr.nSrcX = nsrcx;
					scr.nSrcY = nsrcy;
					scr.nDestX = nDestx;
					scr.nDestY= nDestY;

					scr.vSrcPos = vSrcPos;
					scr.vDestPos = vDestPos;
					scr.LineScr.SetLineData(scr.vSrcPos,scr.vDestPos,this,GetLineType(nownid,nallianceid));

					scr.CreateNewMarchObj(fieldsTable,gamemager.GetCurServerTime(),MarchParent,MarchPre);
					LineList.Add(scr);
				}		
		}
		// Pooled lines no march reclaimed are now destroyed.
		for(int j = 0 ;j < LineBackUpList.Count;j++)
		{
			LineBackUpList[j].LineScr.DestroyME();
			LineBackUpList[j].LineScr = null;
		}
		LineBackUpList.Clear();
		// The i-- after RemoveAt keeps the next line from being skipped.
		for(int i = 0 ;i < LineList.Count;i++)
		{
			LineList[i].LineScr.CheckMarch();
			if(LineList[i].LineScr.CheckIsNull())
			{
				LineList[i].LineScr.DestroyME();
				LineList[i].LineScr = null ;
				LineList.RemoveAt(i--);
			}
		}


	}
	/// <summary>
	/// Owner takes precedence over alliance membership; anything else counts as NotMe.
	/// </summary>
	private int GetLineType(long nOwnID,int nAllianceID)
	{
		if(gamemager.IsMe(nOwnID))
		{
			return (int)LineType.Me;
		}
		if(gamemager.IsAllianceMember(nAllianceID))
		{
			return (int)LineType.AllianceMember;
		}
		return (int)LineType.NotMe;
	}
	/// <summary>
	/// Turning off also stops Update's line processing and hides each line; turning on only
	/// re-enables them.
	/// </summary>
	public void SetLineRootAct(bool bValue)
	{
		bRefreshLine = bValue ;
		gamemager.LineRoot.gameObject.SetActive(bValue);
		if(!bValue)
		{
			for(int i = 0 ;i < LineList.Count;i++)
			{
				LineList[i].LineScr.HideMe();
			}
		}
	}
	public void RefreshLine()
	{
	}
	/// <summary>
	/// Lets WarMarchData, which is not a component, run coroutines on this object.
	/// </summary>
	public void CreateCoroutine(IEnumerator act)
	{
		StartCoroutine(act);
	}
	void BackAnimaCompeteCallBack(FunParms fundata)
	{
		fundata.Marchdata.MarchObj.SetActive(false);
	}

	void Update()
	{
		if(!bRefreshLine)
		{
			return ;
		}
		if(LineList.Count == 0)
		{
			return;
		}
		
		for(int i = 0 ;i < LineList.Count;i++)
		{
				// The bound check below guards against the list having shrunk during this call.
				LineList[i].LineScr.IsMoveEnd();
			if(i >= LineList.Count)
			{
				break;
			}
			if(LineList[i].LineScr.CheckIsNull())
			{
				LineList[i].LineScr.DestroyME();
				LineList.RemoveAt(i--);
			}
		}
		// Rebuilds when the content has moved more than 360 units horizontally or 640 vertically
		// since the last refresh; moving 400 on x triggers it, 300 does not.
		if(Mathf.Abs(vLastCamerPos.x - vCameraTrans.position.x) > 360f||
			Mathf.Abs(vLastCamerPos.y - vCameraTrans.position.y) > 640f)
		{
			RefreshMarchData();
			vLastCamerPos = vCameraTrans.position;
		}
	}
}
}
