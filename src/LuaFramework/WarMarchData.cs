/*
 * Holds one march's state (grid endpoints, world positions, timing, speed and type) plus the
 * object that draws its troops. PlayAnima's first call picks a formation through ReSetPos and
 * SetPos, clones the template child per slot, assigns controllers from MarchManager and activates
 * the clones gradually through DelayActObj; later calls only replay the run animation.
 * RefreshMarch places the object by elapsed time and tweens it on to the destination.
 * BackToHomeAnima rearranges existing soldiers into the formation, restarts the timer and hands
 * the march back to MarchManager.AddMarch.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace LuaFramework
{
public class WarMarchData  
{

	public int 							nSrcX ;
	public int 							nSrcY ;
	public int 							nDestX;
	public int 							nDestY;
	public Vector3						vSrcPos;
	public Vector3						vDestPos;
	/// <summary>
	/// Values from 5 up are drawn mirrored 180 degrees about y, with 5 subtracted to choose the
	/// animation.
	/// </summary>
	public byte 						nDir ;
	public int							nMarchID;
	public int 							nMarchbindid;
	public long  						nOwnID;
	public int							nAllianceID ;
	public long 						StartTime ;
	public long							EndTime;
	public float 						fSpeed;
	public int							nMarchType;
	public ushort							nOccupyType;
	public GameObject					MarchObj;

	/// <summary>
	/// One animation type per PosList row, in the same order; PlayAnima indexes both with the same
	/// row number.
	/// </summary>
	public List<AnimaType> 				ActTypeList = new List<AnimaType>();
	public List<Animator> 				anima  = new List<Animator>();
	/// <summary>
	/// Formation rows of local offsets built by SetPos.
	/// </summary>
	public List<Vector3[]>				PosList = new List<Vector3[]>();
	public bool						bFlag = true;
	List<FunParms>						FunList = new List<FunParms>();

	/// <summary>
	/// Swaps the endpoints without a temporary: src 3, dest 7 gives src 10, then dest 3, then src
	/// 7.
	/// </summary>
	public void SetBackPos()
	{			
		nSrcX = nSrcX + nDestX;
		nDestX = nSrcX - nDestX;
		nSrcX -= nDestX ;

		nSrcY = nSrcY + nDestY;
		nDestY = nSrcY - nDestY;
		nSrcY -= nDestY;
		Vector3 vpos  = vDestPos;
		vDestPos = vSrcPos;
		vSrcPos = vpos;
	}
	public void AddAnima(Animator cur)
	{
		anima.Add(cur);
	}
	/// <summary>
	/// Builds up to three rows with array[k] slots each. Slot 0 is the row centre; later slots
	/// alternate to either side along the perpendicular, 25 units per pair (50 in the third row).
	/// With 6 slots: 0, +25, -25, +50, -50, +75. Rows two and three sit 50 and 100 units toward the
	/// source.
	/// </summary>
	private void SetPos(int nDir ,params int[] array)
	{
		Vector3 vdir = Vector3.zero;
		vdir =  (vSrcPos - vDestPos).normalized;
		Vector3 vUp = Quaternion.AngleAxis(90, new Vector3(0, 0, 1)) * vdir  ;		
		PosList.Clear();
		Vector3[] pos = null;
		int ncount = 1;
		if(array.Length > 0)
		{
			pos = new Vector3[array[0]];
			pos[0] = Vector3.zero;
			for(int i = 1 ;i < array[0] ;i= i+2)
			{
				pos[i] = pos[0] + vUp.normalized * 25 * ncount ;
				if(i > array[0] - 2)
				{
					break ;
				}
				pos[i + 1] = pos[0] - vUp.normalized * 25 * ncount;
				ncount++;
			}
			PosList.Add(pos);
		}

		if(array.Length > 1)
		{
			pos = new Vector3[array[1]];
			pos[0] = Vector3.zero + vdir * 50   ;
			ncount = 1;
			for(int i = 1 ;i < array[1] ;i= i+2)
			{
				pos[i] = pos[0] + vUp.normalized * 25 * ncount ;
				if(i > array[1] - 2)
				{
					break ;
				}
				pos[i + 1] = pos[0] - vUp.normalized * 25 * ncount;
				ncount++;
			}
			PosList.Add(pos);
		}

		if(array.Length > 2)
		{
			pos = new Vector3[array[2]];
			pos[0] = Vector3.zero + vdir * 100   ;
			ncount = 1;
			for(int i = 1 ;i < array[2] ;i= i+2)
			{
				pos[i] = pos[0] + vUp.normalized * 50 * ncount ;
				if(i > array[2] - 2)
				{
					break ;
				}
				pos[i + 1] = pos[0] - vUp.normalized * 50 * ncount;
				ncount++;
			}
			PosList.Add(pos);
		}
	}
	/// <summary>
	/// Stops tweens on the object and its children before destroying it; a second call only assigns
	/// null again.
	/// </summary>
	public  void DestroyMe()
	{
		if(MarchObj != null)
		{
			iTween.Stop(MarchObj,true);
			MarchObj.SetActive(false);
			GameObject.Destroy(MarchObj);
		}
		MarchObj = null;
	}

	/// <summary>
	/// Needs MarchObj to still exist.
	/// </summary>
	public void HideMe()
	{
			iTween.Stop(MarchObj,true);
			MarchObj.SetActive(false);
	}
	/// <summary>
	/// Elapsed time is in milliseconds and speed in units per second: speed 20 after 5000 ms puts
	/// the object 100 units along the line. It then tweens linearly at that speed to the
	/// destination, with z fixed at -11.
	/// </summary>
	public void RefreshMarch(Vector3 vSrc,Vector3 vDest,long curtime ,float fAngle ,MarchManager marchmager )
	{
		Vector3 vDir = vDest - vSrc;

		MarchObj.SetActive(true);
		Vector3 vNow = vSrc + vDir.normalized * fSpeed * (curtime - StartTime )* 0.001f;
		vNow.z = -11f;		
		MarchObj.transform.localPosition = vNow; 
		vDest.z= -11f;
		MarchObj.SetActive(true);
		iTween.MoveTo(MarchObj,iTween.Hash("position",vDest,"islocal",true,"speed",fSpeed,"easetype",iTween.EaseType.linear));
		PlayAnima(fAngle,marchmager);
	}

	/// <summary>
	/// World positions are saved first because moving MarchObj shifts its children; they are
	/// restored below. Each soldier takes the next slot in its type's row, so the row built by
	/// ReSetPos must hold at least that many soldiers of the type.
	/// </summary>
	public void BackToHomeAnima(MarchManager marchmager , List<SoilderData> AtkList ,Vector3 vOrignalPos)
	{
		List<Vector3> vlist = new List<Vector3>();
		for(int i = 0 ;i < AtkList.Count;i++)
		{
			vlist.Add(AtkList[i].anima.transform.position);
		}
		MarchObj.transform.localPosition = vSrcPos ;
		nDir =(byte)MathScr.GetDir(vSrcPos,vDestPos);
		ReSetPos();
		Vector3 vup ;
		int ndir = nDir;
		Vector3 vrota = Vector3.zero;
		if(nDir >= 5)
		{
			vrota.y = 180;
			ndir = nDir - 5 ;
		}
		anima.Clear();
		FunList.Clear();
		MarchObj.transform.localEulerAngles = Vector3.zero;
		int ncav = 0;
		int nbow = 0;
		int nman = 0;
		for(int i = 0 ;i < AtkList.Count;i++)
		{
			AtkList[i].anima.transform.position = vlist[i];
			AtkList[i].anima.transform.localEulerAngles = vrota;
			
			Vector3 vcenter = Vector3.zero ;
			FunParms data = new FunParms();
			switch (AtkList[i].type)
			{
				case AnimaType.CavalryMarch:
					data.vPos = PosList[0][ncav++];
					break;
				case AnimaType.BowMarch:
					data.vPos = PosList[1][nbow++];
					break ;
				case AnimaType.MangoneMarch:
					data.vPos = PosList[2][nman++];
					break ;
			}
			data.animatype = AnimaType.BowMarch ;
			data.anima = AtkList[i].anima;
			// The soldier's direction toward the formation centre picks the facing and the run
			// clip.
			int ndir2 = MathScr.GetDir(data.anima.transform.localPosition,vcenter);
			int ndir3 = ndir2 > 5 ? ndir2 -5 : ndir2 ; 
			if(ndir2 >5)
			{
				data.anima.transform.localEulerAngles = new Vector3(0,180,0);
				ndir2 -= 5 ; 

			}
			else
			{
				
				data.anima.transform.localEulerAngles = Vector3.zero;
			}
			data.Marchdata = this;
			data.anima.Play(MathScr.RunAnimaArray[ndir2],0);
			FunList.Add(data);
			iTween.Stop(AtkList[i].anima.gameObject);

		}
		TimerManager timemanager =AppFacade.Instance.GetManager<TimerManager>("TimerManager");
		ResetAnimaPos(FunList);
		// Restarting the clock makes RefreshMarch measure from the turn-around rather than the
		// original departure.
		StartTime = marchmager.GetCurServerTime();
		Vector3 vdir2 = vSrcPos - vDestPos;
		marchmager.AddMarch(this);
	}

	/// <summary>
	/// Moves each soldier to its slot, faces it by the march direction and re-registers its
	/// animator in the march's list.
	/// </summary>
	void ResetAnimaPos(List<FunParms> datalist )
	{

		FunParms data ;
		for(int i = 0 ;i < datalist.Count ;i++)
		{
			data = datalist[i];

			iTween.Stop(data.anima.gameObject);
			data.anima.transform.localPosition = data.vPos;
			int curdir = data.Marchdata.nDir;
			
			int ndir = curdir;		
			Vector3 vrota = Vector3.zero;
			if(curdir >= 5)
			{
				vrota.y = 180;
				ndir = curdir - 5 ;
			}
			data.anima.transform.localEulerAngles = vrota;
			data.anima.Play(MathScr.RunAnimaArray[ndir],0);
			data.Marchdata.AddAnima(data.anima);
			data.anima.gameObject.SetActive(true);
		}

	}
	/// <summary>
	/// Capital targets of Colonize or Occupy get one coach and AllianceCenter targets one king; the
	/// break inside those ifs leaves the whole switch. OccupyMonster uses rows of 6, 10 and 2, and
	/// other Colonize or Occupy marches use 3, 5 and 1. Attack types get two rows of 2 cavalry.
	/// </summary>
	void ReSetPos()
	{
		ActTypeList.Clear();
		switch(nMarchType)
		{
			case (int)MarchType.Colonize:
			case (int)MarchType.Occupy:
			case (int)MarchType.OccupyMonster:
				if(nMarchType == (int)MarchType.Colonize || nMarchType == (int)MarchType.Occupy)
				{
					if(nOccupyType == (ushort)LandType.Capital)
					{
						SetPos(nDir,1);
						ActTypeList.Add(AnimaType.CoachMarch);
						break ;
					}
				}
				if(nMarchType == (int)MarchType.Colonize|| nMarchType == (int)MarchType.Occupy)
				{
				if(nOccupyType == (ushort)LandType.AllianceCenter)
					{
						SetPos(nDir,1);
						ActTypeList.Add(AnimaType.KingMarch);
						break ;
					}
				}
				if(nMarchType == (int)MarchType.OccupyMonster)
				{
					SetPos(nDir,6 ,10 ,2);
					ActTypeList.Add(AnimaType.CavalryMarch);
					ActTypeList.Add(AnimaType.BowMarch);
					ActTypeList.Add(AnimaType.MangoneMarch);
				}
				else
				{
					SetPos(nDir,3 ,5 ,1);
					ActTypeList.Add(AnimaType.CavalryMarch);
					ActTypeList.Add(AnimaType.BowMarch);
					ActTypeList.Add(AnimaType.MangoneMarch);
				}
				break;
			case (int)MarchType.MonsterAttack:
			case (int)MarchType.BecomeRuin:
			case (int)MarchType.Attack:
				SetPos(nDir,2,2);
				ActTypeList.Add(AnimaType.CavalryMarch);
				ActTypeList.Add(AnimaType.CavalryMarch);
				break;
			case (int)MarchType.Monsterprobe:
			case (int)MarchType.Probe:
				SetPos(nDir,1);
				ActTypeList.Add(AnimaType.ScoutMarch);
				break;
			//coache
			case (int)MarchType.Redeploy:
			case (int)MarchType.Reassign:
				SetPos(nDir,1);
				ActTypeList.Add(AnimaType.CoachMarch);
				break;
			//King
			case (int)MarchType.AllianceDeploy:
				SetPos(nDir,1);
				ActTypeList.Add(AnimaType.KingMarch);
				break;
			default:
				SetPos(nDir,1);
				ActTypeList.Add(AnimaType.CavalryMarch);
				break;
		} 
	}
	public void PlayAnima(float fLineAngle ,MarchManager marchmager )
	{
		nDir = (byte)MathScr.SetDir(fLineAngle);

		int ndir = nDir >= 5 ? nDir - 5: nDir ;
		// Tilt left after snapping to 45-degree sectors: angle 30 gives 210, 210/22.5 truncates to
		// 9, (9+1)/2 % 8 = 5, 5*45 = 225, and 210-225 = -15.
		float fangle = fLineAngle + 180 - (((int)(( fLineAngle + 180)/22.5f) + 1 )/2 % 8 * 45);
		// One child means only the "March" template exists; clones are parented beside it under
		// MarchObj, so later calls take the else branch.
		if(MarchObj.transform.childCount == 1)
		{
			ReSetPos();
			GameObject MarchObj2 = MarchObj.transform.FindChild("March").gameObject;
			List<GameObject[]> tempList = new List<GameObject[]>();
			int nlevel = 0;
			Vector2[] nsize = new Vector2[PosList.Count];
			for(int i = 0 ;i < PosList.Count ;i++)
			{
				nsize[i] = new Vector2(100f,100f);
			}
			// The last row uses larger 128-unit sprites; the others use 100.
			nsize[PosList.Count - 1] = new Vector2(128f,128f);
			for(int i = 0 ;i < PosList.Count;i++)
			{
				Vector3[] array = PosList[i];
				GameObject[] march = new GameObject[array.Length];	

				// Each pass creates up to two clones, and the extra j++ inside steps between them;
				// names count up across all rows.
				for(int j = 0 ;j < march.Length ;j++)
				{			
					march[j] = GameObject.Instantiate(MarchObj2) as GameObject;
					march[j].transform.SetParent(MarchObj2.transform.parent);
					march[j].GetComponent<RectTransform>().sizeDelta = nsize[i];
					march[j].transform.localPosition = array[j];
					march[j].transform.localScale = new Vector3(0.8f,0.8f,1);
					march[j].transform.localEulerAngles = Vector3.zero;
					march[j].name =(nlevel++).ToString();
					march[j++].SetActive(false);
					if(j > march.Length - 1)
					{
						break ;
					}
					march[j] = GameObject.Instantiate(MarchObj2) as GameObject;
					march[j].GetComponent<RectTransform>().sizeDelta = nsize[i];
					march[j].transform.SetParent(MarchObj2.transform.parent);
					march[j].transform.localPosition = array[j];
					march[j].transform.localScale = new Vector3(0.8f,0.8f,1);
					march[j].transform.localEulerAngles = Vector3.zero;
						march[j].name =(nlevel++).ToString();
					march[j].SetActive(false);
				}
				tempList.Add(march);
		}
			Vector3 vrota = Vector3.zero;
			vrota.z = fangle ;
			if(nDir >= 5)
			{
				vrota.y = 180;
				vrota.z = -fangle;
				ndir = nDir - 5 ;			
			}
			// Skipped when BackToHomeAnima has already filled the list.
			if(anima.Count == 0)
			{
				for(int i = 0 ;i < tempList.Count;i++)
				{
					GameObject[] army = tempList[i];
					RuntimeAnimatorController crt = marchmager.GetAnimaCtr(ActTypeList[i]);				
					for(int j = 0 ;j < army.Length ;j++)
					{
						Animator cur = army[j].GetComponent<Animator>();
						cur.runtimeAnimatorController = crt;
						anima.Add(cur);
					}
				}
			}
			for(int i = 0 ;i < anima.Count ;i++)
			{
				anima[i].transform.localEulerAngles = vrota;
			}
			marchmager.CreateCoroutine(DelayActObj(tempList,marchmager,ndir));
		}
		else
		{
			for(int i = 0; i < anima.Count;++i)
			{
				anima[i].Play(MathScr.RunAnimaArray[ndir],0);
			}
		}

	}
	
	/// <summary>
	/// Activates clones one at a time, 0.1 seconds apart, so the 18 OccupyMonster slots take about
	/// 1.8 seconds; null entries are logged and add no wait.
	/// </summary>
	IEnumerator DelayActObj( List<GameObject[]>array ,MarchManager marchmager,int nDir)
	{
		for(int i = 0 ;i < array.Count;i++)
		{		
			for(int j = 0 ;j < array[i].Length;j++)
			{
				if(array[i][j] == null)
				{
				Util.Log("null");
				}
				else
				{
				array[i][j].SetActive(true);
				Animator anima = array[i][j].GetComponent<Animator>();
				anima.Play(MathScr.RunAnimaArray[nDir],0);
				yield return new WaitForSeconds(0.1f);
				}
			}
		}
		yield return 0;
	}
}
}
