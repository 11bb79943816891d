/*
 * Stores press-scale and timing settings as inspector fields and, on Start, caches the UIButton on
 * the same object.
 */
using UnityEngine;
using UnityEngine.UI;

using UnityEngine.EventSystems;

public class TestBtn : MonoBehaviour {
    private UIButton scr;
    public bool ToSet;
    public Vector3 vSmallScale = new Vector3(0.95f,0.95f,0.95f);
    public Vector3 vBigScale = new Vector3(1.05f, 1.05f, 1.05f);
    public float fDownTime = 0.15f;
    public float fUPTime = 0.15f;
    public float fRecoveTime = 0.15f;

	// Use this for initialization
	void Start () {
        scr = transform.GetComponent<UIButton>();
	}

}
