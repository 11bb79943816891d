/*
 * Keeps the SceneAnima decorations of a scrolling map in one list and pauses the ones far from the
 * GUI camera while resuming the ones near it. Init runs once and either gathers animations from
 * this object's children and the sibling Center and stops them, or, in small-picture mode,
 * destroys the walker and cavalry children instead. Awake then schedules CheckAnimaObj every 0.2
 * s. AddBuildAnima adds wall-building animations at runtime, and PlayAnima and StopAnima switch
 * the whole group on and off.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AllAnimaCtr : MonoBehaviour
{
    /// <summary>
    /// Entries become null when their objects are destroyed; CheckAnimaObj prunes them, while the
    /// other loops skip them.
    /// </summary>
    private List<SceneAnima> AnimaList = new List<SceneAnima>();
    /// <summary>
    /// Init allocates this array, and it also serves as Init's run-once flag; GetCamerRect
    /// overwrites it in place on every call.
    /// </summary>
    private Vector2[] vCamerRect;
    private GameObject BuildPre;
    private GameObject Buildeffect;
    private bool IsMove;

    private Transform CamerTrans;
    LuaFramework.MusicManager musicmager;
	// Use this for initialization
	void Awake () {
        // Init runs before InvokeRepeating here, so the CancelInvoke inside Init's StopAnima does
        // not cancel this schedule.
        Init();
        CamerTrans = GameObject.FindGameObjectWithTag("GuiCamera").transform;
        InvokeRepeating("CheckAnimaObj", 0.1f, 0.2f);
	}

    public void SetMapMove(bool bValue)
    {
        IsMove = bValue;
    }

    /// <summary>
    /// Returns the corners of an 800 by 1360 box centred on the camera; for example, a camera at
    /// (100, 50) gives (-300, 730), (500, 730), (500, -630) and (-300, -630).
    /// </summary>
    Vector2[] GetCamerRect()
    {
        //自行处理坐标系
        vCamerRect[0] = new Vector2(-400, 680);
        vCamerRect[1] = new Vector2(400, 680);
        vCamerRect[2] = new Vector2(400, -680);
        vCamerRect[3] = new Vector2(-400, -680);
        for (int i = 0; i < 4; i++)
        {
            vCamerRect[i].x += CamerTrans.position.x;
            vCamerRect[i].y += CamerTrans.position.y;
        }
       

        return vCamerRect;
    }

    public void Init()
    {
        // Awake and both AddBuildAnima overloads call Init, so it must return early after its
        // first run.
        if(vCamerRect != null)
        {
            return;
        }

        musicmager = AppFacade.Instance.GetManager<LuaFramework.MusicManager>("MusicManager");

        vCamerRect = new Vector2[4];
        vCamerRect[0] = new Vector3(-400, 680);
        vCamerRect[1] = new Vector3(400, 680);
        vCamerRect[2] = new Vector3(400, -680);
        vCamerRect[3] = new Vector3(-400, -680);
        BuildPre = transform.FindChild("Building").gameObject;

        Buildeffect = Resources.Load("building_1") as GameObject;

        LuaFramework.GameManager Gmr = musicmager.getGamemanager();


        if(!Gmr.bUseSmallPic)
        {
            SceneAnima[] arr = transform.GetComponentsInChildren<SceneAnima>();

            for (int i = 0; i < arr.Length; i++)
            {
                if (!AnimaList.Contains(arr[i]))
                {
                    AnimaList.Add(arr[i]);
                }
            }

            //中间部分
            arr = transform.parent.FindChild("Center").GetComponentsInChildren<SceneAnima>();
            for (int i = 0; i < arr.Length; i++)
            {
                if (!AnimaList.Contains(arr[i]))
                {
                    AnimaList.Add(arr[i]);
                }
            }
            // Everything starts stopped, with this object deactivated, until PlayAnima is called.
            StopAnima();
        }
        else
        {
            //这里资源合并了best_person贴图，需要删掉动画效果
            Transform temp = null;
            // In this branch AnimaList stays empty, and only walkman0 to walkman3 and Cavalry are
            // removed.
            for (int i = 0; i < 4; i++)
            {
                temp = transform.FindChild("walkman" + i);
                if (temp != null)
                    Destroy(temp.gameObject);
            }
            temp = transform.FindChild("Cavalry");
            if (temp != null)
                Destroy(temp.gameObject);
        }
        
    }
    /// <summary>
    /// 建造城墙时播放的砖头
    /// </summary>
    public void AddBuildAnima(GameObject obj, Vector3 vPos)
    {
        Init();

        obj.SetActive(true);
        obj.transform.SetParent(this.transform);
        obj.transform.localScale = Vector3.one;
        obj.transform.position = vPos;

        BuilderAnima temp = obj.GetComponent<BuilderAnima>();
        // These are indices into MathScr.ActAnimaArray, one per animator, read by
        // BuilderAnima.Play, so more than four animators would index past this array.
        temp.nCurAnima = new int[4];
        temp.nCurAnima[0] = 1;
        temp.nCurAnima[1] = 1;
        temp.nCurAnima[2] = 3;
        temp.nCurAnima[3] = 3;

        temp.StartAnima();
        temp.strAnimaName = "Build";
        AnimaList.Add(temp);
    }

    /// <summary>
    /// 新手引导建城墙的时候使用，不支持译文本地化
    /// </summary>
    public GameObject AddBuildAnima(Vector3 vPos)
    {
        Init();

        GameObject obj = Instantiate(this.BuildPre) as GameObject;

        obj.SetActive(true);
        obj.transform.SetParent(this.transform);
        obj.transform.localScale = Vector3.one;
        obj.transform.position = vPos;

        BuilderAnima temp = obj.GetComponent<BuilderAnima>();
        temp.nCurAnima = new int[4];
        temp.nCurAnima[0] = 1;
        temp.nCurAnima[1] = 1;
        temp.nCurAnima[2] = 3;
        temp.nCurAnima[3] = 3;

        temp.StartAnima();
        temp.strAnimaName = "Build";
        AnimaList.Add(temp);

        return obj;
    }

    /// <summary>
    /// This only drops the entry from AnimaList and leaves the object itself untouched.
    /// </summary>
    public void RemoveAnima(GameObject obj, bool bShow = false)
    {
        SceneAnima temp = obj.GetComponent<SceneAnima>();

        if (AnimaList.Contains(temp))
        {
            AnimaList.Remove(temp);
        }
    }

    void CheckAnimaObj()
    {
        if(IsMove)
        {
            return;
        }
        for (int i = 0; i < AnimaList.Count; i++)
		{
            if (AnimaList[i] == null)
            {
                // Destroyed objects compare equal to null; i-- makes the loop revisit the index
                // that the next entry shifts into.
                AnimaList.RemoveAt(i--);
                continue;
            }
			// Entries inside the camera box (with the 800 margin passed to IsInRect) resume and
			// entries outside it pause; the IsPause checks make each state change happen only
			// once.
			if ((MathScr.IsInRect(GetCamerRect(), AnimaList[i].transform.position, 800.0f)))
			{
				 if (AnimaList[i].IsPause ())
	             {
					AnimaList[i].ResumeAnima ();
	             }
			}
			else
			{
				 if (!AnimaList[i].IsPause ())
	             {
	                  AnimaList[i].PauseAnima ();
	             }
			}
            
		}
    }

    public void PlayAnima()
    {
        // Activation must come first because Unity will not start a coroutine on an inactive
        // object.
        gameObject.SetActive(true);
        StartCoroutine(StartAllAnima());
    }

	IEnumerator StartAllAnima()
	{
        for (int i = 0; i < AnimaList.Count; i++)
		{
            if (AnimaList[i] == null)
            {
                continue;
            }
			AnimaList[i].transform.gameObject.SetActive(true);
			AnimaList[i].StartAnima ();
			// Each start waits 0.1 s, so ten entries take about a second before the check is
			// rescheduled.
			yield return new WaitForSeconds(0.1f);
		}
        // StopAnima cancels the check, so it is restarted here unless it is already running.
        if (!IsInvoking("CheckAnimaObj"))
        {
            InvokeRepeating("CheckAnimaObj", 1.0f, 0.2f);
        }
	}

    public void StopAnima()
    {
        // Deactivating the root also halts any StartAllAnima coroutine that is still running.
        gameObject.SetActive(false);
		for (int i = 0; i < AnimaList.Count; i++)
		{
            if (AnimaList[i] == null)
            {
                continue;
            }
			AnimaList[i].transform.gameObject.SetActive(false);
	        iTween.Stop (AnimaList[i].transform.gameObject);
			AnimaList[i].PauseAnima ();
		}
        CancelInvoke("CheckAnimaObj");
    }
}
