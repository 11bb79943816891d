/*
 * Per-object list of child groups, each naming a temporary parent, with a runtime-only store of
 * the children's local positions indexed in ChildTrans order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIChildChangeParent : MonoBehaviour
{
    [Serializable]
    public class ChangeData
    {
        public Transform NowParent;
        /// <summary>
        /// Private and unserialized, so it holds only the positions recorded this session.
        /// </summary>
        List<Vector3> RecordPos = new List<Vector3>();
        public List<Transform> ChildTrans = new List<Transform>();

        public void ClearRecordList()
        {
            RecordPos.Clear();
        }

        public void RecordPosToList(Vector3 vPos)
        {
            RecordPos.Add(vPos);
        }

        public Vector3 GetRecordPos(int nPos)
        {
            // Out-of-range indexes fall back to zero: with 2 records, index 2 returns
            // Vector3.zero. A negative index throws.
            if (nPos > RecordPos.Count - 1)
            {
                return Vector3.zero;
            }
            return RecordPos[nPos];
        }
    }

    public List<ChangeData> ChildData = new List<ChangeData>();
}
