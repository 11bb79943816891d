/*
 * Forwards edits of an InputField to named script callbacks and writes bound data into the field.
 * Awake replaces the runtime listeners on onValueChanged and onEndEdit. Each handler passes the
 * current text to call_back or edit_end_call_back. The call goes to the panel object's name when a
 * panel is set, otherwise to a global method. UpdateData converts any value to a string and shows
 * it.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIBindChild_InputCtrl : UIBindChildBase {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	// public function
	public InputField ctrl;
	public GameObject panel;
	public string call_back;
    public GameObject edit_end_panel;
    public string edit_end_call_back;
    void Awake () {

        ctrl.onValueChanged.RemoveAllListeners();
        ctrl.onValueChanged.AddListener ((string v) => {
            // A null or empty callback name means this change is not reported anywhere.
            if (call_back != null && call_back != string.Empty) {
                if (panel != null) {
                    Util.CallMethod (panel.name, call_back, v);
                }
                else {
                    Util.CallGlobalMethod (call_back, v);
                }
            }
        });

        ctrl.onEndEdit.RemoveAllListeners();
        ctrl.onEndEdit.AddListener ((string v) => {
            if (edit_end_call_back != null && edit_end_call_back != string.Empty) {
                if (edit_end_panel != null) {
                    Util.CallMethod (edit_end_panel.name, edit_end_call_back, v);
                }
                else {
                    Util.CallGlobalMethod (edit_end_call_back, v);
                }
            }
        });
    }
    protected void UpdateData( System.Object data )
	{
		string data_str = System.Convert.ToString (data);
        ctrl.text = data_str;
	}


}
