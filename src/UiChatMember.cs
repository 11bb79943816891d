/*
 * Lays out one entry of the chat list in one of three modes, held in nShowType: a system tip, a
 * plain or linked text message, or a gift box message. Init caches the child pieces once. SetTips,
 * SetText or SetGoldBox then fill them, mirror the layout for the local player's own messages,
 * size the entry and record where each piece ends up. ChangeUIParent and MoveOffset can lift the
 * head, name and message text out under other parents and shift them. SetUiActive shows or hides
 * them wherever they sit, and ResumeUI puts them back at the recorded positions.
 */
using UnityEngine;
using System.Collections;
using LuaFramework;
using UnityEngine.UI;
using System.Collections.Generic;
public enum EChatSuperLinkType
{
    SLT_NONE,
    SLT_MINE,
    SLT_WATCHTOWER,
    SLT_MOVETO,
    SLT_PVP,
    SLT_PVE,
    SLT_DETAIL,
    SLT_TEAMARENA,
};

//聊天面板中的聊天框框
public class UiChatMember : MonoBehaviour
{
    public float fSpace = 10;
    public float fHeadOffset = 290;
    public float fNameOffset = 90;
    public float fMsgBgOffset = 28;
    public float fMsgTextOffset = 25;
    public float fTranslateBtnOffset = -155;

    /// <summary>
    /// Lower bound for the entry height, taken from the head's height in Init, so a short message
    /// never makes the entry smaller than its avatar.
    /// </summary>
    float fMinHeight = 0;

    public Color ChatColor;
    public Color GoldBoxColor;

    RectTransform MainRect;
    Transform ChatParent;
    RectTransform MsgBGrect;
    RectTransform MsgTextRect;
    RectTransform HeadRect;
    RectTransform NameRect;
    RectTransform BoxIconRect;
    RectTransform BoxMsgRect;
    RectTransform MsgBtnRect;
    RectTransform TipsObj;
    RectTransform TipsTextRect;
    RectTransform TranslateBtnRect;
    Image MsgBg;
    Image HeadIcon;
    Text MsgText;
    Text NameText;
    /// <summary>
    /// The switches in ChangeUIParent, MoveOffset, SetUiActive and ResumeUI use this value to pick
    /// which pieces they touch. It must therefore be set by a Set* call before any of them run.
    /// </summary>
    byte nShowType = 1;  //1->文字,2->宝箱,0->系统提示
    Text GoldBoxText;
    Text GoldBoxTitle;
    Text TipsText;
    long nPlayerID = 0;
    long nGiftId = 0;
    ImageManger imagemager;

    /// <summary>
    /// These positions are captured while a Set* call lays the entry out. ChangeUIParent adds them
    /// to a parent offset, and ResumeUI writes them back when the pieces return home.
    /// </summary>
    float fUiHeght = 0;
    Vector2 vRect;
    Vector3 vUiPos;
    Vector3 vBoxOrignalPos;

    Vector3 vBoxMsgOrignalPos;
    Vector3 vBoxMsgLocalPos;
    Vector3 vHeadLocalpos;
    Vector3 vMsgTextLocalPos;
    Vector3 vNameTextLocalPos;
    Vector3 vTipsTextLocalPos;

