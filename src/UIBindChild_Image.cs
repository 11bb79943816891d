/*
 * Sets an Image's sprite and tint from data that the parent forwards by key. UpdateData accepts a
 * string, a Color or a Hashtable. A string, or an "image" entry, loads a sprite through the image
 * manager; other data only recolours. The chosen colour is kept in the color field so
 * LoadImageCallBack can reapply it once the load finishes.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
/// <summary>
/// 显示图片的UI
/// </summary>
public class UIBindChild_Image : UIBindChildBase
{
    /// <summary>
    /// Holds the colour across the asynchronous load until LoadImageCallBack applies it.
    /// </summary>
    protected Color color;
    public List<Image> subImages = new List<Image>();
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// 通过数据设置它的颜色
    /// </summary>
    /// <param name="data"></param>
    protected void UpdateData(object data)
    {

        Image img = transform.GetComponent<Image>();
        if (img != null)
        {
            string imageKey = string.Empty;
            // Starting from the current colour means a missing colour entry leaves the tint
            // unchanged.
            color = img.color;
            bool bColorOnly = false;
            if (data.GetType() == typeof(string))
            {
                imageKey = data.ToString();
            }
            else if (data.GetType() == typeof(Color))
            {
                bColorOnly = true;
                color = (Color)data;
            }
            else if (data.GetType() == typeof(Hashtable))
            {
                Hashtable ht = data as Hashtable;

                if (ht.ContainsKey("image"))
                {
                    imageKey = ht["image"].ToString();
                }
                else
                {
                    // A table with no "image" entry only recolours the image.
                    bColorOnly = true;
                }

                if (ht.ContainsKey("color"))
                {
                    if (ht["color"].GetType() == typeof(Hashtable))
                    {
                        Hashtable ht1 = ht["color"] as Hashtable;
                        color.r = (float)System.Convert.ToDouble(ht1["r"]);
                        color.g = (float)System.Convert.ToDouble(ht1["g"]);
                        color.b = (float)System.Convert.ToDouble(ht1["b"]);
                        // Alpha defaults to 1 when it is missing.
                        if (ht1.ContainsKey("a"))
                        {
                            color.a = (float)System.Convert.ToDouble(ht1["a"]);
                        }
                        else
                        {
                            color.a = 1;
                        }
                    }
                    else if (ht["color"].GetType() == typeof(Color))
                    {
                        color = (Color)ht["color"];
                    }
                }
            }
            LuaFramework.ImageManger imageManager = LuaFramework.LuaHelper.GetImageManager();
            if (!bColorOnly)
            {
                imageManager.LoadImage(imageKey, img, LoadImageCallBack, false);
            }
            else
            {
                //新 很多地方都是直接调的颜色
                img.color = color;
                // Sub-images receive the tint only on this colour-only path.
                for (int i = 0; i < subImages.Count; i++)
                {
                    subImages[i].color = color;
                }
            }
        }
    }

    private void LoadImageCallBack()
    {
        Image img = transform.GetComponent<Image>();
        if (img != null)
        {
            img.color = color;
        }
    }
}
