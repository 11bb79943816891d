/*
 * Holds the display data of one world-map building and drives how it appears on the map. Init
 * finds the building's child parts by fixed paths, moves the info text block under the map's
 * shared text parent, loads the default sprites and ends by hiding the building. SetAct then
 * places the building and shows or hides it, together with the city effects the map manager keeps
 * for its nPos. SetCityStatus creates or destroys those effects from a bit mask, one bit per
 * effect slot. Init must run first, because both methods use the BuildObj and textparent it
 * assigns.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using LuaFramework;
///  描述建筑的数据，位置，坐标，建筑物名称，城池BUFF，还有个建筑的对象
public class BuildData : Base
{
    /// <summary>
    /// 名字颜色
    /// </summary>
    public Color NameColor;
    /// <summary>
    /// 史实城池名字
    /// </summary>
    public string strNameText;
    /// <summary>
    /// 等级文说
    /// </summary>
    public string strLVText;
    /// <summary>
    /// 旗子
    /// </summary>
    public string strFlag;
    /// <summary>
    /// 联盟简称+名字
    /// </summary>
    public string  strUnion;
    public string strAB;
    public string strPic;
    //建筑点对象
    public GameObject BuildObj;
    //世界绝对坐标
    public int nPos;
    //是否有加成 城池类型 bff类型 魏蜀 1左上 2中上 4右上 8左下 16中下 32右下 
    public int nCityStatus;
    //地图相对坐标X 
    public int nX;
    //地图相对坐标Y
    public int nY;
    // 地图格子实际坐标
    public int nXOfMap;
    public int nYofMap;
    //格子编号由左下角开始计算 左下角为0 右上角为n
    public int nMapPos;
    public Image BuildPic;
    public RectTransform RectBuild;
    public string strName;
    public long nID;
    public int nLv;
    public int nType;
    public int nIndex;	// 代表部队类型
    public long nCurHP;
    public long nMaxHP;
    public WorldBuildType BuildType;
    public Transform textparent;
    public Transform playerText;
    public TextMesh playerName;
    public TextMesh unionName;
    public TextMesh resName;
    public Transform resText;
    public TextMesh resLv;
    public TextMesh LvText;
    public Image flag;
    public Image flagpole; //旗杆
    public Image resNameBg;
    public Image RebelBg;
    public RectTransform resrect;
    public Image buildNameBg;
    public Image HpBack;//血条背景
    public Image HpBanner;//血条
    public Image ResStatus;
    public Image HeroCaptiveBg;
    public Image HeroCaptive;
    public Transform flagTrans;

    /// <summary>
    /// Every part is found by a fixed child path under this object, so the prefab must keep these
    /// names for the lookups and the calls below to work.
    /// </summary>
    public void Init()
    {
        BuildObj = this.gameObject;
        BuildPic = Util.Get<Image>(transform, "Build");
        RectBuild = Util.Get<RectTransform>(transform, "Build");
        playerText = Util.Get<Transform>(transform, "info/worldinfo/player");
        playerName = Util.Get<Transform>(transform, "info/worldinfo/player/name").GetComponent<TextMesh>();
        unionName = Util.Get<Transform>(transform, "info/worldinfo/player/union").GetComponent<TextMesh>();
        LvText = Util.Get<Transform>(transform, "info/worldinfo/player/lv").GetComponent<TextMesh>();
        resText = Util.Get<Transform>(transform, "info/worldinfo/res");
        resLv = Util.Get<Transform>(transform, "info/worldinfo/res/level").GetComponent<TextMesh>();
        resName = Util.Get<Transform>(transform, "info/worldinfo/res/name").GetComponent<TextMesh>();
        flag = Util.Get<Image>(transform, "flag/qi");
        flagpole = Util.Get<Image>(transform, "flag/qigan");
        flagTrans = Util.Get<Transform>(transform, "flag");
        buildNameBg = Util.Get<Image>(transform, "text_bg/player_bg");
        HpBack = Util.Get<Image>(transform, "hp");
        HpBanner = Util.Get<Image>(transform, "hp/tiao");
        resNameBg = Util.Get<Image>(transform, "text_bg/res_bg");
        ResStatus = Util.Get<Image>(transform, "status");
        HeroCaptiveBg = Util.Get<Image>(transform, "captivestatus_bg");
        HeroCaptive = Util.Get<Image>(transform, "captivestatus_bg/captivestatus_icon");
        RebelBg = Util.Get<Image>(transform, "text_bg/npc_bg");
        resrect = Util.Get<RectTransform>(transform, "text_bg/res_bg");
        textparent = Util.Get<Transform>(transform, "info/worldinfo");
        // From here on the info text block is outside this object's hierarchy, so it does not
        // follow the building when the building moves; SetAct copies the building's world position
        // onto it each time it is shown.
        textparent.SetParent(mapManager.GetTextParent());
        ExternFunction.SetAct(textparent, -10);
        // These parts get the same -3000 that SetAct treats as hidden, matching the hidden state
        // the building is put in at the end of Init.
        ExternFunction.SetAct(playerText.transform, -3000);
        ExternFunction.SetAct(flagTrans, -3000);
        ExternFunction.SetAct(resText.transform, -3000);
        ExternFunction.SetAct(ResStatus.transform, -3000);
        ExternFunction.SetAct(buildNameBg.transform, -3000);
        ExternFunction.SetAct(resNameBg.transform, -3000);
        ExternFunction.SetAct(HpBack.transform, -3000);
        ExternFunction.SetAct(HpBanner.transform, -3000);
        ExternFunction.SetAct(RebelBg.transform, -3000);
        ExternFunction.SetAct(HeroCaptiveBg.transform, -3000);
        // This is a local name used as the bundle name by the sprite loads below; the strAB field
        // keeps its own value.
        string strAB = "worldbuild";
        imagemager.LoadImage2(strAB, "w4", flag);
        imagemager.LoadImage2(strAB, "bg_flagpole", flagpole);
        imagemager.LoadImage2(strAB, "mapbg_namebar", resNameBg);
        imagemager.LoadImage2(strAB, "mapbg_name2", buildNameBg);
        imagemager.LoadImage2(strAB, "mapbg_name2", RebelBg);
        imagemager.LoadImage2(strAB, "mapHP_Back", HpBack);
        imagemager.LoadImage2(strAB, "mapHP_Tiao", HpBanner);
        // Finishes by placing the building at the parent's origin in the hidden state, so a new
        // building stays invisible until a caller passes a value above -300.
        SetAct(Vector3.zero, -3000);
    }
    Vector3 vtemp;
    public bool bCaptive;
    public bool bAct;
    /// <summary>
    /// fValue 小于-300表示隐藏，大于-300表示显示
    /// </summary>
    /// <param name="fValue"></param>
    public void SetAct(Vector3 vLocalPos, float fValue = -3000,bool bWorld = false)
    {
        bAct = fValue > -300 ? true : false;
        // Effects are looked up in the map manager by nPos, so nPos must be set before this call;
        // a null list just skips the effect handling.
        List<CityEffectData> list = mapManager.GetCityEffectList(nPos);
        if (bAct)
        {
           
            BuildObj.transform.localPosition = vLocalPos;
            if(bWorld)
            {
                vtemp = BuildObj.transform.position;
                vtemp.z = fValue;
                BuildObj.transform.position = vtemp;
            }
            else
            {
                vtemp = BuildObj.transform.localPosition;
                vtemp.z = fValue;
                BuildObj.transform.localPosition = vtemp;
            }
            // Only the shown case moves the detached text block; when the building is hidden, the
            // block keeps its last position.
            textparent.position = BuildObj.transform.position;
            if (list != null)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    if (list[i].EffectObj != null)
                    {
                        ExternFunction.SetAct(list[i].EffectObj.transform, fValue);
                        list[i].EffectObj.SetActive(bAct);
                        // Each effect is put on the building's world position and then raised by
                        // 90 local units in y, the same offset SetCityStatus uses when it creates
                        // an effect.
                        list[i].EffectObj.transform.position = BuildObj.transform.position;
                        Vector3 vtemp = list[i].EffectObj.transform.localPosition;
                        vtemp.y += 90;
                        list[i].EffectObj.transform.localPosition = vtemp;
                    }
                }
            }
        }
        else
        {
            BuildObj.transform.localPosition = vLocalPos;
            if (bWorld)
            {
                vtemp = BuildObj.transform.position;
                vtemp.z = fValue;
                BuildObj.transform.position = vtemp;
            }
            else
            {
                vtemp = BuildObj.transform.localPosition;
                vtemp.z = fValue;
                BuildObj.transform.localPosition = vtemp;
            }
            if (list != null)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    if (list[i].EffectObj != null)
                    {
                        ExternFunction.SetAct(list[i].EffectObj.transform, fValue);
                        list[i].EffectObj.SetActive(bAct);
                    }
                }
            }
        }
       
    }
    /// <summary>
    /// nstatus is a bit mask over seven effect slots, where bit i stands for slot i. For example, 5
    /// (binary 101) keeps or creates the effects for slots 0 and 2 and destroys any existing effect
    /// in slots 1, 3, 4, 5 and 6. objpre is indexed by slot, so it must have an entry for every
    /// slot whose bit is set.
    /// </summary>
    public void SetCityStatus(int nstatus, GameObject[] objpre, Transform TransParent,MapManager mapmager)
    {
        List<CityEffectData> list = mapmager.GetCityEffectList(nPos);
        // Zero clears everything: each effect object in the manager's list for nPos is destroyed
        // and its reference set to null, without looking at slots.
        if (nstatus == 0)
        {
            nCityStatus = 0;
            if (list != null)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    if (list[i].EffectObj != null)
                    {
                        Object.Destroy(list[i].EffectObj);
                    }
                    list[i].EffectObj = null;
                }
            }
            return;
        }

        nCityStatus = nstatus;

        for (int i = 0; i < 7; i++)
        {
            GameObject obj1 = mapmager.GetCityEffect(i,nPos);
            int nITemp = 1 << i;

            if ((nCityStatus & nITemp) == nITemp)
            {
                // A new effect is built only when the slot has none yet and a prefab exists for
                // that slot; a slot with neither stays empty.
                if (obj1 == null && objpre[i]!=null)
                {
                    obj1 = GameObject.Instantiate(objpre[i]);
                    obj1.transform.SetParent(TransParent);
                    obj1.transform.position = BuildObj.transform.position;
                    Vector3 vtemp = obj1.transform.localPosition;
                    vtemp.y += 90;
                    obj1.transform.localPosition = vtemp;
                    obj1.transform.localScale = Vector3.one;
                    obj1.SetActive(true);
                    // The effect is named after nPos and stored back into the manager, so the next
                    // call finds it through GetCityEffect instead of creating a duplicate.
                    obj1.name ="CoverObj"+ nPos;
                    mapmager.SetCityEffect(i, nPos, obj1);
                }
                if(obj1!=null)
                    obj1.SetActive(true);
            }
            else
            {
                // A cleared bit destroys the existing effect for that slot.
                if (obj1 != null)
                {
                    Object.Destroy(obj1);
                    obj1 = null;
                }
            }
        }
    }
}
