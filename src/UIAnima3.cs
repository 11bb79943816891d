/*
 * Shows and hides a panel by fading its CanvasGroup over 0.31 s, while each direct child with a
 * ChildMoveAnima runs its own 0.3 s move. Init collects those children once, on first use. The two
 * flags let a show cancel a running hide, while a hide is ignored if one is already running or the
 * panel is inactive.
 */
using System.Collections.Generic;
using UnityEngine;
using LuaFramework;

/// <summary>
/// UI动画3
/// </summary>
public class UIAnima3 : UIAnimCommpont {

    List<ChildMoveAnima> ChildAnima;
    bool bPlayAnima=false;
    bool bHideAnima = false;
    float fChildMove = 0.3f;
    float fAlpha = 0.31f;

    private void Init()
    {
        if (ChildAnima != null)
        {
            return;
        }
        timeager = AppFacade.Instance.GetManager<TimerManager>("TimerManager");
        timeager.StartAllTimer();
        trans = base.transform;
        Uiobj = base.gameObject;
        UiGroup = trans.GetComponent<CanvasGroup>();
        ChildAnima = new List<ChildMoveAnima>();
        for (int i=0; i < trans.childCount; i++)
        {
            ChildMoveAnima child = trans.GetChild(i).GetComponent<ChildMoveAnima>();
            if (child != null)
            {
                ChildAnima.Add(child);
            }
        }
    }

    public override void PlayAnima()
    {
        Init();
        Uiobj.SetActive(true);
        if (bHideAnima)
        {
            // Stops the hide fade so HideComplete will not deactivate the panel that is now being
            // shown.
            iTween.Stop(Uiobj);
            bHideAnima = false;
            bPlayAnima = false;
        }
        if (bPlayAnima)
        {
            return;
        }    
        bPlayAnima = true;        
        for (int i = 0; i < ChildAnima.Count; i++)
        {
            ChildAnima[i].StartAnima(fChildMove);
        }
        UiGroup.alpha = 0;
        iTween.ValueTo(Uiobj, iTween.Hash("onupdate", "ValueChange", "from", 0f, "to", 1f, "time", fAlpha, "oncomplete", "StartComplete"));
    }

    public override void HideAnima()
    {
        Init();
        if (bHideAnima || !Uiobj.activeSelf)
        {
            return;
        }
        bHideAnima = true;        
        for (int i = 0; i < ChildAnima.Count; i++)
        {
            ChildAnima[i].HideAnima(fChildMove);
        }
        UiGroup.alpha = 1;
        iTween.ValueTo(Uiobj, iTween.Hash("onupdate", "ValueChange", "from", 1f, "to", 0f, "time", fAlpha, "oncomplete", "HideComplete"));
    }

    /// <summary>
    /// Cleared after the fade so the next PlayAnima can run again.
    /// </summary>
    void StartComplete()
    {
        bPlayAnima = false;
    }

    void HideComplete()
    {
        Uiobj.SetActive(false);
        bHideAnima = false;
    }
}
