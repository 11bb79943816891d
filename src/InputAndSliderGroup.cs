/*
 * Couples a slider and an optional text input for one value that shares a total with sibling
 * groups under a parent sliderList. Every change, whether typed, dragged or made with the add and
 * subtract buttons, goes through OnSliderChanged. That method clamps the value to the slider range
 * with the initial value as a floor, then trims it so the parent's running total stays within the
 * parent's maximum. InitData must run first to set the range and the floor.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class InputAndSliderGroup : MonoBehaviour
{
    /// <summary>
    /// 数据信息
    /// </summary>
    public sliderList parentScript;
    public Slider slider;
    public InputField input;
    public Text maxText;
    public Text nameText;
    public UIButton subBtn;
    public UIButton addBtn;
    private int mId;
    private ulong mInit_val = 1;
    bool bShowOnly;
    ulong mCurVal = 0;

    // Use this for initialization
    void Start()
    {
        
    }
    void Awake()
    {
        if (input != null)
        {
            input.onValueChanged.AddListener((string v) => { OnInputChange(v); });
        }
        slider.onValueChanged.AddListener((float v) => { OnSliderChanged(v); });
    }
    // Update is called once per frame
    void Update()
    {
    }

    public void InitData(string name, ulong max, int id,ulong init_val,ulong cur_val,bool show_only)
    {
        mInit_val = 0;
        mCurVal = 0;

        if (nameText != null)
        {
            nameText.text = name;
        }

        slider.value = 0;
        slider.minValue = 0;
        slider.maxValue = max;

        // Both values are clamped to 0..max, and cur_val is raised to at least init_val; for
        // example, max 10, init 3 and cur 1 shows 3.
        if (init_val > max)
        {
            init_val = max;
        }
        mInit_val = init_val;

        if (cur_val > max)
        {
            cur_val = max;
        }
        else if (cur_val < init_val)
        {
            cur_val = init_val;
        }
        slider.value = cur_val;
        if (input != null)
        {
            input.text = cur_val.ToString();
        }
        if (maxText != null)
        {
            maxText.text = max.ToString();
        }
        mId = id;
        bShowOnly = show_only;
    }

    public void OnInputChange(string value)
    {
        if (bShowOnly){
            return;
        }

        // An emptied field is read as 0, which the floor check then raises back to mInit_val.
        if (value == string.Empty)
        {
            value = "0";
        }

        double parsed;
        if (!double.TryParse(value, out parsed))
        {
            return;
        }
        float val = (float)parsed;
        OnSliderChanged(val);
    }

    void OnSliderChanged(float value)
    {
        if (bShowOnly) {
            return;
        }

        if (value < 0)
        {
            value = 0;
        }

        // Fractions are truncated, so 4.7 becomes 4.
        ulong val = (ulong)value;
        if (val > (ulong)slider.maxValue)
        {
            val = (ulong)slider.maxValue;
        }

        //不能小于初值
        if (val < mInit_val)
        {
            val = mInit_val;
        }

        // min_cur is the parent's total minus this group's share, and the new share is cut so the
        // total does not exceed the parent's maximum. For example, with a total of 8, this group's
        // share at 3, a maximum of 10 and a request of 7, the other groups hold 5. Since 5 + 7 =
        // 12, val drops by 2 to 5 and the total becomes 10.
        ulong total_cur = parentScript.GetCurValue();
        ulong min_cur = total_cur - mCurVal;
        if (min_cur < 0) {
            min_cur = 0;
        }

        ulong min_max = min_cur + val;
        ulong total_max = parentScript.GetMaxValue();
        if (min_max >= total_max ) {
            val = (min_max - total_max > val) ? 0 : val - (min_max - total_max);
        }

        if (val < 0)
        {
            val = 0;
        }

        // The parent total is updated first, and then the share is stored, so the next change
        // subtracts the correct amount from that total.
        parentScript.SetCurValue(min_cur + val);

        mCurVal = val;
        slider.value = mCurVal;
        if (input != null)
        {
            input.text = mCurVal.ToString();
        }
    }

    /// <summary>
    /// 按最大值方式替换
    /// </summary>
    void SetMax()
    {
        OnSliderChanged(slider.maxValue);
    }
    /// <summary>
    /// 获取ID
    /// </summary>
    /// <returns></returns>
    public int GetID()
    {
        return mId;
    }

    /// <summary>
    /// 获取当前InPut
    /// </summary>
    /// <returns></returns>
    public long GetCur()
    {
        // This reads the slider rather than mCurVal; the two match after any call to
        // OnSliderChanged.
        long ints = (long)slider.value;
        return ints;
    }


    /// <summary>
    /// 设置
    /// </summary>
    public void SetButtons(long change)
    {
        // Each button steps from the current value by change, so change 5 at value 12 requests 17
        // or 7 before clamping. RemoveAllListeners stops repeated calls from stacking handlers.
        if (addBtn != null)
        {
            addBtn.onClick.RemoveAllListeners();
            addBtn.onClick.AddListener(() => {
                OnSliderChanged(GetCur() + change); });
        }
        if (subBtn != null)
        {
            subBtn.onClick.RemoveAllListeners();
            subBtn.onClick.AddListener(() => {
                OnSliderChanged(GetCur() - change); });
        }
    }

}
