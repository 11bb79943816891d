/*
 * Lays out the active children of a UI container from top to bottom, one per row or packed into
 * rows that wrap by width, and sets the container's height to fit them. RefreshList drives the
 * work: it refreshes nested SpecialList children first, records each active child's size in
 * ChildMemberData records, then places the children through SortChild or SortRowChild. Records are
 * recycled between refreshes through the BackUpList queue. The resulting row groups in ListData go
 * to the parent UIScrollRect when there is one. OpenList can delay the refresh through the
 * TimerManager.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;
using LuaFramework;

public class SpecialList : MonoBehaviour
{
    protected Transform trans;
    protected RectTransform MeRect;

    /// <summary>
    /// Number of leading children to lay out; RefreshList treats 0 as all children.
    /// </summary>
    protected int nCount;
    protected Vector2 vMeSize;
    protected Vector3 vPos;

    protected Vector2 vAnchor;
    protected float fTotalHeight;
    /// <summary>
    /// Half the height of the previous row, so each row's centre is placed half the previous height
    /// plus spacing plus half its own height below the last centre.
    /// </summary>
    protected float fLastHeight;
    /// <summary>
    /// Width already used in the current row during SortRowChild, including one x gap per child.
    /// </summary>
    protected float fLastW;
    protected bool bAnimaing;
    protected float fMoveOffset;

    protected GameObject MoveObj;
    /// <summary>
    /// ChildSizeList holds the records for the current layout; BackUpList holds spare records for
    /// later refreshes.
    /// </summary>
    protected List<ChildMemberData> ChildSizeList = new List<ChildMemberData>();
    protected Queue<ChildMemberData> BackUpList = new Queue<ChildMemberData>();
    /// <summary>
    /// x is the gap between children in a row; y is the gap between rows and also the top and
    /// bottom padding, since the total height starts at twice this value.
    /// </summary>
    public Vector2 vSpace = new Vector2(10, 10);
    /// <summary>
    /// Starting offset for the first child, used only by the single-column layout.
    /// </summary>
    public float topHeight = 10;
    protected UIScrollRect ParentScr;
    protected UIChildChangeCtr ChangeCtr;
    /// <summary>
    /// Visible height used by scroll mode 2: the parent's height inside a UIScrollRect, otherwise
    /// this object's own height.
    /// </summary>
    protected float fShowRectY;
    public bool refreshOnStart = false;
    private List<SpecialListMember> ListData = new List<SpecialListMember>();
    private TimerManager timemager;
    public bool bRow = false;

    void Start()
    {
        if (refreshOnStart)
        {
            RefreshList(0);
        }
    }

    /// <summary>
    /// Runs only once, because trans is set here and checked first. Every public entry point calls
    /// it, so callers need no setup order. It reads transform.parent without a check, so the object
    /// must have a parent.
    /// </summary>
    private void Init()
    {
        if (trans != null)
        {
            return;
        }
        trans = transform;
        timemager = AppFacade.Instance.GetManager<TimerManager>("TimerManager");
        ChangeCtr = transform.GetComponent<UIChildChangeCtr>();
        ParentScr = transform.parent.GetComponent<UIScrollRect>();
        MeRect = trans.GetComponent<RectTransform>();
        if (ParentScr != null)
        {
            fShowRectY = transform.parent.GetComponent<RectTransform>().sizeDelta.y;
        }
        else
        {
            fShowRectY = MeRect.sizeDelta.y;
        }
        // MoveObj is optional and is looked up beside this object under the same parent.
        Transform MoveObjTrans = Util.Get<Transform>(trans.parent, "MoveObj");
        if (MoveObjTrans != null)
        {
            MoveObj = MoveObjTrans.gameObject;
        }
    }

    public void ClearScrollList()
    {
        if (ParentScr != null)
        {
            ParentScr.ClearChildList();
        }
    }

    //开始计时器的时候调用
    public void OpenList(float ftime,int nChildCount)
    {
        // A delay under 0.01 seconds refreshes at once; otherwise the child count travels through
        // the timer as its parameter and is converted back when the timer fires.
        Init();
        if (ftime < 0.01f)
            RefreshList(nChildCount);
        else
        {
            timemager.StartAllTimer();
            timemager.Add(ftime, (p) =>
            {
                RefreshList(Convert.ToInt32(p));
            }, nChildCount);
        }
        
    }

    /// <summary>
    /// Coroutine form of a delayed refresh: waits fTime seconds, then lays out nChildCount
    /// children.
    /// </summary>
    IEnumerator StartList(int nChildCount, float fTime = 1)
    {
        yield return new WaitForSeconds(fTime);
        RefreshList(nChildCount);
    }

    /// <summary>
    /// Takes a pooled record when one exists. GetChildData has already appended that record to
    /// ChildSizeList, so only a new record is added here.
    /// </summary>
    protected void AddChildSize(RectTransform child,float fSize,float fWSize = 0)
    {
        ChildMemberData childdata = GetChildData();
        if (childdata != null)
        {
            childdata.ChildTrans = child;
            childdata.fW = fWSize;
            childdata.fHeigth = fSize;
            return;
        }
        childdata = new ChildMemberData();
        childdata.ChildTrans = child;
        childdata.fHeigth = fSize;
        childdata.fW = fWSize;
        ChildSizeList.Add(childdata);
    }

    /// <summary>
    /// Moves one record from the pool into ChildSizeList and returns it, or returns null when the
    /// pool is empty.
    /// </summary>
    protected ChildMemberData GetChildData()
    {
        if (BackUpList.Count > 0)
        {
            ChildMemberData childdata = BackUpList.Dequeue();
            ChildSizeList.Add(childdata);
            return childdata;
        }
        return null;
    }

    /// <summary>
    /// 重新计算列表控件
    /// </summary>
    /// <param name="nReset">0：上面为锚点 1：保持之前的滚动位置 2：下面为锚点</param>
    public void RefreshList(int nChildCount,int nReset = 0)
    {
        // Order matters: nested lists are resized before their sizes are read, and sizes are
        // recorded before the sort places children. ChangeCtr calls wrap the whole layout, and the
        // scroll rect gets the new row data last.
        Init();
        if (ChangeCtr != null)
        {
            ChangeCtr.ResumeParent();
        }
        nCount = nChildCount;
        nCount = (nCount == 0) ? trans.childCount : nCount;
        // Returns every record to the pool with its transform cleared, so no record keeps a child
        // from the previous layout.
        for (int i = 0; i < ChildSizeList.Count;i++ )
        {
            ChildSizeList[i].ChildTrans = null;
            BackUpList.Enqueue(ChildSizeList[i]);
        }
        ChildSizeList.Clear();

        // Nested lists are refreshed first, always with all children and top anchoring, so the
        // sizeDelta read in the next loop already reflects their new content.
        for (int i = 0; i < nCount && i < trans.childCount; i++)
        {
            Transform child = trans.GetChild(i);
            if (child == null || !child.gameObject.activeSelf)
            {
                continue;
            }
            SpecialList SpecChild = child.GetComponent<SpecialList>();
            if (SpecChild == null)
            {
                continue;
            }
            SpecChild.RefreshList(0);
        }

        for (int i = 0; i < nCount && i < trans.childCount; i++)
        {
            Transform child = trans.GetChild(i);
            if (child == null || !child.gameObject.activeSelf)
            {
                continue;
            }
            RectTransform rebtrans = child.GetComponent<RectTransform>();
            // Children with zero height are left out of the layout entirely.
            if (rebtrans.sizeDelta.y > 0)
            {
                AddChildSize(rebtrans, rebtrans.sizeDelta.y, rebtrans.sizeDelta.x);
            }
        }

        if (bRow)
        {
            SortRowChild(nReset);
        }
        else
            SortChild(nReset);
        if (ChangeCtr != null)
        {
            ChangeCtr.StartChangeParent();
        }
        if (ParentScr != null)
        {
            ParentScr.SetChildList(ListData, vSpace.y);
        }
    }

    /// <summary>
    /// Adds each valid child's width plus one gap, then removes the trailing gap. Example: widths
    /// 100 and 50 with a 10 gap give 170 - 10 = 160. With no valid children the result is
    /// -vSpace.x.
    /// </summary>
    private float CacluateChildW()
    {
        float fW = 0;
        for (int i = 0; i < ChildSizeList.Count;i++ )
        {
            ChildMemberData childmember = ChildSizeList[i];
            if (childmember.ChildTrans == null || !childmember.ChildTrans.gameObject.activeSelf || childmember.fHeigth < 0.01f)
                continue;
            fW += childmember.fW + vSpace.x;
        }
        return fW -vSpace.x;
    }

    /// <summary>
    /// Packs children left to right in rows that wrap when the next child would pass the container
    /// width. Children use a top-centre anchor and a centre pivot, so x is measured from the middle
    /// and y downward from the top. Each row's height comes from its first child.
    /// </summary>
    void SortRowChild(int nReset = 0)
    {
        ListData.Clear();
        vPos = Vector3.zero;
        fTotalHeight = vSpace.y * 2;
        fLastHeight = 0;
        fLastW = 0;
        vAnchor = Vector2.zero;
        float nMeW = MeRect.sizeDelta.x;
        float fChildW = CacluateChildW();
        // Left edge relative to the centre. When all children fit on one line it is shifted to
        // centre the group: width 400, content 160 gives -200 + 120 = -80.
        float fStartW = -nMeW * 0.5f;
        if (fChildW <= nMeW)
        {
            fStartW += (nMeW - fChildW) * 0.5f;
        }
        vPos.x = fStartW + vSpace.x;
        SpecialListMember temp = null;
        for (int i = 0; i < ChildSizeList.Count; i++)
        {
            ChildMemberData childmember = ChildSizeList[i];
            // Records without a transform, with an inactive child, or with almost no height go
            // back to the pool. i-- keeps the loop on the element that moves into this index.
            if (childmember.ChildTrans == null || !childmember.ChildTrans.gameObject.activeSelf || childmember.fHeigth < 0.01f)
            {
                BackUpList.Enqueue(childmember);
                ChildSizeList.RemoveAt(i--);
                continue;
            }
            // Starts a new row when the child would overflow. This also happens for the very first
            // child if it is wider than the container minus one gap.
            if (fLastW + childmember.fW + vSpace.x > nMeW)
            {
                fLastW = vSpace.x + childmember.fW;
                vPos.x = fStartW + vSpace.x + childmember.fW * 0.5f;
                fTotalHeight += childmember.fHeigth + vSpace.y;
                vPos.y -= childmember.fHeigth * 0.5f + vSpace.y + fLastHeight;
                fLastHeight = childmember.fHeigth * 0.5f;
                vAnchor.x = 0.5f;
                vAnchor.y = 1f;
                childmember.ChildTrans.anchorMin = vAnchor;
                childmember.ChildTrans.anchorMax = vAnchor;
                vAnchor.y = 0.5f;
                childmember.ChildTrans.pivot = vAnchor;
                childmember.ChildTrans.anchoredPosition3D = vPos;
                temp = new SpecialListMember();
                temp.fHeight = childmember.fHeigth;
                temp.ChildList.Add(childmember.ChildTrans);
                temp.ScrList.Add(childmember.ChildScr);
                ListData.Add(temp);
                continue;
            }

            // First child that fits: the first row group is created lazily and the vertical step
            // applied once for it.
            if (temp == null)
            {
                temp = new SpecialListMember();
                temp.fHeight = childmember.fHeigth;
                ListData.Add(temp);
                fTotalHeight += childmember.fHeigth + vSpace.y;
                vPos.y -= childmember.fHeigth * 0.5f + vSpace.y + fLastHeight;
                fLastHeight = childmember.fHeigth * 0.5f;
            }
            // Places the child's centre after the used width plus one gap, then reserves its width
            // and gap for the next child.
            vPos.x = fStartW + fLastW + childmember.fW * 0.5f + vSpace.x;
            fLastW += childmember.fW + vSpace.x;
            vAnchor.x = 0.5f;
            vAnchor.y = 1f;
            childmember.ChildTrans.anchorMin = vAnchor;
            childmember.ChildTrans.anchorMax = vAnchor;
            vAnchor.y = 0.5f;
            childmember.ChildTrans.pivot = vAnchor;
            childmember.ChildTrans.anchoredPosition3D = vPos;
            temp.ChildList.Add(childmember.ChildTrans);
            temp.ScrList.Add(childmember.ChildScr);
        }
        // Only the height changes; the width set in the editor is kept.
        vMeSize = MeRect.sizeDelta;
        vMeSize.y = fTotalHeight;
        MeRect.sizeDelta = vMeSize;
        vPos = Vector3.zero;
        // 0 snaps to the top, 1 keeps the current scroll offset, and 2 scrolls so the bottom is
        // visible. For example, a total of 500 with 300 visible gives y = 200. Any other value
        // behaves like 1.
        switch (nReset)
        {
            case 0:
                MeRect.anchoredPosition3D = Vector3.zero;
                break;
            case 1:
                break;
            case 2:
                if (fShowRectY < fTotalHeight)
                {
                    vPos.y = fTotalHeight - fShowRectY;
                }
                MeRect.anchoredPosition3D = vPos;
                break;
        }
    }

    /// <summary>
    /// Single-column layout. Example with a y gap of 10, topHeight 10 and heights 50 and 30: the
    /// centres land at -(25+10+10) = -45 and -45-(15+10+25) = -95, and the total height is 20 + 60
    /// + 40 = 120.
    /// </summary>
    void SortChild(int nReset = 0)
    {
        ListData.Clear();
        vPos = Vector3.zero;
        fTotalHeight = vSpace.y * 2;
        // When the spacing would give almost no padding, the height starts at 10 instead.
        fTotalHeight = (fTotalHeight < 0.1) ? 10 : fTotalHeight;
        fLastHeight = topHeight;
        vAnchor = Vector2.zero;
        for (int i = 0; i < ChildSizeList.Count; i++)
        {
            ChildMemberData childmember = ChildSizeList[i];
            if (childmember.ChildTrans == null || !childmember.ChildTrans.gameObject.activeSelf || childmember.fHeigth < 0.01f)
            {
                BackUpList.Enqueue(childmember);
                ChildSizeList.RemoveAt(i--);
            }
            else
            {
                SpecialListMember temp = new SpecialListMember();
                temp.fHeight = childmember.fHeigth;
                temp.ChildList.Add(childmember.ChildTrans);
                temp.ScrList.Add(childmember.ChildScr);
                ListData.Add(temp);
                fTotalHeight += childmember.fHeigth + vSpace.y;
                vPos.y -= childmember.fHeigth * 0.5f + vSpace.y + fLastHeight;
                fLastHeight = childmember.fHeigth * 0.5f;
                vAnchor.x = 0.5f;
                vAnchor.y = 1f;
                childmember.ChildTrans.anchorMin = vAnchor;
                childmember.ChildTrans.anchorMax = vAnchor;
                vAnchor.y = 0.5f;
                childmember.ChildTrans.pivot = vAnchor;
                childmember.ChildTrans.anchoredPosition3D = vPos;
            }
        }
        vMeSize = MeRect.sizeDelta;
        vMeSize.y = fTotalHeight;
        MeRect.sizeDelta = vMeSize;
        vPos = Vector3.zero;
        switch (nReset)
        {
            case 0:
                MeRect.anchoredPosition3D = Vector3.zero;
                break;
            case 1:
                break;
            case 2:
                if (fShowRectY < fTotalHeight)
                {
                    vPos.y = fTotalHeight - fShowRectY;
                }
                MeRect.anchoredPosition3D = vPos;
                break;
        }
    }
}
