/*
 * List-row versions of bound UI components. Each keeps its row root (mNodeParent) beside the list
 * owner (mBaseParent), and Bind asks the owner via SendMessage("reqUpdateData") for its row's
 * data, sending its transform, an index and key. The index is either a number from the bind
 * arguments minus one, or the row root's sibling index. UpdateData takes a Hashtable. For the
 * button it stores eight callback parameters and a state that picks which group's objects show and
 * which callback a click runs. The other components drive fills, timed progress, progress bars and
 * slider groups. Delete hides the row root.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LuaFramework;
using System;
using LuaInterface;
using UnityEngine.UI;

/// <summary>
/// List-row button whose state string selects among button_groups. UpdateData shows that group's
/// objects and hides the rest. A click calls the group's call_back with the eight stored
/// parameters, on the group's panel name or as a global method.
/// </summary>
public class UIBindListChild_Button:UIBindChildBase
{
    // 按钮可能有几种状态
    public List<GroupArray> button_groups;
    // 同一组需要影响的对象
    public List<GameObject> attach;
    // 绑定对应的状态
    public int group_index;
    /// <summary>
    /// Minimum seconds between accepted clicks; zero or below disables throttling. UpdateData can
    /// replace it through "click_delay".
    /// </summary>
    public float click_delay = -1;

    /// <summary>
    /// Row root supplied by Bind; Delete hides it.
    /// </summary>
    protected Transform mNodeParent;
    // 当前按钮点击锁
    protected bool click_locked = false;
    /// <summary>
    /// Unscaled time of the last accepted click, compared in Update to release the lock.
    /// </summary>
    protected float last_click_tm;

    private object param1;
    private object param2;
    private object param3;
    private object param4;
    private object param5;
    private object param6;
    private object param7;
    private object param8;

    /// <summary>
    /// Current state, compared against each group's group_flag.
    /// </summary>
    string status;

    /// <summary>
    /// Empty means the button belongs to no group. Otherwise a matching click reports SetGroupState
    /// to mBaseParent with this name.
    /// </summary>
    string group_name = string.Empty;

    //按钮音效
    private string strDownSound ="effect_click_01";
    private string strUpSound = string.Empty;

    UIButton UIbtn;
    UIButton1 UIbtn1;
    UIButton2 UIbtn2;
    UINormalButton UIbtn3;

    public UIBindListChild_Button()
    {
        button_groups = new List<GroupArray>();
        attach = new List<GameObject>();
        group_index = -1;
    }

    // Use this for initialization
    void Start () 
    {
	}
	
	// Update is called once per frame
	void Update () 
    {
        // 如果需要并且是点击锁住状态则尝试解锁
        if (click_delay > 0 && click_locked == true)
        {
            float cur_tm = Time.unscaledTime;
            // Example: with click_delay 0.5 and a click at 10.0 s, clicks stay ignored until
            // Update runs at 10.5 s or later.
            if (cur_tm - last_click_tm >= click_delay)
            {
                click_locked = false;
            }
        }
	}

    void Awake()
    {
        Button btn = transform.GetComponent<Button>();
        if (btn != null)
        {
            // Clicks arriving while locked return before any group logic, so they are dropped
            // rather than queued.
            btn.onClick.AddListener(delegate()
            {
                // check click frequency
                if (click_delay > 0)
                {
                    if (click_locked == true)
                    {
                        return;
                    }

                    // lock click
                    click_locked = true;
                    last_click_tm = Time.unscaledTime;
                }

                // Stops after the first matching group that has a callback. Matching groups
                // earlier in the list without a callback still send SetGroupState.
                for (int i = 0; i < button_groups.Count; i++)
                {
                    if (button_groups[i].group_flag == status)
                    {
                        // 按钮组逻辑
                        if (group_name != null && group_name != string.Empty)
                        {
                            object[] objs = new object[2] { transform, group_name };
                            // Pairs this button's transform with its group name for the owner.
                            // DontRequireReceiver avoids an error when no object handles
                            // SetGroupState.
                            mBaseParent.SendMessage("SetGroupState", objs, SendMessageOptions.DontRequireReceiver);
                        }

                        if (button_groups[i].call_back != null && button_groups[i].call_back != string.Empty)
                        {
                            if (button_groups[i].panel != null)
                            {
                                Util.CallMethod(button_groups[i].panel.name, button_groups[i].call_back, param1, param2, param3, param4, param5, param6, param7, param8);
                            }
                            else
                            {
                                Util.CallGlobalMethod(button_groups[i].call_back, param1, param2, param3, param4, param5, param6, param7, param8);
                            }

                            break;
                        }
                    }
                }
            });
        }

        // Only the first of these four button types found gets the click sounds, in this order.
        // The references are kept so UpdateData can reapply sounds.
        UIbtn = transform.GetComponent<UIButton>();
        UIbtn1 = transform.GetComponent<UIButton1>();
        UIbtn2 = transform.GetComponent<UIButton2>();
        UIbtn3 = transform.GetComponent<UINormalButton>();
        if ( UIbtn != null)
        {
            UIbtn.SetBtnSound(strDownSound, strUpSound);
        }
        else if ( UIbtn1 != null)
        {
            UIbtn1.SetBtnSound(strDownSound, strUpSound);
        }
        else if ( UIbtn2 != null)
        {
            UIbtn2.SetBtnSound(strDownSound, strUpSound);
        }
        else if ( UIbtn3 != null)
        {
            UIbtn3.SetBtnSound(strDownSound, strUpSound);
        }
    }

    /// <summary>
    /// Runs the click logic with no click lock and no break, so every group whose flag matches the
    /// state is invoked.
    /// </summary>
    public void CallBtnListen()
    {
        for (int i = 0; i < button_groups.Count; i++)
        {
            if (button_groups[i].group_flag == status)
            {
                // 按钮组逻辑
                if (group_name != null && group_name != string.Empty)
                {
                    object[] objs = new object[2] { transform, group_name };
                    mBaseParent.SendMessage("SetGroupState", objs, SendMessageOptions.DontRequireReceiver);
                }

                if (button_groups[i].call_back != null && button_groups[i].call_back != string.Empty)
                {
                    if (button_groups[i].panel != null)
                    {
                        Util.CallMethod(button_groups[i].panel.name, button_groups[i].call_back, param1, param2, param3, param4, param5, param6, param7, param8);
                    }
                    else
                    {
                        Util.CallGlobalMethod(button_groups[i].call_back, param1, param2, param3, param4, param5, param6, param7, param8);
                    }
                }
            }
        }

    }

    /// <summary>
    /// o holds the list owner, the row root and optionally index strings. If o[2] parses as an int
    /// it is used; else o[3] is tried when present. The result minus one is sent: "3" gives 2, and
    /// an unparsed index gives -1. o[2] and o[3] must be strings or null for the casts.
    /// </summary>
    private void Bind(object[] o)
    {
        mBaseParent = o[0] as Transform;
        mNodeParent = o[1] as Transform;
        
        if (o.Length > 2)
        {
            int index = 0;
            if(!int.TryParse((string)o[2],out index) && o.Length > 3)
            {
                int.TryParse((string)o[3], out index);
            }

            // 按钮用的是模板方式或是网格方式索引模式
            object[] param = new object[3]{transform, index - 1, key};
            mBaseParent.SendMessage("reqUpdateData", param, SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            // GetSiblingIndex is already zero-based, so no adjustment is applied here.
            object[] param = new object[3]{transform, mNodeParent.GetSiblingIndex(), key};
            mBaseParent.SendMessage("reqUpdateData", param, SendMessageOptions.DontRequireReceiver);
        }
    }
    
    /// <summary>
    /// Indexing a Hashtable with a missing key yields null, so any param not supplied becomes null
    /// instead of keeping an earlier value.
    /// </summary>
    private void UpdateData(object data)
    {
        Hashtable hash = (Hashtable)data;

        param1 = hash["param1"];
        param2 = hash["param2"];
        param3 = hash["param3"];
        param4 = hash["param4"];
        param5 = hash["param5"];
        param6 = hash["param6"];
        param7 = hash["param7"];
        param8 = hash["param8"];

        // A missing state becomes empty, which matches groups whose group_flag is empty.
        if (hash["state"] != null)
        {
            status = hash["state"].ToString();
        }
        else 
        {
            status = string.Empty; 
        }

        // Overwritten only when supplied, so an earlier click_delay otherwise stays in effect.
        if (hash["click_delay"] != null)
        {
            click_delay = (float)Convert.ToDouble(hash["click_delay"]);
        }

        if (hash.ContainsKey("group_name"))
        {
            if (hash["group_name"] != null)
            {
                group_name = hash["group_name"].ToString();

                // With a group name, attached objects take init_state, or are hidden when none is
                // given. Without a group name they are left as they are.
                if (hash.ContainsKey("init_state") && hash["init_state"] != null)
                {
                    bool init = Convert.ToBoolean(hash["init_state"]);
                    for (int i = 0; i < attach.Count; i++)
                    {
                        attach[i].SetActive(init);
                    }
                }
                else
                {
                    for (int i = 0; i < attach.Count; i++)
                    {
                        attach[i].SetActive(false);
                    }
                }
            }
            else 
            {
                group_name = string.Empty; 
            }
        }
        else 
        { 
            group_name = string.Empty; 
        }

        // Non-matching groups are hidden before matching ones are shown, so an object listed in
        // both ends up active.
        for (int i = 0; i < button_groups.Count; i++)
        {
            if (status != button_groups[i].group_flag)
            {
                for (int j = 0; j < button_groups[i].group_obj.Length; j++)
                {
                    button_groups[i].group_obj[j].SetActive(false);
                }
            }
        }

        for (int i = 0; i < button_groups.Count; i++)
        {
            if (status == button_groups[i].group_flag)
            {
                for (int j = 0; j < button_groups[i].group_obj.Length; j++)
                {
                    button_groups[i].group_obj[j].SetActive(true);
                }
            }
        }

        // Sound overrides persist across payloads until replaced.
        if(hash.ContainsKey("down"))
        {
            strDownSound = hash["down"].ToString();
        }
        if(hash.ContainsKey("up"))
        {
            strUpSound = hash["up"].ToString();
        }
        if ( UIbtn != null)
        {
            UIbtn.SetBtnSound(strDownSound, strUpSound);
        }
        else if (UIbtn1 != null)
        {
            UIbtn1.SetBtnSound(strDownSound, strUpSound);
        }
        else if (UIbtn2 != null)
        {
            UIbtn2.SetBtnSound(strDownSound, strUpSound);
        }
        else if (UIbtn3 != null)
        {
            UIbtn3.SetBtnSound(strDownSound, strUpSound);
        }
    }

    /// <summary>
    /// Hides the row root instead of destroying it.
    /// </summary>
    private void Delete()
    {
        mNodeParent.gameObject.SetActive(false);
    }

    private void SetAttachState(bool active)
    {
        for (int i = 0; i < attach.Count; i++)
        {
            attach[i].SetActive(active);
        }
    }
}

/// <summary>
/// Image binding for list rows; Bind always identifies the row by the row root's sibling index.
/// </summary>
public class UIBindListChild_Image:UIBindChild_Image
{
    protected Transform mNodeParent;
    
    // Use this for initialization
    void Start () 
    {
    }
    
    // Update is called once per frame
    void Update () 
    {
    }

    // 重载绑定方法
    protected void Bind(object[] o)
    {
        mBaseParent = o[0] as Transform;
        mNodeParent = o[1] as Transform;
        
        object[] param = new object[3]{transform, mNodeParent.GetSiblingIndex(), key};
        mBaseParent.SendMessage("reqUpdateData", param, SendMessageOptions.DontRequireReceiver);
    }
    
    private void Delete()
    {
        mNodeParent.gameObject.SetActive(false);
    }
}

/*
 * 对应血条脚本，带数字
 */
