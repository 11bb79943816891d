/*
 * Draws one march route as a UI image that is rotated and stretched between a source point and a
 * destination point, and tracks the marches moving along that route. SetLineData must run first.
 * It stores the MarchManager, sets the endpoints, works out the line angle and length, and loads
 * the line picture. Every march method reads vSrcLocal, vDestLocal, vMove and fLineAngle, which it
 * sets. CaclutPos places marches by elapsed server time, and IsMoveEnd passes finished marches to
 * the war manager or destroys them. ResetFlag followed later by CheckMarch drops marches whose
 * bFlag was not set again in between, and Update sends the scroll and size values to this line's
 * own material every frame.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using LuaInterface;
using LuaFramework;


public class LineAnima : MonoBehaviour
{
    /// <summary>
    /// Marches currently on this route; AddMarchData keeps at most one entry per nMarchID, and the
    /// other methods remove entries as marches finish, are replaced or are dropped.
    /// </summary>
    private List<WarMarchData> MarchList = new List<WarMarchData>();
    private MeshFilter filter;
    private Transform MeshTrans;

    private Material CurMaterial;
    /// <summary>
    /// SetLineData overwrites _W with the line length and _H with the rect height; Update sends
    /// both to the shader every frame.
    /// </summary>
    public float _W = 1;
    public float _H = 1;

    [Tooltip( "_DirectionU" ), Range( -16.0f, 16.0f )]
    public float _DirectionU = 0.38f;
    private Vector3 vDestPos;
    private Vector3 vSrcPos;

    //============
    private Vector3 vDestLocal;
    /// <summary>
    /// Set by SetPos; vDestLocal always has z forced to -32, while vSrcLocal keeps the z it was
    /// given.
    /// </summary>
    private Vector3 vSrcLocal;

    private float fSpeed;
        
    /// <summary>
    /// Destination minus source; CaclutPos uses only its direction, so its length does not affect
    /// march speed.
    /// </summary>
    private Vector3 vMove;
    /// <summary>
    /// Line angle in degrees, signed by SetLineData and passed to every RefreshMarch call.
    /// </summary>
    private float fLineAngle;

    private MarchManager marchmager;    
    
    private GameObject AtkEffectPre;//行军攻击特效预制体引用
    /// <summary>
    /// At most one effect exists at a time: it is destroyed after 5 seconds, after which Unity's
    /// null check lets a new one spawn.
    /// </summary>
    private GameObject atkeffctobj;	//行军攻击特效实例对象

    private static System.Action<object[]> js;
	
	/// <summary>
	/// Example: setSpeed(2) gives _DirectionU = -2 * 0.375 = -0.75.
	/// </summary>
	public static float UVSpeedCoef = 0.375f;

    private void Awake()
    {
        AtkEffectPre = Resources.Load("AtkEffect") as GameObject;
        Init();
    }

    /// <summary>
    /// On first access it builds a new Material from the shader of the Image's current material and
    /// assigns it back. The SetFloat calls in Update then change only this line's image, and
    /// OnDestroy frees that copy.
    /// </summary>
    Material material
    {
        get
        {
            if (CurMaterial == null)
            {
                CurMaterial = gameObject.GetComponent<UnityEngine.UI.Image>().material;
                CurMaterial = new Material(CurMaterial.shader);
                gameObject.GetComponent<UnityEngine.UI.Image>().material = CurMaterial;
            }

            return CurMaterial;
        }
    }

    /// <summary>
    /// Matches on nMarchbindid, not nMarchID. The first match is refreshed at the current server
    /// time, its tween stopped, handed to the war manager at vDestLocal and removed; returns false
    /// if nothing matches.
    /// </summary>
    public bool StartWar(int nID)
    {
        for (int i = 0; i < MarchList.Count; i++)
        {
            if (MarchList[i].nMarchbindid == nID)
            {
                MarchList[i].RefreshMarch(vSrcLocal, vDestLocal, marchmager.GetCurServerTime(), fLineAngle, marchmager);
                iTween.Stop(MarchList[i].MarchObj);
                marchmager.GetWarMager().AddWar(MarchList[i], vDestLocal);
                MarchList.RemoveAt(i--);
                return true;
            }
        }
        return false;
    }

    //检测是否到达目的地
    public void IsMoveEnd()
    {
        // Each removal uses RemoveAt(i--), so the element that shifts into slot i is still
        // checked.
        for (int i = 0; i < MarchList.Count; i++)
        {
            // The march object is already gone, so only the data is cleaned up.
            if (MarchList[i].MarchObj == null)
            {
                MarchList[i].DestroyMe();
                MarchList.RemoveAt(i--);
                continue;
            }

            Vector3 CurSrcPos = MarchList[i].MarchObj.transform.localPosition;
            Vector3 CurDstPos = vDestLocal;

            // Depth is zeroed so the attack effect is placed on the map plane.
            CurSrcPos.z = 0;
            CurDstPos.z = 0;
  
            switch(MarchList[i].nMarchType)
            {
                // Returning marches are handled once fewer than 2000 ms remain, e.g. EndTime 12000
                // and server time 10500 gives 1500, which qualifies.
                case 2://返回
                case 9://资源返回
                    if ((MarchList[i].EndTime - marchmager.GetCurServerTime()) < 2000)
                    {
                        // A type-2 return with occupy type 1 is left in the list untouched.
                        if (MarchList[i].nMarchType == 2 && MarchList[i].nOccupyType == 1)
                            break;

                       BuildData build = marchmager.GetMapManger().GetBuildByXY(MarchList[i].nDestX, MarchList[i].nDestY);

                        bool bIsMe = marchmager.IsMe(MarchList[i].nOwnID) || marchmager.GetMapManger().IsMePos(MarchList[i].nDestX, MarchList[i].nDestY);
                        // Marches that belong to neither this player nor this player's position
                        // are destroyed and dropped without reaching the war manager.
                        if (!bIsMe)
                        {
                            UnityEngine.Object.Destroy(MarchList[i].MarchObj);
                            MarchList.RemoveAt(i--);
                            break;
                        }
                        else if (bIsMe && MarchList[i].nMarchType == 2 && MarchList[i].nOccupyType == 5) //占领虚空时返回
                        {
                            // Plays the attack effect at the destination only if no earlier effect
                            // is still alive.
                            if (atkeffctobj == null && AtkEffectPre != null)
                            {
                                atkeffctobj = GameObject.Instantiate(AtkEffectPre) as GameObject;
                                atkeffctobj.transform.SetParent(MarchList[i].MarchObj.transform.parent);
                                atkeffctobj.transform.localPosition = CurDstPos;
                                atkeffctobj.transform.localScale = Vector3.one;

                                UnityEngine.Object.Destroy(atkeffctobj, 5.0f);
                            }
                            
                            UnityEngine.Object.Destroy(MarchList[i].MarchObj);
                            MarchList.RemoveAt(i--);
                            break;
                        }

                        // If no building is found at the destination, the march stays in the list
                        // and the check repeats on the next call.
                        if (build != null)
                        {
                            bool flag = true;
                            //野地归我，不在地图显示
                            if (build.BuildType == WorldBuildType.Type_Land)//野地
                            {
                                // Land whose nID is 0 is not shown on the map, so the march is
                                // removed here and flag stops the war handoff below.
                                if (build.nID == 0)
                                {
                                    flag = false;
                                    UnityEngine.Object.Destroy(MarchList[i].MarchObj);
                                    MarchList.RemoveAt(i--);
                                }
                            }
                            if (flag)
                            {
                                iTween.Stop(MarchList[i].MarchObj);
                                //删除后才用添加战争动画，不然会创建多个MapTips
                                if (MarchList[i].MarchObj.activeInHierarchy)
                                {
                                    // Only active march objects are handed over; the novice-guide
                                    // Lua callback runs only while the world guide is on.
                                    marchmager.GetWarMager().AddWar(MarchList[i], vDestLocal);
                                    if (marchmager.GetMapManger().GuideScr.bGuideWorld)
                                    {
                                        Util.CallMethod("noviceguide", "marchBackbyguide");
                                    }
                                }
                                else
                                    MarchList[i].DestroyMe();
                                MarchList.RemoveAt(i--);
                            }
                        }
                    }
                    break;
                default:
                    // Other march types end 100 ms before EndTime, e.g. EndTime 10000 at server
                    // time 9950 leaves 50, so the march is removed.
                    if ((MarchList[i].EndTime - marchmager.GetCurServerTime()) < 100)
                    {
                        iTween.Stop(MarchList[i].MarchObj);
                        MarchList[i].DestroyMe();
                        MarchList.RemoveAt(i--);
                    }
                    break;
            }
        }
    }

    //计算行军计算
    public void CaclutPos()
    {
        // One timestamp is used for every march in this pass.
        long nTime = marchmager.GetCurServerTime();

        for (int i = 0; i < MarchList.Count; i++)
        {
            WarMarchData data = MarchList[i];
            // Active marches are not moved here; they are only hidden once they leave the camera
            // rect.
            if (data.MarchObj.activeSelf)
            {
                if (!MathScr.IsInRect(marchmager.GetCameraRect(1f), data.MarchObj.transform.localPosition, 1280))
                {
                    Util.Log("March out side", true, false, "<color=#ffffff>");
                    data.HideMe();
                }
                continue;
            }

            // Distance is speed per second times elapsed milliseconds / 1000, e.g. fSpeed 50 and
            // 4000 ms elapsed puts the march 200 units from vSrcLocal along vMove.
            Vector3 pos = vSrcLocal + vMove.normalized * data.fSpeed * (nTime - data.StartTime) * 0.001f;
            data.MarchObj.transform.localPosition = pos;

            // A hidden march that has moved into view is refreshed with the route data.
            if (MathScr.IsInRect(marchmager.GetCameraRect(1f), data.MarchObj.transform.localPosition, 1280))
            {
                Util.Log("March in side", true, false, "<color=#ffffff>");
                data.RefreshMarch(vSrcLocal, vDestLocal, marchmager.GetCurServerTime(), fLineAngle, marchmager);
            }            
        }
    }

    /// <summary>
    /// Removes every march whose bFlag is false, so it only makes sense after ResetFlag and the
    /// step that sets flags again.
    /// </summary>
    public void CheckMarch()
    {
        for (int i = 0; i < MarchList.Count; i++)
        {
            if (!MarchList[i].bFlag)
            {
                MarchList[i].DestroyMe();
                MarchList.RemoveAt(i--);
            }
        }
    }

    /// <summary>
    /// Destroys every march and then this GameObject; OnDestroy then frees the material copy.
    /// </summary>
    public void DestroyME()
    {
        for (int i = 0; i < MarchList.Count; i++)
        {
            MarchList[i].DestroyMe();
        }

        MarchList.Clear();
        UnityEngine.Object.Destroy(gameObject);
    }

    public void ResetFlag()
    {
        for (int i = 0; i < MarchList.Count; i++)
        {
            MarchList[i].bFlag = false;
        }
    }

    public MarchManager GetMarchManager()
    {
        return marchmager;
    }

    /// <summary>
    /// Returns the first march with this nMarchID, or null.
    /// </summary>
    public WarMarchData GetMarchData(int nID)
    {
        for (int i = 0; i < MarchList.Count; i++)
        {
            if (MarchList[i].nMarchID == nID)
            {
                return MarchList[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Same lookup as GetMarchData but keyed on nMarchbindid.
    /// </summary>
    public WarMarchData GetMarchDataByBindid(int nID)
    {
        for (int i = 0; i < MarchList.Count; i++)
        {
            if (MarchList[i].nMarchbindid == nID)
            {
                return MarchList[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Removes only the first match and returns whether one was found.
    /// </summary>
    public bool RemoveMarch(int nID)
    {
        for (int i = 0; i < MarchList.Count; i++)
        {
            if (MarchList[i].nMarchID == nID)
            {
                MarchList[i].DestroyMe();
                MarchList.RemoveAt(i);
                return true;
            }
        }

        return false;
    }

    public bool CheckIsNull()
    {
        if(MarchList.Count == 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// A march with an existing nMarchID replaces the old entry in place after its object is
    /// destroyed; otherwise it is appended.
    /// </summary>
    public void AddMarchData(WarMarchData data)
    {
        for (int i = 0; i < MarchList.Count; i++)
        {
            if(MarchList[i].nMarchID == data.nMarchID)
            {
                //删除创建对象
                UnityEngine.Object.Destroy(MarchList[i].MarchObj);
                MarchList[i] = data;
                return;
            }
        }

        MarchList.Add(data);                
    }

    public void HideMe ()
    {
        for (int i = 0; i < MarchList.Count; i++)
        {
            MarchList[i].HideMe ();
        }
    }

    private void Init()
    {
    }

    /// <summary>
    /// Because only the destination z is forced to -32, vMove gets a z component whenever the
    /// source z is different.
    /// </summary>
    public void SetPos(Vector3 vSrc, Vector3 vDest)
    {
        vDestLocal = vDest;
        vDestLocal.z = -32f;
        vSrcLocal = vSrc;

        vDestPos = vDest;
        vSrcPos = vSrc;

        vMove = vDestLocal - vSrcLocal;
    }

    //设置路线数据
    public void SetLineData(Vector3 vSrc, Vector3 vDest, MarchManager scr, int nLineType)
    {
        marchmager = scr;
        Init();
        SetPos(vSrc, vDest);
        Vector3 vDir = vDestLocal - vSrcLocal;

        Vector3 vDirX = Vector3.left;
        // Acos against Vector3.left gives 0 to 180 degrees, and the sign is flipped when the
        // destination is higher. Example: destination straight right gives dot -1, so 180 degrees
        // and a z rotation of 360; straight left gives 0 and a rotation of 180.
        fLineAngle = Mathf.Acos(Vector3.Dot(vDir.normalized, vDirX));
        fLineAngle = fLineAngle * Mathf.Rad2Deg;
        if(vDestLocal.y > vSrcLocal.y)
        {
            fLineAngle = -fLineAngle;
        }
        // Length includes the z difference added by the forced destination z.
        float fLineLength = vDir.magnitude;

        transform.localEulerAngles = new Vector3(0, 0, fLineAngle + 180);

        //改图片span
        RectTransform rect = transform.GetComponent<RectTransform>();
        Vector2 v2 = rect.sizeDelta;
        v2.x = fLineLength;
        _W = fLineLength;
        _H = rect.rect.height;
        rect.sizeDelta = v2;

        UnityEngine.UI.Image img = transform.GetComponent<UnityEngine.UI.Image>();
        transform.localPosition = vSrc;

        string strPic = "line_white";
        // Any nLineType other than 0, 1 or 2 keeps the white line.
        switch (nLineType)
        {
            case 0:
                strPic = "line_white";
                break;
            case 1:
                strPic = "line_green";
                break;
            case 2:
                strPic = "line_red";
                break;
        }
        marchmager.GetImageMager().LoadImage2("warline", strPic, img, (object[] ab) =>
        {
        }, new object[0]);
    }

    public float GetAngle()
    {
        return fLineAngle;
    }

    public void setSpeed(float spd)
    {
        _DirectionU = -spd * UVSpeedCoef;
    }

    void Update()
    {
        // Runs every frame through the material property, so the first Update creates the material
        // copy if nothing else has.
        material.SetFloat("_DirectionU", _DirectionU);

        material.SetFloat("_W", _W);
        material.SetFloat("_H", _H);
    }

    void OnDestroy()
    {
        if (CurMaterial != null)
            UnityEngine.Object.Destroy(CurMaterial);
    }
}
