/*
 * Two components animate a panel's child items: ChildMoveAnima slides each child between the
 * parent's origin and its recorded local position, and ListAnima fades and pops the current
 * children in one after another. ListAnima drives the fade with an iTween value tween whose
 * per-frame updates are sent by name to "OnAlphaChange" on each child. ListMember handles that
 * message by writing the value to the child's CanvasGroup, so each animated child needs a
 * CanvasGroup and a ListMember.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

//右边子菜单动画
public class ChildMoveAnima : MonoBehaviour
{
    /// <summary>
    /// Each child's local position, captured on the first Init call; the slide animations move
    /// between this position and zero.
    /// </summary>
    Vector3[] vOrignalPos;
    Transform CurTrans;
    Transform[] ChildArray;
    /// <summary>
    /// Runs only once, so children added after the first animation call are never animated.
    /// </summary>
    void Init()
    {
        if (vOrignalPos != null)
            return;
        CurTrans = transform;
        vOrignalPos = new Vector3[CurTrans.childCount];
        ChildArray = new Transform[CurTrans.childCount];
        for (int i = 0; i < vOrignalPos.Length; i++)
        {
            ChildArray[i] = CurTrans.GetChild(i);
            vOrignalPos[i] = ChildArray[i].localPosition;
        }
    }

    /// <summary>
    /// Snaps every child to the parent's origin and tweens it back to its recorded position over
    /// fOutTime seconds; iTween.Stop first cancels any running slide so two tweens never fight over
    /// one child.
    /// </summary>
    public void StartAnima(float fOutTime=0.3f)
    {
        if (!gameObject.activeSelf)
            return;
        Init();
        for (int i = 0; i < ChildArray.Length; i++)
        {
            ChildArray[i].localPosition = Vector3.zero;
            iTween.Stop(ChildArray[i].gameObject);
            iTween.MoveTo(ChildArray[i].gameObject, iTween.Hash("position", vOrignalPos[i], "islocal", true,"time",fOutTime));
        }
    }
    /// <summary>
    /// Reverse of StartAnima: starts each child at its recorded position and collapses it to the
    /// origin.
    /// </summary>
    public void HideAnima(float fOutTime=0.3f)
    {
        if (!gameObject.activeSelf)
            return;
        Init();
        for (int i = 0; i < ChildArray.Length; i++)
        {
            ChildArray[i].localPosition = vOrignalPos[i];
            iTween.Stop(ChildArray[i].gameObject);
            iTween.MoveTo(ChildArray[i].gameObject, iTween.Hash("position", Vector3.zero, "islocal", true, "time", fOutTime));
        }
    }
    public void DestroyItween()
    {
        Init();
        for (int i = 0; i < ChildArray.Length; i++)
        {
            iTween.Stop(ChildArray[i].gameObject);
        }
    }

}
public class ListAnima : UIAnimCommpont//优化动画
{
    List<GameObject> ChildArray;
    List<CanvasGroup> ChildScr;
    float fAlphaTime=0.25f;
    float fBigTime=0.15f;
    float fRecoveTime=0.2f;
    float fWaitTime=0.05f;
    Vector3 vNextScale = new Vector3(1.03f, 1.03f, 1.03f);
    void Init()
    {
        if (ChildArray!=null) return;
        ChildScr = new List<CanvasGroup>();
        ChildArray = new List<GameObject>();
    }
    /// <summary>
    /// Re-reads the children on every call, so items added or removed since the last play are
    /// picked up.
    /// </summary>
    public override void PlayAnima()
    {
        Init();
        if (ChildScr == null || ChildArray == null)
            return;
        ChildArray.Clear();
        ChildScr.Clear();
        for (int i = 0; i < transform.childCount; i++)
        {
            ChildArray.Add(transform.GetChild(i).gameObject);
            ChildScr.Add(ChildArray[i].GetComponent<CanvasGroup>());
        }

        if (gameObject.activeInHierarchy)
        {
            for (int i = 0; i < ChildArray.Count; i++)
            {
                if (ChildArray[i] == null || ChildScr[i] == null || !ChildArray[i].activeSelf)
                {
                    continue;
                }
                // Hides each visible item before the staggered coroutine starts, so items that
                // have not begun their fade are not visible.
                ChildScr[i].alpha = 0;
            }
            StartCoroutine(StartAnima());
        }

    }
    /// <summary>
    /// Example with every child active: the first item starts after 0.1s, the third after 0.2s.
    /// Skipped children hit continue before the yield, so they add no delay.
    /// </summary>
    IEnumerator StartAnima()
    {
        yield return new WaitForSeconds(0.1f);
        for(int i=0;i<ChildArray.Count;i++)
        {
            if(ChildArray[i]==null || ChildScr[i]==null || !ChildArray[i].activeSelf)
                continue;
			iTween.ValueTo(ChildArray[i], iTween.Hash("from", 0f, "to", 1.0f, "time", fAlphaTime, "onupdate", "OnAlphaChange","onupdatetarget",ChildArray[i]));
			iTween.ScaleTo(ChildArray[i],iTween.Hash("scale",vNextScale,"islocal",true,"time",fBigTime));
			// The delay equal to fBigTime chains the two scale tweens: the item grows to 1.03 over
			// 0.15s, then shrinks back to 1 over 0.2s.
			iTween.ScaleTo(ChildArray[i],iTween.Hash("scale",Vector3.one,"islocal",true, "time",fRecoveTime, "delay", fBigTime));
            yield return new WaitForSeconds(fWaitTime);
        }
        yield return 0;
    }
}
public class ListMember : MonoBehaviour
{
    CanvasGroup Scr;
    /// <summary>
    /// Target of the "OnAlphaChange" onupdate callback of ListAnima's value tween; the CanvasGroup
    /// is looked up once and then cached.
    /// </summary>
    void OnAlphaChange(float fValue)
    {
        if(Scr==null)
            Scr = transform.GetComponent<CanvasGroup>();
        if(Scr==null)
            return;
        Scr.alpha = fValue;
    }
}
