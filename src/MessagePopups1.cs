/*
 * A reusable confirmation popup. SetText shows a message and optionally the exit button. Each
 * button runs its static callback once, clears it and hides the popup. Callers set clickend or
 * clickExit before showing the popup, and because these callbacks are static, every instance
 * shares them.
 */
using UnityEngine;
using UnityEngine.UI;

public class MessagePopups1 : MonoBehaviour {

    public delegate void clickMessagePopups1End();
    private Text txtInfo;
    private Vector3 sureBtnPos;
	public Button sure_btn;
	public Button Exit_btn;
    public static clickMessagePopups1End clickend;
    public static clickMessagePopups1End clickExit;
	// Use this for initialization
	void Start () {
		InitUI();
	}

	private void InitUI()
	{		
		// txtInfo doubles as an initialised flag, so the lookups and listener wiring run only once
		// even though Start, SetText and SetTwoBtn all call InitUI.
		if(txtInfo != null)
		{
			return ;
		}
		txtInfo = Util.Get<Text>(this.gameObject, "Text");	
		sure_btn = Util.Get<Button>(this.gameObject, "BtnList/btn");
		Exit_btn = Util.Get<Button>(this.gameObject,"BtnList/Exitbtn");
		sureBtnPos = sure_btn.transform.localPosition;
		sure_btn.onClick.RemoveAllListeners();
		Exit_btn.onClick.RemoveAllListeners();
		sure_btn.onClick.AddListener(ClickAction);
		Exit_btn.onClick.AddListener (ExitClickAction);	
	}

	public void SetText(string info,string strbtnText = "", string strExitBtn = "",bool isExitBtnShowFalg = false)
    {
        InitUI();
        txtInfo.text = info;
        if (!string.IsNullOrEmpty(strbtnText)) {
            sure_btn.GetComponentInChildren<Text>().text = strbtnText;
        }
        if (!string.IsNullOrEmpty(strExitBtn)) {
            Exit_btn.GetComponentInChildren<Text>().text = strExitBtn;
        }
        if (isExitBtnShowFalg==false) {
            Exit_btn.gameObject.SetActive (false);
            sure_btn.transform.localPosition = sureBtnPos;
        } else {
            Exit_btn.gameObject.SetActive (true);
        }
        this.gameObject.SetActive(true);
    }

    public void SetTwoBtn()
    {
        InitUI();
        Exit_btn.gameObject.SetActive(true);
        // The confirm button moves to a fixed local position beside the exit button that was just
        // shown.
        sure_btn.transform.localPosition = new Vector3(-145f, -65f, 0);
    }


    void ClickAction()
    {
		clickMessagePopups1End callback = clickend;
		// The callback is cleared before it runs, so each assignment fires at most once.
		clickend = null;
        this.gameObject.SetActive(false);
		if (callback != null) {
			callback ();
		}
    }

    void ExitClickAction()
    {
		clickMessagePopups1End callback = clickExit;
		clickExit = null;
        this.gameObject.SetActive(false);
		if (callback != null) {
			callback ();
		}
    }
}
