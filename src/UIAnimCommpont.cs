using UnityEngine;
using LuaFramework;

/// <summary>
/// A base class whose virtual animation hooks do nothing by default; subclasses such as ListAnima
/// override them.
/// </summary>
public class UIAnimCommpont : MonoBehaviour {

    protected GameObject Uiobj;
    protected Transform trans;
    protected CanvasGroup UiGroup;
    protected TimerManager timeager;   

    public virtual void HideAnima()
    {
    }

    public virtual void PlayAnima()
    {
    }

    public virtual void ActObj(bool bAct)
    {
    }

    /// <summary>
    /// A float callback that sets UiGroup's alpha and does nothing while UiGroup is unset.
    /// </summary>
    protected void ValueChange(float fValue)
    {
        if (UiGroup == null)
        {
            return;
        }
        UiGroup.alpha = fValue;
    }
}
