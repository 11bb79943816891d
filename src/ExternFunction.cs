/*
 * Adds a Transform extension that overwrites only the z coordinate, in world or local space,
 * keeping x and y.
 */
using UnityEngine;
public static class ExternFunction {

    public static void SetAct(this Transform trans, float fValue = -3000,bool bWorld = false)
    {
        if (bWorld == true)
        {
            vtemp = trans.position;
            vtemp.z = (fValue);
            trans.position = vtemp;
        }
        else
        {
            vtemp = trans.localPosition;
            vtemp.z = (fValue);
            trans.localPosition = vtemp;
        }
    }
    private static Vector3 vtemp;
}
