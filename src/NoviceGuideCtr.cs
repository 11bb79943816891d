/*
 * Runs a tutorial overlay made of a cover object, a typewriter message box with a talker portrait,
 * a highlight frame and a pointing finger, driven from Lua through Util.CallMethod on the
 * "noviceguide" module. A step sets the cover mode from a type number and may show a message
 * through SetInfo, whose completion callback continues the step. Targets are lifted onto the cover
 * by ChangeUIParent, which records their parent, sibling index and local position in RecordList so
 * that ResumeUI or ResumeCity can restore them. Button, input field and slider listeners report
 * back to Lua through the stored luafunc index, and Update handles timed auto-advance, the wait
 * timeout, idle hints and the pause check. Init must run before most members, because it resolves
 * the child objects and managers.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using LuaFramework;

public class NoviceGuideCtr : MonoBehaviour {

    /// <summary>
    /// Exposed read-only as bGuideWorld; GuideToFighttown and SetFightTownValue set it and
    /// EndGuildTOFightTown clears it.
    /// </summary>
    bool bFightToTown = false;

    /// <summary>
    /// Index of the pending Lua callback, set by SetLuaFun; 0 means none. GuildEvent,
    /// InputValueChange and SliderValueChange pass it to "callluafun" and then reset it to 0, so
    /// each SetLuaFun yields at most one callback.
    /// </summary>
    int luafunc = 0;

    /// <summary>
    /// Size given to the highlight frame by ChangeUIParent and SetAutoShowUI, filled from fw/fh in
    /// AddBtnListener and AddToProcessBar.
    /// </summary>
    Vector2 vSize = Vector2.zero;
    GameObject btnObj;
    GameObject CoverObj;
    Image CoverImage;
    BoxCollider CoverBox;
    Button CoverBtn;

    /// <summary>
    /// Where a lifted transform came from, so it can be put back; Clear marks an entry as spent
    /// with nDepth -1.
    /// </summary>
    private class RecordData {
        public Transform ActTrans;
        public Vector3 vOrignalPos;
        public Transform OrignalParent;
        public int nDepth;
        public void Clear(){
this.ActTrans = null;
this.vOrignalPos = Vector3.zero;
this.OrignalParent = null;
this.nDepth = -1;
        }
    }
    /// <summary>
    /// Created in Init, appended by ChangeUIParent and emptied by ResumeUI or ResumeCity; entries
    /// whose transform has since been destroyed are skipped on restore.
    /// </summary>
    List<RecordData> RecordList;
    /// <summary>
    /// Transform tagged "GuiCamera"; its position is subtracted when a world-space target is placed
    /// under the cover.
    /// </summary>
    Transform WorldCamera;

    /// <summary>
    /// Seconds after fStartTime before Update auto-completes the current nGuildType step; 0 turns
    /// that off.
    /// </summary>
    float fDelayTime = 0;
    float fWaitTime = 0;

    /// <summary>
    /// Kind of step that Update may auto-complete: 1 button (AddBtnListener), 2 input field
    /// (AddInputFiledListener), 3 slider (AddSliderListener), 0 none.
    /// </summary>
    byte nGuildType=0;
    float fStartTime = 0;
    /// <summary>
    /// Last nType given to AddBtnListener; when it is 4, ChangeUIParent leaves targets in place and
    /// only positions the frame and finger.
    /// </summary>
    byte nQuestType = 0;
    public bool bGuideWorld {
        get { return bFightToTown; }
    }

    RectTransform FingerObj;

    RectTransform BtnKuang=null;

    Button Kuangbtn;

    bool bGuiding = false;

    TypeWriteText MsgText;
    Image HeadIcon;

    GameObject MsgObj;

    GameObject msgtextobj;

    Transform NameTrans;

    Text NameText;
    ImageManger ImageMager;
    CityManager citymager;
    PanelManager panelmager;
    /// <summary>
    /// Resolved lazily, so it works even before Init has run.
    /// </summary>
    public PanelManager PanelCtr {
        get {
            if (panelmager == null)
                panelmager = AppFacade.Instance.GetManager<PanelManager>("PanelManager");
            return panelmager;
        }
    }
    GameManager gamemager;

    /// <summary>
    /// Only this getter fills gamemager; GetWorldToUiCamera, ExitBtn and StartCityAnima read the
    /// field directly and rely on this getter having run first.
    /// </summary>
    public GameManager GameCtr {
        get {
            if (gamemager == null)
                gamemager = AppFacade.Instance.GetManager<GameManager>("GameManager");
            return gamemager;
        }
    }
    LogManager logmager;
    #region 新手提示

    /// <summary>
    /// fMaxRecord is how many idle seconds Update waits before asking "panel_main" to animate the
    /// guide button.
    /// </summary>
    public void SetMaxRecord(int nValue) {
        this.fMaxRecord = nValue;
    }

    /// <summary>
    /// Filled in Init with four pairs; a key selects the left-side portrait layout in SetInfo and
    /// its value is the matching right-side name.
    /// </summary>
    Dictionary<string, string> PlayerPic = new Dictionary<string, string>();

    /// <summary>
    /// Looks up the ExitGuide button under GUIRoot on first use and hooks exitguide; caching it in
    /// btn keeps the listener from being added again once found.
    /// </summary>
    private Button ExitBtn {
        get {
            if (btn == null) {
                btn = Util.Get<Button>(gamemager.GUIRoot, "Canvas1/GuiCamera1/ExitGuide") ;
                if (btn!=null) {
                    btn.onClick.AddListener(exitguide);
                }
            }
            return btn;
        }
    }

    public void SetExitGuideBtnAct(bool bValue) {
        if (ExitBtn == null)
            return;
        ExitBtn.gameObject.SetActive(bValue); 
    }
    #endregion

    bool IsWorldUI = false;
    string strTextIcon;
    float fTextDealy;
    string strTextinfo;
    string strHeadIcon;
    float fTextPos;
    float fTextDeLay;
    Transform[] TransArray;
    bool bGuideGame;
    bool bStartRecord;
    float fRecordStart;
    bool bFingerAct;
    Button ActBtn;
    Vector3 vPlayerPos;
    Vector3 vPlayerPos1;

    /// <summary>
    /// bGuiding switches Update between showing the exit button and the idle-hint timer.
    /// </summary>
    public void SetIsGuide(bool bValue) {
this.bGuiding = bValue;
    }
    /// <summary>
    /// Returns at once after the first successful run, because CoverObj is then set.
    /// </summary>
    private void Init() {
        if (CoverObj != null) return;
        PlayerPic.Add("ren1", "ren2");
        PlayerPic.Add("ren3", "ren4");
PlayerPic.Add("ren5","ren6");
PlayerPic.Add("ren7","ren8");

logmager = AppFacade.Instance.GetManager<LogManager>("LogManager");
        panelmager=AppFacade.Instance.GetManager<PanelManager>("PanelManager");
        citymager=AppFacade.Instance.GetManager<CityManager>("CityManager");
        ImageMager = AppFacade.Instance.GetManager<ImageManger>("ImageManager");
        CoverObj = this.transform.FindChild("GuideCover").gameObject;
        CoverImage = CoverObj.GetComponent<Image>();
        CoverBox = CoverObj.GetComponent<BoxCollider>();
        CoverBtn = CoverObj.GetComponent<Button>();
        CoverObj.GetComponent<Button>().onClick.AddListener(BackCallBack);
        MsgObj = Util.Get<Transform>(CoverObj,"Msg").gameObject;
        NameTrans = Util.Get<Transform>(CoverObj,"Msg/bg/name");
        NameText = Util.Get<Text>(CoverObj, "Msg/bg/name/Text");
        HeadIcon = Util.Get<Image>(CoverObj, "player1");
        vPlayerPos = HeadIcon.transform.localPosition;
        // Fixed target position for the portrait when it is shown in the right-side layout.
        vPlayerPos1 = new Vector3(-180, -386, 0);
        MsgText = Util.Get<TypeWriteText>(MsgObj, "bg/ChatText");
        msgtextobj =Util.Get<Transform>(MsgObj,"bg").gameObject;
        BtnKuang = Util.Get<RectTransform>(this.transform, "GuideCover/kuang");
        Kuangbtn = Util.Get<Button>(this.transform, "GuideCover/kuang");
        Kuangbtn.enabled =false;
        BtnKuang.gameObject.SetActive(false);
        FingerObj = Util.Get<RectTransform>(this.transform,"GuideCover/Finger");
        FingerObj.gameObject.SetActive(false);
        // hidecolor keeps the cover drawn but almost clear (alpha 0.004); showcolor dims the
        // screen while a message is shown.
        showcolor = new Color(0, 0, 0, 0.5f);
        hidecolor = new Color(0, 0, 0, 0.004f);
        RecordList = new List<RecordData>();
        WorldCamera = GameObject.FindGameObjectWithTag("GuiCamera").transform;
    }

    /// <summary>
    /// Reverse lookup from a right-side name to its left-side key, e.g. "ren4" gives "ren3"; an
    /// unknown name gives "ren1".
    /// </summary>
    public string GetPlayerPicname(string strname) {
        foreach (var k in PlayerPic) {
            if (k.Value == strname) {
                return k.Key;
            }
        }
        return "ren1";
    }
    public void SetCoverObjAct(bool bValue) {
        CoverObj.SetActive(bValue);
    }

    /// <summary>
    /// Clicks on the cover first finish the typing message, then forward to the button being guided
    /// (ActBtn), and only otherwise fire the pending Lua callback.
    /// </summary>
    void BackCallBack() {
        if (MsgObj.activeInHierarchy) {
            MsgText.CompleteText();
            return;
        }
        else if (ActBtn != null) {
            ActBtn.onClick.Invoke();
            Util.CallMethod("audio", "playsound", "select_1");
            return;
        }
        GuildEvent();
    }

    /// <summary>
    /// Projects an object through the scene camera to screen space and back through the UI camera,
    /// giving a position usable for UI elements.
    /// </summary>
    public Vector3 GetWorldToUiCamera(GameObject SrcObj) {
        Vector2 vObj2D = gamemager.SceneCamera.WorldToScreenPoint(SrcObj.transform.position); ;
        return gamemager.UICam.ScreenToWorldPoint(vObj2D);
    }


    #region 信息框子模块

    /// <summary>
    /// An empty or "0" text skips the message, hides box, portrait and finger, and runs call at
    /// once. Otherwise the text is handed to MsgText with call and fFunDelay, and the final
    /// delegate turns the finger on.
    /// </summary>
    void SetInfo(float fPos,string stricon,string strInfo,string strTalker,Action call,float fFunDelay= 5) {
        if (strInfo.Equals(string.Empty) || strInfo.Equals("0")) {
            MsgObj.SetActive(false);
            HeadIcon.gameObject.SetActive(false);
            FingerObj.gameObject.SetActive(false);
            if (call != null)
                call();
            return;
        }
        CoverImage.color = showcolor;
        MsgObj.SetActive(true);
        HeadIcon.gameObject.SetActive(true);
Vector3 v1 = MsgObj.transform.localPosition;
        MsgObj.transform.localPosition = v1;
        FingerObj.gameObject.SetActive(false);
        // The finger sits at x 34 and y fPos, drawn last so that it lies above the box.
        FingerObj.transform.localPosition = new Vector3(34,fPos , 0);
        FingerObj.transform.SetAsLastSibling();
        MsgText.SetText(strInfo, strTalker, 0.4f, 0.01f, null, call, fFunDelay, true, delegate{FingerObj.gameObject.SetActive(true);

        });
        // fPos also picks where the text panel starts before it slides to zero: -400 starts it at
        // y -150, 400 at y 150, and 0 at x -500.
        if (fPos < -300) {
            msgtextobj.transform.localPosition = new Vector3(0, -150, 0);
        }
        else if (fPos > 300) {
            msgtextobj.transform.localPosition = new Vector3(0, 150, 0);
        }
        else {
            msgtextobj.transform.localPosition = new Vector3(-500, 0, 0);
        }
        // The portrait stays hidden until LoadImage2 fills it.
        HeadIcon.enabled = false;
        // A key such as "ren1" uses the left layout: the portrait starts at x 250 and slides to
        // vPlayerPos in 0.2s, then the text panel slides in after a 0.25s delay.
        if (PlayerPic.ContainsKey(stricon)) {
           ImageMager.LoadImage2("person", stricon, HeadIcon);
HeadIcon.transform.localPosition = new Vector3(250 , vPlayerPos.y , vPlayerPos.z);
            HeadIcon.transform.localScale = Vector3.one;
            NameTrans.localEulerAngles = new Vector3(0 , 0 , 90);
            NameTrans.localPosition = new Vector3(-346 , 71 , 0);
            NameText.alignment = TextAnchor.MiddleLeft;
            NameText.transform.localEulerAngles = new Vector3(0 , 0 , 270);
            MsgText.transform.localPosition = new Vector3(-160 , -31 , 0);
            iTween.MoveTo(HeadIcon.gameObject , iTween.Hash("position" , vPlayerPos , "time" , 0.2f , "islocal" , true));
            iTween.MoveTo(msgtextobj , iTween.Hash("position" , Vector3.zero , "time" , 0.2f , "islocal" , true,"delay",0.25f));
        }
        else {
          // Any other name uses the right layout with a mirrored portrait: "ren2" loads image
          // "ren1" with scale x -1, and an empty name also loads "ren1".
          ImageMager.LoadImage2("person",GetPlayerPicname(stricon),HeadIcon);
            HeadIcon.transform.localPosition = new Vector3(-250 , vPlayerPos1.y , vPlayerPos.z);
            HeadIcon.transform.localScale = new Vector3(-1 , 1 , 1);
            NameTrans.localEulerAngles = new Vector3(0 , 0 , -90);
            NameTrans.localPosition = new Vector3(336 , 71 , 0);
            NameText.alignment = TextAnchor.MiddleRight;
            NameText.transform.localEulerAngles = new Vector3(0 , 0 , 90);
            MsgText.transform.localPosition = new Vector3(173 , -31 , 0);
            iTween.MoveTo(HeadIcon.gameObject , iTween.Hash("position" , vPlayerPos1 , "time" ,0.2f , "islocal" , true));
            iTween.MoveTo(msgtextobj , iTween.Hash("position" , Vector3.zero , "time" , 0.2f , "islocal" , true, "delay", 0.25f));
        }
    }
    #endregion

    /// <summary>
    /// Started and stopped by name so ChangeUIParent and ResumeUI can cancel a pending run; after
    /// 0.5s it applies whatever bFingerAct holds by then.
    /// </summary>
    IEnumerator showfinger() {
        yield return new WaitForSeconds(0.5f);
        FingerObj.gameObject.SetActive(bFingerAct);
    }
    #region 通用功能

    /// <summary>
    /// Completion callback for AddBtnListener's message: hides the box, then lifts the targets
    /// saved in IsWorldUI and TransArray.
    /// </summary>
    void MsgFun() {
        //隐藏信息框
        MsgObj.SetActive(false);
        FingerObj.gameObject.SetActive(false);
HeadIcon.gameObject.SetActive(false);
//改变ui层级
ChangeUIParent(IsWorldUI, TransArray, true);
    }
    /// <summary>
    /// Completion callback for SetAutoShowUI: hides the message, then asks Lua for the next step
    /// after fWaitToNext.
    /// </summary>
    void AutoGuideFun() {
        FingerObj.gameObject.SetActive(false);
        //隐藏信息框
        MsgObj.SetActive(false);
HeadIcon.gameObject.SetActive(false);
StartCoroutine(NextGuide());
    }
    /// <summary>
    /// Completion callback for AddBuildGuideData: moves the city view to nMovePos over 1.5s and
    /// clears the dim.
    /// </summary>
    void BuildGuideFun() {
        MsgObj.SetActive(false);
        bFingerAct = false;
        FingerObj.gameObject.SetActive(false);
        HeadIcon.gameObject.SetActive(false);
        citymager.MoveToBuild(nMovePos , 1.5f);
        CoverImage.color = hidecolor;
    }
    #endregion


    #region 指引建造
    /// <summary>
    /// Build position stored by AddBuildGuideData for BuildGuideFun.
    /// </summary>
    int nMovePos;
    /// <summary>
    /// Places the finger and a 256 by 256 clickable frame over a world object's UI position. ActBtn
    /// points at the frame so cover clicks are forwarded to it; the click handler clears ActBtn,
    /// hands the object to the city manager, hides everything and removes its own listeners, so the
    /// frame acts only once.
    /// </summary>
    public void ShowBuild(GameObject obj) {
        Vector3 v = GetWorldToUiCamera(obj);
        FingerObj.gameObject.SetActive(true);
        FingerObj.transform.position = v;
//添加可点击按钮
BtnKuang.anchorMin = new Vector2(0.5f , 0.5f);
        BtnKuang.anchorMax = new Vector2(0.5f , 0.5f);
        BtnKuang.pivot = new Vector2(0.5f , 0.5f);
        BtnKuang.position = v;
        BtnKuang.transform.SetAsLastSibling();
        BtnKuang.gameObject.SetActive(true);
BtnKuang.sizeDelta = new Vector2(256, 256);
        BtnKuang.GetComponent<Image>().raycastTarget = true;
Kuangbtn.enabled = true;
        Kuangbtn.onClick.RemoveAllListeners();
        ActBtn = Kuangbtn;
        Kuangbtn.onClick.AddListener(delegate {
ActBtn = null;
citymager.GuideToClickBuild(obj,0.2f);
BtnKuang.gameObject.SetActive(false);
Kuangbtn.enabled =false;
BtnKuang.GetComponent<Image>().raycastTarget = false;
            FingerObj.gameObject.SetActive(false);
            Kuangbtn.onClick.RemoveAllListeners();
        });
    }

    /// <summary>
    /// Same restore as ResumeUI, but for city targets it also turns off raycasts on a child "Build"
    /// image and destroys any Button component on the target.
    /// </summary>
    public void ResumeCity() {
        // Init guarantees RecordList exists even if nothing was lifted yet.
        Init();

        for (int i = 0; i < RecordList.Count; i++) {
            RecordData rd = RecordList[i];
            if (rd.ActTrans == null) continue;
            rd.ActTrans.SetParent(rd.OrignalParent);
            //还原父级及深度
            Image img = Util.Get<Image>(rd.ActTrans, "Build");
            if (img != null) {
                img.raycastTarget = false;
            }
            rd.ActTrans.SetSiblingIndex(rd.nDepth);
            rd.ActTrans.localPosition = rd.vOrignalPos;
            Button bg = rd.ActTrans.GetComponent<Button>();
            if (bg != null)
                Destroy(bg);
            rd.Clear();
        }
        this.RecordList.Clear();
    }
    #endregion

    #region 指引建造子方法
    /// <summary>
    /// Shows the cover, then lifts each non-null target under CoverObj so it is drawn above the
    /// mask, recording where it came from. SetParent keeps world position; for world-space targets
    /// the local position becomes world position minus the camera's, e.g. (10,5,0) with the camera
    /// at (10,0,-100) gives (0,5,100). The frame and finger then track the first target.
    /// </summary>
    public void ChangeUIParent(bool bWorld, Transform[] SrcTrans, bool bClear = true) {
        Init();
        CoverObj.SetActive(true);
        CoverImage.color = hidecolor;
        if (SrcTrans == null)
            return;
        if (nQuestType != 4) {
            for (int i = 0; i < SrcTrans.Length; i++) {
                if (SrcTrans[i] == null) continue;
                RecordData rd = new RecordData();
                rd.ActTrans = SrcTrans[i];
                rd.vOrignalPos = SrcTrans[i].localPosition;
                rd.nDepth = SrcTrans[i].GetSiblingIndex();
                rd.OrignalParent = SrcTrans[i].parent;
          //设置父级及坐标
          Vector3 v = SrcTrans[i].position;
                rd.ActTrans.SetParent(CoverObj.transform);
                if (bWorld) {
                    v -= WorldCamera.position;
                    rd.ActTrans.localPosition = v;
                }
                
                RecordList.Add(rd);
            }
        }
        // An empty array stops here, so no frame or finger is shown.
        if (SrcTrans.Length <= 0)
            return;
        //添加可点击按钮
        Vector3 v1 = SrcTrans[0].position;
        // A RectTransform target lends its anchors, pivot and position; any other transform is
        // centred at its position with z forced to -50.
        RectTransform rect = SrcTrans[0].GetComponent<RectTransform>();
        v1.z = -50;
BtnKuang.sizeDelta = vSize;
        
        if(rect != null) {
        BtnKuang.anchorMin = rect.anchorMin;
            BtnKuang.anchorMax = rect.anchorMax;
            BtnKuang.pivot = rect.pivot;
            BtnKuang.position = rect.position;
            FingerObj.anchorMin = rect.anchorMin;
            FingerObj.anchorMax = rect.anchorMax;
            FingerObj.pivot = rect.pivot;
            FingerObj.position = rect.position;
        }
        else {
        BtnKuang.anchorMin = new Vector2(0.5f, 0.5f);
            BtnKuang.anchorMax = new Vector2(0.5f, 0.5f);
            BtnKuang.pivot = new Vector2(0.5f, 0.5f);
            BtnKuang.position = v1;
            FingerObj.anchorMin = new Vector2(0.5f, 0.5f);
            FingerObj.anchorMax = new Vector2(0.5f, 0.5f);
            FingerObj.pivot = new Vector2(0.5f, 0.5f);
            FingerObj.position = v1;
        }

BtnKuang.transform.SetAsLastSibling();
        BtnKuang.gameObject.SetActive(true);
FingerObj.transform.SetAsLastSibling();
        // The finger is hidden now and shown 0.5s later by showfinger; stopping the earlier run
        // first keeps it from acting on stale state.
        bFingerAct = true;
        StopCoroutine("showfinger");
        FingerObj.gameObject.SetActive(!bFingerAct);
        StartCoroutine("showfinger");
    }

    #endregion

    public void ShowOrHideCover(bool bShow) {
        Init();
}

    #region 还原ui

    public void ResumeUI() {
        Init();
// Stopping showfinger first keeps a pending run from showing the finger again after the restore.
StopCoroutine("showfinger");
        bFingerAct = false;
        FingerObj.gameObject.SetActive(false);
        BtnKuang.gameObject.SetActive(false);
        
        for (int i = 0; i < RecordList.Count; i++) {
            RecordData rd = RecordList[i];
            if (rd.ActTrans == null) continue;
            // The parent is restored before the sibling index, because the index refers to the
            // original parent's children.
            rd.ActTrans.SetParent(rd.OrignalParent);
            rd.ActTrans.SetSiblingIndex(rd.nDepth);
            rd.ActTrans.localPosition = rd.vOrignalPos;
            rd.Clear();
        }
        this.RecordList.Clear();
    }
    #endregion


    //设置进度条当前进度
    public void SetSliderValue(Slider slider,int nCurNum) {
        if (slider == null)
            return;
        slider.normalizedValue = nCurNum / slider.maxValue;
    }
    //进度条添加监听
    public void AddSliderListener(Slider slider,float fTime,bool bWorld,params Transform[] Trans) {
        if (slider == null)
            return;
        Init();
        nGuildType = 3;
        fDelayTime = fTime;
        fStartTime = Time.time;
        slider.onValueChanged.AddListener(SliderValueChange);
        ChangeUIParent(bWorld,Trans,true);
    }
    //进度条移除监听
    public void RemoveSliderListener(Slider silder) {
        if (silder == null)
            return;
        nGuildType = 0;
        fDelayTime = 0;
        silder.onValueChanged.RemoveListener(SliderValueChange);
        luafunc = 0;
        ResumeUI();
        StartCoroutine(NextGuide());
    }
    #region 自动指引
    //自动进入下一步引导
    public void SetAutoShowUI(string strInfo, string strIcon,string strTalker,float fpos,bool bWorld,float fDealy,Transform Trans) {
        CoverObj.SetActive(true);
        if (Trans != null) {
            Vector3 v1 = Trans.position;
            if (bWorld) {
                v1 -= WorldCamera.position;
            }
            v1.z = -50;
BtnKuang.sizeDelta = vSize;
            BtnKuang.localPosition = v1;
            BtnKuang.transform.SetAsLastSibling();
            BtnKuang.gameObject.SetActive(true);
            FingerObj.transform.SetAsLastSibling();
            FingerObj.gameObject.SetActive(true);
        }
        
        //调用方法
        if (strInfo.Equals(string.Empty) || strInfo.Equals("0")) {
            StartCoroutine(NextGuide());
        }
        else {
         SetInfo(fpos,strIcon,strInfo,strTalker,AutoGuideFun,fDealy);
        }

    }
    #endregion


    #region 引导建造
    /// <summary>
    /// Cover modes shared by the step methods: 2 dims and blocks input but ignores clicks, 4 turns
    /// the cover's image, button and collider off, any other value also makes the cover clickable
    /// through BackCallBack.
    /// </summary>
    public void AddBuildGuideData(int nType, int nBuildPos,  string strInfo,string stricon,string strtalker,float fpos,float fDelay) {
        Init();
        switch (nType) {
            case 2:
                CoverImage.enabled = true;
                CoverBtn.enabled = false;
                CoverBox.enabled = true;
                break;
            case 4:
                CoverImage.enabled = false;
                CoverBtn.enabled = false;
                CoverBox.enabled = false;
                break;
            default:
                CoverImage.enabled = true;
                CoverBtn.enabled = true;
                CoverBox.enabled = true;
                break;
        }
nMovePos = nBuildPos;
        if (strInfo.Equals(string.Empty) || strInfo.Equals("0")) {
            BuildGuideFun();
        }
        else {
            SetInfo(fpos,stricon,strInfo,strtalker,BuildGuideFun,fDelay);
        }
    }

    #endregion

    #region 输入框添加监听
    //输入框添加监听
    public void AddInputFiledListener(InputField inputui, float fTime, bool bWorld, params Transform[] Trans) {
        if (inputui == null)
            return;
        Init();
        nGuildType = 2;
        fStartTime = Time.time;
        fDelayTime = fTime;
        inputui.onValueChanged.AddListener(InputValueChange);
        ChangeUIParent(bWorld, Trans, true);
    }
    //输入框移除监听
    public void RemoveInputFiledListerner(InputField inputui) {
        if (inputui == null)
            return;
        nGuildType = 0;
        fDelayTime = 0;
        inputui.onValueChanged.RemoveListener(InputValueChange);
        luafunc = 0;
        ResumeUI();
        StartCoroutine(NextGuide());
    }

    #endregion

    #region 进入显示信息
    /// <summary>
    /// When the message finishes, GuildEvent fires the pending Lua callback.
    /// </summary>
    public void AddShowMsg(int nType , string strInfo, string strIcon, string strTalker, float fpos, float fDelay) {
        Init();
        switch (nType) {
            case 2:
                CoverImage.enabled = true;
                CoverBtn.enabled = false;
                CoverBox.enabled = true;
                break;
            case 4:
                CoverImage.enabled = false;
                CoverBtn.enabled = false;
                CoverBox.enabled = false;
                break;
            default:
                CoverImage.enabled = true;
                CoverBtn.enabled = true;
                CoverBox.enabled = true;
                break;
        }
        SetInfo(fpos , strIcon , strInfo , strTalker , GuildEvent , fDelay);
    }
    #endregion

    #region 显示移动子模块
    //清空外部调用
    public void RemoveProcessBar() {
        luafunc = 0;
      ResumeUI();
        nGuildType = 0;
        fDelayTime = 0;
        MsgObj.SetActive(false);
        FingerObj.gameObject.SetActive(false);
        HeadIcon.gameObject.SetActive(false);
    }
    //添加外部调用
    public void AddToProcessBar(GameObject obj,float fw,float fh,string strInfo,float fpos) {
        Init();
        vSize.x = fw;
        vSize.y = fh;
        if (strInfo.Equals(string.Empty) || strInfo.Equals("0")) {
            MsgObj.SetActive(false);
            FingerObj.gameObject.SetActive(false);
            HeadIcon.gameObject.SetActive(false);
            ChangeUIParent(false, new Transform[] { obj.transform }, true);
            return;
    }
        SetInfo(fpos,string.Empty,strInfo,string.Empty, GuildEvent,5);
    }
    #endregion

    #region 遮罩子模块

    /// <summary>
    /// Uses CoverObj without calling Init, so it needs an earlier Init; mode 2 also makes the cover
    /// almost clear.
    /// </summary>
    public void ShowConverObjByType(int nType) {
        CoverObj.SetActive(true);
        MsgObj.SetActive(false);
        FingerObj.gameObject.SetActive(false);
        HeadIcon.gameObject.SetActive(false);
        switch (nType) {
            case 2:
                CoverImage.enabled = true;
                CoverBtn.enabled = false;
                CoverBox.enabled = true;
                CoverImage.color = hidecolor;
                break;
            case 4:
                CoverImage.enabled = false;
                CoverBtn.enabled = false;
                CoverBox.enabled = false;
                break;
            default:
                CoverImage.enabled = true;
                CoverBtn.enabled = true;
                CoverBox.enabled = true;
                break;
        }
    }
    #endregion

    /// <summary>
    /// Type 1 step, needing at least one non-null transform. It saves the world flag, targets,
    /// closing text, icon and position for MsgFun and RemoveBtnListener, and hooks GuildEvent on
    /// btn. fToNext below 0.1 becomes 0.5, e.g. 0 gives 0.5s and 1 stays 1s before NextGuide runs.
    /// An empty or "0" text lifts the targets at once; otherwise MsgFun lifts them after the
    /// message.
    /// </summary>
    public void AddBtnListener(Button btn,int nType,string strInfo, string strLastInfo, string strIcon, float fpos, float fTime,
bool bWorld, float fDelay, float fw, float fh, float fToNext, string strTalker, params Transform[] TextTrans) {
        if (TextTrans.Length == 0 || TextTrans[0] == null) return;
        Init();
        switch (nType) {
            case 2:
                CoverImage.enabled = true;
                CoverBtn.enabled = false;
                CoverBox.enabled = true;
                break;
            case 4:
                CoverImage.enabled = false;
                CoverBtn.enabled = false;
                CoverBox.enabled = false;
                break;
            default:
                CoverImage.enabled = true;
                CoverBtn.enabled = true;
                CoverBox.enabled = true;
                break;
        }
nQuestType = (byte)nType;
        ActBtn = btn;
        // Stops any iTween motion on the first target before it is recorded and lifted.
        iTween.Stop(TextTrans[0].gameObject);
        nGuildType = 1;
        fStartTime = Time.time;
        fDelayTime = fTime;
vSize.x = fw;
vSize.y = fh;
        if (btn != null) {
            btn.onClick.AddListener(GuildEvent);
        }

        IsWorldUI = bWorld;
        strLastText = strLastInfo;
        strTextIcon = strIcon;
        fTextDealy = fDelay;
        TransArray = TextTrans;
        CoverObj.SetActive(true);
        fWaitToNext = fToNext;
        fWaitToNext = fWaitToNext < 0.1f ? 0.5f : fWaitToNext;
        fTextPos =fpos ;
        if (strInfo.Equals(string.Empty)||strInfo.Equals("0")) {
            MsgObj.SetActive(false);
            FingerObj.gameObject.SetActive(false);
            HeadIcon.gameObject.SetActive(false);
            ChangeUIParent(bWorld, TextTrans, true);
            return;
        }
        SetInfo(fpos, strIcon, strInfo,strTalker,MsgFun,fDelay);
    }

    /// <summary>
    /// Hides the message and asks Lua for the next step after fWaitToNext.
    /// </summary>
    public void HideMsg() {
        StartCoroutine(NextGuide());
        //隐藏信息框
        MsgObj.SetActive(false);
        FingerObj.gameObject.SetActive(false);
        HeadIcon.gameObject.SetActive(false);
    }
    //移除按钮监听
    public void RemoveBtnListener(Button btn) {
        nGuildType = 0;
        fDelayTime = 0;
        if (btn != null) {
            btn.onClick.RemoveListener(GuildEvent);
        }
        luafunc = 0;
        ResumeUI();
        ActBtn = null;
        //显示结束指引信息框
        if (strLastText != string.Empty) {
            SetInfo(fTextPos,strTextIcon,strLastText, string.Empty,()=>{
                //调用指引的方法
                StartCoroutine(NextGuide());
                FingerObj.gameObject.SetActive(false);
                MsgObj.SetActive(false);
                HeadIcon.gameObject.SetActive(false);
            }, 10);
        }
        else {
            //调用指引的方法
            StartCoroutine(NextGuide());
            MsgObj.SetActive(false);
            FingerObj.gameObject.SetActive(false);
            HeadIcon.gameObject.SetActive(false);
            return;

        }
    }

    /// <summary>
    /// Passes the new text to the pending Lua callback, at most once per SetLuaFun.
    /// </summary>
    void InputValueChange(string str) {
        if (luafunc == 0)
            return;
        Util.CallMethod("noviceguide", "callluafun", luafunc,str);
        luafunc = 0;

    }

    /// <summary>
    /// Passes the new slider value to the pending Lua callback, at most once per SetLuaFun.
    /// </summary>
    void SliderValueChange(float fValue) {
        if (luafunc == 0)
            return;
        Util.CallMethod("noviceguide", "callluafun", luafunc,fValue);
        luafunc = 0;
    }

    /// <summary>
    /// Waits fWaitToNext, 2s unless AddBtnListener changed it, before asking Lua to activate the
    /// next step.
    /// </summary>
    IEnumerator NextGuide() {
        yield return new WaitForSeconds(fWaitToNext);
        Util.CallMethod("noviceguide", "ActGuide");

    }
    /// <summary>
    /// The click sound plays only when a callback was pending.
    /// </summary>
    void GuildEvent() {
        if (luafunc == 0)
            return;
Util.CallMethod("noviceguide", "callluafun", luafunc);
        luafunc = 0;
        Util.CallMethod("audio", "playsound", "select_1");
    }

#region 进入游戏
/// <summary>
/// Stores text, icon, position and delay for a later step along with the flag.
/// </summary>
public void GuideToFighttown(bool bvalue, string strinfo, string strIcon, float fpos, float fDelay) {
        bFightToTown = bvalue;
        strTextinfo = strinfo;
        strHeadIcon = strIcon;
        fTextPos = fpos;
        fTextDeLay = fDelay;
    }

    public void SetFightTownValue(bool bValue) {
        this.bFightToTown = bValue;
    }

    public void EndGuildTOFightTown() {
        this.bFightToTown = false;
    }
    #endregion
    #region 结束指引

    public void SetLuaFun(int nindex) {
        this.luafunc = nindex;
    }
    #endregion

    /// <summary>
    /// Values below 1 cancel the wait; e.g. 30 makes Update restore UI, hide the cover, tell Lua
    /// "BreakGuide" and set bGuideGame after 30s. It shares fStartTime with the timed steps, so
    /// calling it resets their start as well.
    /// </summary>
    public void SetWaitTime(float fWait) {
        if (fWait < 1) {
            bWaitUI = false;
            return;
        }
        Init();
        fWaitTime = fWait;
        fStartTime = Time.time;
        bWaitUI = true;
    }

    /// <summary>
    /// Unhooks GuildEvent from the guided button, hides the cover, restores UI, tells Lua, and
    /// switches to guide-game mode.
    /// </summary>
    public void exitguide() {
        Init();
if(ActBtn != null) {
            ActBtn.onClick.RemoveListener(GuildEvent);
        }
        CoverObj.SetActive(false);
        ResumeUI();
        Util.CallMethod("noviceguide", "exitguide");
        SetValueToGuideGame(false , true);
    }

    /// <summary>
    /// In guide-game mode the exit button is hidden, and checkui repeats every 5s after 1s unless
    /// it is already repeating or building 10 is at level 10 or above; bGuideToCheck lets
    /// StartInvokeFun restart it later.
    /// </summary>
    public void SetValueToGuideGame(bool bValue,bool bValue1) {
        Init();
        bGuiding = bValue;
        bGuideGame = bValue1;
        fRecordStart = Time.time;
        if(bGuideGame)
        SetExitGuideBtnAct(false);
        if(bGuideGame&&!IsInvoking("checkui")&&citymager.GetBuildLV(10)<10) {
bGuideToCheck = true;
            InvokeRepeating("checkui", 1, 5);
        }
    }

    /// <summary>
    /// Only when nGameState is not 0 is Lua told to continue, after 3s.
    /// </summary>
    public void ContinueGuide() {
        if (GameCtr.nGameState != 0)
            StartCoroutine(startworldguide());
    }

    IEnumerator startworldguide() {
        yield return new WaitForSeconds(3f);
        Util.CallMethod("noviceguide", "continueguide");
    }

    public void SetIsTimeToGuide(bool bValue) {
        bStartRecord = bValue;
        fRecordStart = Time.time;
    }

    void CheckGuideGame() {   
            Util.CallMethod("noviceguide", "NextGameGuide");
    }
    public void RecordTime(bool bValue) {
        bStartRecord = bValue;
        fRecordStart = Time.time;
    }

    /// <summary>
    /// Loads the "CityAtk" prefab under the map at sibling index 3, runs its Begnin coroutine with
    /// the GUI camera's local position and this controller, and sets the game state to
    /// CITYANIMATION.
    /// </summary>
    public void StartCityAnima() {
Init();
logmager.AddDataToList("NewbieCityAtk","start","Newbie");
        GameObject LoadEffab = Resources.Load("CityAtk") as GameObject;
        LoadEffab = GameObject.Instantiate(LoadEffab) as GameObject;
        LoadEffab.transform.SetParent(Util.Get<Transform>(gamemager.GUIRoot,"Canvas/ScrollView/Viewport/Content/Map"));
        LoadEffab.transform.localPosition = Vector3.zero;
        LoadEffab.transform.localScale = Vector3.one;
        LoadEffab.transform.SetSiblingIndex(3);
        CityAtkCtr ctr = LoadEffab.GetComponent<CityAtkCtr>();
        StartCoroutine(ctr.Begnin(GameObject.FindGameObjectWithTag("GuiCamera").transform.localPosition, this));
        GameCtr.SetCurGameState( GAMESTATE.CITYANIMATION);
    }

    /// <summary>
    /// Returns to GAMING; Lua's next step is activated only outside guide-game mode.
    /// </summary>
    public void EndCityAnima() {
        GameCtr.SetCurGameState(GAMESTATE.GAMING);
        if (this.bGuideGame) {
        }
        else {
            Util.CallMethod("noviceguide", "ActGuide");
        }
    }
    #region 判断指引函数
    public void CancelInvokeFun(string strFun) {
        if(IsInvoking(strFun))
        CancelInvoke(strFun);
    }

    /// <summary>
    /// Restarts a repeating check only after SetValueToGuideGame enabled checks and while building
    /// 10 is below level 10.
    /// </summary>
    public void StartInvokeFun(string strFun) {
        if(bGuideToCheck&&!IsInvoking(strFun)&&citymager.GetBuildLV(10)<10) {
        InvokeRepeating(strFun, 1, 5);
        }
    }

    /// <summary>
    /// Runs only in state 0: with no panel open and the cover hidden, Lua checks the UI by time;
    /// otherwise Lua hides its finger.
    /// </summary>
    void checkui() {
        if(GameCtr == null || GameCtr.nGameState != 0) return;
        if (!PanelCtr.CheckUIActive()&&!CoverObj.activeInHierarchy) {
            Util.CallMethod("noviceguide", "checkuibytime");
        }
        else {
            Util.CallMethod("noviceguide","showfingerobj",false);
        }
    }

    void PauseCheck() {
        Util.CallMethod("noviceguide", "pause_check");
    }
    #endregion

    bool bWaitUI=false;
    bool bGuideToCheck = false;
    float fWaitToNext = 2f;
    string strLastText = string.Empty;
    float fMaxRecord = 10f;
    float fFingerTime = 5f;

Color showcolor;
Color hidecolor;
    Button btn=null;
    /// <summary>
    /// Runs four checks each frame: timed step completion, the wait timeout, idle timers, and the
    /// pause check.
    /// </summary>
    void Update() {
        //添加自动输入
        if(nGuildType > 0 && fDelayTime > 0 && Time.time - fStartTime > fDelayTime) {
            switch(nGuildType) {
                case 1:
                    // GuildEvent fires and clears the callback first, so the GuildEvent listener
                    // reached through ActBtn.onClick finds luafunc 0 and does nothing.
                    GuildEvent();
                    if(ActBtn != null) {
                        ActBtn.onClick.Invoke();
                    }
                    Util.CallMethod("noviceguide","AutoSpicalBtncCallBack");
                    break;
                case 2:
                    //模拟输入内容
                    Util.CallMethod("noviceguide","removeinputfiled");
                    break;
                case 3:
                    Util.CallMethod("noviceguide","removeslider");
                    break;
            }
            // Cleared so each timed step fires only once.
            nGuildType = 0;
            fDelayTime = 0;
        }
        if (bWaitUI) {
            if (Time.time - fStartTime > fWaitTime) {
                ResumeUI();
                this.bWaitUI = false;
                CoverObj.SetActive(false);
                Util.CallMethod("noviceguide","BreakGuide");
                this.bGuideGame = true;
            }

        }
        // In state 0 with GAMING and recording on: while guiding, the exit button appears every
        // 10s; otherwise, in guide-game mode, after fMaxRecord idle seconds the guide button
        // animation is requested if no panel is open, and an open panel restarts the timer.
        if(GameCtr != null && GameCtr.nGameState == 0 &&GameCtr.GetGameState()==GAMESTATE.GAMING&& bStartRecord) {
            float fdis = Time.time - fRecordStart;
            if (bGuiding)
            {
                if (fdis > 10)
                {
                    SetExitGuideBtnAct(true);
                    fRecordStart = Time.time;
                }
            }
            else if(bGuideGame&&fdis >fMaxRecord)
            {
                if (!PanelCtr.CheckUIActive())
                {
                    Util.CallMethod("panel_main", "startguidebtnanima");
                }
                else
                {
                    fRecordStart = Time.time;
                }
            }
        }

        // Lua's pause check runs every frame while the game state is GAMING.
        if (GameCtr != null && GameCtr.GetGameState() == GAMESTATE.GAMING)
        {
            PauseCheck();
        }
    }
}
