/*
 * Groups the city effect objects of one map position; each CityEffectData pairs an effect type
 * with its scene object, which may be null.
 */
using UnityEngine;
using System.Collections.Generic;

public class BuildEffectData
{
    public int nPos;
    public List<CityEffectData> EffectList = new List<CityEffectData>();
    public BuildEffectData()
    { }

    /// <summary>
    /// Hides each effect without destroying it, skipping entries whose object is null.
    /// </summary>
    public void HideEffect()
    {
        for (int i = 0; i < EffectList.Count; i++)
        {
            if (EffectList[i].EffectObj != null)
            {
                EffectList[i].EffectObj.SetActive(false);
            }
        }
    }
}
public class CityEffectData
{
    public int nType;
    public GameObject EffectObj;
    public CityEffectData()
    { }
}
