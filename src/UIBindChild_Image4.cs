/*
 * Shows a picture fetched from the web address in the Hashtable's "pic" entry, hiding the Image
 * until the load reports back. On success the image appears if a sprite was set. On failure the
 * sprite named default is loaded from the bundle named by "ab", and the image is shown only if
 * that leaves a sprite in place. An optional "color" table sets the tint.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
/// <summary>
/// 显示网络图片的UI  20161018
/// </summary>
public class UIBindChild_Image4 : UIBindChildBase
{
    protected void UpdateData(object data)
    {
        Hashtable hash = (Hashtable)data;
        Image img = transform.GetComponent<Image>();
        if (img != null)
        {
            // The manager is looked up on every update.
            LuaFramework.ImageManger imgManager = LuaFramework.LuaHelper.GetImageManager(); 
            if (hash.ContainsKey("ab") && hash.ContainsKey("pic"))
            {
                img.enabled = false;
                imgManager.LoadWebImgae(hash["pic"].ToString(), img, hash["ab"].ToString(), (bool bdone) =>
                {
                    if (bdone)
                    {
                        img.enabled = img.sprite != null ? true : false;
                        Util.Log("loadok", true, false, "<color=#ffffff>");
                    }
                    else
                    {
                        Util.Log("load fail,instead default pic", true, false, "<color=#ffffff>");
                        imgManager.LoadImage2(hash["ab"].ToString(), "default", img, (object[] ab) => { img.enabled = img.sprite != null ? true : false; });
                    }
                });
            }
            else
            {
                img.enabled = false;
            }
            if (hash.ContainsKey("color"))
            {
                // With no picture to load, the image was hidden above, so a colour entry is what
                // re-enables it.
                if (!hash.ContainsKey("ab") || !hash.ContainsKey("pic"))
                {
                    img.enabled = true;
                }
                Hashtable ht1 = (Hashtable)hash["color"];
                Vector4 clr = Vector4.zero;
                // Vector4 converts to Color as x=r, y=g, z=b, w=a.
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
