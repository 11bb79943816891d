/*
 * Culls chat list members outside the visible window and reports scroll edges to childscr. Each
 * member spans fStart to fEnd, stacked with fSpace gaps. A member's pieces are shown only if that
 * span overlaps the window, which runs from 100 units above the content's scroll offset down to
 * one view height below it.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class UIScrollRect1 : UIScrollRect
    {
        public UIScrollRect1()
            : base()
        {         
		}
		
		protected override void RefreshUIList()
        {
            if (content == null || ChildList == null)
                return;
            // fLimitMin works out to content.anchoredPosition.y + fUIHeitht. At scroll 500 with an
            // 800-unit view, the limits are 400 and 1300.
            float fLimitMax = content.anchoredPosition.y - 100;
            float fLimitMin = fLimitMax + fUIHeitht + 100;
            float fStart = fSpace;
            float fEnd = 0;
            for (int i = 0; i < ChildList.Count; i++)
            {
                SpecialListMember member = ChildList[i];
                fEnd = fStart + member.fHeight + fSpace;
                // A member starting above the window stays visible only if it reaches past the top
                // limit; the 350 to 450 example is shown. A member starting lower is visible only
                // if it starts before the bottom limit; one at 1350 is hidden.
                if (fStart < fLimitMax)
                {
                    for (int n = 0; n < member.ChildList.Count && n < member.ScrList.Count; n++)
                    {
                        // Each child is toggled through its UiChatMember when a script is listed,
                        // then by name through childscr, and otherwise directly.
                        if (member.ScrList[n] != null)
                            (member.ScrList[n] as UiChatMember).SetUiActive(fEnd > fLimitMax);
                        else if (childscr != null)
                            childscr.SetUIAcitiveByName(member.ChildList[n].name, fEnd > fLimitMax);
                        else
                            member.ChildList[n].gameObject.SetActive(fEnd > fLimitMax);
                    }
                }
                else
                {
                    for (int n = 0; n < member.ChildList.Count && n < member.ScrList.Count; n++)
                    {
                        if (member.ScrList[n] != null)
                            (member.ScrList[n] as UiChatMember).SetUiActive(fStart < fLimitMin);
                        else if (childscr != null)
                            childscr.SetUIAcitiveByName(member.ChildList[n].name, fStart < fLimitMin);
                        else
                            member.ChildList[n].gameObject.SetActive(fStart < fLimitMin);
                    }
                }
                fStart = fEnd;
            }

            // Scrolled more than 100 units past the top calls CheckUP. When the content is taller
            // than the view, going more than 100 past the bottom calls CheckDown. Sitting more
            // than 100 above the bottom turns view chat mode on, and anything nearer turns it off.
            if (childscr != null)
            {
                if (content.anchoredPosition.y < -100)
                {
                    //往上滑动到顶了
                    childscr.CheckUP();
                }
                else
                {
                    if (content.sizeDelta.y > fUIHeitht)
                    {
                        if (content.anchoredPosition.y + fUIHeitht > content.sizeDelta.y + 100)
                        {
                            //往下滑动到底部
                            childscr.CheckDown();
                        }
                        else if (content.anchoredPosition.y + fUIHeitht < content.sizeDelta.y - 100)
                        {
                            childscr.SetViewChatMode(true);
                        }
                        else
                            childscr.SetViewChatMode(false);
                    }                
                }
            }
        }        
    }
}
