/*
 * Sends an object once along a straight, linear local-space move to pos, and the flag that is set
 * decides what happens on arrival. Only the first true flag in the order man, car, feiji, hongzha,
 * huojiandan, run is used; with none set, nothing moves. On arrival, man and huojiandan activate
 * other and hide themselves, car switches on effect, run hides itself, and feiji and hongzha just
 * stop.
 */
using UnityEngine;

/// <summary>
/// 小人从和车
/// </summary>
public class movefrom : MonoBehaviour {
    public GameObject other;
    public GameObject effect;
    public Vector3 pos;
    /// <summary>
    /// Duration in seconds for the man move only; every other flag uses its own fixed duration.
    /// </summary>
    public float time;
    public bool car;
    public bool man;
    public bool feiji;
    public bool hongzha;
    public bool huojiandan;
    public bool run;
    // Use this for initialization
    void Start()
    {
        // Runs from Start, so the move plays once for the lifetime of the component, not each time
        // it is re-enabled.
        if (man)
        {
            iTween.MoveTo(gameObject, iTween.Hash("position", pos, "time", time, "islocal", true, "oncomplete", "ComeFrom", "oncompleteparams", "end", "oncompletetarget", gameObject, "EaseType", "linear"));
        }
        else if (car)
        {
            iTween.MoveTo(gameObject, iTween.Hash("position", pos, "time", 8f, "islocal", true, "oncomplete", "CarFrom", "oncompleteparams", "end", "oncompletetarget", gameObject, "EaseType", "linear"));
        }
        else if (feiji)
        {
            iTween.MoveTo(gameObject, iTween.Hash("position", pos, "time", 8f, "islocal", true, "EaseType", "linear"));
        }
        else if (hongzha)
        {
            iTween.MoveTo(gameObject, iTween.Hash("position", pos, "time", 3f, "islocal", true, "EaseType", "linear"));
        }
        else if (huojiandan)
        {
            iTween.MoveTo(gameObject, iTween.Hash("position", pos, "time", 0.5f, "islocal", true, "oncomplete", "ComeFrom", "oncompleteparams", "end", "oncompletetarget", gameObject, "EaseType", "linear"));
        }
        else if (run)
        {
            iTween.MoveTo(gameObject, iTween.Hash("position", pos, "time", 5f, "islocal", true, "oncomplete", "Runto", "oncompleteparams", "end", "oncompletetarget", gameObject, "EaseType", "linear"));
        }
    }

    void ComeFrom()
    {
        other.SetActive(true);
        gameObject.SetActive(false);
    }

    void CarFrom()
    {
        effect.SetActive(true);
    }

    void Runto()
    {
        gameObject.SetActive(false);
    }
	
	// Update is called once per frame
	void Update () {

    }
}
