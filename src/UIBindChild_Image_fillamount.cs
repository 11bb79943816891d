using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 经验条 Fillamount机制繁体不分，没有加动画。
/// </summary>
public class UIBindChild_Image_fillamount : UIBindChildBase
{
    /// <summary>
    /// 通过数据设置它的填充量
    /// </summary>
    /// <param name="data"></param>
    protected void UpdateData(object data)
    {

        Image img = transform.GetComponent<Image>();
        if (img != null)
        {
            img.fillAmount = (float)System.Convert.ToDouble(data);
        }
    }

}
