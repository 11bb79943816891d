/*
 * An on-screen log panel that any code can write to through the static SetOutInfo method. Its
 * text, builder, scrollbar and line count are static, so one scene instance serves every caller.
 * Until an instance has run Awake, messages are dropped. A clear button and a once-per-second
 * check of bShow manage the panel.
 */
using UnityEngine;
using System.Text;
using UnityEngine.UI;

public class TestInfoOut : MonoBehaviour
{
    static StringBuilder strBuilder;
    static Text Infotext;
    GameObject InfoObj;
    static int nLen;
    static int nMaxLen=100;
    static Scrollbar ScrollScr;
    public bool bShow=true;
    bool bAct = true;
    void Awake()
    {
        Init();
    }
    void Init()
    {
        // Infotext is static, so only the first instance to wake wires the button and the polling.
        if (Infotext != null)
            return;
        Infotext = Util.Get<Text>(transform, "Info/TestInfo/Text");
        Button btClear = Util.Get<Button>(transform, "Info/Button");
        btClear.onClick.AddListener(BtnCallBack);
        InfoObj = Util.Get<Transform>(transform, "Info").gameObject;
        strBuilder = new StringBuilder();
        ScrollScr = Util.Get<Scrollbar>(transform, "Info/Scrollbar");
        InvokeRepeating("CheckAct",0.5f,1f);
        nLen = 0;
    }
    /// <summary>
    /// Polled every second, starting 0.5s after Init; it toggles the Info object only when bShow
    /// has changed.
    /// </summary>
    void CheckAct()
    {
        if(bShow!=bAct)
        {
            bAct = bShow;
            InfoObj.SetActive(bAct);
        }
    }
    public void ShowOutInfoPanel(bool isActive)
    {
        gameObject.SetActive(isActive);
    }
    public static void SetOutInfo(string str, bool bError=false)
    {
        if (Infotext == null)
            return;
		// The buffer is wiped before the 101st line is appended, so at most 100 lines are shown.
		if(nLen>=nMaxLen)
		{
			nLen=0;
			strBuilder.Length=0;
			Infotext.text=string.Empty;
		}
        if (bError)
        {
            // Unity rich-text color tag renders error lines in red.
            strBuilder.Append("<color=#ff0000>" + str + "</color>\n");
        }
        else
        {
            strBuilder.Append(str + "\n");
        }
        Infotext.text = strBuilder.ToString();
        nLen++;
        ScrollScr.value = 0;
    }
    void BtnCallBack()
    {
		nLen=0;
		strBuilder.Length=0;
		Infotext.text=string.Empty;
        ScrollScr.value = 0;
    }
}
