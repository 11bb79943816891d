/*
 * Animated button that passes drags on to a ScrollRect up to three ancestors above it, so lists
 * stay scrollable through it. Press shrinks it. Release resets it to 1, bounces it to 1.03 and
 * back, and, with the pointer still over it, fires the click, logs and hides the guide finger on
 * completion. Any drag since the last press cancels the release entirely, and ending a drag plays
 * the bounce without a click.
 */
using LuaFramework;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine.UI
{
	/// <summary>
	/// Button that's meant to work with mouse or touch-based devices.
	/// </summary>
    public class UIButton1 : Button, IBeginDragHandler, IEventSystemHandler, IDragHandler, IEndDragHandler
	{
        /// <summary>
        /// Found lazily on the first drag and then kept.
        /// </summary>
        ScrollRect ScrollScr;
        
        Vector3 vSmallScale = new Vector3(0.96f, 0.96f, 0.96f);
        Vector3 vBigScale = new Vector3(1.03f, 1.03f, 1.03f);
        Transform CurTrans;
        bool bClick = false;
        System.Action call = null;
        int res = 0;
        float fDownTime = 0.1f;
        float fUPTime = 0.05f;
        float fRecoveTime = 0.05f;
        float fTime = 0.05F;
        bool bEnterBtn = true;
        LuaFramework.MusicManager musicmager;
        LuaFramework.LogManager logmager;
        string strDownSound = string.Empty;
        string strUpSound = string.Empty;
        /// <summary>
        /// Set by any drag and cleared only by OnPointerDown or SetDrag, so a pointer-up after
        /// dragging never clicks.
        /// </summary>
        bool bDrag = false;

        void Awake()
        {
            CurTrans = this.transform;

            musicmager = AppFacade.Instance.GetManager<LuaFramework.MusicManager>("MusicManager");
            logmager = AppFacade.Instance.GetManager<LuaFramework.LogManager>("LogManager");
        }

        void OnDisable()
        {
        }

        void AnimaCompleteCall(object obj)
        {
            if (call != null)
            {
                call();
            }
            call = null;
            bClick = false;
            // A null parameter skips the base click while still logging.
            if (obj != null)
            {
                base.OnPointerClick((PointerEventData)obj);
            }
            string strData = string.Empty;
            string strpath = MathScr.GetPath(this.transform, out strData);
            logmager.AddDataToList(strData, strpath, string.Empty);

            Util.CallMethod("noviceguide", "showfingerobj", false);
        }
        void ButtonAnima(PointerEventData eventData = null)
        {
            bClick = false;
            // Resetting to 1 first makes the bounce start from full size rather than from the
            // pressed 0.96.
            this.transform.localScale = Vector3.one;
            iTween.ScaleTo(this.gameObject, iTween.Hash("scale", vBigScale, "time", fUPTime));
            if (bEnterBtn)
            {
                iTween.ScaleTo(this.gameObject, iTween.Hash("scale", Vector3.one, "time", fRecoveTime, "delay", fUPTime, "oncomplete", "AnimaCompleteCall", "oncompletetarget", this.gameObject, "oncompleteparams", eventData));
            }
            else
            {
                iTween.ScaleTo(this.gameObject, iTween.Hash("scale", Vector3.one, "time", fRecoveTime, "delay", fUPTime));
            }
        }

        void ButtonDownAnima()
        {        
            bClick = false;
            this.transform.localScale = Vector3.one;
            iTween.ScaleTo(this.gameObject, iTween.Hash("scale", vSmallScale, "time", fDownTime));
        }

        /// <summary>
        /// Empty so the click comes only from AnimaCompleteCall.
        /// </summary>
        public override void OnPointerClick(PointerEventData eventData)
        {
        }

        public override void OnPointerDown(PointerEventData eventData)
        {
            bDrag = false;
            ButtonDownAnima();
            bClick = true;
            bEnterBtn = true;
            if (strDownSound != string.Empty)
            {
                musicmager.Playsound(strDownSound, Vector3.zero);
            }
        }

        public override void OnPointerUp(PointerEventData eventData)
        {
            // Returning before the animation and sound keeps a scroll gesture from registering as
            // a tap.
            if (bDrag)
            {
                return;
            }
            ButtonAnima(eventData);
            if (strUpSound != string.Empty)
            {
                musicmager.Playsound(strUpSound, Vector3.zero);
            }
            // Inside the button, logging waits for the completion; outside, it happens now.
            if (bEnterBtn)
            {
                return;
            }

            string strData = string.Empty;
            string strpath = MathScr.GetPath(this.transform, out strData);
            if (logmager != null)
            {
                logmager.AddDataToList(strData, strpath, string.Empty);
            }
            Util.CallMethod("noviceguide", "showfingerobj", false);
        }

        public override void OnSubmit(BaseEventData eventData)
        {
            base.OnSubmit(eventData);
        }

        public void SetDrag(bool bValue)
        {
            bDrag = bValue;
        }

        /// <summary>
        /// drag event
        /// </summary>
        /// <param name="eventData"></param>
        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            // Searches the parent, grandparent and great-grandparent. If the parent lacks a
            // ScrollRect but the grandparent has one, it is found on the second step; the search
            // stops early at the root.
            if (ScrollScr == null)
            {
                int i = 0;
                Transform findtrans = this.transform.parent;
                while (i < 3)
                {
                    if (findtrans == null)
                    {
                        break;
                    }
                    i++;
                    ScrollScr = findtrans.GetComponent<ScrollRect>();
                    if (ScrollScr != null)
                    {
                        break;
                    }
                    findtrans = findtrans.parent;
                }
            }
            // Set even when no ScrollRect was found, so the release is still ignored.
            bDrag = true;
            if (ScrollScr != null)
            {
                ScrollScr.OnBeginDrag(eventData);
            }
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            bDrag = true;
            if (ScrollScr != null)
            {
                ScrollScr.OnDrag(eventData);
            }
        }

        /// <summary>
        /// Plays the release bounce without a completion callback, so ending a drag never clicks.
        /// </summary>
        public virtual void OnEndDrag(PointerEventData eventData)
        {
            bClick = false;
            this.transform.localScale = Vector3.one;
            iTween.ScaleTo(this.gameObject, iTween.Hash("scale", vBigScale, "time", fUPTime));
            iTween.ScaleTo(this.gameObject, iTween.Hash("scale", Vector3.one, "time", fRecoveTime, "delay", fUPTime));
            bDrag = true;
            if (ScrollScr != null)
            {
                ScrollScr.OnEndDrag(eventData);
            }
        }

        public override void OnPointerEnter(PointerEventData eventData)
        {
            bEnterBtn = true;
        }

        public override void OnPointerExit(PointerEventData eventData)
        {
            bEnterBtn = false;
        }

        public void SetBtnSound(string strDownName, string strUpname)
        {
            strDownSound = strDownName;
            strUpSound = strUpname;
        }
    }
}
