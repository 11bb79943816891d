/*
 * Walks the UI tree under this object once at Awake and indexes its binding components so that one
 * data table can drive the whole panel. RegistChilds fills three maps: data keys to the transforms
 * of UIBindChildBase subclasses and button sound keys, button group names to their buttons, and
 * lock names to buttons. UpdateData then reads the panel's Hashtable and handles the reserved keys
 * button_group_init, show_group and lock itself. It forwards every other key that has registered
 * transforms to them through SendMessage. Buttons report clicks back through ButtonClick, which
 * keeps exactly one member of a group selected.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using LitJson;
using System.Reflection;

/// <summary>
/// 自动管理UI交互的管理器脚本，加在UI的根节点上.
/// 会自动获取UI上的UIBindChildBase的组件，自动管理UI交互的绑定。
/// </summary>
public class UIAttrBindParent : MonoBehaviour
{
    /// <summary>
    /// Maps a data key to every transform registered under it. Several transforms may share a key,
    /// and all of them receive the same value in UpdateData. Filled by RegistChilds and by
    /// reqRegist.
    /// </summary>
    protected Dictionary<string, List<Transform>> mRegMap = null;
    /// <summary>
    /// Maps a button group name to its member buttons, with each transform stored at most once.
    /// Read by ButtonClick and by the button_group_init entry.
    /// </summary>
    protected Dictionary<string, List<Transform>> mButtonGroups = null;
    protected Dictionary<string, Transform> mLockButtons = null;//给特效用到，默认为：以为空
    /// <summary>
    /// Static, so the reflection scan for bindable types runs once and is shared by every panel
    /// instance.
    /// </summary>
    static private List<Type> mTypes = null;
    [NamedArray(new string[] { "group_flag", "group_obj", "call_back" })]
    public List<GroupArray> HideGroups = new List<GroupArray>();
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    void Awake()
    {
        // The maps must exist before RegistChilds runs, because it writes into them while walking
        // the tree.
        mRegMap = new Dictionary<string, List<Transform>>();
        mButtonGroups = new Dictionary<string, List<Transform>>();
        mLockButtons = new Dictionary<string, Transform>();
        RegistChilds(transform);
    }

    /// <summary>
    /// Reached by SendMessage from UIBindChildBase.Regist with {key, transform}, so a node can add
    /// itself to mRegMap after the Awake scan. Sending the same transform twice stores it twice.
    /// </summary>
    void reqRegist(object[] param)
    {
        string key = param[0].ToString();
        Transform t = param[1] as Transform;
        if (!mRegMap.ContainsKey(key))
        {
            mRegMap[key] = new List<Transform>();
            mRegMap[key].Add(t);
        }
        else
        {
            mRegMap[key].Add(t);
        }
    }

    public void UpdateData()
    {
        // The reserved keys are processed first, in a fixed order. The final loop skips them, so a
        // child registered under one of those names never receives data.
        Hashtable data = DataConver.GetPanelData("panel_data");
        if (data.ContainsKey("button_group_init"))
        {
            Hashtable button_groups = (data["button_group_init"]) as Hashtable;
            var enu = button_groups.GetEnumerator();
            while (enu.MoveNext())
            {
                if (mButtonGroups.ContainsKey(enu.Key.ToString()))
                {
                    // Each value is the group_num to select. For example, {"tabs": 2} tells every
                    // button in group tabs to show its selected image only if its group_num is 2.
                    int index = Convert.ToInt32(enu.Value);
                    for (int i = 0; i < mButtonGroups[enu.Key.ToString()].Count; i++)
                    {
                        mButtonGroups[enu.Key.ToString()][i].SendMessage("SetClickImage", index, SendMessageOptions.DontRequireReceiver);
                    }
                }
            }
        }

        if (data.ContainsKey("show_group"))
        {//显示隐藏buttonGroups的组
            Hashtable show_group = (data["show_group"]) as Hashtable;
            // Every hide group is switched off first, so only the groups named in this update end
            // up visible.
            for (int i = 0; i < HideGroups.Count; i++)
            {
                for (int j = 0; j < HideGroups[i].group_obj.Length; j++)
                {
                    HideGroups[i].group_obj[j].SetActive(false);
                }
            }

            for (int i = 0; i < HideGroups.Count; i++)
            {
                // Matching uses the values of show_group, not its keys, so a list-like table such
                // as {1: "a", 2: "b"} shows the groups flagged a and b.
                if (show_group.ContainsValue(HideGroups[i].group_flag) == true)
                {

                    for (int j = 0; j < HideGroups[i].group_obj.Length; j++)
                    {
                        HideGroups[i].group_obj[j].SetActive(true);
                    }

                    // The callback runs for each shown group on every update that names it. When a
                    // panel is set, the call goes to that panel's name; otherwise it is called as
                    // a global method.
                    if (HideGroups[i].call_back != null)
                    {
                        if (HideGroups[i].call_back != string.Empty)
                        {
                            if (HideGroups[i].panel != null)
                                Util.CallMethod(HideGroups[i].panel.name, HideGroups[i].call_back);//回调lua
                            else
                                Util.CallGlobalMethod(HideGroups[i].call_back);//回调lua
                        }
                    }
                }
            }
        }


        if (data.ContainsKey("lock"))
        {

            Hashtable ht = (Hashtable)data["lock"];
            var enu = ht.GetEnumerator();
            while (enu.MoveNext())
            {
                string key = enu.Key.ToString();
                // Each entry maps a lock_name to a value that Convert.ToBoolean can read. Names
                // not registered by any button are ignored.
                bool isLock = Convert.ToBoolean(enu.Value);
                if (mLockButtons.ContainsKey(key))
                {
                    mLockButtons[key].SendMessage("Lock", isLock, SendMessageOptions.DontRequireReceiver);
                }
            }
        }

        var enu2 = data.GetEnumerator();
        while (enu2.MoveNext())
        {
            if (enu2.Key.ToString() == "show_group")
            {//已经处理过
                continue;
            }
            else if (enu2.Key.ToString() == "lock")
            {//已经处理过
                continue;
            }
            else if (enu2.Key.ToString() == "button_group_init")
            {//已经处理过
                continue;
            }
            else
            {
                if (mRegMap.ContainsKey(enu2.Key.ToString()))
                {
                    for (int i = 0; i < mRegMap[enu2.Key.ToString()].Count; i++)
                    {
                        // Example: {"title": "abc"} activates every transform under title and then
                        // sends it UpdateData("abc"), so a hidden bound object becomes visible
                        // whenever it gets data. SendMessage reaches the method even though the
                        // subclasses declare it protected.
                        mRegMap[enu2.Key.ToString()][i].gameObject.SetActive(true); //显示
                        mRegMap[enu2.Key.ToString()][i].SendMessage("UpdateData", enu2.Value, SendMessageOptions.DontRequireReceiver);
                    }
                }
            }
        }
    }

    private void RegistChilds(Transform t)
    {
        // Types are gathered by reflection from the assembly that holds UIBindChildBase. Only
        // direct subclasses qualify, so a class that derives from one of those subclasses is not
        // found.
        if (mTypes == null)
        {
            mTypes = new List<Type>();
            //获取所有的绑定类型
            var asm = Assembly.GetAssembly(Type.GetType("UIBindChildBase"));
            foreach (var tp in asm.GetTypes())
            {
                if (tp.BaseType == Type.GetType("UIBindChildBase"))
                {
                    mTypes.Add(tp);
                }
            }
        }

        UIBindChildBase bindBase = null;
        bool stopRecurse = false;
        // The tree control is registered separately from the loop below and skipped inside it, so
        // a node that carries it plus another bind component is listed under both keys.
        UIBindChildBase treeBase = t.GetComponent(Type.GetType("UIBindChild_TreeCtrl")) as UIBindChildBase;

        if (treeBase != null && treeBase is UIBindChildBase)
        {
            string key = treeBase.key;
            if (!mRegMap.ContainsKey(key))
            {
                mRegMap[key] = new List<Transform>();
                mRegMap[key].Add(t);
            }
            else
            {
                mRegMap[key].Add(t);
            }
        }

        for (int i = 0; i < mTypes.Count; i++)
        {
            var tpObj = mTypes[i];
            if (tpObj == Type.GetType("UIBindChild_TreeCtrl"))
            {
                continue;
            }
            bindBase = t.GetComponent(tpObj) as UIBindChildBase;
            if (bindBase != null)
            {
                if (tpObj == Type.GetType("UIBindChild_List"))
                {
                    (bindBase as UIBindChild_List).SetBaseUiName(transform.name);//仅供错误日志使用
                    stopRecurse = true;//List虽然可以转换为UIBindChildBase脚本，但是List是不会去往下递归层级的。
                }
                // Only the first component found, in mTypes order, is registered for this node;
                // any further bind components on it are ignored.
                break;
            }
        }

        if (bindBase != null)
        {
            string key = bindBase.key;
            if (!mRegMap.ContainsKey(key))
            {
                mRegMap[key] = new List<Transform>();
                mRegMap[key].Add(t);
            }
            else
            {
                mRegMap[key].Add(t);
            }
        }
        UIAutoBind_Button btn = t.GetComponent<UIAutoBind_Button>();
        if (btn != null)
        {
            // The button sends its ButtonClick messages to this transform.
            btn.panel = this.transform;
            if (btn.group_name != null && btn.group_name != string.Empty)
            {
                if (mButtonGroups.ContainsKey(btn.group_name))
                {
                    if (!mButtonGroups[btn.group_name].Contains(btn.transform))
                    {
                        mButtonGroups[btn.group_name].Add(btn.transform);
                    }
                }
                else
                {
                    List<Transform> ts = new List<Transform>();
                    ts.Add(btn.transform);
                    mButtonGroups[btn.group_name] = ts;
                }
            }

            if (btn.lock_name != null && btn.lock_name != string.Empty)
            {
                // If a lock_name repeats, only the last button found in the depth-first walk is
                // kept.
                mLockButtons[btn.lock_name] = btn.transform;
            }

            // A sound key puts the button in mRegMap, so UpdateData can pass it a table of "down"
            // and "up" sound names.
            if (btn.strSoundKey != string.Empty)
            {
                if (!mRegMap.ContainsKey(btn.strSoundKey))
                {
                    mRegMap[btn.strSoundKey] = new List<Transform>();
                    mRegMap[btn.strSoundKey].Add(t);
                }
                else
                {
                    mRegMap[btn.strSoundKey].Add(t);
                }
            }
        }

        // The stop comes after this node's own registration and button setup, so a list node is
        // still fully registered; only its descendants are skipped.
        if (stopRecurse)
        {
            return;
        }
        // Children are visited depth-first in sibling order, which is also the order entries
        // appear in each list.
        for (int i = 0; i < t.childCount; i++)
        {
            Transform child = t.GetChild(i);
            RegistChilds(child);
        }
    }

    /// <summary>
    /// Receives {transform, group_name} from UIAutoBind_Button's click listener or from
    /// CallBtnListen.
    /// </summary>
    void ButtonClick(object[] param)
    {
        Transform t = param[0] as Transform;
        string name = param[1].ToString();
        // A button without a group is told on its own that it was clicked.
        if (name == null || name == string.Empty)
        {
            Util.Log("click " + t.name,true,false,"<color=#ffffff>");
            t.SendMessage("OnClicked", true, SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            Util.Log("click " + t.name + ".group_name_" + name, true, false, "<color=#ffffff>");
            // For a group, the clicked button gets OnClicked(true) and every other member gets
            // OnClicked(false). A group name missing from mButtonGroups sends nothing, not even to
            // the clicked button.
            if (mButtonGroups.ContainsKey(name))
            {
                List<Transform> btns = mButtonGroups[name];
                for (int i = 0; i < btns.Count; i++)
                {
                    if (t == btns[i])
                    {
                        btns[i].SendMessage("OnClicked", true, SendMessageOptions.DontRequireReceiver);
                    }
                    else
                    {
                        btns[i].SendMessage("OnClicked", false, SendMessageOptions.DontRequireReceiver);
                    }
                }
            }
        }

    }
}
