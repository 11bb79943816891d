/*
 * Flashes a single beam object: every delay seconds it waits a random 5 to 10 seconds, shows
 * govershowe for 2 seconds, then hides it again. A delay below 0.01 disables it, and runTick is
 * reset as each cycle starts.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 建筑1显示
/// </summary>
public class GoverShow : MonoBehaviour
{
    //政府楼显示光柱特效；
    public GameObject govershowe;
    private float runTick;
    public float delay;
    private bool running;
    // Use this for initialization
    void Start () {
		
	}
     IEnumerator Randomeffect()
    {
       
        running = true;
        runTick = Time.time;
        yield return new WaitForSeconds(Random.Range(5f,10f));
		govershowe.SetActive(true);
        yield return new WaitForSeconds(2f);
        govershowe.SetActive(false);
        running = false;
    }
    void OnDisable()
    {
        if (!gameObject.activeInHierarchy)
        {
            running = false;
        }
    }
	// Update is called once per frame
	void Update () {
        if (delay < 0.01f || runTick < 0f)
        {
            return;
        }

        float now = Time.time;

        if (!running && now - runTick > delay)
        {
            StartCoroutine(Randomeffect());
        }
    }
}
