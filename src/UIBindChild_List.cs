/*
 * Fills a container with one child node per numbered Hashtable entry and binds each node to its
 * entry. UpdateData takes each node from a reused child, a recycled prefab instance kept in
 * recover, or a clone of the first child, then broadcasts Bind with the list and the node. A bound
 * child answers with reqUpdateData, which finds its entry by sibling index plus one and sends it
 * the sub-table under its key. Entries from start_cnt on are deferred, and CreateNextNode builds
 * them incr_cnt at a time. Button children carrying a group_name are collected so SetGroupState
 * can mark one of them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
/// <summary>
/// Pairs an instantiated prefab node with a flag telling whether the current fill of the list has
/// claimed it; Clear resets every flag to false.
/// </summary>
public class TransNode{
	public bool used;
	public Transform trans;

}
public class UIBindChild_List : UIBindChildBase {
	/// <summary>
	/// Button children grouped by group_name, filled in reqUpdateData and emptied by Clear;
	/// SetGroupState works on one group at a time.
	/// </summary>
	private Dictionary <string, List <Transform>> active_group = new Dictionary<string, List<Transform>>();
	/// <summary>
	/// The last Hashtable given to UpdateData; items sit under one-based index strings such as "1"
	/// and "2", next to control keys like mode and resetlist.
	/// </summary>
	private Hashtable mData;
	protected Transform mNodeParent;
	public default_prefab[] prefab_list;
	protected string strBaseUiName;
	public UIScrollRect scroll;
    /// <summary>
    /// Number of entries skipped because of start_cnt that CreateNextNode has not built yet.
    /// </summary>
    protected int un_create_cnt = 0;
    /// <summary>
    /// Number of deferred entries CreateNextNode has built since the last UpdateData; added to
    /// start_cnt to find where to continue.
    /// </summary>
    protected int create_counter;
    /// <summary>
    /// Instances created from prefab_list, keyed by prefab key, kept across fills so they are
    /// reused instead of instantiated again.
    /// </summary>
    protected Dictionary<string,List<TransNode>> recover = new Dictionary<string,List<TransNode>>();
    /// <summary>
    /// When not -1, only items with index below this value are built at once; the rest are counted
    /// in un_create_cnt.
    /// </summary>
    public int start_cnt=-1;
    /// <summary>
    /// Upper bound on how many deferred entries one CreateNextNode call builds.
    /// </summary>
    public int incr_cnt=1;
    public void SetBaseUiName( string strName ) {
        strBaseUiName = strName;
    }

    void Awake()
    {
        if( scroll != null )
            scroll.SetList(this);
    }

    /// <summary>
    /// Rebuilds or refreshes the children from a Hashtable. add counts the non-item keys (resetlist
    /// and mode), so mData.Count - add is the item count; keys "1", "2", "3" and "mode" give add 1
    /// and three items.
    /// </summary>
    protected void UpdateData( System.Object data )
	{
		mData = (Hashtable)data;
        create_counter = 0;
        un_create_cnt = 0;
        int add = mData.ContainsKey("resetlist") ? 1 : 0;
        bool add_exist = false;
		// update_list, update_data and update_data_clear all clear first, and update_exist_data
		// only rebinds the current children. Any other mode value skips Clear but still goes
		// through the rebuild loop.
		if( mData.ContainsKey( "mode" )) {
			if( mData["mode"].ToString().Equals("update_list") ) {
                Clear();
            }
            else if( mData["mode"].ToString().Equals("update_data") ) {
                Clear();
            }
            else if( mData["mode"].ToString().Equals("update_exist_data") ) {
                add_exist = true;
            }
            else if( mData["mode"].ToString().Equals("update_data_clear") ) {
                Clear();
            }
            // Counted for every mode value, so the mode key never counts as an item.
            add += 1;
		}
		else {
			// Without a mode key the list is always cleared and rebuilt.
			Clear();
		}

		// update_exist_data path: every key except mode is taken as an item and bound to an
		// existing child, found by its childname or by its key used as a one-based child index.
		if( add_exist == true ){
			UIChildChangeCtr ctr = transform.GetComponent<UIChildChangeCtr>();
			if( ctr != null ){
				ctr.ResumeParent();
			}

			IDictionaryEnumerator etr = mData.GetEnumerator();
			while( etr.MoveNext() ) {
				if( etr.Key.Equals("mode") == false ) {
					Hashtable item = (Hashtable)etr.Value;
                    Transform next = null;
                    if (item != null && item.ContainsKey("childname"))
                    {
                        next = transform.FindChild((string)item["childname"]);
                        next.gameObject.SetActive (true);
                    }
                    else
                    {
                        // Key "3" maps to child index 2; a key past the child count leaves next
                        // null, and the item is skipped.
                        int index = Convert.ToInt32(etr.Key) - 1;
                        if (index < transform.childCount)
                        {
                            next = transform.GetChild(index);
                        }
                    }
                    if (next != null)
                    {
                        object[] param=null;
                        if (item != null && item.ContainsKey("uiname"))
                        {
                            next.name = (string)item["uiname"];
                        }
                        if (item != null && item.ContainsKey("childname"))
                        {
                            // With childname, the Bind parameters carry the child name and the
                            // item key after the list and the node.
                            param = new object[4];
                            param[0] = transform;
                            param[1] = next;
                            param[2] = (string)item["childname"];
                            param[3] = etr.Key;
                        }
                        else
                        {
                            param = new object[2];
                            param[0] = transform;
                            param[1] = next;
                        }
                        // Bind reaches the node and all of its descendants; DontRequireReceiver
                        // lets objects without a Bind handler pass silently.
                        next.BroadcastMessage("Bind", param, SendMessageOptions.DontRequireReceiver);
                        // Transforms listed in a UIChildChangeParent on the node also get Bind
                        // with the same parameters, each through its own SendMessage.
                        UIChildChangeParent cctrl = next.GetComponent<UIChildChangeParent>();
                        if (cctrl != null)
                        {
                            for (int i = 0; i < cctrl.ChildData.Count; i++)
                            {
                                for (int k = 0; k < cctrl.ChildData[i].ChildTrans.Count; k++)
                                {
                                    cctrl.ChildData[i].ChildTrans[k].SendMessage("Bind", param, SendMessageOptions.DontRequireReceiver);
                                }
                            }
                        }
                    }
				}
			}
		}
		else {
			UIChildChangeCtr ctr = transform.GetComponent<UIChildChangeCtr>();
			if( ctr != null ){
				ctr.ResumeParent();
			}
			// Rebuild path: item i lives under key i+1, so the loop visits keys "1" up to the item
			// count.
			for( int i=0; i<mData.Count-add; i++ ) {
                // With start_cnt 5 and 8 items, items 0 to 4 are built now, and the other three
                // only raise un_create_cnt to 3 for CreateNextNode.
                if( start_cnt != -1 && i >= start_cnt )
                {
                    un_create_cnt++;
                    continue;
                }
				// Load UI Node
				Transform next = null;
				Hashtable item = (Hashtable)mData[(i+1).ToString()];
                // A missing key is skipped without building a node.
                if( item == null ) continue;
                // An item naming a prefab gets its node in three tries. First a free recycled
                // instance of that prefab, then a new instance from prefab_list, then child i or a
                // clone of child 0.
                if( item.ContainsKey("prefab") ) {
                    string prefab = Convert.ToString(item["prefab"]);
                    {
                        // reuse old uinode
                        if (recover.ContainsKey(prefab))
                        {
                            for (int k = 0; k < recover[prefab].Count; k++)
                            {
                                // The first unused instance is claimed, so one instance is never
                                // bound to two items in the same fill.
                                if (recover[prefab][k].used == false)
                                {
                                    next = recover[prefab][k].trans;
                                    recover[prefab][k].used = true;
                                    break;
                                }
                            }
                        }
                    }
                    if (next == null)
                    {
                        for (int k = 0; k < prefab_list.Length; k++)
                        {
                            if (prefab == prefab_list[k].key)
                            {
                                next = GameObject.Instantiate(prefab_list[k].prefab);
                                TransNode node = new TransNode();
                                node.trans = next;
                                node.used = true;
                                // New instances are recorded as used, so later fills can reuse
                                // them once Clear frees the flag.
                                if (recover.ContainsKey(prefab))
                                {
                                    recover[prefab].Add(node);
                                }
                                else
                                {
                                    List<TransNode> list = new List<TransNode>();
                                    list.Add(node);
                                    recover[prefab] = list;
                                }
                                break;
                            }
                        }
                    }
                    if (next == null)
                    {
                        if (i < transform.childCount)
                        {
                            next = transform.GetChild(i);
                            next.transform.localScale = Vector3.one;
                        }
                        else
                        {
                            // Cloning needs at least one child already under the list to serve as
                            // template.
                            Transform tmp = transform.GetChild(0);
                            next = GameObject.Instantiate(tmp);
                            next.transform.localScale = Vector3.one;
                        }
                    }

                    // Clear detaches recycled instances, so re-parenting here puts them back under
                    // the list.
                    next.parent = transform;
                }
                else
                {
                    // An item without a prefab reuses child i or, past the current child count, a
                    // clone of child 0.
                    if( i<transform.childCount ){
                        next = transform.GetChild(i);
                        next.transform.localScale = Vector3.one;
                    }
                    else{
                        Transform tmp = transform.GetChild(0);
                        next = GameObject.Instantiate(tmp);
                        next.parent = transform;
                        next.transform.localScale = Vector3.one;
                    }
                }
				// A uiname in the item renames the node.
				if( mData.ContainsKey( (i+1).ToString() ) == true ) {
                    
					Hashtable item_tmp = (Hashtable)mData[(i+1).ToString()];
					if (item_tmp.ContainsKey ("uiname")) {
						next.name = (string)item_tmp["uiname"];
					}
				}
                // Sibling order is kept equal to item order, because reqUpdateData finds an entry
                // from the node's sibling index plus one.
                next.SetSiblingIndex(i);
                next.gameObject.SetActive (true);
                // ResetNode activates the whole subtree before binding, so children hidden earlier
                // receive Bind again.
                ResetNode(next);
				object[] param = new object[]
				{
				transform,
				next
				};
				next.BroadcastMessage("Bind",param, SendMessageOptions.DontRequireReceiver);
                UIChildChangeParent cctrl = next.GetComponent<UIChildChangeParent>();
                if (cctrl != null)
                {
                    for (int k = 0; k < cctrl.ChildData.Count; k++)
                    {
                        for (int k2 = 0; k2 < cctrl.ChildData[k].ChildTrans.Count; k2++)
                        {
                            cctrl.ChildData[k].ChildTrans[k2].SendMessage("Bind", param, SendMessageOptions.DontRequireReceiver);
                        }
                    }
                }

            }
		}

		// After a rebuild, a SpecialList is refreshed with the item count and the resetlist value,
		// or 0 when absent. With no items, the scroll list and the children are cleared. Without a
		// SpecialList, a ScrollRect parent has the container's local y set to -50000.
		if (add_exist == false) {
			SpecialList special = transform.GetComponent<SpecialList> ();
			if (special != null) {
				int cnt=mData.Count-add;
				if (cnt > 0) {
					if(mData.ContainsKey("resetlist")){
							special.RefreshList (cnt,Convert.ToInt32(mData["resetlist"]));
					}else{
						special.RefreshList (cnt,0);
					}
				} else {
					special.ClearScrollList ();
					Clear ();
				}
			} else {
				ScrollRect scroll = transform.parent.GetComponent<ScrollRect>();
				if (scroll != null) {
					Vector3 pos= Vector3.zero;
					pos.y = -50000.0f;
					transform.localPosition = pos;
				}
			}
		}else {
			// The update_exist_data path only calls StartChangeParent and does no scroll refresh.
			UIChildChangeCtr ctr = transform.GetComponent<UIChildChangeCtr>();
			if( ctr != null ){
				ctr.StartChangeParent();
			}
		}


		// Each UpdateData starts its own delayed guide check, so rapid updates queue several
		// checks.
		StartCoroutine(CheckGuide ());
	}
	
	/// <summary>
	/// Waits ten seconds, then calls checkwait on the noviceguide script with the name given to
	/// SetBaseUiName.
	/// </summary>
	private IEnumerator CheckGuide()
	{
		yield return new WaitForSeconds(10);
		Util.CallMethod("noviceguide" , "checkwait", strBaseUiName);
	}


	/// <summary>
	/// Hides all children back to front and detaches instances that came from prefab_list; other
	/// children stay in place for reuse. Then empties the button groups and marks every recycled
	/// instance unused.
	/// </summary>
	private void Clear()
	{
		for( int i=transform.childCount-1; i>=0; i-- ) {
			Transform child = transform.GetChild(i);
			child.gameObject.SetActive (false);
            // IsRecovered is only consulted when prefab_list has entries.
            if (prefab_list.Length > 0 && IsRecovered(child))
            {
                child.parent = null;
            }
        }
        active_group.Clear();
        IDictionaryEnumerator etr = (IDictionaryEnumerator)recover.GetEnumerator();
        while (etr.MoveNext())
        {
            for (int i = 0; i < ((List<TransNode>)etr.Value).Count; i++)
            {
                ((List<TransNode>)etr.Value)[i].used = false;
            }
        }
    }

	/// <summary>
	/// Linear search through every recycled list, so its cost grows with the number of instances
	/// ever created.
	/// </summary>
	private bool IsRecovered( Transform t )
	{
		foreach (List<TransNode> list in recover.Values) {
			for (int i = 0; i < list.Count; i++) {
				if (list[i].trans == t) return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Runs when this list is itself a child of another list. Stores the outer list and its own
	/// node, then asks the outer list for data via reqUpdateData, passing itself, the node's
	/// sibling index and its key.
	/// </summary>
	private void Bind( System.Object[] o )
	{
		mBaseParent = o [0] as Transform;
		mNodeParent = o [1] as Transform;
		int child_index = mNodeParent.GetSiblingIndex();
		object[] param=new object[]{transform, child_index, key};
		mBaseParent.SendMessage ("reqUpdateData", param, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// Answers a bound child whose param holds the child, the node's sibling index and the child's
	/// key. Index 0 looks up entry "1", and a sub-entry under the key is sent to the child as
	/// UpdateData.
	/// </summary>
	private void reqUpdateData( object[] param )
	{
        if (mData != null)
        {
            int now_index = (int)param[1] + 1;
            Transform child_trans = param[0] as Transform;
            string cur_key = param[2].ToString();
            if (mData.ContainsKey(now_index.ToString()))
            {
                Hashtable item = (Hashtable)mData[now_index.ToString()];
                // With a delete key, true sends Delete to the child instead of data, and false
                // falls through to the normal update. bool.Parse accepts only true or false text
                // in any letter case.
                if (item.ContainsKey("delete"))
                {
                    if (bool.Parse(item["delete"].ToString()))
                    {
                        child_trans.SendMessage("Delete", SendMessageOptions.DontRequireReceiver);
                    }
                    else if (item.ContainsKey(cur_key))
                    {
                        // A button child joins the group named by group_name in its sub-table,
                        // once only; a null or missing group_name leaves it ungrouped.
                        if (child_trans.GetComponent<UIBindListChild_Button>() != null)
                        {
                            string group_name=string.Empty;
                            Hashtable cur_item=(Hashtable)item[cur_key];
                            if (cur_item.ContainsKey("group_name"))
                            {
                                if (cur_item["group_name"] != null)
                                {
                                    group_name = cur_item["group_name"].ToString();
                                }
                                else
                                {
                                    group_name = string.Empty;
                                }
                            }
                            else
                            {
                                group_name = string.Empty;
                            }
                            if (group_name != null && group_name != string.Empty)
                            {
                                if (active_group.ContainsKey(group_name))
                                {
                                    if (!active_group[group_name].Contains(child_trans))
                                        active_group[group_name].Add(child_trans);
                                }
                                else
                                {
                                    active_group[group_name] = new List<Transform>();
                                    active_group[group_name].Add(child_trans);
                                }
                            }
                        }
                        child_trans.SendMessage("UpdateData", item[cur_key], SendMessageOptions.DontRequireReceiver);
                    }
                }
                else if (item.ContainsKey(cur_key))
                {
                    if (child_trans.GetComponent<UIBindListChild_Button>() != null)
                    {
                        string group_name;
                        Hashtable cur_item = (Hashtable)item[cur_key];
                        if (cur_item.ContainsKey("group_name"))
                        {
                            if (cur_item["group_name"] != null)
                            {
                                group_name = cur_item["group_name"].ToString();
                            }
                            else
                            {
                                group_name = string.Empty;
                            }
                        }
                        else
                        {
                            group_name = string.Empty;
                        }
                        if (group_name != null && group_name != string.Empty)
                        {
                            if (active_group.ContainsKey(group_name))
                            {
                                if (!active_group[group_name].Contains(child_trans))
                                    active_group[group_name].Add(child_trans);
                            }
                            else
                            {
                                active_group[group_name] = new List<Transform>();
                                active_group[group_name].Add(child_trans);
                            }
                        }
                    }
                    child_trans.SendMessage("UpdateData", item[cur_key], SendMessageOptions.DontRequireReceiver);
                }
            }
        }
		// if item exist this.key, call child to update data
	}

	/// <summary>
	/// Recursively activates every descendant, depth first; the given transform itself is not
	/// changed.
	/// </summary>
	private void ResetNode( Transform parent )
	{
		for( int i=0; i<parent.childCount; i++ ) {
			Transform child = parent.GetChild(i);
			if( child != null ) {
				child.gameObject.SetActive (true);
				ResetNode (child);
			}
		}
	}

	/// <summary>
	/// param holds the chosen transform and a group name. Each member of that group gets
	/// SetAttachState, true for the chosen one and false for the rest. An unknown group name does
	/// nothing.
	/// </summary>
	private void SetGroupState( object[] param )
	{
		Transform trans = param [0] as Transform;
		string group_name = param [1].ToString();
		if (active_group.ContainsKey (group_name)) {
			for( int i=0; i<active_group[group_name].Count; i++ ){
				bool set_al=false;
				if( trans == active_group[group_name][i] ){
					set_al = true;
				}
				active_group[group_name][i].SendMessage("SetAttachState", set_al, SendMessageOptions.DontRequireReceiver);
			}
		}

	}

	/// <summary>
	/// Builds up to incr_cnt deferred entries, continuing after those already built. With start_cnt
	/// 5, incr_cnt 2 and three deferred, the first call builds sibling indices 5 and 6, and the
	/// second builds 7 and sets un_create_cnt to 0. Later calls do nothing.
	/// </summary>
	public void CreateNextNode( )
	{
		int now_index = (start_cnt + create_counter);
		if( un_create_cnt > 0 ){
            int isCreate = 0;
            if ( un_create_cnt >= incr_cnt) {
                un_create_cnt -= incr_cnt;
                create_counter += incr_cnt;
                isCreate = incr_cnt;
            }
            else {
                create_counter += un_create_cnt;
                isCreate = un_create_cnt;
                un_create_cnt = 0;
            }
            UIChildChangeCtr ctr = transform.GetComponent<UIChildChangeCtr>();
            if (ctr != null)
            {
                ctr.ResumeParent();
            }
            for ( int i = 0; i < isCreate; i++ )
            {
                now_index++;
                Transform next = null;
                // Existing children are reused by position; beyond the child count, a clone of
                // child 0 is added.
                if ((now_index-1) < transform.childCount)
                {
                    next = transform.GetChild(now_index-1);
                    next.transform.localScale = Vector3.one;
                }
                else
                {
                    Transform tmp = transform.GetChild(0);
                    next = GameObject.Instantiate(tmp);
                    next.parent = transform;
                    next.transform.localScale = Vector3.one;
                }
                next.transform.localScale = Vector3.one;
                next.parent = transform;

                next.SetSiblingIndex(now_index - 1);
                next.gameObject.SetActive(true);
                ResetNode(next);
                object[] param = new object[]
                {
                transform,
                next
                };
                // The node's data still comes from mData of the last UpdateData, found through
                // reqUpdateData by sibling index.
                next.BroadcastMessage("Bind", param, SendMessageOptions.DontRequireReceiver);

                // Re-activates every child before the new one, covering nodes hidden since they
                // were built.
                for ( int child_index = 0; child_index < now_index; child_index++ )
                {
                    Transform child = transform.GetChild(child_index);
                    child.gameObject.SetActive(true);
                }
            }

			SpecialList special = transform.GetComponent<SpecialList> ();
			if (special != null) {
				// The SpecialList gets the full child count, inactive children included, and 1 as
				// the second argument.
				int cnt=transform.childCount;
				if (cnt > 0) {
					special.RefreshList (cnt,1);
				} else {
					special.ClearScrollList ();
					Clear ();
				}
			} else {
				ScrollRect scroll = transform.parent.GetComponent<ScrollRect>();
				if (scroll != null) {
					Vector3 pos= Vector3.zero;
					pos.y = -50000.0f;
					transform.localPosition = pos;
				}
			}
		}

	}

}