public class UIBindListChild_Image2:UIBindChild_Image2
{
    protected Transform mNodeParent;

    /// <summary>
    /// Chooses the index the same way as the button's Bind: an explicit index string minus one,
    /// else the row root's sibling index.
    /// </summary>
    protected void Bind(object[] o)
    {
        mBaseParent = o[0] as Transform;
        mNodeParent = o[1] as Transform;

        if (o.Length > 2)
        {
            int index = 0;
            if (!int.TryParse((string)o[2], out index) && o.Length > 3)
            {
                int.TryParse((string)o[3], out index);
            }
            
            // 用的是模板方式或是网格方式索引模式
            object[] param = new object[3]{transform, index - 1, key};
            mBaseParent.SendMessage("reqUpdateData", param, SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            object[] param = new object[3]{transform, mNodeParent.GetSiblingIndex(), key};
            mBaseParent.SendMessage("reqUpdateData", param, SendMessageOptions.DontRequireReceiver);
        }
    }
    
    private void Delete()
    {
        mNodeParent.gameObject.SetActive(false);
    }
}

/*
 * 对应XPBox脚本
 */
public class UIBindListChild_Image3:UIBindChild_Image3
{
    protected Transform mNodeParent;

    /// <summary>
    /// Same index rule as the button's Bind.
    /// </summary>
    protected void Bind(object[] o)
    {
        mBaseParent = o[0] as Transform;
        mNodeParent = o[1] as Transform;
        
        if (o.Length > 2)
        {
            int index = 0;
            if (!int.TryParse((string)o[2], out index) && o.Length > 3)
            {
                int.TryParse((string)o[3], out index);
            }
            
            // 用的是模板方式或是网格方式索引模式
            object[] param = new object[3]{transform, index - 1, key};
            mBaseParent.SendMessage("reqUpdateData", param, SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            object[] param = new object[3]{transform, mNodeParent.GetSiblingIndex(), key};
            mBaseParent.SendMessage("reqUpdateData", param, SendMessageOptions.DontRequireReceiver);
        }
    }
    
    private void Delete()
    {
        mNodeParent.gameObject.SetActive(false);
    }
}

/*
 * 对应Header脚本，带名字
 */
public class UIBindListChild_Image4:UIBindChild_Image4
{
    protected Transform mNodeParent;

