/*
 * Scroll view that shows only the list rows near the visible area and reports scrolling back to
 * the game. Each scroll change runs RefreshUIList. It restores a saved offset once, stores the
 * current offset, and toggles rows with a 100-unit margin. When the last row nears view it asks
 * the bound list for another node. Past the end, it calls the Lua function once until the view
 * returns to the bottom.
 */
using System.Collections.Generic;
using UnityEngine;
using LuaInterface;
using LuaFramework;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine.UI
{
    /*
    * ListTrans  主View
    * content  ScroolView的content
    * ChildList 所有存在于UIView的item;
    */
    public class UIScrollRect : ScrollRect 
    {
        protected List<SpecialListMember> ChildList;
        protected float fSpace;
        protected float fUIHeitht;
        protected Transform ListTrans;

        protected UnityEngine.UI.ScrollRect.ScrollRectEvent call;
        protected UIChatList childscr = null;
        protected UIBindChild_List listScript = null;

        protected LuaFunction luacall;

        bool bSendMsg = false;
        bool isSetPos = true;

        void Awake()
        {
            RectTransform RectScr = transform.GetComponent<RectTransform>();
            // sizeDelta.y equals the view height only when the vertical anchors don't stretch.
            fUIHeitht = RectScr.sizeDelta.y;
            call = new UnityEngine.UI.ScrollRect.ScrollRectEvent();
            call.AddListener(ValueChange);
            // Replacing the event means listeners added to onValueChanged before Awake no longer
            // fire.
            onValueChanged = call;
            if (content != null)
            {
                childscr = content.GetComponent<UIChatList>();
            }
        }

        public override void OnBeginDrag(PointerEventData eventData)
        {
            base.OnBeginDrag(eventData);
        }

        public override void OnDrag(PointerEventData eventData)
        {
            base.OnDrag(eventData);
        }

        public override void OnEndDrag(PointerEventData eventData)
        {
            base.OnEndDrag(eventData);
        }

        public override void OnScroll(PointerEventData data)
        {
            base.OnScroll(data);
        }

        public void SetChildList(List<SpecialListMember> datalist, float fValue)
        {
            ChildList = datalist;
            fSpace = fValue;
            RefreshUIList();
        }

        public void ClearChildList()
        {
            if (ChildList != null)
            {
                ChildList = null;
            }
        }

        public void ValueChange(Vector2 vpos)
        {
            RefreshUIList();
            // vpos is the normalized position; y reaching 0 re-arms the one-shot Lua call.
            if (bSendMsg)
            {
                if (vpos.y == 0)
                {
                    bSendMsg = false;
                }
            }
        }

        public void SetLuaFun(LuaFunction fun)
        {
            luacall = fun;
        }

        protected virtual void RefreshUIList()
        {
            // The saved offset is restored once, then the current offset is stored on every
            // refresh, even when no rows are bound.
            GameManager manager = LuaHelper.GetGameManager();

            //初始化SetPos
            if (manager.getIsSetPos())
            {
                Vector2 vpos = new Vector2(0.0f, manager.getScroll_posY());
                SetContentAnchoredPosition(vpos);
                manager.setIsSetPos(false);
            }
            if (this.content != null)
            {
                manager.setScroll_posY(this.content.anchoredPosition.y);
            }

            if (content == null || ChildList == null)
            {
                return;
            }

            // Rows stack upward from fSpace, each spanning fHeight plus fSpace. With offset 200,
            // view 300, fSpace 10 and heights 50: the window is 100 to 500. Row 0 spans 10 to 70
            // and is hidden, and row 1 spans 70 to 130 and is shown.
            float btn = content.anchoredPosition.y - 100;   //缓存区
            float top = btn + fUIHeitht + 100;              //缓存区
            float childbtm = fSpace;
            for (int i = 0; i < ChildList.Count; i++)
            {
                SpecialListMember member = ChildList[i];

                float childtop = (childbtm + member.fHeight + fSpace);
                if (childbtm < btn)
                {
                    for (int j = 0; j < member.ChildList.Count; j++)
                    {
                        member.ChildList[j].gameObject.SetActive(childtop > btn);
                    }
                }
                else
                {
                    for (int j = 0; j < member.ChildList.Count; j++)
                    {
                        member.ChildList[j].gameObject.SetActive(childbtm < top);
                    }
                }
                // The last row starting below the window top means the list has run out of visible
                // rows, so another node is requested.
                if (i == ChildList.Count - 1)
                {
                    if (childbtm < top && listScript != null)
                    {
                        listScript.CreateNextNode();
                    }
                }               
                childbtm = childtop;
            }

            if (luacall != null)
            {
                if (!bSendMsg)
                {
                    // Fires only when content is taller than the view and scrolled more than 100
                    // units past its end. With content 1000 and view 300, that means above 800.
                    // bSendMsg keeps it to one call.
                    if ((content.sizeDelta.y - fUIHeitht) > 0)
                    {
                        if (content.anchoredPosition.y > (content.sizeDelta.y - fUIHeitht + 100))
                        {
                            bSendMsg = true;
                            luacall.Call();
                        }
                    }
                }
            }
        }

        public void SetList(UIBindChild_List script)
        {
            listScript = script;
        }
    }
}
