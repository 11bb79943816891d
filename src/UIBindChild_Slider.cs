/*
 * Sets up the InputAndSliderGroup on this object from a Hashtable and registers it with a
 * sliderList. name, max and id are read directly, while init_val, cur_val and show_only default to
 * 0, 0 and false.
 */
using UnityEngine;
using System.Collections;
using System;


public class UIBindChild_Slider : UIBindChildBase {

	public sliderList ctrl;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}


	// public function
	private void UpdateData( System.Object data )
	{
		Hashtable table = (Hashtable)data;
		string name =  Convert.ToString(table["name"]);
		ulong max = Convert.ToUInt64(table["max"]);
		int id = Convert.ToInt32(table["id"]);
		ulong init_val = 0;
		if (table.ContainsKey ("init_val")) {
			init_val = Convert.ToUInt64 (table ["init_val"]);
		}
		ulong cur_val = 0;
		if (table.ContainsKey ("cur_val")) {
			cur_val = Convert.ToUInt64 (table ["cur_val"]);
		}
		bool show_only = false;
		if (table.ContainsKey ("show_only")) {
			show_only = Convert.ToBoolean(table["show_only"]);
		}

		transform.name = name;
		InputAndSliderGroup ctrl_t = transform.GetComponent<InputAndSliderGroup>();
		ctrl_t.InitData( name, max, id, init_val, cur_val, show_only );
		if (ctrl != null) {
			// CalcCurVal runs after every AddCtrl, so the list recomputes once per slider added.
			ctrl.AddCtrl( ctrl_t );
			ctrl.CalcCurVal();
		}
		// btn_change falls back to 0 when the key is missing.
		if (table.ContainsKey ("btn_change")) {
			long btn_change = Convert.ToInt64 (table ["btn_change"]);
			transform.GetComponent<InputAndSliderGroup>().SetButtons( btn_change );

		} else {
			transform.GetComponent<InputAndSliderGroup>().SetButtons( 0 );
		}
	}
}
