/*
 * Runs a countdown bar and label between a start time and an end time supplied through UpdateData,
 * measured against the game manager's server time. UpdateData sets the range, draws the first
 * frame and arms the timer. Update then redraws about once per unscaled second and, when the time
 * is up, stops and invokes call_back.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// 显示图片+文字条
/// </summary>
public class UIBindChild_ImgTmProg : UIBindChildBase
{
    public Text time;
    public Image img;
    private long mStartTm;
    private long mEndTm;
    private long mTotalTm;
    private float  lastCheckTM = 0;
    /// <summary>
    /// Set by UpdateData; Update does nothing while it is false.
    /// </summary>
    private bool bStart = false;
    public GameObject panel;
    public string call_back;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (bStart == false)
        {
            return;
        }
        // Unscaled time keeps the check running at the same pace when Time.timeScale changes.
        if (Time.unscaledTime - lastCheckTM >= 1)
        {//一秒钟扫描一次超时状态
            LuaFramework.GameManager gameMgr = LuaFramework.LuaHelper.GetGameManager();
            long curTm = gameMgr.GetCurServerTime();
            lastCheckTM = Time.unscaledTime;

            // Times are divided by 1000 into whole seconds, and one is added. Example: start 0,
            // end 60000, server 9500 gives delT 10, a fill of 10/60 and 50 seconds left. The timer
            // ends once delT reaches 61.
            long delT = (curTm - mStartTm) / 1000 + 1;
            img.fillAmount = (float)(((double)delT) / (mTotalTm / 1000));
            long leftTm = (mEndTm - curTm) / 1000;
            time.text = MathScr.FormatSconds(leftTm);

            if (delT > mTotalTm / 1000)
            {//时间到了
                bStart = false;
                if (call_back != null)
                {
                    if (call_back != string.Empty)
                    {
                        if (panel != null)
                            Util.CallMethod(panel.name, call_back);//回调lua
                        else
                            Util.CallGlobalMethod(call_back);//回调lua
                    }
                }
            }
        }
    }

    /// <summary>
    /// 通过数据设置倒计时的起止时间
    /// </summary>
    /// <param name="data"></param>
    protected void UpdateData(object data)
    {

        Hashtable ht = (Hashtable)data;
        long startTm = System.Convert.ToInt64(ht["startTm"]);
        mStartTm = startTm;
        long endTm = System.Convert.ToInt64(ht["endTm"]);
        mEndTm = endTm;
        mTotalTm = endTm - startTm;
        LuaFramework.GameManager gameMgr = LuaFramework.LuaHelper.GetGameManager();
        long curTm = gameMgr.GetCurServerTime();
        // Resetting the check time makes Update wait a full second before its next redraw.
        lastCheckTM = Time.unscaledTime;
        long delT = (curTm - mStartTm) / 1000 + 1;
        img.fillAmount = (float)(((double)delT) / (mTotalTm / 1000));
        long leftTm = (mEndTm - curTm) / 1000;
        time.text = MathScr.FormatSconds(leftTm);
        if (delT <= mTotalTm / 1000)
        {
            bStart = true;
        }
        else
        {
            // A countdown already past its end clears the label and never starts, so its callback
            // is not called.
            time.text = string.Empty;
            bStart = false;
        }
    }
}