    /// <summary>
    /// Runs lazily at the start of every public Set* call. The MainRect guard makes repeat calls
    /// return at once, so child lookups happen and the click listener is added only once per
    /// instance.
    /// </summary>
    void Init()
    {
        if(MainRect!=null)
            return;
        imagemager = AppFacade.Instance.GetManager<ImageManger>("ImageManager");
        TipsObj = Util.Get<RectTransform>(transform, "tips");
        TipsText = Util.Get<Text>(transform, "tips/Text"); 
        TipsTextRect = Util.Get<RectTransform>(transform, "tips/Text"); 
        MainRect = GetComponent<RectTransform>();
        MsgBGrect = Util.Get<RectTransform>(transform, "chatmsg/message");        

        Button btn = Util.Get<Button>(transform, "chatmsg/msg_btn");
        btn.onClick.AddListener(this.MsgBgClickCallBack);
        MsgBtnRect = Util.Get <RectTransform>(transform, "chatmsg/msg_btn");

        MsgBg = Util.Get<Image>(transform, "chatmsg/message"); 
        MsgTextRect = Util.Get<RectTransform>(transform, "chatmsg/ChatText");
        HeadRect = Util.Get<RectTransform>(transform,  "chatmsg/head");        
        NameRect = Util.Get<RectTransform>(transform, "chatmsg/name");
        BoxIconRect = Util.Get<RectTransform>(transform, "chatmsg/icon_hongbao");
        BoxMsgRect = Util.Get<RectTransform>(transform, "chatmsg/MsgText");
        TranslateBtnRect = Util.Get<RectTransform>(transform, "chatmsg/translate_btn");

        // The box icon and box text start positions are saved once, before SetGoldBox moves
        // anything. Each later gold box entry for another player is shifted 40 units from these
        // originals, so the shifts do not pile up.
        vBoxMsgOrignalPos = BoxMsgRect.anchoredPosition3D;
        vBoxOrignalPos = BoxIconRect.anchoredPosition3D;

        HeadIcon = Util.Get<Image>(transform, "chatmsg/head/pic");        
        ChatParent = Util.Get<Transform>(transform, "chatmsg");
        // fMinHeight is set here from the head's height.
        fMinHeight = HeadRect.sizeDelta.y;

        MsgText = Util.Get<Text>(transform, "chatmsg/ChatText");
        NameText = Util.Get<Text>(transform, "chatmsg/name");
        GoldBoxText = Util.Get<Text>(transform, "chatmsg/MsgText");
        GoldBoxTitle = Util.Get<Text>(transform, "chatmsg/MsgText/Text_title");

    }

    /// <summary>
    /// Mirrors the shared pieces by multiplying their offsets by +1 for own messages and -1 for
    /// others. For example, with fHeadOffset 290 the head sits at x = 290 for the local player and
    /// x = -290 for anyone else. The background is turned 180 degrees on Y for own messages and 0
    /// otherwise, and the name is right- or left-aligned to match. Head and name positions are
    /// recorded last so ResumeUI can restore them.
    /// </summary>
    private void SetDefalutUi(bool bMe, string strName, int icon)
    {
        float fScaleX = bMe ? 1 : -1;
        vUiPos = HeadRect.anchoredPosition3D;
        vUiPos.x = fHeadOffset * fScaleX;
        HeadRect.anchoredPosition3D = vUiPos;

        vUiPos = NameRect.anchoredPosition3D;
        vUiPos.x = fNameOffset * fScaleX;
        NameRect.anchoredPosition3D = vUiPos;

        vUiPos = TranslateBtnRect.anchoredPosition3D;
        vUiPos.x = fTranslateBtnOffset * fScaleX;
        TranslateBtnRect.anchoredPosition3D = vUiPos;

        vUiPos = MsgBGrect.localEulerAngles;
        vUiPos.y = bMe ? 180 : 0;
        MsgBGrect.localEulerAngles = vUiPos;

        vUiPos = MsgBGrect.anchoredPosition3D;
        vUiPos.x = fMsgBgOffset * fScaleX;
        MsgBGrect.anchoredPosition3D = vUiPos;

        NameText.text = strName;
        imagemager.LoadImage2("heroicon", "head_" + icon.ToString(), HeadIcon);
        NameText.alignment = bMe ? TextAnchor.MiddleRight : TextAnchor.MiddleLeft;

        vHeadLocalpos = HeadRect.anchoredPosition3D;
        vNameTextLocalPos = NameRect.anchoredPosition3D;
    }

