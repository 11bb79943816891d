/*
 * Blinks an effect off and back on: each time delay elapses it waits 2 seconds, hides Effect,
 * waits 2 more seconds and shows it again. A delay below 0.01 leaves the effect untouched.
 */
using UnityEngine;
using System.Collections;

	public class oldGScript : MonoBehaviour {
		public GameObject Effect;
	   private float runTick;
	   public float delay;
	  
		// Use this for initialization
		void Start () {
		}
		IEnumerator Randomeffect()
		{
			runTick = Time.time;
		yield return new WaitForSeconds(2f);
		Effect.SetActive (false);
		yield return new WaitForSeconds(2);
		Effect.SetActive (true);
		}
		// Update is called once per frame
		void Update () {
			if (delay < 0.01f || runTick < 0f) {
				return;
			}
			
			float now = Time.time;
			
			if (now - runTick > delay) {
			StartCoroutine(Randomeffect());
			}
			
		}
	}
