/*
 * TmText list item: Bind stores the list root and node from o[0] and o[1], then asks the root for
 * data via reqUpdateData with the node's sibling index. Delete hides the node.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIBindListChild_TmText : UIBindChild_TmText
{
    protected Transform mNodeParent;

	// Use this for initialization
	void Start () 
    {
	}

    /// <summary>
    /// 绑定携带数据
    /// </summary>
    /// <param name="o"></param>
    void Bind(object[] o)
    {
        mBaseParent = o[0] as Transform;
        mNodeParent = o[1] as Transform;
        object[] obj = new object[] { this.transform, mNodeParent.GetSiblingIndex(), key };
        mBaseParent.SendMessage("reqUpdateData", obj, SendMessageOptions.DontRequireReceiver);
    }
    void Delete()
    {
        mNodeParent.gameObject.SetActive(false);
    }
}
