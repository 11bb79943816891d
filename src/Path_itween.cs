/*
 * Makes an object, and the text object with it when one is set, hop up and bounce back down. Every
 * delay seconds, AnimationItween waits a random 1 to 5 seconds and then lifts the object by
 * moveLen in 0.1 seconds. Its completion callback, complete, drops the object back to the height
 * recorded in Start over 0.5 seconds with a bounce.
 */
using UnityEngine;
using System.Collections;
/// <summary>
/// 小人、灯火、火焰蔓延
/// </summary>
public class Path_itween : MonoBehaviour {
    //草坪跳动(说明：首先摄像机要设置成透视，位置的话可以自己调整)
    private float runTick;
    public float delay;
	public float moveLen;
	private	float starmove;
	public GameObject text;

	private	float starcmovelen;
	// Use this for initialization
	void Start () {
        // Resting local height; every hop is measured from this value and returns to it, so
        // repeated hops don't drift.
        starmove = gameObject.transform.localPosition.y;
		if(text != null)
			starcmovelen = text.transform.localPosition.y;
    }
	void complete()
	{
		Hashtable oo = new Hashtable(); 
		oo.Add("y",starmove);
		oo.Add("time",0.5);
		oo.Add("islocal",true);
        oo.Add("easetype", iTween.EaseType.easeOutBounce);
        iTween.MoveTo(this.gameObject, oo);
		if(text != null)
		{
			Hashtable to = (Hashtable)oo.Clone();
			to["y"] = starcmovelen;
			iTween.MoveTo(text, to);
		}
	}

    void AnimationItween()
    {
		runTick = Time.time;
		float time = Random.Range (1f, 5f);
		Hashtable oo = new Hashtable ();
		oo.Add ("y", starmove+moveLen);
		oo.Add ("time", 0.1);
		oo.Add ("islocal", true);
		oo.Add ("easetype",iTween.EaseType.easeOutCirc);
		oo.Add ("delay",time);
		oo.Add ("oncomplete","complete");
		oo.Add ("oncompleteparams","end");
		oo.Add ("oncompletetarget",this.gameObject);
		if (gameObject != null) {
			iTween.MoveTo (this.gameObject, oo);
			if(text != null)
			{
				Hashtable to = (Hashtable)oo.Clone();
				to["y"] = starcmovelen+moveLen;
				iTween.MoveTo(text, to);
			}
		}
    }

    // Update is called once per frame
    void Update () {
		if (delay < 0.01f || runTick < 0f)
        {
            return;
        }

        float now = Time.time;

        if (now - runTick > delay)
        {
			AnimationItween();
        }
    }
}
