/*
 * Plays a scripted intro cutscene on a Unity UI canvas and then hands control back to the city
 * manager. The cutscene runs through a fading loading caption, an outer world view under attack, a
 * switch into the inner city, a king capture and kill, and a flag choice. Awake builds the scene
 * references and five chat lists, then starts StartAnima. From there, clicks on the message panel
 * step through ChatList and run each line's callback, and each callback's coroutine opens the next
 * chat by resetting nChatIndex and nMsgIndex. Fades are iTween ValueTo calls that report back by
 * method name to the ...ValueChange handlers, and the skip button stops every coroutine and jumps
 * straight to the flag stage.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using UnityEngine.Events;
using LuaFramework;

/// <summary>
/// Guide Ctr.
/// </summary>
public class GuideCtr : MonoBehaviour
{
    #region GameObject
    /// <summary>
    /// Found under the global GUI root rather than under this object; FlagCallback and
    /// SkipBtnCallBack hide it again, so it can no longer be clicked once the flag stage begins.
    /// </summary>
    GameObject SkipBtn;
    GameManager gamemager;
    GameObject SelBtn;
    GameObject CityObj;
    GameObject WorldObj;
    GameObject AnimaObj;
    GameObject MsgObj;
    GameObject LoadObj;
    GameObject LoadTextObj;

    CanvasGroup LoadTextAlpha;
    CanvasGroup LoadObjAlpha;

    /// <summary>
    /// BombArray, FireArray, BombEffect, FireObj, Surpiriseobj and SmokeObj are looked up only when
    /// gamemager.bUseSmallPic is false, so every use of them sits behind the same check; dropping a
    /// check would dereference null in that mode.
    /// </summary>
    GameObject[] BombArray;
    GameObject CityActObj1;
    GameObject CityActObj2;
    CanvasGroup CityActObjAlpha1;
    CanvasGroup CityAcitObjAlpha2;

    GameObject CityActObj1_1;
    GameObject CityActObj1_2;
    CanvasGroup CityActObjAlpha1_1;
    CanvasGroup CityAcitObjAlpha1_2;
    CanvasGroup CityAcitObjAlpha1_2_king;

    CanvasGroup SoilderObj2;

    /// <summary>
    /// Filled by Init as 0 toushiche2, 1 bow1, 2 qibin, 3 king; the AnimaArray1/2/3ValueChange
    /// handlers depend on these fixed slots.
    /// </summary>
    CanvasGroup[] AnimaArray;
    GameObject[] FireArray;
    /// <summary>
    /// nChatIndex picks a list in ChatList and nMsgIndex a line inside it; each coroutine that
    /// opens a chat resets both, and only MsgBtnOnClickCallBack advances nMsgIndex.
    /// </summary>
    int nMsgIndex;
    int nChatIndex;
    GameObject SmokeObj;

    CityManager citymager;
    MusicManager musicmager;
    LogManager logmager;

    /// <summary>
    /// Set to Time.time each time a line is put on screen.
    /// </summary>
    float fChatTime;

    Image FlagPic;
    Text NameText;

    GameObject BombEffect;
    GameObject CityObj1;
    GameObject CityObj2;
    GameObject FireObj;
    UIAnimCommpont MsgAnima;
    GameObject Player1Obj;
    GameObject Player2Obj;

    UIAnimCommpont Player1Anima;
    UIAnimCommpont Player2Anima;

    Image SoilderPic;
    Image KingPic;
    GameObject Surpiriseobj;
    Image DieKingPic;
    TypeWriteText MsgText;
    TypeWriteText LoadText;

    /// <summary>
    /// Looked up only in KillKingCall and only when effects are enabled, so FlagCallback and
    /// StartFlag check it for null before hiding it.
    /// </summary>
    GameObject bloodobj;

    /// <summary>
    /// Set only by SkipBtnCallBack; StartFlag reads it to rebuild the city state that the stopped
    /// coroutines would otherwise have produced.
    /// </summary>
    bool bSkip;

    /// <summary>
    /// Five chats, indices 0 to 4, opened in turn by StartAnima, Attack, KillFramer,
    /// AttackCityAnima and KillKingCall.
    /// </summary>
    List<List<ChatData>> ChatList = new List<List<ChatData>>();
    #endregion

    #region CallBack

    /// <summary>
    /// Awake this instance.
    /// </summary>
    void Awake()
    {
        // Init must run first because StartAnima's opening lines touch CityObj, WorldObj and the
        // panels resolved there.
        Init();

        LoadObj.SetActive(true);

        // Forces a garbage collection before the cutscene starts; DestroyMe does the same on
        // teardown.
        System.GC.Collect();

        // StartCoroutine runs StartAnima up to its first yield right here, so the views are
        // already hidden and the caption set up when Awake returns.
        StartCoroutine(StartAnima());

        gamemager.SetGameCoverEnable(false);
    }

    /// <summary>
    /// Init this instance.
    /// </summary>
    void Init()
    {
        // CityObj is assigned only after the chat lists and the skip listener are built, so a
        // second call after a complete first one adds no duplicate chats or listeners.
        if(CityObj!=null)
        { return; }

        gamemager = AppFacade.Instance.GetManager<GameManager>("GameManager");

        SkipBtn = Util.Get<Transform>(gamemager.GUIRoot, "Canvas/GuiCamera/btn_skip").gameObject;

        SkipBtn.SetActive(true);

        Button btn = SkipBtn.GetComponent<Button>();

        // SkipBtnCallBack can interrupt any stage of the cutscene from this point on.
        btn.onClick.AddListener(SkipBtnCallBack);

        // Each ChatData gets its text from the global Lua lookup by text ID, a speaker slot, a
        // step number and an optional callback; in every chat the callback sits on the last line,
        // and that callback is what moves the cutscene on.
        List<ChatData> Chat_1 = new List<ChatData>();

        ChatData Chatdata = new ChatData();

        Chatdata.nStep = 101;
        Chatdata.nIndex = 0;

        // CallGlobalMethod returns an object array, and its first element is taken as the string.
        object[] args = Util.CallGlobalMethod("GetStringbyID", "T_6801");
        Chatdata.str = (string)args[0];
        Chat_1.Add(Chatdata);

        Chatdata = new ChatData();
        Chatdata.nStep = 102;
        Chatdata.nIndex = 1;

        args = Util.CallGlobalMethod("GetStringbyID", "T_6802");
        Chatdata.str = (string)args[0];
        Chatdata.call = AttackCtiy;
        Chat_1.Add(Chatdata);

        ChatList.Add(Chat_1);

        List<ChatData> Chat_2 = new List<ChatData>();
        Chatdata = new ChatData();
        Chatdata.nStep = 103;
        Chatdata.nIndex = 1;
        args = Util.CallGlobalMethod("GetStringbyID", "T_6803");
        Chatdata.str = (string)args[0];
        Chat_2.Add(Chatdata);

        Chatdata = new ChatData();
        Chatdata.nStep = 104;
        Chatdata.nIndex = 0;
        args = Util.CallGlobalMethod("GetStringbyID", "T_6804");
        Chatdata.str = (string)args[0];
        Chatdata.call = KillAllFarmer;
        Chat_2.Add(Chatdata);

        ChatList.Add(Chat_2);

        List<ChatData> Chat_3 = new List<ChatData>();
        Chatdata = new ChatData();
        Chatdata.nStep = 105;
        Chatdata.nIndex = 1;
        args = Util.CallGlobalMethod("GetStringbyID", "T_6805");
        Chatdata.str = (string)args[0];
        Chatdata.call = FightCity;
        Chat_3.Add(Chatdata);

        ChatList.Add(Chat_3);

        List<ChatData> Chat_4 = new List<ChatData>();
        Chatdata = new ChatData();
        // nIndex is never set for this line, so it keeps the default 0 and shows the first
        // speaker.
        Chatdata.nStep = 106;
        args = Util.CallGlobalMethod("GetStringbyID", "T_6806");
        Chatdata.str = (string)args[0];
        Chatdata.call = ShowSelBtn;
        Chat_4.Add(Chatdata);

        ChatList.Add(Chat_4);

        List<ChatData> Chat_5 = new List<ChatData>();
        Chatdata = new ChatData();
        Chatdata.nIndex = 0;
        Chatdata.nStep = 108;
        args = Util.CallGlobalMethod("GetStringbyID", "T_6810");
        Chatdata.str = (string)args[0];
        Chatdata.call = FlagCallback;
        Chat_5.Add(Chatdata);

        ChatList.Add(Chat_5);

        if(!gamemager.bUseSmallPic)
        {
            // SmokeObj lives under a separate canvas found by the GUIRoot tag, not under this
            // object.
            SmokeObj = Util.Get<Transform>(GameObject.FindGameObjectWithTag("GUIRoot").transform.FindChild("Canvas1/GuiCamera1"), "smoke_1").gameObject;
		    SmokeObj.SetActive (true);
        }

        // The child paths from here on must match the prefab hierarchy exactly.
        CityObj = Util.Get<Transform>(transform, "neicheng").gameObject;
        WorldObj = Util.Get<Transform>(transform, "waicheng").gameObject;
        LoadObj = Util.Get<Transform>(transform, "loading").gameObject;
        CityActObj1 = Util.Get<Transform>(CityObj, "action1").gameObject;
        CityActObj2 = Util.Get<Transform>(CityObj, "action2").gameObject;


        if (!gamemager.bUseSmallPic)
        {
            BombArray = new GameObject[2];
            BombArray[0] = Util.Get<Transform>(CityObj, "action1_2 (1)/jianzhu/Image (8)/Bomb").gameObject;
            BombArray[1] = Util.Get<Transform>(CityObj, "action1_2 (1)/jianzhu/Image (5)/Bomb").gameObject;
            Surpiriseobj = Util.Get<Transform>(CityActObj2, "surprised").gameObject;

            FireArray = new GameObject[3];
            FireArray[0] = Util.Get<Transform>(WorldObj, "city/city_1/fire 0").gameObject;
            FireArray[1] = Util.Get<Transform>(WorldObj, "city/city_1/fire 1").gameObject;
            FireArray[2] = Util.Get<Transform>(WorldObj, "city/city_1/fire 2").gameObject;
            BombEffect = Util.Get<Transform>(WorldObj, "city/Bomb").gameObject;
            FireObj = Util.Get<Transform>(LoadObj, "bg/spark").gameObject;
        }

        SoilderPic = Util.Get<Image>(CityActObj2, "Soilder");
        SoilderObj2 = Util.Get<CanvasGroup>(CityActObj2, "bin");
        KingPic = Util.Get<Image>(CityActObj2, "yellow_king");
        DieKingPic = Util.Get<Image>(CityActObj2, "yellow_king_die");

        CityActObj1_1 = Util.Get<Transform>(CityActObj1, "1").gameObject;
        CityActObj1_2 = Util.Get<Transform>(CityActObj1, "2").gameObject;

        CityAcitObjAlpha1_2_king = Util.Get<CanvasGroup>(CityActObj1_2, "king");

        // These CanvasGroups are the targets that the alpha handlers further down write to.
        CityActObjAlpha1_1 = CityActObj1_1.GetComponent<CanvasGroup>();
        CityAcitObjAlpha1_2 = CityActObj1_2.GetComponent<CanvasGroup>();
        CityActObjAlpha1 = CityActObj1.GetComponent<CanvasGroup>();
        CityAcitObjAlpha2 = CityActObj2.GetComponent<CanvasGroup>();

        citymager = AppFacade.Instance.GetManager<CityManager>("CityManager");
        musicmager = AppFacade.Instance.GetManager<MusicManager>("MusicManager");
        logmager = AppFacade.Instance.GetManager<LogManager>("LogManager");

        FlagPic = Util.Get<Image>(WorldObj, "city/city_2/guoqi/qi");

        AnimaObj = Util.Get<Transform>(WorldObj, "anima/opening").gameObject;

        AnimaArray = new CanvasGroup[4];
        AnimaArray[2] = Util.Get<CanvasGroup>(AnimaObj, "qibin");
        AnimaArray[1] = Util.Get<CanvasGroup>(AnimaObj, "bow1");
        AnimaArray[0] = Util.Get<CanvasGroup>(AnimaObj, "toushiche2");
        AnimaArray[3] = Util.Get<CanvasGroup>(WorldObj, "anima/king");

        CityObj1 = Util.Get<Transform>(WorldObj, "city/city_1").gameObject;
        CityObj2 = Util.Get<Transform>(WorldObj, "city/city_2").gameObject;

        MsgObj = Util.Get<Transform>(transform, "message").gameObject;
        SelBtn = Util.Get<Transform>(CityActObj2, "Sel").gameObject;

        UIButton uibtn = Util.Get<UIButton>(SelBtn, "btn0");
        // Both choice buttons call KillKing, so either choice leads to the same sequence.
        uibtn.onClick.AddListener(KillKing);

        uibtn = Util.Get<UIButton>(SelBtn, "btn1");
        uibtn.onClick.AddListener(KillKing);

        NameText = Util.Get<Text>(MsgObj, "bg/name/Text");
        MsgAnima = MsgObj.GetComponent<UIAnimCommpont>();

        Player1Obj = Util.Get<Transform>(MsgObj, "bg/player1").gameObject;
        Player2Obj = Util.Get<Transform>(MsgObj, "bg/player2").gameObject;

        Player1Anima = Player1Obj.GetComponent<UIAnimCommpont>();
        Player2Anima = Player2Obj.GetComponent<UIAnimCommpont>();

        MsgText = Util.Get<TypeWriteText>(MsgObj, "bg/Text");

        LoadObjAlpha = LoadObj.GetComponent<CanvasGroup>();
        LoadTextObj = Util.Get<Transform>(LoadObj, "Text").gameObject;
        LoadText = LoadTextObj.GetComponent<TypeWriteText>();
        LoadTextAlpha = LoadTextObj.GetComponent<CanvasGroup>();

        // Clicks anywhere on the message panel background advance the dialogue through
        // MsgBtnOnClickCallBack.
        Button msgbtn = Util.Get<Button>(MsgObj.transform,"bg");
        msgbtn.onClick.AddListener (MsgBtnOnClickCallBack);
    }

    /// <summary>
    /// 开始动画.
    /// </summary>
    public IEnumerator StartAnima()
    {
        // Resets every view so only the loading overlay and its caption are visible; the caption
        // starts at alpha 0 so the fade-in starts from invisible.
        CityObj.SetActive(false);
        WorldObj.SetActive(false);
        MsgObj.SetActive(false);
        LoadObj.SetActive(true);
        LoadTextObj.SetActive(true);
        LoadTextAlpha.alpha = 0;
        gamemager.SetGraphicEnable(true);

        string strPanel = string.Empty;
        // GetPath returns this object's path and reports the panel name through strPanel; both go
        // into the log entry.
        string strpath = MathScr.GetPath(transform, out strPanel);
        logmager.AddDataToList(strPanel, strpath, "Newbie");
        if (!gamemager.bUseSmallPic)
        {
            FireObj.SetActive(true);
        }

        object[] objs = Util.CallGlobalMethod("GetStringbyID","T_6800");
        LoadText.SetText(objs[0].ToString(), string.Empty, .2f, 0.05f);

        // Timeline: the caption fades in over 7 s and holds until 9 s, then fades out over 2 s; 3
        // s later the world view appears and the loading overlay fades out over 2 s.
        iTween.ValueTo(LoadTextObj, iTween.Hash("from", 0, "to", 1, "time", 7, "onupdate", "LoadTextValueChange", "onupdatetarget", this.gameObject));
        yield return new WaitForSeconds(9);
        iTween.ValueTo(LoadTextObj, iTween.Hash("from", 1, "to", 0, "time", 2, "onupdate", "LoadTextValueChange", "onupdatetarget", this.gameObject));
        yield return new WaitForSeconds(3);
        WorldObj.SetActive(true);
        Util.CallMethod("audio", "playsound", "war");

        iTween.ValueTo(LoadObj, iTween.Hash("from", 1, "to", 0, "time", 2, "onupdate", "LoadObjValueChange", "onupdatetarget", this.gameObject));

        if (!gamemager.bUseSmallPic)
        {
            // The spark effect is destroyed 1 s later, while the overlay is still fading.
            Destroy(FireObj, 1);
        }

        yield return new WaitForSeconds(1);

        strPanel = string.Empty;
        strpath = MathScr.GetPath(WorldObj.transform, out strPanel);
        logmager.AddDataToList("FirstAtkCity", strpath, "Newbie");

        if (!gamemager.bUseSmallPic)
        {
            FireArray[1].SetActive(true);
        }
        
        iTween.ValueTo(AnimaArray[1].gameObject, iTween.Hash("from", 0, "to", 1, "time", 2, "onupdate", "AnimaArray1ValueChange", "onupdatetarget", this.gameObject));

        yield return new WaitForSeconds(3);

        // 16 s have passed since the coroutine began at this point (9 + 3 + 1 + 3).
        LoadObj.SetActive(false);
        MsgObj.SetActive(true);
        gamemager.SetGraphicEnable(true);
        MsgAnima.PlayAnima();

        nMsgIndex = 0;
        nChatIndex = 0;

        // nIndex 0 picks the first literal name and Player1's portrait, and any other value picks
        // the second name and Player2's portrait.
        NameText.text = ChatList[nChatIndex][nMsgIndex].nIndex == 0 ? "Koba" : "Caesar";
        // Text is cleared and both portraits hidden first; the matching portrait and the typed
        // line appear 0.2 s after the panel animation starts.
        MsgText.SetText(string.Empty, string.Empty, .2f, 0.01f);

        Player1Obj.SetActive(false);
        Player2Obj.SetActive(false);
        MsgText.gameObject.SetActive(false);

        fChatTime = Time.time;

        Util.CallMethod("audio", "setsoundvalum", "war", 0.5f);
        yield return new WaitForSeconds(0.2f);

        Player1Anima.ActObj(ChatList[nChatIndex][nMsgIndex].nIndex == 0);
        Player2Anima.ActObj(ChatList[nChatIndex][nMsgIndex].nIndex == 1);

        MsgText.SetText(ChatList[nChatIndex][nMsgIndex].str, string.Empty, .2f, 0.01f);
        yield return 0;
    }

    void AttackCtiy()
    {
        StartCoroutine(Attack());
    }

    /// <summary>
    /// Runs after the last line of chat 0 is clicked. At 3 s the bomb effect and sounds play, and
    /// at 3.5 s city_1 is hidden and city_2 shown. At 5.5 s the message panel hides and the overlay
    /// fades in, and under it the world view is replaced by the inner city before chat 1 opens.
    /// </summary>
    IEnumerator Attack()
    {
        yield return new WaitForSeconds(3);

        if (!gamemager.bUseSmallPic)
        {
            BombEffect.SetActive(true);
            Destroy(BombEffect, 3);
        }

        Util.CallMethod("audio", "playsound", "xinshou_fleeforyourlives");
        Util.CallMethod("audio", "playsound", "xinshou_bomb");

        yield return new WaitForSeconds(0.5f);

        Util.CallMethod("audio", "clearsound", "war");
        CityObj1.SetActive(false);
        CityObj2.SetActive(true);

        yield return new WaitForSeconds(2);

        MsgObj.SetActive(false);
        Player1Obj.SetActive(false);
        Player2Obj.SetActive(false);
        MsgText.gameObject.SetActive(false);
        LoadObj.SetActive(true);

        iTween.ValueTo(LoadObj, iTween.Hash("from", 0, "to", 1, "time", 1, "onupdate", "LoadObjValueChange", "onupdatetarget", this.gameObject));

        yield return new WaitForSeconds(1);

        if (!gamemager.bUseSmallPic)
        {
            SmokeObj.SetActive(true);
        }

        yield return new WaitForSeconds(1);

        // The overlay finished its 1 s fade-in a second earlier, so this change of view happens
        // while the overlay covers the screen.
        WorldObj.SetActive(false);
        CityObj.SetActive(true);
        CityActObj1.SetActive(true);
        CityActObj2.SetActive(false);

        string strPanel = string.Empty;
        string strpath = MathScr.GetPath(CityObj.transform, out strPanel);
        logmager.AddDataToList("FirstEnterCity", strpath, "Newbie");

        // Restores CityActObj2 to full opacity before KillFramer activates it and StartFlag later
        // fades it from 1 to 0.
        CityAcitObjAlpha2.alpha = 1;

        iTween.ValueTo(LoadObj, iTween.Hash("from", 1, "to", 0, "time", 1, "onupdate", "LoadObjValueChange", "onupdatetarget", this.gameObject));

        Util.CallMethod("audio", "playsound", "xinshou_fire");

        yield return new WaitForSeconds(1);

        Util.CallMethod("audio", "playsound", "xinshou_neicheng_action1");

        LoadObj.SetActive(false);

        yield return new WaitForSeconds(3);

        // Chat 1 opens 11.5 s after Attack began (3 + 0.5 + 2 + 1 + 1 + 1 + 3).
        fChatTime = Time.time;

        MsgObj.SetActive(true);
        MsgAnima.PlayAnima();

        nChatIndex = 1;
        nMsgIndex = 0;

        NameText.text = ChatList[nChatIndex][nMsgIndex].nIndex == 0 ? "Koba" : "Caesar";
        MsgText.SetText(string.Empty, string.Empty, .2f, 0.01f);

        Player1Obj.SetActive(false);
        Player2Obj.SetActive(false);
        yield return new WaitForSeconds(0.2f);

        Player1Anima.ActObj(ChatList[nChatIndex][nMsgIndex].nIndex == 0);
        Player2Anima.ActObj(ChatList[nChatIndex][nMsgIndex].nIndex == 1);

        MsgText.SetText(ChatList[nChatIndex][nMsgIndex].str, string.Empty, .2f, 0.01f);

    }

    void KillAllFarmer()
    {
        StartCoroutine(KillFramer());
    }
     
    /// <summary>
    /// Called once, from AttackCityAnima: fades the soldier and king images in over 0.5 s and shows
    /// the surprise effect for 3 s before destroying it.
    /// </summary>
    void CatchKing()
    {
        iTween.FadeTo(SoilderPic.gameObject, iTween.Hash("alpha", 1, "time", 0.5f));
        iTween.FadeTo(KingPic.gameObject, iTween.Hash("alpha", 1, "time", 0.5f));
        
        if (!gamemager.bUseSmallPic)
        {
            Surpiriseobj.SetActive(true);
            Destroy(Surpiriseobj, 3);
        }

        Util.CallMethod("audio", "playsound", "puprelic");
    }

    void ShowKillKing()
    {
       // ShowKillTalk opens chat 4 after 1 s, without the kill animation that KillKingCall plays.
       StartCoroutine(ShowKillTalk());
    }

    IEnumerator ShowKillTalk()
    {
        SelBtn.SetActive(false);

        yield return new WaitForSeconds(1);

        MsgObj.SetActive(true);
        MsgAnima.PlayAnima();

        nMsgIndex = 0;
        nChatIndex = 4;

        NameText.text = ChatList[nChatIndex][nMsgIndex].nIndex == 0 ? "Koba" : "Caesar";
        MsgText.SetText(string.Empty, string.Empty, .2f, 0.01f);

        Player1Obj.SetActive(false);
        Player2Obj.SetActive(false);
        MsgText.gameObject.SetActive(false);

        fChatTime = Time.time;
        yield return new WaitForSeconds(0.2f);

        Player1Anima.ActObj(ChatList[nChatIndex][nMsgIndex].nIndex == 0);
        Player2Anima.ActObj(ChatList[nChatIndex][nMsgIndex].nIndex == 1);

        MsgText.SetText(ChatList[nChatIndex][nMsgIndex].str, string.Empty, .2f, 0.01f);
    }

    void KillKing()
    {
        // Step 107 is sent here directly because no chat line carries it; the chat lines carry 101
        // to 106 and 108.
        Util.CallGlobalMethod("sendFTEMsg", 107);
        StartCoroutine(KillKingCall());
    }

    /// <summary>
    /// Hides the choice buttons first so a second click cannot start another sequence. One second
    /// in, the soldier and king fade out while the dead-king image fades in, and chat 4 opens about
    /// 6.2 s after the click.
    /// </summary>
    IEnumerator KillKingCall()
    {
        SelBtn.SetActive(false);

        yield return new WaitForSeconds(0.5f);

        Util.CallMethod("audio", "playsound", "xinshou_king_die");

        yield return new WaitForSeconds(0.5f);

        iTween.FadeTo(SoilderPic.gameObject, iTween.Hash("alpha", 0, "time", 0.5f));
        iTween.FadeTo(KingPic.gameObject, iTween.Hash("alpha", 0, "time", 0.5f));

        DieKingPic.gameObject.SetActive(true);
        iTween.FadeTo(DieKingPic.gameObject, iTween.Hash("alpha", 1, "time", 1));


        if (!gamemager.bUseSmallPic)
        {
            // blood is looked up at this point as a sibling of the king image.
            bloodobj = KingPic.transform.parent.FindChild("blood").gameObject;
            bloodobj.SetActive(true);
        }

        yield return new WaitForSeconds(5);
       
        MsgObj.SetActive(true);
        MsgAnima.PlayAnima();

        nMsgIndex = 0;
        nChatIndex = 4;

        NameText.text = ChatList[nChatIndex][nMsgIndex].nIndex == 0 ? "Koba" : "Caesar";
        MsgText.SetText(string.Empty, string.Empty, .2f, 0.01f);

        Player1Obj.SetActive(false);
        Player2Obj.SetActive(false);
        MsgText.gameObject.SetActive(false);

        fChatTime = Time.time;

        yield return new WaitForSeconds(0.2f);

        Player1Anima.ActObj(ChatList[nChatIndex][nMsgIndex].nIndex == 0);
        Player2Anima.ActObj(ChatList[nChatIndex][nMsgIndex].nIndex == 1);

        MsgText.SetText(ChatList[nChatIndex][nMsgIndex].str, string.Empty, .2f, 0.01f);
    }

    /// <summary>
    /// Callback of chat 4's only line. It hides the skip button, then, once the flag asset bundle
    /// has loaded, hides the effects, initialises the flag selection panel through Lua and starts
    /// StartFlag.
    /// </summary>
    void FlagCallback()
    {
        SkipBtn.SetActive(false);

        if (bloodobj != null)
            bloodobj.SetActive(false);

        // StartFlag and the panel initialisation run only inside the load callback, so both wait
        // for the flag images.
        AppFacade.Instance.GetManager<ImageManger>("ImageManager").LoadImageAb("flag", "1", delegate()
        {
            if (!gamemager.bUseSmallPic)
            {
                SmokeObj.SetActive(false);
                CityActObj2.transform.FindChild("EffectObj").gameObject.SetActive(false);
            }

            Util.CallMethod("panel_selflag", "InitData");
            StartCoroutine(StartFlag());
            logmager.AddDataToList("SelFlag", string.Empty, "Newbie");
        });
    }

    /// <summary>
    /// Fades CityActObj2 out over 1 s, then moves WorldObj under CityObj at local (-1187, 751, 0)
    /// and hides AnimaObj; FlagAction later shows the king animation under WorldObj.
    /// </summary>
    IEnumerator StartFlag()
    {
        iTween.ValueTo(CityActObj2, iTween.Hash("from", 1, "to", 0, "time", 1, "onupdate", "CityActObj2ValueChange", "onupdatetarget", this.gameObject));

        yield return new WaitForSeconds(1);

        // On the skip path the coroutines that build this state were stopped, so it is rebuilt
        // here. The inner city is made visible, the panels hidden and made transparent, and city_2
        // shown instead of city_1. Auto move starts with 0.1f, where KillFramer uses 4f.
        if (bSkip)
        {
            CityObj.SetActive(true);
            MsgObj.SetActive(false);
            LoadObj.SetActive(false);
            LoadObjAlpha.alpha = 0;
            LoadTextAlpha.alpha = 0;

            LoadText.SetText(string.Empty, string.Empty, .2f, 0.01f);

            if (bloodobj != null)
                bloodobj.SetActive(false);

            citymager.SetAutoMove(new Vector3(-823, 244, 0), 0.1f);

            CityObj1.SetActive(false);
            CityObj2.SetActive(true);

            // StartAnima may already have destroyed FireObj; Unity's null comparison treats a
            // destroyed object as null, so it is skipped then.
            if (!gamemager.bUseSmallPic && FireObj != null)
            {
                Destroy(FireObj, 1);
            }
        }
       
        CityActObj2.SetActive(false);

        WorldObj.SetActive(true);

        WorldObj.transform.SetParent(CityObj.transform);
        WorldObj.transform.localPosition = new Vector3(-1187,751,0);

        AnimaObj.SetActive(false);
    }
    #endregion


    #region FunctionCall

    /// <summary>
    /// Public entry for the chosen flag; starts FlagAction with the flag's id.
    /// </summary>
    public void End(string strflag)
    {
        Util.Log("SelFlagEnd",true,false);

        StartCoroutine(FlagAction(strflag));
    }

    IEnumerator FlagAction(string strflag)
    {
        logmager.AddDataToList("FlagRaising", string.Empty, "Newbie");

        Util.Log("StartFlagAct");
        // The king animation fades in over 0.1 s, and its parent is activated with the king placed
        // at local (0, 200, 0).
        iTween.ValueTo(AnimaArray[3].gameObject, iTween.Hash("from", 0, "to", 1, "time", 0.1f, "onupdate", "AnimaArray3ValueChange", "onupdatetarget", this.gameObject));
        gamemager.SetGraphicEnable(false);

        Transform trans = Util.Get<Transform>(WorldObj, "anima/king");
        trans.parent.gameObject.SetActive(true);
        trans.localPosition = new Vector3(0, 200, 0);

        // Id 23 loads suffix 99 and any other id loads as given: End("23") shows flag image 99,
        // and End("5") shows image 5.
        string strSuffixTag = strflag == "23" ? "99" : strflag;

        FlagPic.transform.parent.gameObject.SetActive(true);
       
        FlagPic.transform.localPosition = new Vector3(41, -60, 0);
        AppFacade.Instance.GetManager<ImageManger>("ImageManager").LoadImage2("flag", strSuffixTag, FlagPic, null);

        yield return new WaitForSeconds(0.1f);

        // The flag rises from local y -60 to 50 over 2 s.
        iTween.MoveTo(FlagPic.gameObject, iTween.Hash("position", new Vector3(41, 50, 0), "islocal", true, "time", 2));
        
        

        Util.CallMethod("audio", "playsound", "win");

        LoadObj.transform.SetParent(CityActObj2.transform);
        LoadObj.transform.localPosition = new Vector3(18, -7, 0);

        yield return new WaitForSeconds(4);

        LoadObj.SetActive(true);

        // CityActObj2 is hidden first, then WorldObj and LoadObj are moved two levels up out of
        // it, so they stay visible while it is inactive.
        CityActObj2.SetActive(false);
        WorldObj.transform.SetParent(CityActObj2.transform.parent.parent);
        LoadObj.transform.SetParent(CityActObj2.transform.parent.parent);

        // From here, the overlay fades in over 1 s and music stops at 1.5 s, when the closing
        // caption starts fading in over 2 s. At 5.5 s the caption fades out and the world view
        // hides, and at 8.5 s the overlay fades out. ReStart runs 13.6 s after FlagAction began.
        iTween.ValueTo(LoadObj, iTween.Hash("from", 0, "to", 1, "time", 1, "onupdate", "LoadObjValueChange", "onupdatetarget", this.gameObject));

        yield return new WaitForSeconds(0.5f);

        yield return new WaitForSeconds(1);

        musicmager.ClearAll();
        musicmager.StopCurMusic();

        object[] objs = Util.CallGlobalMethod("GetStringbyID","T_6811");
        LoadText.SetText(objs[0].ToString(), string.Empty, .2f, 0.05f);

        iTween.ValueTo(LoadTextObj, iTween.Hash("from", 0, "to", 1, "time", 2, "onupdate", "LoadTextValueChange", "onupdatetarget", this.gameObject));

        yield return new WaitForSeconds(4);

        iTween.ValueTo(LoadTextObj, iTween.Hash("from", 1, "to", 0, "time", 2, "onupdate", "LoadTextValueChange", "onupdatetarget", this.gameObject));

        WorldObj.SetActive(false);

        yield return new WaitForSeconds(3);

        iTween.ValueTo(LoadObj, iTween.Hash("from", 1, "to", 0, "time", 1, "onupdate", "LoadObjValueChange", "onupdatetarget", this.gameObject));

        yield return new WaitForSeconds(1);

        // Control passes to the city manager with this object, and the cutscene object is then
        // deactivated.
        citymager.ReStart(this.gameObject);
        gameObject.SetActive(false);

    }
   
    /// <summary>
    /// Runs after chat 1 ends. It crossfades action panel 1_1 out and 1_2 in over 1 s, fades the
    /// king in, activates CityActObj2 and moves the message and loading panels under it. It then
    /// starts the auto move and plays the bombs before opening chat 2.
    /// </summary>
    IEnumerator KillFramer()
    {
        yield return new WaitForSeconds(0.2f);

        // Alpha is set to 0 before activation, so panel 1_2 does not show at full opacity for a
        // frame before its tween starts.
        CityAcitObjAlpha1_2.alpha = 0;

        CityActObj1_2.SetActive(true);

        iTween.ValueTo(CityActObj1_1, iTween.Hash("from", 1, "to", 0, "time", 1, "onupdate", "CityActObj1_1ValueChange", "onupdatetarget", this.gameObject));
        iTween.ValueTo(CityActObj1_2, iTween.Hash("from", 0, "to", 1, "time", 1, "onupdate", "CityActObj1_2ValueChange", "onupdatetarget", this.gameObject));
        yield return new WaitForSeconds(1);

        iTween.ValueTo(CityAcitObjAlpha1_2_king.gameObject, iTween.Hash("from", 0, "to", 1, "time", 1, "onupdate", "CityActObj1_2_kingValueChange", "onupdatetarget", this.gameObject));

        yield return new WaitForSeconds(3);

        CityActObj2.SetActive(true);

        // Keeping the message and loading panels inside CityActObj2 hides them along with it;
        // FlagAction moves LoadObj out again after deactivating CityActObj2.
        MsgObj.transform.SetParent(CityActObj2.transform);
        MsgObj.transform.localPosition = new Vector3(16, -8, 0);

        LoadObj.transform.SetParent(CityActObj2.transform);
        LoadObj.transform.localPosition = new Vector3(18, -7, 0);

        // This is the same target point the skip path in StartFlag uses, which passes 0.1f instead
        // of 4f.
        citymager.SetAutoMove(new Vector3(-823, 244, 0), 4f);

        if (!gamemager.bUseSmallPic)
        {
            // Bomb i waits 0.4 + 2i s (0.4 s for the first and 2.4 s for the second), and each is
            // destroyed 2 s after it shows; with the 1.2 s tail the branch totals 4.0 s, matching
            // the wait in the other branch.
            for (int i = 0; i < 2; i++)
            {
                yield return new WaitForSeconds(0.4f + i * 2);

                BombArray[i].SetActive(true);

                Util.CallMethod("audio", "playsound", "xinshou_bomb");

                Destroy(BombArray[i], 2);
            }


            yield return new WaitForSeconds(1.2f);
        }
        else
        {
            yield return new WaitForSeconds(4f);
        }

        // Action panel 1 is hidden only after the bombs, so the two action panels overlap until
        // then.
        CityActObj1.SetActive(false);


        fChatTime = Time.time;

        MsgObj.SetActive(true);
        MsgAnima.PlayAnima();

        nMsgIndex = 0;
        // Chat 2 has a single line, whose callback is FightCity.
        nChatIndex = 2;

        Player1Obj.SetActive(false);
        Player2Obj.SetActive(false);
        NameText.text = ChatList[nChatIndex][nMsgIndex].nIndex == 0 ? "Koba" : "Caesar";
        MsgText.SetText(string.Empty, string.Empty, .2f, 0.01f);
        yield return new WaitForSeconds(0.2f);

        Player1Anima.ActObj(ChatList[nChatIndex][nMsgIndex].nIndex == 0);
        Player2Anima.ActObj(ChatList[nChatIndex][nMsgIndex].nIndex == 1);

        MsgText.SetText(ChatList[nChatIndex][nMsgIndex].str, string.Empty, .2f, 0.01f);

    }

    void FightCity()
    {
        StartCoroutine(AttackCityAnima());
    }

    void ShowSelBtn()
    {
        SelBtn.SetActive(true);
    }

    /// <summary>
    /// Callback coroutine of chat 2: fades the soldiers in over 1 s, calls CatchKing at 1.5 s and
    /// opens chat 3 at 2 s; chat 3's callback shows the choice buttons.
    /// </summary>
    IEnumerator AttackCityAnima()
    {
        Util.CallMethod("audio", "playsound", "xinshou_neicheng_action1_xingjun");

        iTween.ValueTo(SoilderObj2.gameObject, iTween.Hash("from", 0, "to", 1, "time", 1, "onupdate", "SoilderObj2ValueChange", "onupdatetarget", this.gameObject));

        yield return new WaitForSeconds(1.5f);

        CatchKing();

        yield return new WaitForSeconds(0.5f);

        fChatTime = Time.time;

        MsgObj.SetActive(true);
        MsgAnima.PlayAnima();

        nMsgIndex = 0;
        nChatIndex = 3;

        Player1Obj.SetActive(false);
        Player2Obj.SetActive(false);
        NameText.text = ChatList[nChatIndex][nMsgIndex].nIndex == 0 ? "Koba" : "Caesar";
        MsgText.SetText(string.Empty, string.Empty, .2f, 0.01f);

        yield return new WaitForSeconds(0.2f);

        Player1Anima.ActObj(ChatList[nChatIndex][nMsgIndex].nIndex == 0);
        Player2Anima.ActObj(ChatList[nChatIndex][nMsgIndex].nIndex == 1);

        MsgText.SetText(ChatList[nChatIndex][nMsgIndex].str, string.Empty, .2f, 0.01f);
    }

    /// <summary>
    /// iTween calls this handler and the other ...ValueChange handlers by the method name given as
    /// onupdate, passing the tween's current value between 0 and 1; renaming a handler silently
    /// stops its fade.
    /// </summary>
    void LoadTextValueChange(float fValue)
    {
        LoadTextAlpha.alpha = fValue;
    }

    void LoadObjValueChange(float fValue)
    {
        LoadObjAlpha.alpha = fValue;
    }

    /// <summary>
    /// Advances the dialogue by one line per click. A line with a callback runs it and then sends
    /// that line's nStep to Lua. The callbacks change nChatIndex only after their first yield, so
    /// the step sent still belongs to the clicked line.
    /// </summary>
    void MsgBtnOnClickCallBack()
    {
        // Past the last chat the panel is only hidden.
        if(nChatIndex > ChatList.Count-1)
        {
            MsgObj.SetActive(false);
            Player1Obj.SetActive(false);
            Player2Obj.SetActive(false);
            MsgText.gameObject.SetActive(false);
            return;
        }

        if(ChatList[nChatIndex][nMsgIndex].call != null)
        {
            ChatList[nChatIndex][nMsgIndex].call();

            Util.CallGlobalMethod("sendFTEMsg", ChatList[nChatIndex][nMsgIndex].nStep);
        }

        int nChatCount = ChatList[nChatIndex].Count;

        // Example: chat 0 has two lines. The first click moves nMsgIndex from 0 to 1. The second
        // click runs AttackCtiy, sends 102 and, since 1 >= 2 - 1, hides the panel and starts the
        // chat 0 follow-up below.
        if(nMsgIndex >= nChatCount-1)
        {
            MsgObj.SetActive(false);
            Player1Obj.SetActive(false);
            Player2Obj.SetActive(false);
            MsgText.gameObject.SetActive(false);

            switch(nChatIndex)
            {
                case 0:
                    {
                        
                        Util.CallMethod("audio", "setsoundvalum", "war", 1f);
                        
                        // After chat 0, AnimaArray[2] and AnimaArray[3] fade in over 2 s and the
                        // war sound returns to full volume.
                        iTween.ValueTo(AnimaArray[2].gameObject, iTween.Hash("from", 0, "to", 1, "time", 2, "onupdate", "AnimaArray2ValueChange", "onupdatetarget", this.gameObject));
                        iTween.ValueTo(AnimaArray[3].gameObject, iTween.Hash("from", 0, "to", 1, "time", 2, "onupdate", "AnimaArray3ValueChange", "onupdatetarget", this.gameObject));

                        if (!gamemager.bUseSmallPic)
                        {
                            FireArray[2].SetActive(true);
                        }
                    }
                break;
                case 1:
                    {
                        Util.CallMethod("audio", "playsound", "xinshou_neicheng_action1_xingjun");
                    }
                break;
            }
        }
        else
        {
            // Otherwise the next line of the same chat shows at once, without the 0.2 s delay the
            // coroutines use.
            fChatTime = Time.time;

            nMsgIndex++;


            NameText.text = ChatList[nChatIndex][nMsgIndex].nIndex == 0 ? "Koba" : "Caesar";
            MsgText.SetText(ChatList[nChatIndex][nMsgIndex].str,string.Empty,.2f, 0.01f);
            Player1Anima.ActObj(ChatList[nChatIndex][nMsgIndex].nIndex == 0);
            Player2Anima.ActObj(ChatList[nChatIndex][nMsgIndex].nIndex == 1);
        }
    }

    void CityActObj1ValueChange(float fValue)
    {
        CityActObjAlpha1.alpha = fValue;
    }

    void CityActObj2ValueChange(float fValue)
    {
        CityAcitObjAlpha2.alpha = fValue;

    }

    void CityActObj1_1ValueChange(float fValue)
    {
        CityActObjAlpha1_1.alpha = fValue;
    }

    void CityActObj1_2ValueChange(float fValue)
    {
        CityAcitObjAlpha1_2.alpha = fValue;
    }

    void CityActObj1_2_kingValueChange(float fValue)
    {
        CityAcitObjAlpha1_2_king.alpha = fValue;
    }

    void AnimaArray1ValueChange(float fValue)
    {
        AnimaArray[1].alpha = fValue;
    }

    void AnimaArray2ValueChange(float fValue)
    {
        AnimaArray[2].alpha = fValue;
    }

    void AnimaArray3ValueChange(float fValue)
    {
        AnimaArray[3].alpha = fValue;
    }

    void SoilderObj2ValueChange(float fValue)
    {
        SoilderObj2.alpha = fValue;
    }
    #endregion

    /// <summary>
    /// StopAllCoroutines halts whichever stage is running, but iTween tweens run on their target
    /// objects, so only the LoadObj and LoadTextObj fades are stopped here and others may still
    /// finish.
    /// </summary>
    void SkipBtnCallBack()
    {
        bSkip = true;
        StopAllCoroutines();
        iTween.Stop(LoadObj);
        iTween.Stop(LoadTextObj);
        SkipBtn.SetActive(false);

        string strPanel = string.Empty;
        string strpath = MathScr.GetPath(transform, out strPanel);
        logmager.AddDataToList("ClickSkipBtn", strpath, "Newbie");

        // Same flag loading as FlagCallback, with the music also cleared; StartFlag then sees
        // bSkip and rebuilds the city state.
        AppFacade.Instance.GetManager<ImageManger>("ImageManager").LoadImageAb("flag", "1", delegate()
        {
            musicmager.ClearAll();
            musicmager.StopCurMusic();

            if (!gamemager.bUseSmallPic)
            {
                SmokeObj.SetActive(false);
                CityActObj2.transform.FindChild("EffectObj").gameObject.SetActive(false);
            }

            Util.CallMethod("panel_selflag", "InitData");
            StartCoroutine(StartFlag());
        });
    }

    /// <summary>
    /// Frees unused assets, forces a collection and stops this component's coroutines; the object
    /// itself is neither deactivated nor destroyed here.
    /// </summary>
    public void DestroyMe()
    {
        Resources.UnloadUnusedAssets();
        GC.Collect();
        StopAllCoroutines();
    }

    /// <summary>
    /// One dialogue line: nStep is sent to Lua after call runs, nIndex picks the speaker (0 is the
    /// first, any other value the second), str is the shown text, and call is optional and runs
    /// when the line is clicked.
    /// </summary>
    public class ChatData
    {
        public int nStep;
        public int nIndex;
        public string str;
        public Action call;
    }
}
