/*
 * Two plain data holders with no behaviour of their own: ChildMemberData keeps one child's
 * RectTransform, fW and fHeigth floats and script, and SpecialListMember keeps a height with lists
 * of child transforms and scripts.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using LuaInterface;


public class ChildMemberData
{
    public RectTransform ChildTrans = null;
    public float fW = 0;
    public float fHeigth = 0;
    public MonoBehaviour ChildScr = null;
}

public class SpecialListMember
{
    public float fHeight = 0;
    public List<RectTransform> ChildList = new List<RectTransform>();
    public List<MonoBehaviour> ScrList = new List<MonoBehaviour>();
}
