/*
 * Button without animation whose click goes through Button immediately, then logs the button path,
 * hides the guide finger and plays the press sound. Clicks within a second of the last accepted
 * one are ignored completely. SetBtnSound replaces the default sound name.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using LuaFramework;

namespace UnityEngine.UI
{
    /// <summary>
    /// Button that's meant to work with mouse or touch-based devices.
    /// </summary>
    public class UINormalButton : Button
    {
        AudioSource audio;
        float fClickTime = -10.0f;
        string strDownSound = "effect_click_01";
        string strUpSound = string.Empty;

        LogManager logmager;
        LuaFramework.MusicManager musicmager;

        void Awake()
        {
            logmager = AppFacade.Instance.GetManager<LogManager>("LogManager");
            musicmager = AppFacade.Instance.GetManager<LuaFramework.MusicManager>("MusicManager");
        }

        public override void OnPointerClick(PointerEventData eventData)
        {
            // Example: accepted at 3.0, a click at 3.4 is ignored and one at 4.2 is accepted and
            // resets the reference time.
            if (Time.time - fClickTime < 1.0)
            {
                return;
            }
            fClickTime = Time.time;

            base.OnPointerClick(eventData);

            string strData = string.Empty;
            string strpath = MathScr.GetPath(this.transform, out strData);
            logmager.AddDataToList(strData, strpath, string.Empty);
            Util.CallMethod("noviceguide", "showfingerobj", false);

            // Sound plays after the click handlers; an empty name disables it.
            if (strDownSound != string.Empty)
            {
                musicmager.Playsound(strDownSound, Vector3.zero);
            }
        }

        public void SetBtnSound(string strDownName, string strUpname)
        {
            strDownSound = strDownName;
            strUpSound = strUpname;
        }
    }
}
