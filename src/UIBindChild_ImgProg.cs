using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// 显示图片的UI
/// </summary>
public class UIBindChild_ImgProg : UIBindChildBase
{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// 通过数据设置它的填充进度
    /// </summary>
    /// <param name="data"></param>
    protected void UpdateData(object data)
    {

        Hashtable ht = (Hashtable)data;
        double cur = System.Convert.ToDouble(ht["cur"]);
        double max = System.Convert.ToDouble(ht["max"]);
        Image img = transform.GetComponent<Image>();
        if (img != null)
        {
            img.fillAmount =(float)( cur / max);
        }
    }



}