    /// <summary>
    /// Same index rule as the button's Bind.
    /// </summary>
    protected void Bind(object[] o)
    {
        mBaseParent = o[0] as Transform;
        mNodeParent = o[1] as Transform;
        
        if (o.Length > 2)
        {
            int index = 0;
            if (!int.TryParse((string)o[2], out index) && o.Length > 3)
            {
                int.TryParse((string)o[3], out index);
            }
            
            // 用的是模板方式或是网格方式索引模式
            object[] param = new object[3]{transform, index - 1, key};
            mBaseParent.SendMessage("reqUpdateData", param, SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            object[] param = new object[3]{transform, mNodeParent.GetSiblingIndex(), key};
            mBaseParent.SendMessage("reqUpdateData", param, SendMessageOptions.DontRequireReceiver);
        }
    }
    
    private void Delete()
    {
        mNodeParent.gameObject.SetActive(false);
    }
}

public class UIBindListChild_ImgProg:UIBindListChild_Image
{
    public UIBindListChild_ImgProg()
    {
    }

	// Use this for initialization
	void Start () 
    {
	}
	
	// Update is called once per frame
	void Update () 
    {
	}

    /// <summary>
    /// Sets the row image's fill to cur / max: cur 30 and max 120 give 0.25.
    /// </summary>
    protected void UpdateData(object data)
    {
        Hashtable hash = (Hashtable)data;
        double cur = Convert.ToDouble(hash["cur"]);
        double max = Convert.ToDouble(hash["max"]);

        Image img = transform.GetComponent<Image>();
        if (img != null)
        {
            img.fillAmount = (float)(cur / max);
        }
    }
}

/// <summary>
/// Timed progress row. It fills img by elapsed seconds over total seconds and shows the seconds
/// left in time. It refreshes once per unscaled second until done, then calls call_back.
/// </summary>
public class UIBindListChild_ImgTmProg:UIBindListChild_ImgProg
{
    public Text time;
    public Image img;

