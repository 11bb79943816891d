/*
 * Temporarily moves listed children to other parents and later puts them back. StartChangeParent
 * finds every UIChildChangeParent below this object, stores each listed child's localPosition, and
 * reparents it under its NowParent. ResumeParent moves the children back under the owning
 * component's transform, restores positions by list index, and clears the cache. It therefore only
 * acts after a StartChangeParent.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIChildChangeCtr : MonoBehaviour 
{
    /// <summary>
    /// Cached by Init. The remaining fields are scratch values reused by the loops.
    /// </summary>
    UIChildChangeParent[] UIArray;
    List<UIChildChangeParent.ChangeData> DataList;
    int nArrayLen;
    int nListCount;
    int nChildCount;
    Transform OtherTrans;
    UIChildChangeParent childscr;
    Vector3 vTempPos;
    public void Init()
    {
        UIArray = transform.GetComponentsInChildren<UIChildChangeParent>();
    }

    public void StartChangeParent()
    {
        Init();
        nArrayLen = UIArray.Length;
        for (int i = 0; i < nArrayLen; i++)
        {
            if (UIArray[i] == null)
            {
                continue;
            }
            DataList = UIArray[i].ChildData;
            nListCount = DataList.Count;
            for (int j = 0; j < nListCount; j++)
            {
                OtherTrans = DataList[j].NowParent;
                nChildCount = DataList[j].ChildTrans.Count;
                // Clearing first keeps recorded positions aligned with ChildTrans indexes across
                // repeated calls.
                DataList[j].ClearRecordList();
                for (int k = 0; k < nChildCount; k++)
                {
                    // The position is recorded before SetParent, which keeps world position and so
                    // changes localPosition.
                    DataList[j].RecordPosToList(DataList[j].ChildTrans[k].localPosition);
                    DataList[j].ChildTrans[k].SetParent(OtherTrans);
                }
            }
        }
    }

    public void ResumeParent()
    {
        if (UIArray == null)
        {
            return;
        }
        nArrayLen = UIArray.Length;
        for (int i = 0; i < nArrayLen; i++)
        {
            if (UIArray[i] == null)
            {
                continue;
            }
            DataList = UIArray[i].ChildData;
            nListCount = DataList.Count;
            for (int j = 0; j < nListCount; j++)
            {
                nChildCount = DataList[j].ChildTrans.Count;
                // Only the first child is checked: if it already sits under the owner, the whole
                // entry is treated as restored and skipped.
                if (nChildCount > 0 && DataList[j].ChildTrans[0].parent != UIArray[i].transform)
                {
                    for (int k = 0; k < nChildCount; k++)
                    {
                        DataList[j].ChildTrans[k].SetParent(UIArray[i].transform);
                        DataList[j].ChildTrans[k].localPosition = DataList[j].GetRecordPos(k);
                    }
                }
            }
        }
        // Nulling the array makes a second ResumeParent a no-op until StartChangeParent runs
        // again.
        UIArray = null;
    }
}