    /// <summary>
    /// Tip mode hides the whole chat subtree and makes the entry exactly the tip's size. The text
    /// position is read as localPosition, matching how ChangeUIParent and ResumeUI place it in mode
    /// 0.
    /// </summary>
    public void SetTips(string strinfo)
    {
        Init();
        ChatParent.gameObject.SetActive(false);
        TipsObj.gameObject.SetActive(true);
        nShowType = 0;

        TipsText.text = strinfo;
        vTipsTextLocalPos = TipsTextRect.localPosition;
        MainRect.sizeDelta = TipsObj.sizeDelta;
    }

    /// <summary>
    /// Gift box mode reuses the mirrored head, name and background, and swaps the message text for
    /// the box icon and box text.
    /// </summary>
    public void SetGoldBox(ChatData data)
    {
        Init();

        ChatParent.gameObject.SetActive(true);
        TipsObj.gameObject.SetActive(false);
        nShowType = 2;

        MsgBg.color = GoldBoxColor;
        SetDefalutUi(data.bMe, data.strName, data.nHeadID);

        MsgTextRect.gameObject.SetActive(false);
        BoxMsgRect.gameObject.SetActive(true);
        BoxIconRect.gameObject.SetActive(true);

        nPlayerID = data.nUserID;
        // The chat id is kept as the gift id that a click on the message sends out.
        nGiftId = data.nChatID;

        vUiPos = BoxIconRect.anchoredPosition3D;
        
        GoldBoxText.text = data.strMsg;
        // Gift type 1 is titled Gold Box, type 2 Item Box, and any other value leaves the title
        // empty.
        if (data.nGiftType == 1)
            GoldBoxTitle.text = "Gold Box";
        else if (data.nGiftType == 2)
            GoldBoxTitle.text = "Item Box";
        else
            GoldBoxTitle.text = string.Empty;
        // Own messages put the icon back at its saved original. Others keep the icon's current y
        // and use the original x minus 40. For example, an original x of 100 gives 60.
        if (data.bMe)
            vUiPos = vBoxOrignalPos;
        else
            vUiPos.x = vBoxOrignalPos.x -40;
        BoxIconRect.anchoredPosition3D = vUiPos;

        // The click button is moved onto the background so a tap on the bubble reaches
        // MsgBgClickCallBack.
        MsgBtnRect.anchoredPosition3D = MsgBGrect.anchoredPosition3D;

        vUiPos = BoxMsgRect.anchoredPosition3D;
        if (data.bMe)
            vUiPos = vBoxMsgOrignalPos;
        else
            vUiPos.x = vBoxMsgOrignalPos.x-40;

        BoxMsgRect.anchoredPosition3D = vUiPos;
        vBoxMsgLocalPos = vUiPos;


        
        // The background is the box icon's height plus fSpace above and below. An 80-unit icon
        // with fSpace 10 gives 100.
        vRect = MsgBGrect.sizeDelta;
        vRect.y = BoxIconRect.sizeDelta.y + fSpace * 2;
        MsgBGrect.sizeDelta = vRect;
        
        // Entry height is how far the background sits from the top plus its height, clamped up to
        // fMinHeight. A background at y = -40 that is 100 tall gives 140; if the head is 150 tall
        // the entry becomes 150.
        fUiHeght = Mathf.Abs(MsgBGrect.anchoredPosition.y) + MsgBGrect.sizeDelta.y;
        fUiHeght = fUiHeght < fMinHeight ? fMinHeight : fUiHeght;
        vRect = MainRect.sizeDelta;
        vRect.y = fUiHeght;
        MainRect.sizeDelta = vRect;
    }

