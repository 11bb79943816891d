/*
 * Shows a timed progress bar whose fill, remaining-time text and action button follow the game
 * manager's server clock. Set, or Copy from another active bar found by FindBar, loads the times,
 * texts, icon and button settings and arms bCheck. Update turns that into bStart once server time
 * reaches the start, then refreshes fill and text each frame and calls CheckButtonState, which
 * switches the button between help, free and speed-up and binds its click to a named global
 * method. Once elapsed time passes the total, the end phase waits endDelayTime, hides attachs,
 * runs end_call_back and calls Clear, which deactivates the bar and reports removeProgressData.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ProgressBar : MonoBehaviour
{
    /// <summary>
    /// Sets how CheckButtonState handles button visibility. HIDE keeps the button hidden and SHOW
    /// keeps it shown. FREE_SHOW shows it for type 1 only inside the free window or when help is
    /// possible, and hides it for every other type. Type 99 hides the button afterwards in any
    /// mode.
    /// </summary>
    public enum ButtonMode
    {
        /// <summary>
        /// 隐藏按钮
        /// </summary>
        HIDE = 1,

        /// <summary>
        /// 免费按钮
        /// </summary>
        FREE_SHOW = 2,

        /// <summary>
        /// 永久显示按钮
        /// </summary>
        SHOW = 3,
    }

    /// <summary>
    /// Records which action the button is bound to, so CheckButtonState re-adds listeners only when
    /// the action changes and AutoBtnCall can fire the same call. NONE, set by Set, Copy or the end
    /// of the bar, means the next check rebinds.
    /// </summary>
    protected enum ButtonState
    {
        NONE,
        FREE,
        SPEED_UP,
        HELP,
    }

	/// <summary>
	/// Remaining-time threshold in server-time units. When mEndTm minus the current server time is
	/// at or below it, a type 1 bar offers the free action.
	/// </summary>
	private long mFreeTime;
    private long mId;
	/// <summary>
	/// Server-time start of the bar; Update leaves the fill alone until the clock reaches it.
	/// </summary>
	private long mStartTm;
	private long mEndTm;
    /// <summary>
    /// Set to endTm minus startTm by Set, or copied by Copy; the fill divides by its whole-second
    /// count.
    /// </summary>
    private long mTotalTm;
	private bool bStart = false;
    private float lastCheckTM = 0f;
	
	/// <summary>
	/// CheckButtonState branches on this value. Type 1 gets help, free and speed-up, type 5 gets
	/// help and speed-up, type 99 hides the button, and any other value gets speed-up. It stays -1
	/// until Set or Copy runs.
	/// </summary>
	private int mType = -1;					//0表示正常，>0表示联盟科技
	/// <summary>
	/// Help is offered only when this is nonzero and bCanHelp is true.
	/// </summary>
	private long mUnionId = 0;
	private bool bCanHelp= false;
	private string helpText = string.Empty;
	private string freeText = string.Empty;
	private string speedupText = string.Empty;
	private string img_ab = string.Empty;					//头象图片的包名
	private string pic_name = string.Empty;					//头象的名字

	public ButtonMode button_mode = ButtonMode.HIDE;		//按钮模式
	/// <summary>
	/// Armed by Set and Copy and cleared by Update the moment bStart takes over, so a bar whose
	/// start lies ahead stays frozen until then.
	/// </summary>
	private bool bCheck = false;							//检查是否开始
    /// <summary>
    /// Set when elapsed time passes the total. Update then waits endDelayTime seconds of unscaled
    /// time, counted from endStartTm, before finishing the bar.
    /// </summary>
    private bool bEnd = false;
    private float endStartTm = 0f;
    public float endDelayTime = 0f;

    private Transform mButton = null;
	public Image mProgress = null;
	public Text mTextTm = null;					//时间文本控件
    public Image mIcon = null;                      //建造的头象

	private Text mButtonText = null;
	private Text mDescText = null;
	private ButtonState state = ButtonState.NONE;
    /// <summary>
    /// Set and Copy activate every entry, while CloseProgress and the end phase deactivate them, so
    /// entries must not be null.
    /// </summary>
    public List<GameObject> attachs = new List<GameObject>();       //进度条附加的节点挂接，用作使进度条结束后隐藏的挂接点

	public Transform panel = null;			//科技的reaserch界面，用于CallMethod
	/// <summary>
	/// Names the method run once the end delay passes; null or empty skips the call. If panel is
	/// set, the call goes to Util.CallMethod with panel's name, otherwise to Util.CallGlobalMethod,
	/// both with mType and mId.
	/// </summary>
	public string end_call_back = string.Empty;

	void Start()
	{

	}

    public long GetProgressBarID()
    {
        return mId;
    }

    /// <summary>
    /// 获得进度条类型
    /// </summary>
    /// <returns>0表示正常的进度条，否则表示进度条类型为联盟的科技进度条</returns>
    public int GetProgressBarType()
    {
        return mType;
    }

    /// <summary>
    /// 判断该进度条（一般是点击免费按钮的才判断）是否得到免费
    /// </summary>
    /// <returns></returns>
    public bool IsFree()
    {
        return this.state == ButtonState.FREE;
    }

    /// <summary>
    /// 初始化
    /// </summary>
	void Awake()
	{
		if (mProgress == null)
		{
            mProgress = this.transform.FindChild("bg/progress").GetComponent<Image>();
		}
		
		if (mTextTm == null)
		{
            mTextTm = this.transform.FindChild("Text_time").GetComponent<Text>();
		}

        if (mIcon == null && this.transform.FindChild("Image_icon") != null)
        {
            mIcon = this.transform.FindChild("Image_icon").GetComponent<Image>();
        }

        if (this.transform.FindChild("Button/Text") != null)
        {
            mButtonText = this.transform.FindChild("Button/Text").GetComponent<Text>();
            mButtonText.text = string.Empty;
        }
		mButton = this.transform.FindChild("Button");
	}
	
	/// <summary>
	/// Reads the server time once per frame and runs three steps in order: the start gate, the end
	/// phase, then the running refresh. Because the end check comes before the refresh, a bar that
	/// finishes in one frame is wrapped up no earlier than the next frame, even with endDelayTime
	/// at zero.
	/// </summary>
	void Update()
	{
        LuaFramework.GameManager gameMager = LuaFramework.LuaHelper.GetGameManager();
		long curTm = gameMager.GetCurServerTime();

		if (bCheck && mStartTm <= curTm)
		{
			bCheck = false;
			bStart = true;
		}

        // Runs only while the object is active, and uses unscaled time so a changed Time.timeScale
        // does not stretch the delay. Clear then deactivates the object and resets bEnd, so this
        // block fires once per finished bar.
        if (bEnd && this.gameObject.activeSelf && Time.unscaledTime - endStartTm >= endDelayTime)
        {
            for (int i = 0; i < attachs.Count; ++i)
            {
                attachs[i].SetActive(false);
            }
            if (end_call_back != null && end_call_back != string.Empty)
            {
                if (panel != null)
                {
                    Util.CallMethod(panel.name, end_call_back, mType, mId);
                }
                else
                {
                    Util.CallGlobalMethod(end_call_back,  mType, mId);
                }
            }
            Clear();
        }

		if (bStart)
		{
            lastCheckTM = Time.unscaledTime;
            // Divides elapsed whole seconds plus one by total whole seconds. Example: start 10000,
            // now 14500 and total 60000 give (4500/1000)+1 = 5, and 5/60 ≈ 0.083. The +1 means the
            // first second already shows some fill.
            long curTmSecond = (curTm - mStartTm) / 1000 + 1;
			mProgress.fillAmount = (float)curTmSecond / (mTotalTm / 1000);

			// Remaining whole seconds, truncated toward zero: end 70000 and now 14500 give 55.
			long endsTm = (mEndTm - curTm) / 1000;
			mTextTm.text = MathScr.FormatSconds(endsTm);

			CheckButtonState(curTm);

			// The test is strictly greater, so the bar ends on the first frame after elapsed time
			// exceeds the total. State returns to NONE so the next Set or Copy starts with a fresh
			// button binding.
			if (curTm - mStartTm > mTotalTm)
			{
				bStart = false;
                bEnd = true;
                this.endStartTm = Time.unscaledTime;
                state = ButtonState.NONE;
			}
		}
	}

    /// <summary>
    /// 清除
    /// </summary>
    public void Clear()
    {
        bStart = false;
        bCheck = false;
        bEnd = false;
        this.endStartTm = 0;
        this.lastCheckTM = 0;       //清除最后一次的检测时间
		if (mProgress != null)
		{
			mProgress.fillAmount = 0;
		}
		if (mTextTm != null)
		{
			mTextTm.text = "0s";
		}

        this.gameObject.SetActive(false);

        Util.CallGlobalMethod("removeProgressData", mType, mId, true);
    }

    /// <summary>
    /// 关闭进度条
    /// </summary>
    public void CloseProgress()
    {
        this.gameObject.SetActive(false);
        for (int i = 0; i < attachs.Count; ++i)
        {
            attachs[i].SetActive(false);
        }
    }

	/// <summary>
	/// 设置物品显示
	/// </summary>
    public void Set(int type, long id, long startTm, long endTm, long freeTime, long unionId, bool canHelp, string hpText, string free_text, string speedUpText, string desc, string ab, string pic)
	{
        this.mUnionId = unionId;
        this.bCanHelp = canHelp;
        this.mFreeTime = freeTime;
        if (this.mId == id && this.mType == type && this.mStartTm == startTm && this.mEndTm == endTm)
		{
			return;
		}

		this.mStartTm = startTm;
		this.mEndTm = endTm;
        this.mId = id;
        this.mType = type;
        this.mTotalTm = endTm - startTm;
        bStart = false;
        this.helpText = hpText;
        this.freeText = free_text;
        this.speedupText = speedUpText;
        this.img_ab = ab;
        this.pic_name = pic;

		bCheck = true;
        bEnd = false;       //设置
        lastCheckTM = Time.unscaledTime;

        LuaFramework.GameManager gameMager = LuaFramework.LuaHelper.GetGameManager();
        long curTm = gameMager.GetCurServerTime();
        long curTmSecond = (curTm - mStartTm) / 1000 + 1;
        // Computed here as well, with the same formula as Update, so the bar shows the right fill
        // and time before the first Update.
        mProgress.fillAmount = (float)curTmSecond / (mTotalTm / 1000);

        long endsTm = (mEndTm - curTm) / 1000;
		mTextTm.text = MathScr.FormatSconds(endsTm);

        if (mIcon != null)
        {
            LuaFramework.ImageManger img_mg = LuaFramework.LuaHelper.GetImageManager();
            // The icon loads only when both the bundle and the picture name are non-null;
            // otherwise it is disabled.
            if (ab != null && pic != null)
            {
                mIcon.enabled = true;
                img_mg.LoadImage2(ab, pic, mIcon);
            }
            else
            {
                mIcon.enabled = false;
            }
        }

		if (mButton != null)
		{
			// Only SHOW shows the button at once. FREE_SHOW and HIDE start hidden, and
			// CheckButtonState decides visibility from the next running frame.
			if (button_mode == ButtonMode.SHOW)
			{
				mButton.gameObject.SetActive(true);
			}
			else
			{
				mButton.gameObject.SetActive(false);
			}

            // Clearing the listeners together with state NONE forces CheckButtonState to bind a
            // fresh action with this bar's values.
            state = ButtonState.NONE;
            mButton.GetComponent<Button>().onClick.RemoveAllListeners();
        }

		// Text_title is looked up on every call and must exist.
		mDescText = this.transform.FindChild("Text_title").GetComponent<Text>();
		mDescText.text = desc;
        if (mButtonText != null)
        {
            mButtonText.text = string.Empty;
        }

        for (int i = 0; i < attachs.Count; ++i)
        {
            attachs[i].SetActive(true);
        }
    }

	#region old

    /// <summary>
    /// 在物体数据列表中找到指定类型与id的对象，返回
    /// </summary>
    /// <param name="type">进度条类型</param>
    /// <param name="id">进度条id</param>
    /// <returns></returns>
    public ProgressBar FindBar(int type, long id)
    {
        //先找该进度条管理下的数据
        GameObject progPanel = GameObject.Find("panel_progressList/progressList/list");
        if (progPanel != null)
        {
            for (int i = 0; i < progPanel.transform.childCount; ++i)
            {
                Transform trans = progPanel.transform.GetChild(i);
                if (trans.gameObject.activeSelf == false)
                {
                    continue;
                }

                ProgressBar bar = trans.GetComponent<ProgressBar>();
                if (bar != null && type == bar.GetType() && id == bar.GetId())
                {
                    return bar;
                }
            }
        }
        return null;
    }
    /// <summary>
    /// 从另一个进度条复制数据
    /// </summary>
    /// <returns></returns>
    public bool Copy(int type, long id)
    {
        ProgressBar bar = FindBar(type, id);

        if (bar != null)
        {
            this.mId = bar.GetId();
            this.mType = bar.GetType();
            this.mFreeTime = bar.GetFreeTime();
            this.mStartTm = bar.GetStartTm();
            this.mEndTm = bar.GetEndTm();
            this.mTotalTm = bar.GetTotalTm();
            this.mUnionId = bar.GetUnionId();
            this.bCanHelp = bar.GetCanHelp();
            this.helpText = bar.GetHelpText();
            this.freeText = bar.GetFreeText();
            this.speedupText = bar.GetSpeedUpText();

            this.mDescText = this.transform.FindChild("Text_title").GetComponent<Text>();
            this.mDescText.text = bar.GetDesc();

            this.gameObject.SetActive(true);
            this.img_ab = bar.GetImgAb();
            this.pic_name = bar.GetImgName();

            for (int i = 0; i < attachs.Count; ++i)
            {
                attachs[i].SetActive(true);
            }

            if (mIcon != null)
            {
                LuaFramework.ImageManger img_mg = LuaFramework.LuaHelper.GetImageManager();
                if (img_ab != null && pic_name != null)
                {
                    mIcon.enabled = true;
                    img_mg.LoadImage2(img_ab, pic_name, mIcon);
                }
                else
                {
                    mIcon.enabled = false;
                }
            }

            mButton = this.transform.FindChild("Button");
            if (mButton != null)
            {
                state = ButtonState.NONE;
                mButton.GetComponent<Button>().onClick.RemoveAllListeners();

                if (button_mode == ButtonMode.SHOW)
                {
                    mButton.gameObject.SetActive(true);
                }
                else
                {
                    mButton.gameObject.SetActive(false);
                }
            }


            bStart = false;
            bCheck = true;
            bEnd = false;        //设置
            return true;
        }
        return false;
    }

    #endregion

    /// <summary>
    /// 得到进度条描述
    /// </summary>
    /// <returns></returns>
    public string GetDesc()
    {
        return mDescText.text;
    }

    /// <summary>
    /// 得到id号
    /// </summary>
    /// <returns></returns>
    public long GetId()
    {
        return mId;
    }

    /// <summary>
    /// 得到进度条类型
    /// </summary>
    /// <returns></returns>
    public int GetType()
    {
        return mType;
    }

    /// <summary>
    /// 得到免费时间
    /// </summary>
    /// <returns></returns>
    public long GetFreeTime()
    {
        return mFreeTime;
    }

    /// <summary>
    /// 得到开始时间
    /// </summary>
    /// <returns></returns>
    public long GetStartTm()
    {
        return mStartTm;
    }

    /// <summary>
    /// 得到结束时间
    /// </summary>
    /// <returns></returns>
    public long GetEndTm()
    {
        return mEndTm;
    }

    public long GetTotalTm()
    {
        return mTotalTm;
    }

    public long GetUnionId()
    {
        return mUnionId;
    }

    public bool GetCanHelp()
    {
        return bCanHelp;
    }

    public string GetHelpText()
    {
        return helpText;
    }

    public string GetFreeText()
    {
        return freeText;
    }

    public string GetSpeedUpText()
    {
        return speedupText;
    }

    public string GetImgAb()
    {
        return img_ab;
    }

    public string GetImgName()
    {
        return pic_name;
    }

	#region detail game logic

	/// <summary>
	/// 根据不同的进度类型显示免费按钮
	/// </summary>
	/// <param name="curTm"></param>
    protected void CheckButtonState(long curTm)
    {
		if (mButton != null)
		{
			if (button_mode == ButtonMode.SHOW)
			{
				if (!mButton.gameObject.activeSelf)
				{
					mButton.gameObject.SetActive(true);
				}
			}
			else if (button_mode == ButtonMode.HIDE)
			{
				if (mButton.gameObject.activeSelf)
				{
					mButton.gameObject.SetActive(false);
				}
			}
			else if (button_mode == ButtonMode.FREE_SHOW)
			{
				if (mType == 1)
                {
                    // Example: end 70000, now 65000 and free time 5000 leave 5000 remaining, which
                    // is within the window, so the button shows.
                    if (mEndTm - curTm <= mFreeTime || (bCanHelp && mUnionId != 0))
					{
						if (!mButton.gameObject.activeSelf)
						{
							mButton.gameObject.SetActive(true);
						}
					}
					else
					{
						if (mButton.gameObject.activeSelf)
						{
							mButton.gameObject.SetActive(false);
                            mButton.GetComponent<Button>().onClick.RemoveAllListeners();
                        }
					}
                }
				else
				{
					if (mButton.gameObject.activeSelf)
					{
						mButton.gameObject.SetActive(false);
                        mButton.GetComponent<Button>().onClick.RemoveAllListeners();
                    }
				}
			}
		}

		// mButtonText comes from Button/Text, so whenever it is set mButton is set too.
		if (mButtonText != null)
		{
            switch (mType)
            {
                //建造
                case 1:
                    // Help is chosen only outside the free window; inside it the free action wins
                    // even when help is possible. Example: 3000 left with free time 5000 and help
                    // allowed gives FREE.
                    if (mEndTm - curTm > mFreeTime && bCanHelp && mUnionId != 0 )
					{
						if (state != ButtonState.HELP)
						{
							state = ButtonState.HELP;
							mButtonText.text = helpText; 
                            mButton.GetComponent<Button>().onClick.RemoveAllListeners();
                            mButton.GetComponent<Button>().onClick.AddListener(() =>
                            {
                                //call LUA UI
                                Util.CallGlobalMethod("ProgHelp", mType, mId);
                            });
                        }
					}
					else
					{
                        if (mEndTm - curTm <= mFreeTime)
						{
							if (state != ButtonState.FREE)
							{
								state = ButtonState.FREE;
								mButtonText.text = freeText;
                                mButton.GetComponent<Button>().onClick.RemoveAllListeners();
                                mButton.GetComponent<Button>().onClick.AddListener(() =>
                                {
                                    //call LUA UI
                                    Util.CallGlobalMethod("ProgFreeReq", mId);
                                });
                            }
						}
						else
						{
							if (state != ButtonState.SPEED_UP)
							{
								state = ButtonState.SPEED_UP;
								mButtonText.text = speedupText;
                                mButton.GetComponent<Button>().onClick.RemoveAllListeners();
                                mButton.GetComponent<Button>().onClick.AddListener(() =>
                                {
                                    //call LUA UI
                                    Util.CallGlobalMethod("ProgSpeedUp", mType, mId);
                                });
                            }
						}
					}
                    break;
                //联盟科技
                case 5:
                    // This type has no free window: help when allowed, otherwise speed-up.
                    if (bCanHelp && mUnionId != 0)
					{
						if (state != ButtonState.HELP)
						{
							state = ButtonState.HELP;
							mButtonText.text = helpText;
                            mButton.GetComponent<Button>().onClick.RemoveAllListeners();
                            mButton.GetComponent<Button>().onClick.AddListener(() =>
                            {
                                //call LUA UI
                                Util.CallGlobalMethod("ProgHelp", mType, mId);
                            });
                        }
					}
					else
					{
						if (state != ButtonState.SPEED_UP)
						{
							state = ButtonState.SPEED_UP;
                            mButtonText.text = speedupText;
                            mButton.GetComponent<Button>().onClick.RemoveAllListeners();
                            mButton.GetComponent<Button>().onClick.AddListener(() =>
                            {
                                //call LUA UI
                                Util.CallGlobalMethod("ProgSpeedUp", mType, mId);
                            });
                        }
					}
                    break;
                //友盟登陆
                case 99:
                    // Hides the button each frame after the visibility pass, whatever button_mode
                    // says; state is left unchanged.
                    mButton.gameObject.SetActive(false);
                    break;
                default:
                    {
                        if (state != ButtonState.SPEED_UP)
                        {
                            state = ButtonState.SPEED_UP;
                            mButtonText.text = speedupText;
                            mButton.GetComponent<Button>().onClick.RemoveAllListeners();
                            mButton.GetComponent<Button>().onClick.AddListener(() =>
                            {
                                //call LUA UI
                                Util.CallGlobalMethod("ProgSpeedUp", mType, mId);
                            });
                        }
                        break;
                    }
            }
        }
    }

    /// <summary>
    /// 自动调用按钮行为
    /// </summary>
    public void AutoBtnCall()
    {
        switch (state)
        {
            case ButtonState.SPEED_UP:
                Util.CallGlobalMethod("ProgSpeedUp", mType, mId);
                break;
            case ButtonState.FREE:
                Util.CallGlobalMethod("ProgFreeReq", mId);
                break;
            case ButtonState.HELP:
                Util.CallGlobalMethod("ProgHelp", mType, mId);
                break;
        }
    }

	#endregion
    
}
