/*
 * Shows a count of children: Awake hides them all, and UpdateData hides them again and activates
 * the first N, where N is the data converted to an int.
 */
using UnityEngine;
using System;

public class UIBindChild_Show : UIBindChildBase {
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
    void Awake()
    {
        Clear();
    }
    private void Clear()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild( i );
            if (child != null )
                child.gameObject.SetActive(false);
        }
    }
	// public function
	private void UpdateData( System.Object data )
	{
        Clear();
        int show_counter = Convert.ToInt32(data);
        // A count above the child count shows every child; zero or a negative count shows none.
        for (int i = 0; i < show_counter; i++)
        {
            if (i < transform.childCount)
            {
                Transform child = transform.GetChild(i);
                if (child != null)
                    child.gameObject.SetActive(true);
            }
        }
    }
}
