/*
 * Passes progress data from a Hashtable to the ProgressBar on the same object, choosing the call
 * by the table's key count. Two keys copy a bar by prog_type and id, and thirteen keys set one up
 * from timing, help and text fields. Any other count hides the bar.
 */
using UnityEngine;
using System.Collections;
using System;

public class UIBindChild_ProgBar : UIBindChildBase
{
	// Use this for initialization
	void Start()
	{

	}
	
	// Update is called once per frame
	void Update()
	{
	
	}
	protected ProgressBar mBarCtrl;
	void Awake()
	{
		mBarCtrl = transform.GetComponent<ProgressBar> ();
	}

	// public function
	protected void UpdateData( System.Object data )
	{
		Hashtable table = (Hashtable)data;
		if (table.Count == 2) {
			int type = Convert.ToInt32( table ["prog_type"]);
			long baseid = Convert.ToInt64(table["id"]);
			// A false result from Copy hides the bar's object.
			if( mBarCtrl.Copy( type, baseid )==false ) {
				mBarCtrl.gameObject.SetActive (false);
			}
		} else if( table.Count == 13) {
			int type = Convert.ToInt32( table ["type"]);
			long baseid = Convert.ToInt64(table["id"]);
			long startTm = Convert.ToInt64(table["startTm"]);
			long endTm = Convert.ToInt64(table["endTm"]);
			long freetime = Convert.ToInt64(table["freeTime"]);
			long unionid = Convert.ToInt64(table["unionId"]);
			// canHelp must be text that bool.Parse accepts, such as True or false, in any letter
			// case.
			bool canHelp = bool.Parse( table["canHelp"].ToString() );
			string helpText = table["helpText"].ToString();
			string freeText = table["freeText"].ToString();
			string speedupText = table["speedupText"].ToString();
			string desc = table["desc"].ToString();
			string ab = table["ab"].ToString();
            string pic = table["pic"].ToString();
           	mBarCtrl.Set(type,baseid,startTm,endTm,freetime,unionid,canHelp,helpText,freeText,speedupText,desc,ab,pic);
		} else {
			mBarCtrl.gameObject.SetActive (false);
		}
	}
}