    /// <summary>
    /// Text mode positions the message text on the speaker's side, fills it and sizes the entry
    /// from the text's preferred height.
    /// </summary>
    public void SetText(ChatData data)
    {
        Init();
        MsgBg.color = ChatColor;
        SetDefalutUi(data.bMe, data.strName, data.nHeadID);
        nShowType = 1;

        ChatParent.gameObject.SetActive(true);
        TipsObj.gameObject.SetActive(false);
        MsgTextRect.gameObject.SetActive(true);
        BoxMsgRect.gameObject.SetActive(false);
        BoxIconRect.gameObject.SetActive(false);

        float fScaleX = data.bMe ? 1 : -1;
        nPlayerID = data.nUserID;

        vUiPos = MsgTextRect.anchoredPosition3D;
        vUiPos.x = fMsgTextOffset * fScaleX;
        MsgTextRect.anchoredPosition3D = vUiPos;

        MsgText.text = data.strMsg;

        // The link setup or teardown runs only when the text object carries a SuperLinkText
        // component. Otherwise the message stays plain text either way.
        if (data.bSuperLink)
        {
            if (MsgText.GetComponent<SuperLinkText>() != null)
                MsgText.GetComponent<SuperLinkText>().CreateSuperLink(data.param1, data.param2, data.param3, data.param4, data.param5);
        }
        else
        {
            if (MsgText.GetComponent<SuperLinkText>() != null)
                MsgText.GetComponent<SuperLinkText>().CloseSuperLink();
        }
            

        // The text position is recorded after the mirror offset is applied, so later reparenting
        // and restoring use the side-correct spot.
        vMsgTextLocalPos = MsgTextRect.anchoredPosition3D;

        vRect = MsgBGrect.sizeDelta;
        // Height follows the laid-out text. A preferredHeight of 60 with fSpace 10 makes the
        // background 80 tall.
        vRect.y = MsgText.preferredHeight + fSpace*2;
        MsgBGrect.sizeDelta = vRect;
        
        fUiHeght = Mathf.Abs(MsgBGrect.anchoredPosition.y) + MsgBGrect.sizeDelta.y;
        fUiHeght = fUiHeght < fMinHeight ? fMinHeight : fUiHeght;
        vRect = MainRect.sizeDelta;
        vRect.y = fUiHeght;
        MainRect.sizeDelta = vRect;

        // The entry is parked at local x = -10000, y = 0 before being shown. SetText itself does
        // not move it anywhere else.
        vUiPos = Vector3.zero;
        vUiPos.x = -10000;
        transform.localPosition = vUiPos;
        SetUiActive(true);
    }

    /// <summary>
    /// Moves the head, name and message text (box text in mode 2, tip text in mode 0) under the
    /// given parents. Each piece lands at vParentPos plus its recorded position. The box icon and
    /// background stay under this entry.
    /// </summary>
    public void ChangeUIParent(Transform PicTrans, Transform TextTrans, Vector3 vParentPos)
    {
        switch (nShowType)
        {
            case 1:
            case 2:
                {
                    HeadRect.SetParent(PicTrans);
                    NameRect.SetParent(TextTrans);
                    HeadRect.anchoredPosition3D = vParentPos + vHeadLocalpos;
                    NameRect.anchoredPosition3D = vParentPos + vNameTextLocalPos;
                    if(nShowType == 1)
                    {
                        MsgTextRect.SetParent(TextTrans);
                        MsgTextRect.anchoredPosition3D = vParentPos + vMsgTextLocalPos;
                    }
                    else
                    {
                        BoxMsgRect.SetParent(TextTrans);
                        BoxMsgRect.anchoredPosition3D = vParentPos + vBoxMsgLocalPos;
                    }                    
                }
                break;
            case 0:
                TipsTextRect.SetParent(TextTrans);
                TipsTextRect.localPosition = vParentPos + vTipsTextLocalPos;
                break;
        }
    }
    
