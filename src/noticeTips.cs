/*
 * Shows one notice: Set resets the text alpha to 0 and fades it in over moveTime while sliding
 * from startPos toward endPos at speed units per second. Once moveTime has passed, Update starts
 * one fade-out over showTime, and HideComplete then deactivates the object. All timing uses
 * unscaled time, so the notice still runs when the game's time scale is changed.
 */
using UnityEngine;
using UnityEngine.UI;

//公告提示
public class noticeTips : MonoBehaviour
{
    public Vector3 startPos;
    public Vector3 endPos;
    public float showTime;
    public float moveTime;
    public Text show;
    public float speed;
    bool bStart = false;
    float startTime = 0;
    Color c;
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if(bStart)
        {
            float nowTime = Time.unscaledTime;
            if (nowTime - startTime < moveTime)
            {
                if (transform.localPosition != endPos)
                {
                    transform.localPosition = Vector3.MoveTowards(transform.localPosition, endPos, speed * Time.unscaledDeltaTime);
                }
                else
                {
                    transform.localPosition = endPos;
                }
            }
            else
            {
                iTween.ValueTo(show.gameObject, iTween.Hash("onupdate", "ValueChange", "from", 1.0f, "to", 0f, "time", showTime, "onupdatetarget", gameObject,
                    "oncomplete", "HideComplete", "oncompletetarget", gameObject));
                // Clearing bStart stops Update from starting the fade-out again on later frames.
                bStart = false;
            }
        }
    }

    //显示一条公告信息
    public void Set(string content)
    {
        show.text = content;
        // The colour is cached here, and ValueChange changes only its alpha. The colour read at
        // Set is what both fades use.
        c = show.color;
        c.a = 0;
        show.color = c;
        transform.localPosition = startPos;
        bStart = true;
        startTime = Time.unscaledTime;
        gameObject.SetActive(true);
        iTween.ValueTo(show.gameObject, iTween.Hash("onupdate", "ValueChange", "from", 0f, "to", 1.0f, "time", moveTime, "onupdatetarget", gameObject));
    }

    void ValueChange(float alpha)
    {
        c.a = alpha;
        show.color = c;
    }

    void HideComplete()
    {
        gameObject.SetActive(false);
    }
}
