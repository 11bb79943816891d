/*
 * Keeps one panel per research type, found as the child named after each ResearchType value from 0
 * to 14, and maps each panel's integer-named children to their ResearchChild components. ShowUI
 * builds this once and then activates only the chosen type's panel.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ResearchInfo : MonoBehaviour
{
    private GameObject[] ListObj = null;
    private Transform trans = null;
    private Dictionary<ResearchType, Dictionary<int, ResearchChild>> ResearchList = new Dictionary<ResearchType, Dictionary<int, ResearchChild>>();
    /// <summary>
    /// ListObj doubles as the done flag. Missing type panels stay null and are skipped, and
    /// children whose names are not integers are left out. Two names that parse to the same number
    /// make Dictionary.Add throw.
    /// </summary>
    private void Init()
    {
        if (ListObj != null)
        {
            return;
        }
        trans = this.transform;

        ListObj = new GameObject[15];
        for (int i=0; i < 15; i++)
        {
            Transform typeTrans = Util.Get<Transform>(trans, ((ResearchType)i).ToString());
            ListObj[i] = typeTrans != null ? typeTrans.gameObject : null;
            if (ListObj[i]==null)
            {
                continue;
            }
            Dictionary<int, ResearchChild> tempDict=new Dictionary<int, ResearchChild>();
            for (int j = 0; j < ListObj[i].transform.childCount; j++)
            {
                Transform child = ListObj[i].transform.GetChild(j);
                int  tempID = 0;
                if (int.TryParse( child.name.ToString(),out tempID))
                {
                    tempDict.Add(tempID, child.GetComponent<ResearchChild>());
                }
            }
            if (ResearchList.ContainsKey((ResearchType)i))
            {
                ResearchList[(ResearchType)i] = tempDict;
            }
            else
            {
                ResearchList.Add((ResearchType)i, tempDict);
            }
        }
    }

    /// <summary>
    /// A type outside 0 to 14 hides every panel.
    /// </summary>
    public void ShowUI(ResearchType nType)
    {
        Init();
        for (int i = 0; i < ListObj.Length; i++)
        {
            if (ListObj[i] != null)
            {
                ListObj[i].SetActive(i == (int)nType);
            }
        }
    }
}
