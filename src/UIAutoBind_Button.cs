/*
 * Adds click, sound, selection and lock behaviour to a single button inside a UIAttrBindParent
 * tree. At Awake it gives click sounds to the first of four animated button components it finds
 * and hooks the Button's onClick to send ButtonClick to panel, which the parent assigns during its
 * scan. The parent replies with OnClicked, SetClickImage and Lock messages, and forwards sound
 * data to UpdateData. Only OnClicked(true) invokes call_back, passing the panel, this object and
 * param1.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.Events;
using System.Collections.Generic;

/// <summary>
/// Only DO_NOT_BOUNCE changes behaviour: with it, OnClicked stores the click result in bSelected.
/// </summary>
public enum EButtonClickStatus
{
    BOUNCE,//点击按钮弹起
    DO_NOT_BOUNCE,//按钮会记忆当前选择状态
}

/// <summary>
/// 会自动管理按钮的舞台效果。
/// 会向父节点注册按钮的点击事件。
/// 会管理按钮的选中状态。
/// </summary>
public class UIAutoBind_Button : MonoBehaviour
{
    public Transform panel;
    private bool bSelected;
    public string call_back;
    private Image btn_img;
    public string group_name;//btn的组名，组内的按钮只会有一个被选中。
    public string lock_name;//特效
    public bool lock_clickable;//锁定以后能否点击
    public List<GameObject> lock_show = new List<GameObject>();//显示哪些元素，在锁定这个按钮转状态的时候。
    public Color lock_color = Color.grey;//锁定以后的颜色，不填为默认值
    /// <summary>
    /// Compared against the index that SetClickImage receives.
    /// </summary>
    public int group_num = -1;//组号，用于快速判定状态。
    public EButtonClickStatus button_click_status = EButtonClickStatus.BOUNCE;//按钮随着点击动作反弹呢。还是点击记忆效果.现版本已经没了，用来防止外面调用出错，故加以保留。
    public Image selected_image;//被选中的图片显示
    public int param1 = 0;//控件自带的参数 以前的control_id;
    private Color unlock_color = Color.white;
    public string strSoundKey = string.Empty;
    UIButton UIbtn = null;
    UIButton1 UIbtn1 = null;
    UIButton2 UIbtn2 = null;
    UINormalButton UIbtn3 = null;

    /// <summary>
    /// This down sound is used until UpdateData supplies a "down" entry; the up sound starts empty.
    /// </summary>
    private string strDownSound = "effect_click_01";
    private string strUpSound = string.Empty;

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
        //获取按钮事件
        var btn = transform.GetComponent<Button>();
        UIbtn = transform.GetComponent<UIButton>();
        UIbtn1 = transform.GetComponent<UIButton1>();
        UIbtn2 = transform.GetComponent<UIButton2>();
        UIbtn3 = transform.GetComponent<UINormalButton>();//加入按钮3种动画
        // The else-if chain gives sounds only to the first component found, checked in this order.
        if (UIbtn != null)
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
        if (btn != null)
        {
            // The lambda reads group_name and panel at click time, so later changes to either take
            // effect.
            btn.onClick.AddListener(() =>
            {
                object[] param = new object[] { transform, group_name };
                panel.SendMessage("ButtonClick", param, SendMessageOptions.DontRequireReceiver);
            });
        }

        btn_img = transform.GetComponent<Image>();
        if (btn_img != null)
        {
            // The image's colour at Awake is stored so that Lock(false) can restore it.
            unlock_color = btn_img.color;
        }
    }

    public void UpdateData(object data)
    {
        Hashtable ht = (Hashtable)data;
        // Keys that are absent keep their earlier sound.
        if (ht.ContainsKey("down"))
        {
            strDownSound = ht["down"].ToString();
        }
        if (ht.ContainsKey("up"))
        {
            strUpSound = ht["up"].ToString();
        }

        if (UIbtn != null)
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
    /// Sends the same message a real click sends, so code can trigger the button without going
    /// through the onClick event.
    /// </summary>
    public void CallBtnListen()
    {
        object[] param = new object[] { transform, group_name };
        panel.SendMessage("ButtonClick", param, SendMessageOptions.DontRequireReceiver);
    }

    public void SetSelectedStatus(bool selected)
    {
        bSelected = selected;
    }

    void OnClicked(bool bClicked)
    {
        // Other members of a group receive OnClicked(false), so their stored selection is cleared
        // as well.
        if (button_click_status == EButtonClickStatus.DO_NOT_BOUNCE)
        {
            SetSelectedStatus(bClicked);

        }

        if (selected_image != null)
        {
            selected_image.gameObject.SetActive(bClicked);
        }

        // Only the chosen button calls back.
        if (bClicked)
        {
            Util.Log("click " + panel.name + "." + call_back,true,false,"<color=#ffffff>");
            Util.CallMethod(panel.name, call_back, new object[] { panel.gameObject, this.gameObject,this.param1 });
        }
    }

    void SetClickImage(int index)
    {
        if (selected_image != null)
        {
            // Example: with group_num 2, index 2 shows the selected image and any other index
            // hides it.
            selected_image.gameObject.SetActive(index == group_num);
        }
    }

    void Lock(bool locked)
    {
        if (locked)
        {
            // While locked, the Button stays usable only if lock_clickable is set. Unlocking
            // always re-enables it.
            if (!lock_clickable)
            {
                transform.GetComponent<Button>().enabled = false;
            }
            else
            {
                transform.GetComponent<Button>().enabled = true;
            }

            for (int i = 0; i < lock_show.Count; i++)
            {
                lock_show[i].SetActive(true);
            }

            if (btn_img != null)
            {
                btn_img.color = lock_color;
            }

        }
        else
        {
            transform.GetComponent<Button>().enabled = true;
            for (int i = 0; i < lock_show.Count; i++)
            {
                lock_show[i].SetActive(false);
            }

            if (btn_img != null)
            {
                btn_img.color = unlock_color;
            }
        }
    }
}
