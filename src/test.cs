using UnityEngine;
using UnityEngine.UI;

public class test : MonoBehaviour {

	// Use this for initialization
	void Start () {
        Image img = transform.GetComponent<Image>();

        Material obj = img.material;
        Vector2 vc = new Vector2(0,0.5f);
        obj.SetTextureOffset("Culling", vc);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
