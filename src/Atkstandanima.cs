/*
 * Plays one attack-table state on every child Animator and repeats it at random intervals of 1 to
 * 4 seconds once StartOtherAnima is called.
 */
using UnityEngine;
using System.Collections;

public class Atkstandanima : MonoBehaviour
{
    Animator[] AnimaArray;
    bool bLoop = false;
	// Use this for initialization

    public void StartOtherAnima()
	{
        // A coroutine cannot start on an object that is inactive in the hierarchy, so the method
        // returns here.
        if(!gameObject.activeInHierarchy)
        {
            gameObject.SetActive(false);
            return;
        }
        AnimaArray = transform.GetComponentsInChildren<Animator>();

		Debug.Log (gameObject.name);
        bLoop = true;
        StartCoroutine("StartAnima");
	}
	void Update () {
	    
	}

    /// <summary>
    /// 睡眠野怪分层动画
    /// </summary>
    IEnumerator StartAnima()
    {
        while(bLoop)
        {
            for(int i = 0; i < AnimaArray.Length; i++)
            {
                AnimaArray[i].Play(MathScr.AtkAnimaArray[4]);
            }
            yield return new WaitForSeconds(UnityEngine.Random.Range(1f, 4f));
        }
    }
}
