/*
 * Shows one of two reusable effects, a knife or a smoke, under one of five direction anchors that
 * are children of this object. Each effect is instantiated once from the prefab passed on its
 * first use, then reparented and reactivated on later calls. The knife hides itself one second
 * after its latest show through a timer, while smoke stays visible until HideAnima is called. Init
 * runs from both Awake and StartAnima, so a call that arrives before Awake still finds the
 * anchors.
 */
using UnityEngine;
using UnityEngine.UI;
using LuaFramework;

public class MarchObjCtr : MonoBehaviour {

    Transform[] KnifeArray;
    Transform[] SmokeArray;
    GameObject KnifeObj;
    GameObject SmokeObj;
    TimerManager timemager;
    /// <summary>
    /// Counts knife shows so that only the timer from the latest show hides the knife.
    /// </summary>
    int knifeSeq;

    void Awake()
    {
        Init();
    }

    void Init()
    {
        // A non-null KnifeArray marks Init as done, so later calls return at once.
        if (KnifeArray != null)
        {
            return;
        }
        timemager = AppFacade.Instance.GetManager<TimerManager>("TimerManager");
        timemager.StartAllTimer();
        // nDir indexes both arrays as 0 Up, 1 LeftUp, 2 Left, 3 LeftDown, 4 Down; any other value
        // throws an index error.
        KnifeArray = new Transform[5];
        SmokeArray = new Transform[5];
        KnifeArray[0] = transform.FindChild("Up");
        KnifeArray[1] = transform.FindChild("LeftUp");
        KnifeArray[2] = transform.FindChild("Left");
        KnifeArray[3] = transform.FindChild("LeftDown");
        KnifeArray[4] = transform.FindChild("Down");
        SmokeArray[0] = transform.FindChild("SomkeUp");
        SmokeArray[1] = transform.FindChild("SomkeLeftUp");
        SmokeArray[2] = transform.FindChild("SomkeLeft");
        SmokeArray[3] = transform.FindChild("SomkeLeftDown");
        SmokeArray[4] = transform.FindChild("SomkeDown");
    }

    // 动画类型：1-刀，2-烟
    public void StartAnima(byte nType, int nDir, GameObject ObjPre)
    {
        Init();
        switch (nType)
        {
            case 1:
                if (KnifeObj == null)
                {
                    // ObjPre is used only while no instance exists, so prefabs passed on later
                    // calls are ignored.
                    KnifeObj = GameObject.Instantiate(ObjPre) as GameObject;
                }
                if (KnifeObj == null)
                {
                    return;
                }
                // The knife is moved and its local transform reset only when the direction
                // changes.
                if (KnifeObj.transform.parent != KnifeArray[nDir])
                {
                    KnifeObj.transform.SetParent(KnifeArray[nDir]);
                    KnifeObj.transform.localPosition = Vector3.zero;
                    KnifeObj.transform.localEulerAngles = Vector3.zero;
                    KnifeObj.transform.localScale = Vector3.one;
                }
                KnifeObj.SetActive(true);
                // Example: a show at 0s sets seq to 1 and a show at 0.5s sets it to 2. At 1s the
                // first callback sees 1 ≠ 2 and leaves the knife visible, and at 1.5s the second
                // callback hides it.
                int seq = ++knifeSeq;
                timemager.Add(1f, p =>
                {
                    if (KnifeObj != null && seq == knifeSeq)
                    {
                        KnifeObj.SetActive(false);
                    }
                }, null);
                break;
            case 2:
                if (SmokeObj == null)
                {
                    SmokeObj = GameObject.Instantiate(ObjPre) as GameObject;
                }
                if (SmokeObj == null)
                {
                    return;
                }
                SmokeObj.transform.SetParent(SmokeArray[nDir]);
                SmokeObj.transform.localPosition = Vector3.zero;
                SmokeObj.transform.localEulerAngles = Vector3.zero;
                SmokeObj.transform.localScale = Vector3.one;
                SmokeObj.SetActive(true);
                break;
            default:
                break;
        }
    }

    public void HideAnima(byte nType)
    {
        switch (nType)
        {
            case 1:
                if (KnifeObj != null)
                {
                    KnifeObj.SetActive(false);
                }
                break;
            case 2:
                if (SmokeObj != null)
                {
                    SmokeObj.SetActive(false);
                }
                break;
            default:
                break;
        }
    }
}
