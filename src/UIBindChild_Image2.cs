/*
 * Loads a sprite by asset bundle name and picture name from a Hashtable, keeping the Image hidden
 * until the requested sprite is in place, and can also tint it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
/// <summary>
/// 显示图片的UI
/// </summary>
public class UIBindChild_Image2 : UIBindChildBase
{
    /// <summary>
    /// 通过数据设置它的颜色
    /// </summary>
    /// <param name="data"></param>
    protected void UpdateData(object data)
    {
        Hashtable hash = (Hashtable)data;
        Image img = transform.GetComponent<Image>();
        if (img != null)
        {
            LuaFramework.ImageManger imageManage = LuaFramework.LuaHelper.GetImageManager();

            if (hash.ContainsKey("ab") && hash.ContainsKey("pic"))
            {
                img.enabled = false;
                // The callback enables the image only if the sprite now set has the requested pic
                // name; otherwise the image stays hidden.
                imageManage.LoadImage2(hash["ab"].ToString(), hash["pic"].ToString(), img, (object[] ab) => { img.enabled = img.sprite != null && img.sprite.name == hash["pic"].ToString() ? true : false; });
            }
            else
            {
                img.enabled = false;
            }

            if (hash.ContainsKey("color"))
            {
                // Without a picture to load, a colour entry is what makes the image visible again.
                if (!hash.ContainsKey("ab") || !hash.ContainsKey("pic"))
                {
                    img.enabled = true;
                }
                Hashtable ht1 = (Hashtable)hash["color"];
                Vector4 clr = Vector4.zero;
                clr.w = (float)System.Convert.ToDouble(ht1["a"]);
                clr.x = (float)System.Convert.ToDouble(ht1["r"]);
                clr.y = (float)System.Convert.ToDouble(ht1["g"]);
                clr.z = (float)System.Convert.ToDouble(ht1["b"]);
                img.color = clr;
            }
        }
    }

    private void LoadImageCallBack(object[] array)
    {
        Image img = transform.GetComponent<Image>();
        if (img != null)
        {
            if (img.sprite != null)
            {
                img.enabled = true;
            }
            else
            {
                img.enabled = false;
            }
        }
    }
}
