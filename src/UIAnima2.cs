/*
 * Animates a panel holding three button pairs under a child named 3. On show, each pair drops from
 * a fixed start point by a per-button offset and then moves to its stored position. On hide, each
 * pair dips quickly and rises back while the panel fades out. Init fills the fixed tables once and
 * finds Button31–33 with their pic_ images, keeping each pair at indices 2i and 2i+1 so both move
 * together. Completion handlers DownComplete0–2 and UpComplete0–2 are chosen by appending the
 * index to the name, with this object as the callback target. Two flags keep a show or a hide from
 * restarting while it runs.
 */
using UnityEngine;
using LuaFramework;


/// <summary>
/// UI动画2
/// </summary>
public class UIAnima2 : UIAnimCommpont {

    Vector3[] vecArray;
    Vector3[] vOrignalPos;
    float[] fYOffset;
    float[] fDownTime;
    float fLoopTime;
    GameObject[] ChildObj;
    float fTotalTime;
    bool bPlayHideAnima=false;
    bool bPlayAnim = false;

    private void Init()
    {
        if (Uiobj != null)
        {
            return;
        }
        // Start points per button. fYOffset is how far each button drops, fDownTime is how long
        // the drop takes, and fLoopTime is the duration of the short second move.
        vecArray = new Vector3[3];
        vecArray[0] = new Vector3(-110f, 40f, 0f);
        vecArray[1] = new Vector3(-6f, 0f, 0f);
        vecArray[2] = new Vector3(98.4f, -5f, 0f);
        fYOffset = new float[3];
        fYOffset[0] = 68f;
        fYOffset[1] = 48f;
        fYOffset[2] = 18f;
        fDownTime = new float[3];
        fDownTime[0] = 0.35f;
        fDownTime[1] = 0.35f;
        fDownTime[2] = 0.35f;
        fLoopTime = 0.05f;
        fTotalTime = 0.6f;
        timeager = AppFacade.Instance.GetManager<TimerManager>("TimerManager");
        timeager.StartAllTimer();
        Uiobj = base.gameObject;
        trans = base.transform;
        UiGroup = trans.GetComponent<CanvasGroup>();
        // Throws if child 3 or any of the six named children is missing.
        Transform parentobj = trans.FindChild("3");
        ChildObj = new GameObject[6];
        vOrignalPos = new Vector3[3];
        for (int i = 0; i < 3; i++)
        {
            ChildObj[i * 2] = parentobj.FindChild("Button3" + (i + 1).ToString()).gameObject;
            ChildObj[i * 2 + 1] = parentobj.FindChild("pic_Button3" + (i + 1).ToString()).gameObject;
            // Only the button's position is stored; its pic_ partner also moves to this position,
            // so the pair ends aligned.
            vOrignalPos[i] = ChildObj[i*2].transform.localPosition;          
        }
    }

    /// <summary>
    /// Clears bPlayAnim so a show can start again, and ignores repeated hides until HideComplete
    /// runs.
    /// </summary>
    public override void HideAnima()
    {
        Init();
        bPlayAnim = false;
        if (bPlayHideAnima)
        {
            return;
        }
        if (UiGroup == null)
        {
            return;
        }
        bPlayHideAnima = true;
        UiGroup.alpha = 1f;        
        iTween.Stop(Uiobj);
        // The fade runs 0.2 s, while each dip and rise together take 0.05 + 0.175 = 0.225 s.
        iTween.ValueTo(Uiobj, iTween.Hash("onupdate", "ValueChange", "from", 1f, "to", 0f, "time", 0.2f, "oncomplete", "HideComplete"));
        for (int i=0; i < 3; i++)
        {
            Vector3 vpos = vecArray[i];
            vpos.y -= fYOffset[i];
            iTween.Stop(ChildObj[i * 2]);
            iTween.Stop(ChildObj[i * 2 + 1]);
            iTween.MoveTo(ChildObj[i * 2], iTween.Hash("position", vpos, "islocal", true, "time", fLoopTime, "oncompletetarget", Uiobj, "oncomplete", "UpComplete" + i, "oncompleteparams", ChildObj[i * 2], "easetype", iTween.EaseType.easeInOutQuint));
            iTween.MoveTo(ChildObj[i * 2 + 1], iTween.Hash("position", vpos, "islocal", true, "time", fLoopTime, "oncompletetarget", Uiobj, "oncomplete", "UpComplete" + i, "oncompleteparams", ChildObj[i * 2 + 1], "easetype", iTween.EaseType.easeInOutQuint));
        }
    }

