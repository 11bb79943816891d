/*
 * Stacks entries vertically inside this object, growing its height with each one. Each entry is a
 * background transform whose first child is the text. Removing an entry shrinks the container.
 * Unless the entry was last, all later entries are moved under MoveObj and tweened up by the
 * removed height, and MoveComplete moves them back. bAnimaing blocks removals during the tween.
 * Update lets inspector flags trigger adds and removes. Records are reused through BackUpList.
 */
using UnityEngine;
using System.Collections.Generic;

public class TextList : MonoBehaviour {

    private class ChildMemberData
    {
        public Transform Pictrans;
        public Transform TextTrans;
        public float fHeigth;
    }

    private Transform trans;
    private RectTransform MeRect;

    private int nCount;
    private Vector2 vMeSize;
    private Vector3 vPos;

    private float fTotalHeight;
    private float fLastHeight;
    private bool bAnimaing;
    private float fMoveOffset;

    private GameObject MoveObj;
    private List<ChildMemberData> ChildSizeList = new List<ChildMemberData>();
    private List<ChildMemberData> BackUpList = new List<ChildMemberData>();
    public float fSpace = 10;

    private List<Transform> MoveChildList = new List<Transform>();
    public float fPicOffset;

    public bool bTestRemove;
    public bool bTestAdd;
    public Transform RemoveTran;
    public Transform AddTrans;

    void Start()
    {
        Init();
    }

    private void Init()
    {
        if (trans != null)
        {
            return;
        }
        trans = transform;
        MeRect = trans.GetComponent<RectTransform>();
        MoveObj = Util.Get<Transform>(trans.parent, "MoveObj").gameObject;
    }

    /// <summary>
    /// Reuses the first pooled record when one exists. The text is moved under this object, so it
    /// leaves its background.
    /// </summary>
    private void AddChildSize(Transform Textchild,Transform picChild, float fSize)
    {
        ChildMemberData childdata = null;
        if (BackUpList.Count > 0)
        {
            childdata = BackUpList[0];
            childdata.TextTrans = Textchild;
            childdata.TextTrans.SetParent(trans);
            childdata.fHeigth = fSize;
            childdata.Pictrans = picChild;
            BackUpList.RemoveAt(0);
            ChildSizeList.Add(childdata);
            return;
        }
        childdata = new ChildMemberData();
        childdata.TextTrans = Textchild;
        childdata.TextTrans.SetParent(trans);
        childdata.fHeigth = fSize;
        childdata.Pictrans = picChild;
        ChildSizeList.Add(childdata);
    }

    /// <summary>
    /// The text is the background's first child. A text already in the list is ignored.
    /// </summary>
    public void AddChildByText(Transform BgTrans)
    {
        if (BgTrans == null)
        {
            return;
        }
        Transform child = BgTrans.GetChild(0);
        if (child == null)
        {
            return;
        }
        nCount = ChildSizeList.Count;
        for (int i = 0; i < nCount; i++)
        {
            if (child == ChildSizeList[i].TextTrans)
            {
                return;
            }
        }
        BgTrans.gameObject.SetActive(true);
        child.gameObject.SetActive(true);
        Vector2 vChild = child.GetComponent<RectTransform>().sizeDelta;
        // The background is sized to the text plus fPicOffset, and that height is what the entry
        // occupies.
        vChild.y += fPicOffset;
        BgTrans.GetComponent<RectTransform>().sizeDelta = vChild;
        AddChildSize(child, BgTrans, vChild.y);
        vMeSize = MeRect.sizeDelta;
        vMeSize.y += vChild.y + fSpace;
        MeRect.sizeDelta = vMeSize;
        // Position comes from the previous entry. For example, a previous text at -60 with height
        // 40 and a new height of 30 with spacing 10 gives -60 - 20 - 15 - 10 = -105. The first
        // entry sits at -(h/2 + spacing).
        if (ChildSizeList.Count == 1)
        {
            vPos = Vector3.zero;
        }
        else
        {
            vPos = ChildSizeList[ChildSizeList.Count - 2].TextTrans.localPosition;
            vPos.y -= ChildSizeList[ChildSizeList.Count - 2].fHeigth * 0.5f;
        }
        vPos.y -= vChild.y * 0.5f + fSpace;
        BgTrans.SetParent(trans);
        // Backgrounds are placed first among the siblings so they render behind the texts.
        BgTrans.SetAsFirstSibling();
        child.localPosition = vPos;
        BgTrans.localPosition = vPos;
    }

