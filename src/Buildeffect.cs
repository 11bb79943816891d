/*
 * Lights four building effects one at a time at random intervals. Start hides every child and
 * keeps them in order. Update then starts the Randomeffect sequence each time delay seconds have
 * passed since the last start. The sequence shows child 0, 1, 2 and 3 in turn, each alone for a
 * random span, with all of them hidden in the gaps between. A new sequence starts whenever delay
 * elapses, even if the previous one is still running.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


	public class Buildeffect : MonoBehaviour
	{
		//有几个建筑形象需要做随机的渲染特效 ==》此为建筑1特效脚本
 
		private float  runTick;
		/// <summary>
		/// A delay below 0.01 turns the effect off entirely, because Update returns early.
		/// </summary>
		public float delay;
		private List<Transform> Myeffect = new List<Transform>();
        
		// Use this for initialization
		void Start () {
            
			// Child order decides the order the effects light in; the sequence needs at least four
			// children or it throws when it indexes a missing one.
			for (int i = 0; i < transform.childCount; i++) {
				Transform child = transform.GetChild (i);
				child.gameObject.SetActive (false);
				Myeffect.Add (child);
			}

		}
		IEnumerator Randomeffect()
		{
			
			// Set before the first yield, so it runs inside the StartCoroutine call and the next
			// Update already sees the new time, which keeps a fresh sequence from starting every
			// frame.
			runTick = Time.time;
			// The integer overload of Random.Range excludes its maximum, so each gap is 3 or 4
			// seconds and each lit span below is 10 to 19 seconds.
			yield return new WaitForSeconds(Random.Range(3,5));
			Myeffect[0].gameObject.SetActive (true);
			Myeffect[1].gameObject.SetActive (false);
			Myeffect[2].gameObject.SetActive (false);
			Myeffect[3].gameObject.SetActive (false);

			yield return new WaitForSeconds(Random.Range(10,20));
			Myeffect[0].gameObject.SetActive (false);
			Myeffect[1].gameObject.SetActive (false);
			Myeffect[2].gameObject.SetActive (false);
			Myeffect[3].gameObject.SetActive (false);

			yield return new WaitForSeconds(Random.Range(3,5));
			Myeffect[0].gameObject.SetActive (false);
			Myeffect[1].gameObject.SetActive (true);
			Myeffect[2].gameObject.SetActive (false);
			Myeffect[3].gameObject.SetActive (false);

			yield return new WaitForSeconds(Random.Range(10,20));
			Myeffect[0].gameObject.SetActive (false);
			Myeffect[1].gameObject.SetActive (false);
			Myeffect[2].gameObject.SetActive (false);
			Myeffect[3].gameObject.SetActive (false);

			yield return new WaitForSeconds(Random.Range(3,5));
			Myeffect[0].gameObject.SetActive (false);
			Myeffect[1].gameObject.SetActive (false);
			Myeffect[2].gameObject.SetActive (true);
			Myeffect[3].gameObject.SetActive (false);

			yield return new WaitForSeconds(Random.Range(10,20));
			Myeffect[0].gameObject.SetActive (false);
			Myeffect[1].gameObject.SetActive (false);
			Myeffect[2].gameObject.SetActive (false);
			Myeffect[3].gameObject.SetActive (false);

			yield return new WaitForSeconds(Random.Range(3,5));
			Myeffect[0].gameObject.SetActive (false);
			Myeffect[1].gameObject.SetActive (false);
			Myeffect[2].gameObject.SetActive (false);
			Myeffect[3].gameObject.SetActive (true);

			yield return new WaitForSeconds(Random.Range(10,20));
			Myeffect[0].gameObject.SetActive (false);
			Myeffect[1].gameObject.SetActive (false);
			Myeffect[2].gameObject.SetActive (false);
			Myeffect[3].gameObject.SetActive (false);
		}

        // Update is called once per frame
        void Update () {
			if (delay < 0.01f || runTick < 0f) {
				return;
			}

			float now = Time.time;

			if (now - runTick > delay) {
				//活跃度游戏逻辑

				StartCoroutine(Randomeffect());
			}

		}
    }