    /// <summary>
    /// Milliseconds on the server clock, as the divisions by 1000 assume.
    /// </summary>
    private long mStartTm;
    private long mEndTm;
    private long mTotalTm;
    private float lastCheckTM;
    private bool bStart;

    public GameObject panel;
    public string call_back;
    public UIBindListChild_ImgTmProg()
    {
    }
    
    // Use this for initialization
    void Start () 
    {
    }
    
    // Update is called once per frame
    void Update () 
    {
        if (!bStart)
        {
            return;
        }
        
        if (Time.unscaledTime - lastCheckTM >= 1.0f)
        {
            GameManager game_mgr = LuaHelper.GetGameManager();
            long server_tm = game_mgr.GetCurServerTime();

            lastCheckTM = Time.unscaledTime;

            // total = end - begin, sec_left = total - (cur - begin), sec_passed = sec_total - sec_left
            long sec_passed = (server_tm - mStartTm) / 1000 + 1;
            // Example: start 0, end 60,000 and server 15,000 give sec_passed 16 of 60 seconds, a
            // fill of about 0.27, and 45 seconds left.
            img.fillAmount = (float)((double)sec_passed / (double)(mTotalTm / 1000));

            long sec_diff = (mEndTm - server_tm) / 1000;
            time.text = MathScr.FormatSconds(sec_diff);
            
            // Because of the +1 in sec_passed, completion comes one second before endTm: with a 60
            // s span it triggers once 59 whole seconds have elapsed.
            if (sec_passed >= (mTotalTm / 1000))
            {
                bStart = false;
                if (call_back != null && call_back != string.Empty)
                {
                    if (panel != null)
                    {
                        Util.CallMethod(panel.name, call_back);
                    }
                    else
                    {
                        Util.CallGlobalMethod(call_back);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Reads startTm and endTm and draws the fill and time at once. Per-second updates run only if
    /// the span is not yet complete. A completed span clears the time text and does not fire
    /// call_back.
    /// </summary>
    protected void UpdateData(object data)
    {
        Hashtable hash = (Hashtable)data;
        long start_tm = Convert.ToInt64(hash["startTm"]);
        mStartTm = start_tm;
        long end_tm = Convert.ToInt64(hash["endTm"]);
        mEndTm = end_tm;
        mTotalTm = end_tm - start_tm;

        GameManager game_mgr = LuaHelper.GetGameManager();
        long server_tm = game_mgr.GetCurServerTime();
        lastCheckTM = Time.unscaledTime;

        long sec_passed = (server_tm - mStartTm) / 1000 + 1;
        img.fillAmount = (float)((double)sec_passed / (double)(mTotalTm / 1000));
		long sec_left = (mEndTm - server_tm) / 1000;
		time.text = MathScr.FormatSconds(sec_left);
		if (sec_passed < (mTotalTm / 1000)) 
        {
            bStart = true;
		} 
        else 
        {
            time.text = string.Empty;
            bStart = false;
		}
    }
}

public class UIBindListChild_ProgBar:UIBindChild_ProgBar
{
    private Transform mNodeParent;

	// Use this for initialization
	void Start () 
    {
	}
	
	// Update is called once per frame
	void Update () 
    {
	}

    /// <summary>
    /// Identifies the row only by the row root's sibling index.
    /// </summary>
    private void Bind(object[] o)
    {
        mBaseParent = o[0] as Transform;
        mNodeParent = o[1] as Transform;

        object[] param = new object[3]{transform, mNodeParent.GetSiblingIndex(), key};
        mBaseParent.SendMessage("reqUpdateData", param, SendMessageOptions.DontRequireReceiver);
    }

    private void UpdateData(object data)
    {
        Hashtable hash = (Hashtable)data;
        // The entry count chooses the action, so the payload must carry exactly these keys. With 2
        // entries (prog_type, id) it copies existing bar state through mBarCtrl.Copy, hiding the
        // bar if that fails. With 13 it passes every field to mBarCtrl.Set. Any other count hides
        // the bar, so adding or dropping a key switches the branch.
        if (hash.Count == 2) 
        {
            // cach id
            int prog_type = Convert.ToInt32(hash["prog_type"]);
            long id = Convert.ToInt64(hash["id"]);
            if (mBarCtrl.Copy(prog_type, id) == false)
            {
                mBarCtrl.gameObject.SetActive(false);
            }
        } 
        else if (hash.Count == 13) 
        {
            // init
            int type = Convert.ToInt32(hash["type"]);
            long id = Convert.ToInt64(hash["id"]);
            long startTm = Convert.ToInt64(hash["startTm"]);
            long endTm = Convert.ToInt64(hash["endTm"]);
            long freeTime = Convert.ToInt64(hash["freeTime"]);
            long unionId = Convert.ToInt64(hash["unionId"]);
            // Parses the text form, so a bool or a "true"/"false" string in either case is
            // accepted.
            bool canHelp = Boolean.Parse(hash["canHelp"].ToString());
            string helpText = hash["helpText"].ToString();
            string freeText = hash["freeText"].ToString();
            string speedupText = hash["speedupText"].ToString();
            string desc = hash["desc"].ToString();
            string ab = hash["ab"].ToString();
            string pic = hash["pic"].ToString();

            mBarCtrl.Set(type, id, startTm, endTm, freeTime, unionId, canHelp, helpText, freeText, speedupText, desc, ab, pic);
        } 
        else 
        {
            mBarCtrl.gameObject.SetActive(false);
        }
    }
}

public class UIBindListChild_Show:UIBindChild_Show
{
    protected Transform mNodeParent;

	// Use this for initialization
	void Start () 
    {
	}
	
	// Update is called once per frame
	void Update () 
    {
	}

    /// <summary>
    /// Identifies the row only by the row root's sibling index.
    /// </summary>
    private void Bind(object[] o)
    {
        mBaseParent = o[0] as Transform;
        mNodeParent = o[1] as Transform;
        
        object[] param = new object[3] { transform, mNodeParent.GetSiblingIndex(), key };
        mBaseParent.SendMessage("reqUpdateData", param, SendMessageOptions.DontRequireReceiver);
    }
}

public class UIBindListChild_Slider: UIBindChildBase
{
    protected Transform mNodeParent;
    public sliderList ctrl;

	// Use this for initialization
	void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update () 
    {
	
	}

    private void Bind(object[] o)
    {
        mBaseParent = o[0] as Transform;
        mNodeParent = o[1] as Transform;

        object[] param = new object[3] {transform, mNodeParent.GetSiblingIndex(), key };
        mBaseParent.SendMessage("reqUpdateData", param, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Configures the row's InputAndSliderGroup from name, max and id and renames this transform to
    /// name. init_val and cur_val default to 0, show_only to false, and btn_change to 0.
    /// </summary>
    private void UpdateData(object data)
    {
        Hashtable hash = (Hashtable)data;
        string name = Convert.ToString(hash["name"]);
        // The unsigned conversions throw OverflowException for negative values.
        ulong max = Convert.ToUInt64(hash["max"]);
        int id = Convert.ToInt32(hash["id"]);
        ulong init = 0;
        if(hash.ContainsKey("init_val"))
        {
            init = Convert.ToUInt64(hash["init_val"]);
        }
        ulong cur = 0;
        if (hash.ContainsKey("cur_val"))
        {
            cur = Convert.ToUInt64(hash["cur_val"]);
        }

        bool show_only = false;
        if (hash.ContainsKey("show_only"))
        {
            show_only = Convert.ToBoolean(hash["show_only"]);
        }

        transform.name = name;
        // The row must carry an InputAndSliderGroup; each GetComponent call looks it up again.
        transform.GetComponent<InputAndSliderGroup>().InitData(name, max, id, init, cur, show_only);
        if (hash.ContainsKey("btn_change"))
        {
            long change = Convert.ToInt64(hash["btn_change"]);
            transform.GetComponent<InputAndSliderGroup>().SetButtons(change);
        }
        else
        {
            transform.GetComponent<InputAndSliderGroup>().SetButtons(0);
        }
    }
}

public class UIBindListChild_StatusCtrl:UIBindChild_StatusCtrl
{
    Transform mNodeParent;

    // Use this for initialization
    void Start () 
    {
    }
    
    // Update is called once per frame
    void Update () 
    {
    }
    
    /// <summary>
    /// Same index rule as the button's Bind: an explicit index string minus one, else the row
    /// root's sibling index.
    /// </summary>
    private void Bind(object[] o)
    {
        mBaseParent = o[0] as Transform;
        mNodeParent = o[1] as Transform;

        if(o.Length>2)
        {
            int index = 0;
            if (!int.TryParse((string)o[2], out index) && o.Length > 3)
            {
                int.TryParse((string)o[3], out index);
            }
            
            // 用的是模板方式或是网格方式索引模式
            object[] param = new object[3]{transform, index - 1, key};
            mBaseParent.SendMessage("reqUpdateData", param, SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            object[] param = new object[3]{transform, mNodeParent.GetSiblingIndex(), key};
            mBaseParent.SendMessage("reqUpdateData", param, SendMessageOptions.DontRequireReceiver);
        }
    }
}
