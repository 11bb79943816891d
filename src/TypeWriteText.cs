/*
 * Reveals a text one character at a time in a UI Text, shows a background while it plays, and runs
 * two optional callbacks: completefun when the reveal finishes and callback afterwards. SetText
 * stores the text and timing and starts the ShowText coroutine. That coroutine appends characters
 * to strBuilder and copies the result into the Text after each step. A click on the sibling Image
 * button goes through CompleteText: the first click skips to the full text and fires completefun,
 * and a later click fires callback. Coroutines are started and stopped by the name "ShowText",
 * which lets StopCoroutine with that string cancel them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 播放字符CG
/// </summary>
public class TypeWriteText : MonoBehaviour
{
    private Text NameText;
    private Text UIText;
    private StringBuilder strBuilder;
    int nIndex;
    float fTextTime;
    private string strText = string.Empty;
    private Action callback;
    private Action completefun;
    private float fDealyTime;
    private float fCallTime;
    private GameObject BgObj;
    private Button Msgbtn;
    /// <summary>
    /// Set once the reveal has finished or been skipped; decides whether CompleteText fires
    /// completefun or callback.
    /// </summary>
    private bool bComplete;
    private string strColor;
    /// <summary>
    /// When false, callback is not run after the reveal and waits for a click in CompleteText
    /// instead.
    /// </summary>
    private bool bAutoCallBack = true;
    private float fStartTime;
    #region private function

    /// <summary>
    /// Runs only once, because a non-null UIText marks the component as initialized. It expects to
    /// sit on a Text whose parent holds name/Text and an Image button.
    /// </summary>
    private void Init()
    {
        if (UIText != null)
        {
            return;
        }
        BgObj = transform.parent.gameObject;
        UIText = transform.GetComponent<Text>();
        NameText = Util.Get<Text>(transform.parent, "name/Text");
        strBuilder = new StringBuilder();
        Msgbtn = Util.Get<Button>(transform.parent, "Image");
        if (Msgbtn != null)
        {
            Msgbtn.onClick.AddListener(delegate() { CompleteText(); });
        }
    }

    #endregion functions

    public void SetText(string str,string strname = "",float fDelay = 0.2f,float fShowTime = 0.01f,RectTransform backimg = null, Action call=null,float fFunDelay = 0.3f,bool bAuto = true,Action completecall = null)
    {
        Init();
        BgObj.SetActive(true);
        // An empty string hides the background and fires any callback left from the previous
        // SetText; the call argument passed to this call is not stored.
        if (str == string.Empty)
        {
            UIText.text = string.Empty;
            strText = string.Empty;
            BgObj.SetActive(false);
            if (null != callback)
            {
                callback();
                callback = null;
            }
            return;
        }
        // Sets the full text first so preferredHeight measures all of it, then sizes the
        // background to that height plus 20.
        if (backimg != null)
        {
            UIText.text = str;      
            Vector2 vSize = backimg.sizeDelta;
            vSize.y = UIText.preferredHeight + 20;
            backimg.sizeDelta =vSize;
        }
        // An empty name keeps the name that was shown before.
        if (strname != string.Empty)
        {
            NameText.text = strname;
        }
        completefun = completecall;
        bAutoCallBack = bAuto;
        fDealyTime = fDelay;
        callback = call;
        fCallTime = fFunDelay;
        fTextTime = fShowTime;    
        gameObject.SetActive(true);
        UIText.text = string.Empty;
        strBuilder.Length = 0;
        strText = str;
        // Stops any running reveal before restarting. The coroutine is started only while the
        // object is active in the hierarchy, since Unity cannot start coroutines on inactive
        // objects.
        StopCoroutine("ShowText");
        nIndex =0;    
        bComplete = false;
        if (gameObject.activeInHierarchy)
        {
            StartCoroutine("ShowText");
        }
    }
    
    /// <summary>
    /// Restarts the reveal from the first character of the stored text with the stored settings,
    /// clearing what was already built.
    /// </summary>
    public void StartShow()
    {
        if (gameObject.activeInHierarchy)
        {
            StopCoroutine("ShowText");
            if (strBuilder != null)
            {
                strBuilder.Length = 0;
            }
            StartCoroutine("ShowText");
        }
    }
    
    public void StopShow()
    {
        StopCoroutine("ShowText");
    }

    /// <summary>
    /// Waits fDealyTime, shows the background, waits another 0.5 s, then reveals the text.
    /// </summary>
    IEnumerator ShowText()
    {
        fStartTime = 0;
        yield return new WaitForSeconds(fDealyTime);
        BgObj.SetActive(true);
        yield return new WaitForSeconds(0.5f);
        for (int i= 0; i < strText.Length; i++)
        {
            // A '<' starts a colored run of the form <...#color>text<...>. Each non-space
            // character is wrapped in its own color tag, so every partial string is valid rich
            // text, and spaces are appended without a pause. For "<color=#ff0000>Hi</color>!",
            // strColor is ff0000 and str is Hi. Two tagged letters are appended, then i jumps to
            // the closing '>' so the loop continues at '!'.
            if (strText[i] == '<')
            {
                int nPos = strText.IndexOf("#", i);
                int nEndPos = strText.IndexOf(">", i);
                strColor = strText.Substring(nPos+1, nEndPos-nPos-1);
                nPos = strText.IndexOf("<", nEndPos);
                string str = strText.Substring(nEndPos+1, nPos - nEndPos-1);
                for (int nCIndex=0; nCIndex < str.Length; nCIndex++)
                {
                    if (str[nCIndex] == ' ')
                    {
                        strBuilder.Append(str[nCIndex]);
                    }
                    else
                    {
                        strBuilder.Append("<color=#" + strColor + ">" + str[nCIndex] + "</color>");
                        UIText.text = strBuilder.ToString();
                        yield return new WaitForSeconds(fTextTime);
                    }
                }
                i = strText.IndexOf(">", nPos);
            }
            else
            {
                strBuilder.Append(strText[i]);
                UIText.text = strBuilder.ToString();
                yield return new WaitForSeconds(fTextTime);
            }
        }
        // After the last character, a 0.2 s pause comes before completion is marked and
        // completefun is fired once.
        fStartTime = Time.time;
        yield return new WaitForSeconds(0.2f);
        bComplete = true;
        //播放完成，回调
        if(null != completefun)
        {
            completefun();
            completefun = null;
        }
        // With auto mode on, callback runs fCallTime later and strText is cleared, so a later
        // click does not replace the revealed text.
        if (null != callback && bAutoCallBack)
        {
            yield return new WaitForSeconds(fCallTime);
            strText = string.Empty;
            callback();
            callback = null;
        }
    }

    /// <summary>
    /// Fires completefun once after 0.2 s. Each callback is set to null after use so it cannot run
    /// twice.
    /// </summary>
    IEnumerator DelayToCallCompleteFun()
    {       
        yield return new WaitForSeconds(0.2f);
        if (null != completefun)
        {
            completefun();
            completefun = null;
        }
    }


    //Event
    #region button callback

    /// <summary>
    /// 剧情表演点击
    /// </summary>
    public void CompleteText()
    {
        // Stopping first keeps the coroutine from appending over the full text. The raw strText is
        // shown at once, color tags included.
        StopCoroutine("ShowText");
        if (strText != string.Empty)
        {
            UIText.text = strText;
        }
        strText = string.Empty;
        // A click during playback finishes the text and fires completefun. Once the text is
        // complete, a click fires callback and clears it, so further clicks do nothing.
        if (!bComplete)
        {
            bComplete = true;
            if (null != completefun)
            {
                completefun();
                completefun = null;
            }

        }
        else
        {
            if (null != callback)
            {
                callback();
                callback = null;
            }
        }       
    }    
    #endregion
}