    public void RemoveChild(Transform child)
    {
        // Removals are ignored while a shift animation is running and for null or inactive
        // children.
        if (bAnimaing || child == null || !child.gameObject.activeSelf)
        {
            return;
        }
        nCount = ChildSizeList.Count;
        for (int i = 0; i < nCount;i++ )
        {
            ChildMemberData childdata = ChildSizeList[i];
            if (childdata.TextTrans == child)
            {
                child.gameObject.SetActive(false);
                childdata.Pictrans.gameObject.SetActive(false);
                ChildSizeList.RemoveAt(i);
                // Removing the last entry only shrinks the container, because nothing below it
                // needs to move.
                if (i == nCount - 1)
                {
                    vMeSize = MeRect.sizeDelta;
                    vMeSize.y -= childdata.fHeigth + fSpace;
                    MeRect.sizeDelta = vMeSize;
                    childdata.TextTrans = null;
                    BackUpList.Add(childdata);
                    return;
                }
                nCount--;
                vPos = Vector3.zero;
                vPos.y = childdata.fHeigth + fSpace;
                vMeSize = MeRect.sizeDelta;
                vMeSize.y -= vPos.y;
                MeRect.sizeDelta = vMeSize;
                MoveObj.transform.SetParent(trans);
                MoveObj.transform.localPosition = Vector3.zero;
                childdata.TextTrans = null;
                BackUpList.Add(childdata);
                // Texts are appended and backgrounds are inserted at the front. For k moved
                // entries, the first k items are backgrounds and the last k are texts, which is
                // the split MoveComplete relies on.
                MoveChildList.Clear();
                for (; i < nCount; i++)
                {
                    MoveChildList.Add(ChildSizeList[i].TextTrans);
                    MoveChildList.Insert(0, ChildSizeList[i].Pictrans);
                    ChildSizeList[i].TextTrans.SetParent(MoveObj.transform);
                    ChildSizeList[i].Pictrans.SetParent(MoveObj.transform);
                    ChildSizeList[i].Pictrans.SetAsFirstSibling();
                }
                bAnimaing = true;


                iTween.Stop(MoveObj);
                // Tweens MoveObj up by the removed height plus spacing over 0.4 seconds, then
                // calls MoveComplete on this object.
                iTween.MoveTo(MoveObj, iTween.Hash(
                    "position", vPos,
                    "islocal", true,
                    "time", 0.4f,
                    "oncomplete", "MoveComplete",
                    "oncompletetarget", gameObject
                    ));
                return;
            }
        }
    }

    /// <summary>
    /// Moves the shifted entries back under this object, backgrounds as first siblings and texts
    /// appended. SetParent keeps world positions by default, so the upward shift remains after
    /// MoveObj is returned to the parent.
    /// </summary>
    private void MoveComplete()
    {
        bAnimaing = false;
        nCount = MoveChildList.Count;
        for (int i = 0; i < nCount / 2; i++)
        {
            MoveChildList[i].SetParent(trans);
            MoveChildList[i].SetAsFirstSibling();
        }
        for (int i = nCount / 2; i < nCount; i++ )
        {
            MoveChildList[i].SetParent(trans);
        }
        MoveObj.transform.SetParent(trans.parent);
    }

    void Update()
    {
        if (bTestRemove)
        {
            bTestRemove = false;
            RemoveChild(RemoveTran);
        }
        if (bTestAdd)
        {
            bTestAdd = false;
            AddChildByText(AddTrans);
        }
    }
}
