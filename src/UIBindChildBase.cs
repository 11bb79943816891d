using UnityEngine;

/// <summary>
/// UIAttrBindParent的基类，包涵了UIParentbindchild自动管理脚本。请注意，一个Child只能绑定一个属性和方法，否则不会通过controller的检测。
/// </summary>
public class UIBindChildBase : MonoBehaviour
{
    public string key = string.Empty;
    protected Transform mBaseParent;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// 向父节点所注册
    /// </summary>
    /// <param name="baseParent">注册的目的地</param>
    protected void Regist(Transform baseParent)
    {
        mBaseParent = baseParent;
        object[] param = new object[] { key, transform };
        mBaseParent.SendMessage("reqRegist", param, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// 由父类UIAttrBindparent激活。
    /// </summary>
    /// <param name="data">更新数据</param>
    protected virtual void UpdateData(object data)
    {

    }
    /// <summary>
    /// 如果List用几个Controller拼接在一起，往上找父节点直到找到这个，告诉子节点谁是父节点
    /// </summary>
    /// <param name="t"></param>
    protected bool FindListChildBaseParent(Transform t)
    {
        if (t == null)
        {//父亲节点为空，赶紧退出，总不能向上捋到根节点吧，那样太损耗性能了
            Util.LogError("list child " + transform.name + "can not find parent bind parent_script.", true);
            return false;
        }
        if (t.GetComponent<UIBindChild_List>() != null)
        {//找到父节点
            mBaseParent = t;
            return true;
        }
        else
        {//否则向上找父亲节点
            return FindListChildBaseParent(t.parent);
        }
    }

}
