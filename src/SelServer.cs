/*
 * Opens a server-list panel after repeated clicks on a button, but only in test mode. Awake wires
 * the button when AppConst.bTestMode is set. On the sixth click, BtnCallBack resets the count and
 * calls OpenUI on the panel, which SelScr instantiates from Resources and attaches on first use.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelServer : MonoBehaviour
{
    private UIButton btn;
    SelServerUI Severscr;
    private int nClickCount;
    public SelServerUI SelScr
    {
        get
        {
            if (Severscr == null)
            {
                GameObject selobj = Resources.Load("ServerList") as GameObject;
                selobj = GameObject.Instantiate(selobj);
                selobj.transform.SetParent(GameObject.Find("GUIRoot").transform.FindChild("Canvas1/GuiCamera1"));
                selobj.transform.localPosition = Vector3.zero;
                selobj.transform.localScale = Vector3.one;
                Severscr = selobj.GetComponent<SelServerUI>();
            }
            return Severscr;
        }
    }
    void Awake()
    {
        if (AppConst.bTestMode)
        {
            btn = transform.GetComponent<UIButton>();
            btn.onClick.AddListener(BtnCallBack);
        }
    }
    void BtnCallBack()
    {
        // Clicks one to five only increase the count.
        if (nClickCount < 5)
        {
            nClickCount++;
        }
        else
        {
            nClickCount = 0;
            if (SelScr != null)
                SelScr.OpenUI();
        }
    }
}
