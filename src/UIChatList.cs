/*
 * Feeds chat rows to the parent UIScrollRect and runs chat polling. SetValue stores the row
 * spacing, and SetTable builds SpecialListMember rows from a Hashtable and passes them with that
 * spacing to the scroll rect found in Awake, so SetValue must come first. Polling and view setters
 * forward to chat_uilist through Util.CallMethod.
 */
using UnityEngine;
using LuaFramework;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

public class UIChatList : MonoBehaviour 
{
    /// <summary>
    /// Static so the static SetTable can reach it. The last UIChatList to wake sets it; if it is
    /// null, SetTable only rebuilds DataList.
    /// </summary>
    protected static UIScrollRect ParentScr;

    public float fMsgInvokeTime = 0.2f;
    private static Hashtable TableHash = null;
    private static List<SpecialListMember> DataList = new List<SpecialListMember>();
    private static float fHeight = 0.0f;
    public static void SetValue(float fValue)
    {
        fHeight = fValue;
    }
    public static void SetTable(Hashtable hash)
    {
        DataList.Clear();
        // Keys are doubles, so the counter is a double. It scans 1 up to the smaller of 20 and
        // hash.Count: keys {1, 2, 5} yield rows 1 and 2 only.
        for (double i = 1f; i <= 20 && i < hash.Count + 1; i++)
        {
            if (hash.ContainsKey(i))
            {
                Hashtable table = (Hashtable)hash[i];
                SpecialListMember member = new SpecialListMember();
                foreach (DictionaryEntry item in table)
                {
                    // Hashtable keys are unique, so each member gets at most one RectTransform; a
                    // non-string key throws on this cast.
                    if ((string)item.Key == "ChildTrans")
                    {
                        member.ChildList.Add((RectTransform)item.Value);
                    }
                    else if ((string)item.Key == "fHeigth")
                    {
                        member.fHeight = (float)Convert.ToDouble(item.Value);
                    }
                }
                DataList.Add(member);
            }
        }
        if (ParentScr != null)
        {
            ParentScr.SetChildList(DataList, fHeight);
            ParentScr.StopMovement();
        }
    }

	// Use this for initialization
	void Awake () 
    {
        
        ParentScr = transform.parent.GetComponent<UIScrollRect>();
        string strid = Convert.ToString(AppFacade.Instance.GetManager<GameManager>("GameManager").GetUserDataByKey("id"));
        Util.Log(strid, true, false, "<color=#ffffff>");
	}
	
    public void StartInvoke()
    {
        if (!IsInvoking("ReciveChat"))
        {
            // First poll after 0.5 seconds, then every fMsgInvokeTime seconds; the IsInvoking
            // check stops a repeat call from stacking schedules.
            InvokeRepeating("ReciveChat", 0.5f, fMsgInvokeTime);
        }
    }

    public void CancelInvoke()
    {
        if (IsInvoking("ReciveChat"))
        {
            CancelInvoke("ReciveChat");
        }
    }

    void ReciveChat()
    {
        Util.CallMethod("chat_uilist", "ReciveChat");
    }

    public void SetViewChatMode(bool bValue)
    {
        Util.CallMethod("chat_uilist", "SetViewChatMode", bValue);
    }

    public void SetUIAcitiveByName(string strName, bool bAct)
    {
        Util.CallMethod("chat_uilist", "SetUIActiveByName", strName, bAct);
    }

    public void CheckUP()
    {
    }

    public void CheckDown()
    {
    }
}
