/*
 * Tracks a current and maximum value for a group of input and slider controls. SetParams,
 * SetCurValue and AddcurVal report the new current value to a named method on a named panel
 * through Util.CallMethod. The report is made only when both names are non-empty.
 */
using UnityEngine;
using System.Collections.Generic;
public class sliderList : MonoBehaviour {

    public Transform listParent;

    //可能的最大值
    private ulong maxVal;

    //当前的值
    private ulong curVal;

    private string mPanel = string.Empty;
    private string mCallback = string.Empty;
    List<InputAndSliderGroup> ctrlList = new List<InputAndSliderGroup>();
    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void Awake()
    {
    }

    // 设置面板名字, 如果为空则不发送回调
    public void SetParams(ulong max, string panel_name, string callback)
    {
        maxVal = max;
        mPanel = panel_name;
        mCallback = callback;
        // SetParams also reports the current value, so a panel gets the present total as soon as
        // it registers.
        if( mPanel != string.Empty && mCallback != string.Empty )
        {
            Util.CallMethod(mPanel, mCallback, curVal);
        }
        
    }


    /// <summary>
    /// Clears the controls and the value but keeps max and callback names, and sends no report.
    /// </summary>
    public void Clear()
    {
        ctrlList.Clear();
        curVal = 0;
    }

    public ulong GetMaxValue()
    {
        return maxVal;
    }

    public ulong GetCurValue()
    {
        return curVal;
    }

    public void SetCurValue(ulong v)
    {
        curVal = v;
        if (mPanel != string.Empty && mCallback != string.Empty)
        {
            Util.CallMethod(mPanel, mCallback, curVal);
        }
    }

    // 设置所有的 list item 值为最大值
    public void SetAllMax()
    {
        for (int i = 0; i < listParent.childCount; i++)
        {
            // Each child of listParent gets SetMax; children without a receiver are skipped
            // without error.
            listParent.GetChild(i).SendMessage("SetMax", SendMessageOptions.DontRequireReceiver);
        }

    }

    public void AddCtrl(InputAndSliderGroup ctrl)
    {
        // Controls are compared by reference, so registering the same one twice adds it once.
        for (int i=0; i<ctrlList.Count; i++)
        {
            if( ctrlList[i] == ctrl )
            {
                return;
            }
        }
        ctrlList.Add(ctrl);
    }


    /// <summary>
    /// Sums the registered sliders into curVal without reporting it. Each float value is truncated
    /// on the cast, so 2.7 and 3.2 add up to 5.
    /// </summary>
    public void CalcCurVal()
    {
        ulong va = 0;
        for(int i=0;i< ctrlList.Count; i++)
        {
            va += (ulong)ctrlList[i].slider.value;
        }

        curVal = va;
    }

    public Transform GetListParent()
    {
        return listParent;
    }

    public void AddcurVal( ulong v )
    {
        curVal += v;
        if (mPanel != string.Empty && mCallback != string.Empty)
        {
            Util.CallMethod(mPanel, mCallback, curVal);
        }

    }
}
