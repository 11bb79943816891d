/*
 * Switches groups of objects by flag. All objects of every group are hidden first. Then each group
 * whose group_flag appears among the table's values is shown, and its non-empty call_back is
 * called as a global method.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIBindChild_StatusCtrl : UIBindChildBase {
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}


	// public function
	public List<GroupArray> status_ctrl = new List<GroupArray>();
	private void UpdateData( System.Object data )
	{
		Hashtable table = (Hashtable)data;
		for( int i=0; i<status_ctrl.Count; i++)
		{
			for( int k=0; k<status_ctrl[i].group_obj.Length; k++) {
				status_ctrl[i].group_obj[k].SetActive(false);
			}
		}
		for( int i=0; i<status_ctrl.Count; i++)
		{
			// Only the table's values are searched, not its keys, and several groups can match at
			// once.
			if (table.ContainsValue(status_ctrl[i].group_flag) )
            {
				for( int k=0; k<status_ctrl[i].group_obj.Length; k++) {
					status_ctrl[i].group_obj[k].SetActive(true);
				}
                if (status_ctrl[i].call_back != null)
                {
                    if (status_ctrl[i].call_back != string.Empty) {
				        Util.CallGlobalMethod(status_ctrl[i].call_back);
                    }
                }
			}
		}	
	}
}
