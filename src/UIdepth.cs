/*
 * Sets a drawing order at Start. UI objects get an overriding Canvas sorting order; for other
 * objects, every child Renderer gets the sorting order.
 */
using UnityEngine;

public class UIdepth : MonoBehaviour {

    public int order = 0;
    public bool isUI = true;
    void Start()
    {
        if (isUI)
        {
            Canvas canvas = GetComponent<Canvas>();
            if (canvas == null)
                canvas = gameObject.AddComponent<Canvas>();
            canvas.overrideSorting = true;
            canvas.sortingOrder = order;
        }
        else
        {
            Renderer[] rds = GetComponentsInChildren<Renderer>();
            foreach (Renderer rd in rds)
            {
                rd.sortingOrder = order;
            }
        }
    }
}
