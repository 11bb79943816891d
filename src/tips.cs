/*
 * Shows large pop-up tips one at a time. Set queues a title and content. UpdateData takes the next
 * message only when bLock is clear, copies its text onto the panel and resets position and scale.
 * Frame moves the panel toward endPos and grows it toward scaleMax. Once the position arrives,
 * CloseTips holds it for showTime and then shrinks it back to scaleMin. Only then does it clear
 * bLock for the next message.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

//比较大的提示
public class tips : MonoBehaviour
{
    class TipsMessage
    {
        public string title;
        public string content;
    }



    Queue<TipsMessage> messageQue = new Queue<TipsMessage>();
    /// <summary>
    /// Shown messages go into this queue, and Set takes from it before creating new ones, so
    /// message objects are reused.
    /// </summary>
    Queue<TipsMessage> recoveryQue = new Queue<TipsMessage>();

    bool bLock = false;
    bool bPlay = false;
    bool bClose = false;


    public Text TitleText;
    public Text ContentText;
    public RectTransform Tips;
    float curTime = 0f;


    public Vector3 startPos = Vector3.zero;
    public Vector3 endPos = Vector3.zero;
    public Vector3 scaleMax = Vector3.zero;
    public Vector3 scaleMin = Vector3.zero;
    public float moveSpd = 1f;
    public float scaleSpd = 1f;
    public float closeSpd = 1f;
    public float showTime = 1f;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        UpdateData();
        Frame();
    }


    //提示信息填充
    public void Set(string title, string content)
    {
        TipsMessage tipsMsg = null;
        // A reused message has both fields overwritten here.
        if (recoveryQue.Count > 0)
        {
            tipsMsg = recoveryQue.Dequeue();
        }
        else
        {
            tipsMsg = new TipsMessage();
        }
        tipsMsg.title = title;
        tipsMsg.content = content;
        messageQue.Enqueue(tipsMsg);
    }

    //数据更新
    void UpdateData()
    {
        if (messageQue == null) return;
        //弹完一个才弹下一个
        if (!bLock)
        {
            if (messageQue.Count > 0)
            {
                TipsMessage tipsMsg = messageQue.Dequeue();

                //开启面板显示tipsMsg
                TitleText.text = tipsMsg.title;
                ContentText.text = tipsMsg.content;
                // The text has already been copied to the panel, so the message can go back for
                // reuse right away.
                recoveryQue.Enqueue(tipsMsg);
                bLock = true;
                bPlay = true;

                transform.localPosition = startPos;
                Tips.localScale = scaleMin;
                Tips.gameObject.SetActive(true);
            }
        }
    }

    void Frame()
    {
        if (bPlay)
        {
            //动画弹出
            transform.localPosition = Vector3.MoveTowards(transform.localPosition, endPos, moveSpd);
            Tips.localScale = Vector3.MoveTowards(Tips.localScale, scaleMax, scaleSpd);

            //弹完开始计时关闭
            if (transform.localPosition == endPos)
            {
                Tips.localScale = scaleMax;
                bClose = true;
                bPlay = false;
                curTime = 0;
            }
        }

        if (bClose)
        {
            CloseTips();
        }
    }


    void CloseTips()
    {
        if (curTime < showTime)
        {
            // The hold timer uses unscaled time, so a paused time scale does not freeze the tip.
            curTime += Time.unscaledDeltaTime;
        }
        else
        {
            Tips.localScale = Vector3.MoveTowards(Tips.localScale, scaleMin, closeSpd);
            // Only the y scale is checked. When it reaches scaleMin.y the panel is hidden and the
            // lock is released.
            if (Tips.localScale.y <= scaleMin.y)
            {
                Tips.localScale = scaleMin;
                bClose = false;
                bLock = false;
                Tips.gameObject.SetActive(false);
            }
        }
    }
}
