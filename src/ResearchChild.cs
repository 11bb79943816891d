/*
 * Displays one research node: its picture, its level as "<current/max>", a lock shadow and the
 * connector lines around it. Init runs lazily once, caching child controls and calling FindLine,
 * which indexes line images under the parent's "line" object whose names pair a key with this
 * node's name. SetData and RefreshMeByPreID then colour those lines, asking the panel_research
 * method getpostconditionsID which ids count. Both line colours are shared by all instances
 * through a static array.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;


public class ResearchChild:MonoBehaviour
{
    private static Color[] linecolor;
    private Image UIPic = null;
    private Text LvText = null;
    private Text NameText = null;
    private GameObject LockObj = null;
    private LuaFramework.ImageManger imagemager = null;
    private int nMaxLevel = 0;
    private int nCurLv = 0;
    private int nID = 0;
    private Dictionary<string, List<Image>> LineList = null;

    void Awake()
    {
       
    }
    
    /// <summary>
    /// Groups images by key, creating the list on first use; one image may be added under several
    /// keys.
    /// </summary>
    private void AddLineToList(string strKey,Image pic)
    {
        if(LineList.ContainsKey(strKey))
        {
            LineList[strKey].Add(pic);
        }
        else
        {
            List<Image> temp = new List<Image>();
            temp.Add(pic);
            LineList.Add(strKey, temp);
        }
    }

    /// <summary>
    /// Reads each line name as underscore-separated key and target pairs, and records the line
    /// under every key whose target equals this node's name. Example: on node "102", a line named
    /// "101_102_103_102" splits into four parts and is filed under "101" and "103". An empty key
    /// stops reading that name, and a trailing unpaired part is skipped. LineList stays null when
    /// there is no "line" object.
    /// </summary>
    private void FindLine()
    {
        Transform tempObj = Util.Get<Transform>(this.transform.parent, "line");
         if (tempObj == null)
        {
            return;
        }
        LineList = new Dictionary<string, List<Image>>();
         string strName = this.transform.name;

        string strtName = string.Empty;
        string[] strArray = null;
        for (int i = 0; i < tempObj.childCount; i++)
        {
            Transform child = tempObj.GetChild(i);
            strtName = child.name;
            strArray = strtName.Split('_');
            for (int j = 0; j < strArray.Length; j += 2)
            {
                if (strArray[j] == string.Empty)
                {
                    break;
                }
                if (j < strArray.Length - 1 && strArray[j + 1].Equals(strName))
                {
                    Image tempImag = child.GetComponent<Image>();
                    AddLineToList(strArray[j], tempImag);
                }
            }
        }
        strName = null;
        strtName = null;
        strArray = null;

    }

    /// <summary>
    /// UIPic doubles as the done flag, so the lookups and FindLine run once per node; shadow_1 must
    /// exist.
    /// </summary>
    private void Init()
    {
        if (UIPic != null)
        {
            return;
        }

        UIPic = this.transform.GetComponent<Image>();
        LvText = Util.Get<Text>(this.transform, "Text_lv_1");
        NameText = Util.Get<Text>(this.transform, "Text_name_1");
        LockObj = Util.Get<Transform>(this.transform, "shadow_1").gameObject;
        imagemager = AppFacade.Instance.GetManager<LuaFramework.ImageManger>("ImageManager");

        if (linecolor == null)
        {
            // Created by the first node to initialise and reused by all later ones.
            linecolor = new Color[2];
            linecolor[0] = new Color(0.47f, 0.47f, 0.47f);
            linecolor[1] = new Color(0, 0.705f, 1);
        }
        FindLine();
    }
    public void SetData(int nType, int nLv, int nMaxLv, string strName, int nCurid, bool bLock, string strImage)
    {
        Init();
        nMaxLevel = nMaxLv;
        nID = nCurid;
        // The picture stays disabled while it has no sprite, until the load callback turns it on.
        if (UIPic.sprite == null)
        {
            UIPic.enabled = false;
        }
        // The bundle name is the ResearchType name in lower case. When the web load fails, the
        // "default" sprite from that bundle is loaded instead.
        imagemager.
                LoadWebImgae(strImage, UIPic,  ((ResearchType)nType).ToString().ToLower(), (bdone) =>
              {
                  if (bdone)
                  {
                      UIPic.enabled = UIPic.sprite != null;
                      UIPic.color = Color.white;
                      Util.Log("loadok");
                  }
                  else
                  {
                      Util.Log("load fail,instead default pic");
                      
                        imagemager.LoadImage2(((ResearchType)nType).ToString().ToLower(), "default",UIPic, (ab) =>
                        {
                            UIPic.enabled = UIPic.sprite != null;
                            UIPic.color = Color.white;
                        }
                       );
                  }
              });
        NameText.text = strName;
        nCurLv = nLv;
        // Example: level 3 of 10 shows "<3/10>".
        LvText.text = "<" + nCurLv + "/" + nMaxLevel + ">";
        LockObj.SetActive(bLock);

        #region Change  line color
        if (LineList!=null&&LineList.Count>0)
        {
            object[] tempObj = null;
            // A node above level zero shows all its lines in the second colour. Otherwise all
            // lines turn grey first, and only those keyed by a nonzero id from getpostconditionsID
            // for nID are coloured again.
            if (nCurLv > 0)
            {
                foreach (KeyValuePair<string, List<Image>> tempItem in LineList)
                {
                    for (int i = 0; i < tempItem.Value.Count; i++)
                    {
                        (tempItem.Value[i]).color = linecolor[1];
                    }
                }
            }
            else
            {
                foreach (KeyValuePair<string, List<Image>> tempItem in LineList)
                {
                    for (int i = 0; i < tempItem.Value.Count; i++)
                    {
                        (tempItem.Value[i]).color = linecolor[0];
                    }
                }
                tempObj = Util.CallMethod("panel_research", "getpostconditionsID", nID);
                if (tempObj == null)
                {
                    return;
                }

                for (int j = 0; j < tempObj.Length; j++)
                {
                    int tempID = Convert.ToInt32(tempObj[j]);
                    if (tempID == 0)
                    {
                        continue;
                    }
                    if (LineList.ContainsKey(tempID.ToString()))
                    {
                        List<Image> tempLinelsit = LineList[tempID.ToString()];
                        for (int i = 0; i < tempLinelsit.Count; i++)
                        {
                            (tempLinelsit[i]).color = linecolor[1];
                        }
                    }
                }
            }
        }
       
        #endregion
    }

    /// <summary>
    /// Updates only the id, level text and lock; lines and picture stay as they are, and the
    /// maximum comes from the last SetData (0 before any).
    /// </summary>
    public void RefreshLV(int ncurid,int nLv, bool bLock = false)
    {
        Init();
        nID = ncurid;
        nCurLv = nLv;
        LvText.text = "<" + nLv + "/" + nMaxLevel + ">";
        LockObj.SetActive(bLock);
    }
    ///更新自己的锁是否锁住
    public void RefreshMeByPreID(bool bLock)
    {
        // Does not call Init, so SetData or RefreshLV must have run first. It only recolours
        // matching lines to the second colour and never greys any.
        LockObj.SetActive(bLock);
        if (LineList != null && LineList.Count > 0)
        {
            object[] tempObj = Util.CallMethod("panel_research", "getpostconditionsID", nID);
            if (tempObj == null)
            {
                return;
            }
            for (int j = 0; j < tempObj.Length; j++)
            {
                int tempID = Convert.ToInt32(tempObj[j]);
                if (tempID == 0)
                {
                    continue;
                }
                if (LineList.ContainsKey(tempID.ToString()))
                {
                    List<Image> tempLinelsit = LineList[tempID.ToString()];
                    for (int i = 0; i < tempLinelsit.Count; i++)
                    {
                        (tempLinelsit[i]).color = linecolor[1];
                    }
                }
            }
        }
    }
}
