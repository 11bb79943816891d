/*
 * Plays a pop-in and a stretch-out animation on a panel with a CanvasGroup, using iTween for fades
 * and scales and the TimerManager for the second scale step. PlayAnima fades alpha from 0 to 1
 * while scaling 0.9 → 1.05 → 1. HideAnima fades from 1 to 0 while scaling to 1 and then to (1.2,
 * 2, 1), and HideComlete deactivates the panel and restores its scale. Both go through Init, which
 * caches the object, transform, CanvasGroup and timer manager on first use, and both return early
 * if there is no CanvasGroup.
 */
using UnityEngine;
using LuaFramework;

/// <summary>
/// UI动画1
/// </summary>
public class UIAnima1 : UIAnimCommpont {

    bool bPlay;
    /// <summary>
    /// Set by HideAnima and cleared by PlayAnima, so a pending hide timer does nothing if the panel
    /// was reopened in the meantime.
    /// </summary>
    bool bClose;
    Vector3 vOrignalScale = new Vector3(0.9f, 0.9f, 0.9f);
    Vector3 vBig = new Vector3(1.05f, 1.05f, 1.05f);
    float fTotalTime = 0.2f;
    float fScaleTime = 0.05f;

    Vector3 vCloseScale = new Vector3(1.2f,2f,1f);
    Vector3 vBigByClose = Vector3.one;
    float fTotalTimeByClose=0.4f;
    float fScaleTimeByClose = 0.1f;

    /// <summary>
    /// Showing activates the panel and animates it; hiding here is immediate, without the close
    /// animation.
    /// </summary>
    public override void ActObj(bool bAct)
    {
        if (bAct)
        {
            Init();       
            if (UiGroup == null)
            {
                return;
            }
            base.gameObject.SetActive(true);            
            PlayAnima();
        }
        else
        {
            base.gameObject.SetActive(false);
        }
    }

    private void Init()
    {
        if (Uiobj != null)
        {
            return;
        }
        timeager = AppFacade.Instance.GetManager<TimerManager>("TimerManager");
        timeager.StartAllTimer();
        Uiobj = base.gameObject;
        trans = base.transform;
        UiGroup = trans.GetComponent<CanvasGroup>();
    }

    public override void HideAnima()
    {
        Init();
        if (UiGroup == null)
        {
            return;
        }
        // Keeps the second scale phase positive. With the defaults 0.4 and 0.1 it lasts 0.3 s;
        // with a scale time of 0.5 the total becomes 0.6, leaving 0.1 s.
        if (fTotalTimeByClose < fScaleTimeByClose)
        {
            fTotalTimeByClose = fScaleTimeByClose + 0.1f;
        }
        // Stops tweens still running on this object so the open and close animations do not
        // overlap.
        iTween.Stop(Uiobj);
        UiGroup.alpha = 1;        
        trans.localScale = Vector3.one;
        // ValueTo calls ValueChange by name on this object each frame to drive the alpha, and
        // calls HideComlete when the fade ends.
        iTween.ValueTo(Uiobj, iTween.Hash("onupdate", "ValueChange", "from", 1f, "to", 0f, "time", fTotalTimeByClose, "onupdatetarget", base.gameObject, "oncomplete", "HideComlete"));
        iTween.ScaleTo(Uiobj, iTween.Hash("scale", vBigByClose, "time", fScaleTimeByClose, "islocal", true));
        bClose = true;
        timeager.Add(fScaleTimeByClose, delegate(object p){
            if (!bClose)
            {
                return;
            }
            iTween.ScaleTo(Uiobj, iTween.Hash("scale", vCloseScale, "islocal", true, "time", fTotalTimeByClose - fScaleTimeByClose));
        }, null);
    }

    void StartComlete()
    {
        
    }

    void HideComlete()
    {
        Uiobj.SetActive(false);
        trans.localScale = Vector3.one;        
    }

    public override void PlayAnima()
    {
        Init();
        if (UiGroup == null)
        {
            return;
        }
        if (fTotalTime < fScaleTime)
        {
            fTotalTime = fScaleTime + 0.1f;
        }
        iTween.Stop(Uiobj);
        bClose = false;
        Uiobj.SetActive(true);
        trans.localScale = vOrignalScale;
        UiGroup.alpha = 0f;        
        iTween.ValueTo(Uiobj, iTween.Hash("onupdate", "ValueChange", "from",0f, "to", 1f, "time",fTotalTime, "onupdatetarget", base.gameObject));
        iTween.ScaleTo(Uiobj, iTween.Hash("scale", vBig, "time", fScaleTime, "islocal", true));
        timeager.Add(fScaleTime,delegate(object p){
            iTween.ScaleTo(Uiobj, iTween.Hash("scale", Vector3.one, "islocal", true, "time", fTotalTime - fScaleTime));
        },null);
    }
    
    /// <summary>
    /// iTween update callback; it writes the tweened value straight into the CanvasGroup alpha.
    /// </summary>
    void ValueChange(float fValue)
    {
        UiGroup.alpha = fValue;
    }
}
