/*
 * Starts an Android purchase from a UI button. A click logs and passes the fixed key "jb_1" to a
 * Java method named Pay on the current Unity activity. Messgae keeps and logs any string handed to
 * it.
 */
using UnityEngine;
using UnityEngine.UI;


public class GooglePay : MonoBehaviour
{
    public Button btn;
    string MessageFromAndroid = null ;
    void Awake()
    {
        if(btn!=null)
        {
            // The listener is added only when a button has been assigned in the Inspector.
            btn.onClick.AddListener(buyformshop);
        }
    }

    void buyformshop()
    {
        Util.Log("google pay", true, false, "<color=#ffffff>");
        UnityToAndroid("jb_1");
    }

    void UnityToAndroid(string buykey)
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");//拿到当前的activity
        if (jo == null)
        {
            Util.LogError("获得不到JAVA对象", true);
            return;
        }


        Util.Log("buy shop " + buykey, true, false, "<color=#ffffff>");

        jo.Call("Pay", buykey);//调用方法名为Pay

    }

    void Messgae(string message)
    {
        MessageFromAndroid = message;
        Util.Log("buy obj " + MessageFromAndroid, true, false, "<color=#ffffff>");
    }


}