    /// <summary>
    /// Shifts every piece that ChangeUIParent may move up or down by fY, so they keep following the
    /// entry after being reparented.
    /// </summary>
    public void MoveOffset(float fY)
    {
        switch (nShowType)
        {
            case 1:
            case 2:
                {
                    vUiPos = HeadRect.anchoredPosition3D;
                    vUiPos.y += fY;
                    HeadRect.anchoredPosition3D = vUiPos;

                    vUiPos = NameRect.anchoredPosition3D;
                    vUiPos.y += fY;
                    NameRect.anchoredPosition3D = vUiPos;

                    if (nShowType == 1)
                    {
                        vUiPos = MsgTextRect.anchoredPosition3D;
                        vUiPos.y += fY;
                        MsgTextRect.anchoredPosition3D = vUiPos;                       
                    }
                    else
                    {
                        vUiPos = BoxMsgRect.anchoredPosition3D;
                        vUiPos.y += fY;
                        BoxMsgRect.anchoredPosition3D = vUiPos;
                    }
                }
                break;
            case 0:
                vUiPos = TipsTextRect.anchoredPosition3D;
                vUiPos.y += fY;
                TipsTextRect.anchoredPosition3D = vUiPos;
                break;
        }
    }

    /// <summary>
    /// Reparented pieces no longer sit under this object, so deactivating it alone would not hide
    /// them. Each piece for the current mode is toggled directly.
    /// </summary>
    public void SetUiActive(bool bValue)
    {
        gameObject.SetActive(bValue);
        switch (nShowType)
        {
            case 1:
            case 2:
                {
                    HeadRect.gameObject.SetActive(bValue);
                    NameRect.gameObject.SetActive(bValue);
                    if (nShowType == 1)
                    {
                        MsgTextRect.gameObject.SetActive(bValue);
                    }
                    else
                    {                        
                        BoxIconRect.gameObject.SetActive(bValue);
                        BoxMsgRect.gameObject.SetActive(bValue);
                    }
                }
                break;
            case 0:
                TipsTextRect.gameObject.SetActive(bValue);
                break;
        }
    }

    /// <summary>
    /// If Init has never run, HeadRect is null and there is nothing to restore. Otherwise each
    /// moved piece goes back under ChatParent or TipsObj at its recorded position.
    /// </summary>
    public void ResumeUI()
    {
        if (HeadRect == null)
            return;

        switch (nShowType)
        {
            case 1:
            case 2:
                {
                    HeadRect.SetParent(ChatParent);
                    NameRect.SetParent(ChatParent);
                    NameRect.anchoredPosition3D = vNameTextLocalPos;
                    HeadRect.anchoredPosition3D = vHeadLocalpos;
                    if (nShowType == 1)
                    {
                        MsgTextRect.SetParent(ChatParent);
                        MsgTextRect.anchoredPosition3D = vMsgTextLocalPos;
                    }
                    else
                    {
                        BoxMsgRect.SetParent(ChatParent);
                        BoxMsgRect.anchoredPosition3D = vBoxMsgLocalPos;
                    }
                    
                }
                break;
            case 0:
                TipsTextRect.SetParent(TipsObj.transform);
                TipsTextRect.localPosition = vTipsTextLocalPos;
                break;
        }
    }

    /// <summary>
    /// Waits one frame, then recomputes the heights the same way as SetText. It uses the text
    /// rect's sizeDelta instead of its preferredHeight.
    /// </summary>
    IEnumerator SetUiRect()
    {
        yield return 1;
        vRect = MsgBGrect.sizeDelta;
        vRect.y = MsgTextRect.sizeDelta.y + fSpace * 2;
        MsgBGrect.sizeDelta = vRect;

        fUiHeght = Mathf.Abs(MsgBGrect.anchoredPosition.y) + MsgBGrect.sizeDelta.y;
        fUiHeght = fUiHeght < fMinHeight ? fMinHeight : fUiHeght;
        vRect = MainRect.sizeDelta;
        vRect.y = fUiHeght;
        MainRect.sizeDelta = vRect;
        yield return 0;
    }

    void HeadClickCallBack()
    {

    }

    void NameClickCallBack()
    {

    }

    /// <summary>
    /// Only gift box entries react to a click. They pass the stored gift id to ClickGift on
    /// panel_chat.
    /// </summary>
    void MsgBgClickCallBack()
    {
        if (nShowType != 2)
            return;
        Util.CallMethod("panel_chat", "ClickGift", nGiftId);
    }
}
