/*
 * Animates groups of Animators in a scene, each class filling in StartAnima and ResumeAnima of
 * SceneAnima. Facing is a direction index: an index of 5 or more (more than 5 in MoveAnima) is
 * played as index minus 5 with the models turned 180 degrees about y, and the result picks a state
 * name from MathScr's per-direction arrays. CommonAnima and FormationAnima restart when their
 * public nDir changes in Update, and FormationAnima also lays out copies of a template in rows
 * from SortList. FarmerAnima walks workers from a centre to their land and then repeats random
 * idle, act or work cycles. MoveAnima moves the whole group along WalkPath with iTween, whose
 * oncomplete GoToNext picks the next point by nLoopType.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
 

public class CommonAnima : SceneAnima
{
    public int nDir;
    int nCur;
    int nCurAnima;
    void Awake()
    {
        Init();
    }
    /// <summary>
    /// When nCur is below 5, nCurAnima keeps the value Update set. Example: nDir 7 plays
    /// IdleAnimaArray[2] turned 180 degrees.
    /// </summary>
    public override void StartAnima()
    {
        Vector3 vAngle=Vector3.zero;
        if(nCur>=5)
        {
            nCurAnima = nCur - 5;
            vAngle.y = 180;
        }
        ActAnima();
        for (int j = 0; j < AnimaArray.Length; j++)
        {
            AnimaArray[j].transform.localEulerAngles = vAngle;
            AnimaArray[j].Play(MathScr.IdleAnimaArray[nCurAnima]);
        }
    }
    public override void ResumeAnima()
    {
        StartAnima();
    }
    // Update is called once per frame
    void Update()
    {
        // nCur starts at 0, so an nDir of 0 triggers nothing here until it changes.
        if (nDir != nCur)
        {
            nCur = nDir;
            nCurAnima = nCur;
            StartAnima();
        }
    }
}

public class FarmerAnima : SceneAnima
{
    int nAnimaType = 1;	//1：农民2：伐木工3：切石工
    public Transform CenterTrans;//中心点
    public Transform MeTrans;	//土地位置	
    //切换其他类型的动作
    int nActType;
    int nOrignalDir;			//原始方向	
    int nCur;					//正式动作
    Vector3 vOrignalAngle;		//原始镜像

	void Awake()
	{
		Init();
	}

    /// <summary>
    /// Types 3 and 4 share a controller; any other value keeps "ManFarmer".
    /// </summary>
    public void SetAnimaType(int nType)
    {
        Init();
        nAnimaType = nType;
        string strPath = "ManFarmer";
        switch (nAnimaType)
        {
            case 1:
                strPath = "ManFarmer";
				break;
            case 2:
                strPath = "Manloggers";
                break;
            case 3:
            case 4:
                strPath = "ManStoneminers";
                break;
        }
        RuntimeAnimatorController Controller = Resources.Load(strPath) as RuntimeAnimatorController;
        for (int j = 0; j < AnimaArray.Length; j++)
        {
            AnimaArray[j].runtimeAnimatorController = Controller;
        }
    }
	public override void StartAnima()
    {
        // Without both transforms the object is switched off instead of animated.
        if (MeTrans == null || CenterTrans == null)
        {
            gameObject.SetActive(false);
            return;
        }
        Init();
        ActAnima();
        //重置为完全显示的状态
        for (int j = 0; j < AnimaArray.Length; j++)
        {
			iTween.Stop(AnimaArray[j].gameObject);
			// Brings each worker back to full opacity within 0.2 s.
			iTween.FadeTo(AnimaArray[j].gameObject, 1, 0.2f);
        }

        transform.position=MeTrans.position;
        nOrignalDir= MathScr.GetDir(CenterTrans.position,transform.position);
        // StartCoroutine needs an active object, hence the check.
        if (gameObject.activeInHierarchy)
            StartCoroutine(GoToWork());
    }
    /// <summary>
    /// Called by iTween when a worker's move ends, with that worker's Animator as the parameter.
    /// </summary>
    void CompelteAnima(Animator anima)
    {
		if(anima==null)
			return;
        anima.Play(MathScr.IdleAnimaArray[nCur], 0);
    }
    IEnumerator GoToWork()
    {
        nCur = nOrignalDir;
        vOrignalAngle = Vector3.zero;
		
        if (nOrignalDir >= 5)
        {
            nCur = nOrignalDir - 5;
            vOrignalAngle = new Vector3(0, 180, 0);
        }
        for (int j = 0; j < AnimaArray.Length;j++)
        {
            // Each worker starts at the centre and runs to local position zero. Workers leave 0.5
            // s apart.
            AnimaArray[j].transform.position = CenterTrans.position;
            AnimaArray[j].transform.localEulerAngles = vOrignalAngle;
            AnimaArray[j].Play(MathScr.RunAnimaArray[nCur], 0);
            Vector3 vDest = Vector3.zero;
            AnimaArray[j].Play(MathScr.RunAnimaArray[nCur], 0);
			iTween.MoveTo(AnimaArray[j].gameObject,iTween.Hash("position", vDest, "islocal", true, "speed", 50, "easetype", iTween.EaseType.linear, "oncomplete", "CompelteAnima", "oncompletetarget", gameObject, "oncompleteparams",AnimaArray[j]));
            yield return new WaitForSeconds(0.5f);
        }
        yield return new WaitForSeconds(4);
        // After 4 s of quiet, random actions start 0.1 s later and repeat every 10 s.
        InvokeRepeating("RepeatAnima",0.1f,10);
    }
    void RepeatAnima()
    {
        for (int j = 0; j < AnimaArray.Length; j++)
        {
			int nRamdom=UnityEngine.Random.Range(0,6);
			// Range(0, 6) gives 0 to 5: 0 idles (one in six), 1 works (one in six), and 2 to 5 act
			// (four in six).
			PlayAnimaByType(nRamdom > 1 ? 2 : nRamdom, AnimaArray[j]);
         }
    }

	void PlayAnimaByType(int type,Animator anima)
	{
		switch(type)
		{
			case 0:
				anima.Play(MathScr.IdleAnimaArray[nCur], 0);
				break;
			case 2:
				StartCoroutine(ActAnima(anima));
				break;
			case 1:
				StartCoroutine(WorkAnima(anima));
				break;
		}
	}
	/// <summary>
	/// Plays the act state for 8 s, then idle. This overload takes one Animator and differs from
	/// the base ActAnima().
	/// </summary>
	IEnumerator ActAnima(Animator anima)
	{
		anima.Play(MathScr.ActAnimaArray[nCur], 0);
		yield return new WaitForSeconds(8);
		anima.Play(MathScr.IdleAnimaArray[nCur],0);	}

	IEnumerator WorkAnima(Animator anima)
	{
		if(anima==null || bPause)
			yield break;
		
		// Only type 1 plays a work state, for 4 s; other types go straight to the walk back.
		switch(nAnimaType)
		{
			case 1:
				anima.Play(MathScr.WorkAnimaArray[nCur],0);
				yield return new WaitForSeconds(4);
				break;
		}
		int backdir= MathScr.GetDir(anima.transform.position,CenterTrans.position);
		int ncurdir = backdir;
		Vector3 vAngle=Vector3.zero;
		if(backdir>=5)
		{
			ncurdir=backdir-5;
			vAngle=new Vector3(0,180,0);
		}
		anima.transform.localEulerAngles=vAngle;
		anima.Play(MathScr.RunAnimaArray[ncurdir],0);
		
		// Returns to the centre in 2 s, matching the wait below. bPause is checked before the walk
		// and again after it.
		iTween.MoveTo(anima.gameObject,iTween.Hash("position",CenterTrans.localPosition-MeTrans.localPosition,"islocal",true,"time",2,"easetype",iTween.EaseType.linear));
		yield return new WaitForSeconds(2);
		if(bPause)
			yield break;
		
		anima.transform.localEulerAngles=vOrignalAngle;
		anima.Play(MathScr.RunAnimaArray[nCur],0);
		// Then goes back out to a random spot within 20 units of its place and idles on arrival.
		Vector3 vDest=new Vector3(UnityEngine.Random.Range(-20f,20f),UnityEngine.Random.Range(-20f,20f),0);
		iTween.MoveTo(anima.gameObject,iTween.Hash("position",vDest,"islocal",true,"time",2,"easetype",iTween.EaseType.linear,"oncomplete","CompelteAnima","oncompletetarget",gameObject,"oncompleteparams",anima));
	}
    //不活动时，停止一切动画
    public override void PauseAnima()
    {
        // Tweens and the repeating call stop, but coroutines already running continue.
        base.PauseAnima();
        for (int j = 0; j < AnimaArray.Length; j++)
        {
            iTween.Stop(AnimaArray[j].gameObject);
        }
		CancelInvoke("RepeatAnima");

    }
    //重新激活动画
    public override void ResumeAnima()
    {
       StartAnima();
    }

    public void StopAnima()
    {
        CancelInvoke("RepeatAnima");
        // This also ends GoToWork before it schedules RepeatAnima.
        StopAllCoroutines();
    }

}

public class FormationAnima : SceneAnima
{
    public int nDir;
    int nOrignalDir;
    int nCurDir;
    public int[] SortList;
    List<Vector3> PosList=new List<Vector3>();		//偏移列表
	List<GameObject> ObjList=new List<GameObject>();//显示器物体列表
	GameObject PreObj;								//预设物体
    int nUseIndex;									//使用下标
    public int nXSpace = 20;
    public int nYSpace = 30;
	void Awake()
    {
        // The first child is the template. It is hidden, and copies are made as its siblings.
        PreObj = transform.GetChild(0).gameObject;
        nUseIndex = 0;
        PreObj.SetActive(false);
        nOrignalDir = nDir;
    }
	//当前可用物体
    GameObject GetNewObj()
    {
        // Copies are reused in order. Update resets nUseIndex to 0 after hiding them all, so a new
        // layout takes the same copies first.
        if (nUseIndex < ObjList.Count)
            return ObjList[nUseIndex++];
        GameObject obj = Instantiate(PreObj);
        obj.transform.SetParent(PreObj.transform.parent);
        obj.transform.localScale = PreObj.transform.localScale;
        obj.transform.localEulerAngles = PreObj.transform.localEulerAngles;
        nUseIndex++;
        ObjList.Add(obj);
        return obj;
    }
	//开始动画
    public override void StartAnima()
    {
        nOrignalDir = nDir;
        nCurDir = nOrignalDir;
        Vector3 vAngle=Vector3.zero;
        if(nOrignalDir>=5)
        {
            nCurDir = nOrignalDir - 5;
            vAngle.y = 180;
        }
		//建立队形：每一行和上一行都不一样
        Vector3 vDir1, vDir2;
        MathScr.GetChildDir(nDir, out vDir1, out vDir2);
        PosList.Clear();
        // Each row puts one member at its start, then alternates sides along vDir1. Example:
        // SortList {3, 2} gives row 0 at centre, +20 and -20, and row 1 at vDir2*30 and vDir2*30 +
        // 20. Each entry must be at least 1, or vPosList[0] is out of range.
        for (int i = 0; i < SortList.Length; i++)
        {
            int nCurAmount = SortList[i];
            int nCount = 1;
            Vector3[] vPosList = new Vector3[nCurAmount];
            vPosList[0] = Vector3.zero + vDir2 * i * nYSpace;
            PosList.Add(vPosList[0]);
            for (int j = 1; j < nCurAmount; j++)
            {
                vPosList[j] = vPosList[0] + vDir1.normalized * nXSpace * nCount;
                PosList.Add(vPosList[j]);
                if (j > nCurAmount - 2)
                    break;
                vPosList[j + 1] = vPosList[0] - vDir1.normalized * nXSpace * nCount;
                nCount++;
                j++;
                PosList.Add(vPosList[j]);
            }
        }
		//实例化
        AnimaArray = new Animator[PosList.Count];
        for(int i=0;i<PosList.Count;i++)
        {

			GameObject Obj= GetNewObj();
			Obj.SetActive(true);
			Obj.transform.localPosition=PosList[i];
			Obj.transform.localEulerAngles=vAngle;
			AnimaArray[i]=Obj.GetComponent<Animator>();
			AnimaArray[i].Play(MathScr.IdleAnimaArray[nCurDir],0);
        }
		//不需要停止动画
        bPause = false;
    }
	//重新激活动画
    public override void ResumeAnima()
    {

        ActAnima();
        for (int i = 0; i < AnimaArray.Length; i++)
        {
            AnimaArray[i].Play(MathScr.IdleAnimaArray[nCurDir], 0);
        }
    }
    void Update()
    {
        // StartAnima sets nOrignalDir to nDir, so each change lays the formation out once.
        if (nDir != nOrignalDir)
        {
            for (int j = 0; j < ObjList.Count; j++)
            {
                ObjList[j].SetActive(false);
            }
            nUseIndex = 0;
            StartAnima();
        }
    }
}

public class MoveAnima : SceneAnima
{
    public float fColumn = 50;
    public float fRow = 40;
    List<Vector3> PosList = new List<Vector3>();	//偏移列表
    public int nLoopType;// 0:重聚的周期循环1:往返的周期循环2:随机循环3:直线
    public int nOrignalDir;	//原始方向
    bool bGo = true;		//前进还是返回判断

	public Transform[] WalkPath;//路径
	int nIndex;					//路径坐标记录
    int nCurDir;				//当前方向
    int nAnimaType;	//默认的动作为马达

    public float fSpeed = 60;
    public bool bCollect;		//采集类型
    public int[] SortList;		//路径队数列表

    bool bEndAnima;				//循环状态结束

    void Awake()
    {
        Init();
    }
	//重置位置
    void ReSetPos(Vector3 vSrc, Vector3 vDest)
    {
		transform.localPosition = vSrc;
        Vector3 RowDir;
        Vector3 CurlDir;
        nCurDir = MathScr.GetDir(vSrc, vDest);
        MathScr.GetChildDir(nCurDir, out RowDir, out CurlDir);
        PosList.Clear();
        for (int i = 0; i < SortList.Length; i++)
        {
            int nCurAmount = SortList[i];
            int nCount = 1;
            Vector3[] vPosList = new Vector3[nCurAmount];
            vPosList[0] = Vector3.zero + CurlDir * i * fColumn;
            PosList.Add(vPosList[0]);
            for (int j = 1; j < nCurAmount; j++)
            {
                vPosList[j] = vPosList[0] + RowDir.normalized * fRow * nCount;
                PosList.Add(vPosList[j]);
                if (j > nCurAmount - 2)
                    break;
                vPosList[j + 1] = vPosList[0] - RowDir.normalized * fRow * nCount;
                nCount++;
                j++;
                PosList.Add(vPosList[j]);
            }
        }
        for (int i = 0; i < AnimaArray.Length && i < PosList.Count; i++)
        {
			AnimaArray[i].transform.localPosition = PosList[i];
        }
    }
    public void SetAnimaType(int nAnima)
    {
        nAnimaType = nAnima;
    }
    public override void StartAnima()
    {
        // A path needs at least two points; otherwise the object is destroyed.
        if (WalkPath == null||WalkPath.Length < 2)
        {
            Destroy(gameObject);
            return;
        }
        bEndAnima = false;
        bGo = true;
        nIndex = 0;
		Init();
        if (!gameObject.activeInHierarchy)
        {
            gameObject.SetActive(false);
            return;
        }
        iTween.Stop(gameObject);
        ActAnima();
        transform.localPosition = WalkPath[nIndex].transform.localPosition;
        ReSetPos(WalkPath[nIndex].localPosition, WalkPath[nIndex + 1].localPosition);

        nNext = nIndex + 1;
        Vector3 vNextPos = WalkPath[nNext].localPosition;
        if (nLoopType == (int)LoopType.RandomMi)
        {
            RandomAnima();
            // Only the first target's x is shifted, by up to 50 either way.
            vNextPos.x = UnityEngine.Random.Range(vNextPos.x - 50, vNextPos.x + 50);
        }
        else if (nLoopType == (int)LoopType.EndLineNotRepeat)
        {
            RandomAnima();
        }
		//先停止动作等方向确定后再移动
        for (int j = 0; j < AnimaArray.Length; j++)
        {
            // Members idle while DelayPlayAnima turns them and starts their run state.
            AnimaArray[j].Play(MathScr.IdleAnimaArray[0], 0);
        }
        //延时播放移动动作
        StartCoroutine(DelayPlayAnima(false));
        iTween.MoveTo(gameObject, iTween.Hash("position", vNextPos, "islocal", true, "speed", fSpeed, "easetype", iTween.EaseType.linear, "oncomplete", "GoToNext", "oncompletetarget", gameObject));
    }
	//随机设置动作
	void RandomAnima()
	{
		// Range(0, 3) picks one of the three troop controllers, 0 to 2. If the load fails,
		// MangoneMarch is used.
		int nAnima=UnityEngine.Random.Range(0,3);
		nAnimaType = nAnima; 
		RuntimeAnimatorController Controller = Resources.Load(((AnimaType)nAnimaType).ToString())as RuntimeAnimatorController;
		if(Controller==null)
			Controller= Resources.Load(AnimaType.MangoneMarch.ToString())as RuntimeAnimatorController;
		
		 for (int j = 0; j < AnimaArray.Length; j++)
        {
            AnimaArray[j].runtimeAnimatorController=Controller;
        }
	}
    public void PlayDieAnimaByBomb()
    {
        if (!bPlayDie && AnimaArray != null && AnimaArray.Length > 0)
        {
            // The path restarts at points 0 and 1, so after PlayDieAnima the group walks again
            // from the start unless it has ended.
            nIndex = 0;
            nNext = 1;
            iTween.Stop(gameObject);
            StartCoroutine(PlayDieAnima());
        }
    }
    //返回播放死亡动作
    public IEnumerator PlayDieAnimaByBack()
    {
        // Dies after 2 to 4 s. bPlayDie stays true here, so later die calls are ignored.
        yield return new WaitForSeconds(UnityEngine.Random.Range(2f, 4f));
        if (!bPlayDie && AnimaArray != null && AnimaArray.Length > 0)
        {
            iTween.Stop(gameObject);
            bPlayDie = true;
            int nDir = nCurDir;
            if (nCurDir > 5)
                nDir = nCurDir - 5;
            for (int j = 0; j < AnimaArray.Length; j++)
            {
                AnimaArray[j].Play(MathScr.DieAnimaArray[nDir], 0);
            }
        }
    }

    public void PlayBackAnima()
    {
        // Setting bEndAnima cuts the GoToNext and NextAnima chain; the group faces point 0 and
        // runs there.
        bEndAnima = true;
        if (!bPlayDie && AnimaArray != null && AnimaArray.Length > 0)
        {
            iTween.Stop(gameObject);
            ReSetPos(transform.localPosition, WalkPath[0].localPosition);
            int nDir = nCurDir;
            Vector3 vAngle=Vector3.zero;
            if (nCurDir > 5)
            {
                nDir = nCurDir - 5;
                vAngle = new Vector3( 0,-180,0);
            }
            for (int j = 0; j < AnimaArray.Length; j++)
            {
                AnimaArray[j].transform.localEulerAngles = vAngle;
                AnimaArray[j].Play(MathScr.RunAnimaArray[nDir], 0);
            }
            iTween.MoveTo(gameObject, iTween.Hash("position", WalkPath[0].localPosition, "islocal", true,"speed", fSpeed, "easetype", iTween.EaseType.linear));
            StartCoroutine(PlayDieAnimaByBack());
        }
    }
    int nNext;
    //获得下一个路径
    bool GetNext(out int nNext)
    {
        nNext = 0;
        bool bTurnBack=false;
        switch (nLoopType)
        {
            case (int)LoopType.Center:
                nIndex++;
                if (nIndex > WalkPath.Length - 2)
                    nIndex = 0;
                nNext = nIndex + 1;
                break;
            case (int)LoopType.RandomMi://前进到最远处再返回家的方式
                nIndex++;
                if (nIndex > WalkPath.Length - 2)
                {
                    nIndex = 0;
                }
                nNext = nIndex + 1;
                break;
            case (int)LoopType.EndLineNotRepeat:
                nIndex++;
                if (nIndex > WalkPath.Length - 2)
                {
                    nNext = -1;
                }
                else
                {
                    nNext = nIndex + 1;
                }
                break;
            case (int)LoopType.BackBack://至家门口小于路径的一半再返回
                // With 3 points: 1 to 2, then nNext 3 is past the end, so the leg runs 2 to 1,
                // then 1 to 0, and at -1 it heads out to 1 again with the turn-back flag set.
                if (bGo)
                {
                    nIndex++;
                    nNext = nIndex + 1;
                    if (nNext > WalkPath.Length - 1)
                    {
                        bGo = false;
                        nNext = WalkPath.Length - 2;
                    }
                }
                else
                {
                    nIndex--;
                    nNext = nIndex - 1;
                    if (nNext < 0)
                    {
                        bGo = true;
                        nNext = 1;
                        bTurnBack = true;
                    }
                }
                break;
        }
        return bTurnBack;
    }
    void GoToNext()
    {
        if (bEndAnima)
            return;
        bool bTurnBack=GetNext(out nNext);
        if (bCollect && bTurnBack)
        {
            // Collectors pause 4 s at the start before heading out again.
            StartCoroutine(PlayCollectAnima());
        }
        else
        {
            switch (nLoopType)
            {
                case (int)LoopType.EndLineNotRepeat:
                    if (nNext == -1)
                    {
                        PlayAtkAnima();
                    }
                    else
                    {
                        NextAnima();
                    }
                    break;
                case (int)LoopType.RandomMi:
                    // RandomMi never gets a turn-back from GetNext, so each arrival in that mode
                    // goes to PlayDieAnima.
                    if (!bTurnBack)
                    {
						StartCoroutine(PlayDieAnima());
                    }
                    else
                    {
                        NextAnima();
                    }
                    break;
                default:
                    NextAnima();
                    break;
            }
        }
    }
    /// <summary>
    /// Lays the group out facing the next point and tweens there. GoToNext on completion makes the
    /// loop.
    /// </summary>
    void NextAnima(bool bPlayCollect=false)
    {
        if (bEndAnima)
            return;
        ReSetPos(WalkPath[nIndex].localPosition, WalkPath[nNext].localPosition);
		StartCoroutine(DelayPlayAnima(bPlayCollect));
        iTween.MoveTo(gameObject, iTween.Hash("position", WalkPath[nNext].localPosition, "islocal", true, "speed", fSpeed, "easetype", iTween.EaseType.linear, "oncomplete", "GoToNext", "oncompletetarget", gameObject));

    }
	IEnumerator PlayCollectAnima()
	{
		int nDir=nCurDir;
		if (nCurDir > 5)
			nDir = nCurDir - 5;
		for (int j = 0; j < AnimaArray.Length; j++)
		{
			AnimaArray[j].Play(MathScr.ActAnimaArray[nDir], 0);
		}
		yield return new WaitForSeconds(4);
		NextAnima(true);
	}
	bool bPlayDie;
	//在最远处进行死亡动作
    IEnumerator PlayDieAnima()
    {
        bPlayDie = true;
        int nDir=nCurDir;
        if (nCurDir > 5)
            nDir = nCurDir - 5;
        // Range(0, 2) gives 0 or 1 attack before the die state.
        int nTime = UnityEngine.Random.Range(0, 2);
		//攻击城墙几次
        for (int i = 0; i < nTime; i++)
        {
            for (int j = 0; j < AnimaArray.Length; j++)
            {
                AnimaArray[j].Play(MathScr.AtkAnimaArray[nDir], 0);
            }
            yield return new WaitForSeconds(1f);
        }
        if (bEndAnima)
        {
            bPlayDie = false;
            yield break;
        }
        for(int j=0;j<AnimaArray.Length;j++)
        {
            AnimaArray[j].Play(MathScr.DieAnimaArray[nDir],0);
        }
        yield return new WaitForSeconds(4);
        bPlayDie = false;
        if (bEndAnima)
            yield break;
        // After dying, the group takes a new random controller and continues from nIndex to nNext.
        RandomAnima();
        NextAnima();
        
    }
    //八个方向攻击
    void PlayAtkAnima()
    {
        // Direction 8 is played as index 3, turned -180 degrees.
        nCurDir = 8;
        int nDir = nCurDir;
        Vector3 vAngle=Vector3.zero;
        if (nCurDir > 5)
        {
            nDir = nCurDir - 5;
             vAngle=new Vector3(0,-180,0);
        }
        for (int j = 0; j < AnimaArray.Length; j++)
        {
             AnimaArray[j].transform.localEulerAngles=vAngle;
        }
        for(int j=0;j<AnimaArray.Length;j++)
        {
            AnimaArray[j].Play(MathScr.IdleAnimaArray[nDir],0);
        }
    }
    IEnumerator DelayPlayAnima(bool bPlay)
    {
        if (bPause)
            yield break;
        int nDir=nCurDir;
        Vector3 vAngle=Vector3.zero;
        if (nCurDir > 5)
        {
            nDir = nCurDir - 5;
            vAngle=new Vector3(0,-180,0);
        }
        for (int j = 0; j < AnimaArray.Length; j++)
        {
            AnimaArray[j].transform.localEulerAngles = vAngle;
            // Collectors play the Back state while going out or after collecting; everyone else
            // plays the run state. Members start up to 0.1 s apart.
            if (bCollect&&(bPlay||bGo))
            {
                AnimaArray[j].Play(MathScr.BackAnimaArray[nDir], 0);
            }
            else
            {
                AnimaArray[j].Play(MathScr.RunAnimaArray[nDir], 0);
            }
            yield return new WaitForSeconds(UnityEngine.Random.Range(0f, 0.1f));
        }
        yield return 0;
    }
    public override void ResumeAnima()
    {
       
        if (!gameObject.activeInHierarchy)
        {
            gameObject.SetActive(false);
            return;
        }

        ActAnima();
        bEndAnima = false;
        StartCoroutine(DelayPlayAnima(false));
        // The group continues toward WalkPath[nNext] from wherever it stopped.
        iTween.MoveTo(gameObject, iTween.Hash("position", WalkPath[nNext].localPosition, "islocal", true, "speed", fSpeed, "easetype", iTween.EaseType.linear, "oncomplete", "GoToNext", "oncompletetarget", gameObject));


    }

    public void StopAnima()
    {
        iTween.Stop(gameObject);
        for (int j = 0; j < AnimaArray.Length; j++)
        {
			AnimaArray[j].enabled=false;
        }
    }
}

public class SimpeAnima : SceneAnima
{
    public int nCurAnima;
    public bool bAct = true;
    void Awake()
    {
        Init();
    }
    /// <summary>
    /// With bAct off, the animators are disabled; otherwise each plays ActAnimaArray[nCurAnima].
    /// </summary>
    public override void StartAnima()
    {
        ActAnima();
        if (AnimaArray == null)
            return;
        if (!bAct)
        {
            if (AnimaArray == null)
                return;
            
			for(int i=0;i<AnimaArray.Length;i++)
				AnimaArray[i].enabled=false;
        }
        else
        {
            for (int j = 0; j < AnimaArray.Length; j++)
            {
                AnimaArray[j].Play(MathScr.ActAnimaArray[nCurAnima]);
            }
        }
    }
    public override void ResumeAnima()
    {
        ActAnima();
        if (!bAct)
        {
            if (AnimaArray == null)
                return;
            
			for(int i=0;i<AnimaArray.Length;i++)
				AnimaArray[i].enabled=false;
            return;
        }
        for (int j = 0; j < AnimaArray.Length; j++)
        {
            AnimaArray[j].Play(MathScr.ActAnimaArray[nCurAnima]);
        }
    }
    public void StopAnima()
    {
        if(AnimaArray!=null)
            for (int j = 0; j < AnimaArray.Length; j++)
            {
				AnimaArray[j].enabled=false;
            }
    }
}
