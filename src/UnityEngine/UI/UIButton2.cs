/*
 * Animated button like the plain press-and-release variant, but with a one-second throttle on
 * clicks. Press shrinks it to 0.96. Release bounces it to 1.03 and back. If the pointer is still
 * over it, the completion fires the click, logs and hides the guide finger, unless the previous
 * accepted click was under a second earlier. Releasing outside only bounces and logs at once.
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
	public class UIButton2 : Button
	{
        Vector3 vSmallScale = new Vector3(0.96f, 0.96f, 0.96f);
        Vector3 vBigScale = new Vector3(1.03f, 1.03f, 1.03f);
        Transform CurTrans;
        System.Action call = null;
        float fDownTime = 0.1f;
        float fUPTime = 0.05f;
        float fRecoveTime = 0.05f;
        float fTime = 0.05F;
        /// <summary>
        /// Starts at -10 so the first completion always passes the one-second check.
        /// </summary>
        float fClickTime = -10.0f;
        bool bEnterBtn = true;
        LuaFramework.MusicManager musicmager;
        LuaFramework.LogManager logmager;
        string strDownSound = string.Empty;
        string strUpSound = string.Empty;

        void Awake()
        {
            CurTrans = this.transform;

            musicmager = AppFacade.Instance.GetManager<LuaFramework.MusicManager>("MusicManager");
            logmager = AppFacade.Instance.GetManager<LuaFramework.LogManager>("LogManager");
        }

        /// <summary>
        /// Runs Selectable's enable or disable logic directly without deactivating the GameObject.
        /// </summary>
        public void setbtnenable(bool bvalue)
        {
            if (bvalue)
            {
                this.OnEnable();
            }
            else
            {
                this.OnDisable();
            }
        }

        void AnimaCompleteCall(object eventData)
        {
            // Completions within a second of the last accepted one are dropped entirely. Accepted
            // at 5.0, one at 5.6 is ignored and one at 6.1 is accepted and becomes the new
            // reference.
            if (Time.time - fClickTime < 1.0)
            {
                return;
            }
            fClickTime = Time.time;

            if (call != null)
            {
                call();
            }
            call = null;
            base.OnPointerClick((PointerEventData)eventData);

            string strData = string.Empty;
            string strpath = MathScr.GetPath(this.transform, out strData);
            if (logmager != null)
            {
                logmager.AddDataToList(strData, strpath, string.Empty);
            }
            Util.CallMethod("noviceguide", "showfingerobj", false);
        }
        void ButtonAnima(PointerEventData eventData)
        {
            iTween.ScaleTo(this.gameObject, iTween.Hash("scale", vBigScale, "time", fUPTime));
            if (bEnterBtn)
            {
                // The completion rides on the second tween, about 0.1 s after release.
                iTween.ScaleTo(this.gameObject, iTween.Hash("scale", Vector3.one, "time", fRecoveTime, "delay", fUPTime, "oncomplete", "AnimaCompleteCall", "oncompletetarget", this.gameObject, "oncompleteparams", eventData));
            }
            else
            {
                iTween.ScaleTo(this.gameObject, iTween.Hash("scale", Vector3.one, "time", fRecoveTime, "delay", fUPTime));
            }
        }

        void ButtonDownAnima()
        {
            this.transform.localScale = Vector3.one;
            iTween.ScaleTo(this.gameObject, iTween.Hash("scale", vSmallScale, "time", fDownTime));
        }

        void ButtonUPAnima(System.Action fun)
        {
            call = fun;
            iTween.ScaleTo(this.gameObject, iTween.Hash("scale", Vector3.one, "time", fTime, "delay", fTime, "oncomplete", "AnimaCompleteCall", "oncompletetarget", this.gameObject));
        }

        /// <summary>
        /// Empty so the click only comes from the throttled completion.
        /// </summary>
        public override void OnPointerClick(PointerEventData eventData)
        {

        }
		public override void OnPointerDown(PointerEventData eventData)
		{
            bEnterBtn = true;
            ButtonDownAnima();
            if (strDownSound != string.Empty)
            {
                musicmager.Playsound(strDownSound, Vector3.zero);
            }
		}

        public override void OnPointerUp(PointerEventData eventData)
        {
            ButtonAnima(eventData);
            if (strUpSound != string.Empty)
            {
                musicmager.Playsound(strUpSound, Vector3.zero);
            }

            // Releasing outside gets no completion, so the path is logged here instead.
            if (!bEnterBtn)
            {
                string strData = string.Empty;
                string strpath = MathScr.GetPath(this.transform, out strData);
                if (logmager != null)
                {
                    logmager.AddDataToList(strData, strpath, string.Empty);
                }
                Util.CallMethod("noviceguide", "showfingerobj", false);
            }
        }

        public override void OnSubmit(BaseEventData eventData)
        {
            base.OnSubmit(eventData);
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
