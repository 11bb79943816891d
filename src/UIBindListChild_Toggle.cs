/*
 * Toggle list item whose Bind hides the base Bind: it stores root and node from o[0] and o[1] and
 * requests data using the node's sibling index.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIBindListChild_Toggle : UIBindChild_Toggle
{
    protected Transform mNodeParent;

	// Use this for initialization
	void Start () 
    {
	
	}
	
	// Update is called once per frame
	void Update () 
    {
	}

    protected new void Bind(object[] o)
    {
        mBaseParent = o[0] as Transform;
        mNodeParent = o[1] as Transform;
        object[] obj = new object[] { this.transform, mNodeParent.GetSiblingIndex(), key };
        mBaseParent.SendMessage("reqUpdateData", obj, SendMessageOptions.DontRequireReceiver);
    }

}
