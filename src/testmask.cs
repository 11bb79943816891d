/*
 * Moves the _MaskLayer texture offset of this Image's material up and down in a loop, easing
 * toward 1 and then back toward 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class testmask : MonoBehaviour {

    Material obj;
    Vector2 voffse;
    float fvalue;
    bool bAdd = true;
	// Use this for initialization
	void Start () 
    {
        Image img = transform.GetComponent<Image>();
        obj= img.material;
        voffse = Vector2.zero;
	}

	// Update is called once per frame
    void Update()
    {
        if (bAdd)
        {
            // Lerp by deltaTime closes that fraction of the remaining gap each frame, about 1/60
            // at 60 fps. Within 0.05 of the target the value snaps to it and the direction
            // reverses.
            fvalue = Mathf.Lerp(fvalue, 1, Time.deltaTime);
            if (Mathf.Abs(1 - fvalue) < 0.05f)
            {
                fvalue = 1;
                bAdd = false;
            }
        }
        else
        {
            fvalue = Mathf.Lerp(fvalue, 0, Time.deltaTime);
            if (Mathf.Abs(fvalue) < 0.05f)
            {
                fvalue = 0;
                bAdd = true;
            }
        }
        voffse.y = fvalue;
        obj.SetTextureOffset("_MaskLayer", voffse);
    }
}
