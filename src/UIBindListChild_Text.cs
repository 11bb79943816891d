/*
 * Text list item that asks the list root for its own data: Bind stores the root and node from o[0]
 * and o[1], then sends reqUpdateData with this transform, a zero-based index and key. Delete hides
 * the node.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIBindListChild_Text : UIBindChild_Text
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

    void OnEnable()
    {
    }

    new void Awake()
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
        if (o.Length > 2)//新添加 有值直接Index 值
        {
            int nIndex = 0;
            // TryParse leaves 0 on failure. So {root, node, "3"} sends 2, {root, node, "x", "5"}
            // sends 4, and two unparsable values send -1.
            if (!int.TryParse((string)o[2], out nIndex) && o.Length > 3)
            {
                int.TryParse((string)o[3], out nIndex);
            }
            object[] obj = new object[] { this.transform, nIndex - 1, key };
            mBaseParent.SendMessage("reqUpdateData", obj, SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            // With no explicit index, the node's position among its siblings is used as the item
            // index.
            object[] obj = new object[] { this.transform, mNodeParent.GetSiblingIndex(), key };
            mBaseParent.SendMessage("reqUpdateData", obj, SendMessageOptions.DontRequireReceiver);
        }
    }
    void Delete()
    {
        mNodeParent.gameObject.SetActive(false);
    }
}
