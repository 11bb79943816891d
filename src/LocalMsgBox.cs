/*
 * The message box of the start screen (Resources "loading_tips"): OPenMsg shows a text with one
 * button. Closing a plain message hides the box; a restart or a failed connection ends the game so
 * that the player starts it again.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocalMsgBox : MonoBehaviour
{
	public Text MsgText;
	public Button SureBtn;
	MsgType curType = MsgType.None;

	void Awake()
	{
		if (MsgText == null)
			MsgText = Util.Get<Text>(transform, "Text");
		if (SureBtn == null)
			SureBtn = Util.Get<Button>(transform, "Button");
		if (SureBtn != null)
			SureBtn.onClick.AddListener(OnSure);
	}

	public void OPenMsg(string msg, MsgType type)
	{
		curType = type;
		gameObject.SetActive(true);
		if (MsgText != null)
			MsgText.text = msg;
	}

	void OnSure()
	{
		gameObject.SetActive(false);
		if (curType != MsgType.None)
			Application.Quit();
	}
}