    void HideComplete()
    {
        Uiobj.SetActive(false);
        bPlayHideAnima = false;
    }

    /// <summary>
    /// Always activates the panel and cancels a hide in progress through the flag. A show that is
    /// already running is not restarted until StartComlete clears bPlayAnim after the 0.6 s fade.
    /// </summary>
    public override void PlayAnima()
    {
        Init();
        Uiobj.SetActive(true);
        bPlayHideAnima = false;
        if (bPlayAnim)
        {
            return;
        }
        bPlayAnim = true;
        if (UiGroup == null)
        {
            return;
        }
        trans.localScale = Vector3.one;
        UiGroup.alpha = 0f;
        iTween.Stop(Uiobj);
        iTween.ValueTo(Uiobj, iTween.Hash("onupdate", "ValueChange", "from", 0f, "to", 1f, "time", fTotalTime, "oncomplete", "StartComlete"));
        for (int i = 0; i < 3; i++)
        {
            // Both images are placed at the start point before moving. For button 0 this means a
            // start at (-110, 40), a drop of 68 to (-110, -28) over 0.35 s, then a move to its
            // stored position in 0.05 s.
            ChildObj[i * 2].transform.localPosition = vecArray[i];
            ChildObj[i * 2+1].transform.localPosition = vecArray[i];
            Vector3 vpos = vecArray[i];
            vpos.y -= fYOffset[i];
            iTween.Stop(ChildObj[i * 2]);
            iTween.Stop(ChildObj[i * 2 + 1]);
            iTween.MoveTo(ChildObj[i * 2], iTween.Hash("position",vpos,"islocal",true,"time", fDownTime[i],"oncompletetarget", Uiobj, "oncomplete", "DownComplete"+i, "oncompleteparams", ChildObj[i * 2],"easetype",iTween.EaseType.easeInOutQuint));
            iTween.MoveTo(ChildObj[i * 2 + 1], iTween.Hash("position", vpos, "islocal", true,"time", fDownTime[i], "oncompletetarget", Uiobj, "oncomplete", "DownComplete" + i, "oncompleteparams", ChildObj[i * 2 + 1], "easetype", iTween.EaseType.easeInOutQuint));
        }
    }

    void StartComlete()
    {
        bPlayAnim = false;
    }

    /// <summary>
    /// Second step of the show: moves from the drop point to the position recorded in Init.
    /// </summary>
    void DownComplete0(GameObject obj)
    {
        iTween.MoveTo(obj, iTween.Hash("position", vOrignalPos[0], "islocal",true, "time", fLoopTime, "easetype", iTween.EaseType.easeInOutQuint));
    }

    void DownComplete1(GameObject obj)
    {
        iTween.MoveTo(obj, iTween.Hash("position", vOrignalPos[1], "islocal", true, "time", fLoopTime, "easetype", iTween.EaseType.easeInOutQuint));
    }

    void DownComplete2(GameObject obj)
    {
        iTween.MoveTo(obj, iTween.Hash("position", vOrignalPos[2], "islocal", true, "time", fLoopTime, "easetype", iTween.EaseType.easeInOutQuint));
    }

    /// <summary>
    /// Second step of the hide: rises back to the start point in half the drop time, 0.175 s.
    /// </summary>
    void UpComplete0(GameObject obj)
    {
        iTween.MoveTo(obj, iTween.Hash("position", vecArray[0], "islocal", true, "time", fDownTime[0]*0.5f, "easetype", iTween.EaseType.easeInOutQuint));          
    }

    void UpComplete1(GameObject obj)
    {
        iTween.MoveTo(obj, iTween.Hash("position", vecArray[1], "islocal", true, "time", fDownTime[1] * 0.5f, "easetype", iTween.EaseType.easeInOutQuint)); 
    }

    void UpComplete2(GameObject obj)
    {
        iTween.MoveTo(obj, iTween.Hash("position", vecArray[2], "islocal", true, "time", fDownTime[2] * 0.5f, "easetype", iTween.EaseType.easeInOutQuint));
    }
}
