/*
 * Sets a Text's string and gives every passed RectTransform a height of the text's preferred
 * height plus the two offsets, returning that height. For example, preferred 48 with offsets 10
 * and 12 gives 70. Without a Text component it does nothing and returns 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIAdaptText : MonoBehaviour {

    private Text UiText;
    private Vector2 vSize;
    private float fValue;

    private void Init()
    {
        if (UiText != null)
        {
            return;
        }
        UiText = transform.GetComponent<Text>();
    }

    /// <summary>
    /// 设置文本并刷新父物体
    /// </summary>
    /// <param name="str">文本</param>
    /// <param name="fUpOffset">文本与父物体的上边距</param>
    /// <param name="fDownOffset">文本与父物体的下边距</param>
    /// <param name="RectArray">要改变的物体的Rect</param>
    /// <returns>返回文本总高度</returns>
    public float SetText(string str,float fUpOffset,float fDownOffset,params RectTransform[] RectArray)
    {
        Init();
        if (UiText == null)
        {
            return 0;
        }
        UiText.text = str;
        fValue = UiText.preferredHeight + fUpOffset + fDownOffset;
        if (RectArray != null)
        {
            for (int i = 0; i < RectArray.Length; i++)
            {
                vSize = RectArray[i].sizeDelta;
                vSize.y = fValue;
                RectArray[i].sizeDelta = vSize;
            }
        }
        return fValue;
    }
}
