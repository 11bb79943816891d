/*
 * Forwards drag events from a button to a ScrollRect, so dragging over the button still scrolls
 * the list. It also marks the sibling UIButton1 as being dragged.
 */
using UnityEngine.EventSystems;
namespace UnityEngine.UI
{
    public class EventBtnOnDrag : EventTrigger
    {

        UIButton1 BtnScr;
        [SerializeField]
        public ScrollRect ScrollScr;
        void Awake()
        {
            // Either component may be absent, so each handler checks both for null before using
            // them.
            BtnScr = GetComponent<UIButton1>();
        }

        public override void OnBeginDrag(PointerEventData eventData)
        {
            if (BtnScr != null)
            {
                BtnScr.SetDrag(true);
            }
            
            if (ScrollScr != null)
            { 
                // The same PointerEventData is passed on, so the scroll view tracks the pointer as
                // if the drag had started on the scroll view itself.
                ScrollScr.OnBeginDrag(eventData);
            }

        }

        public override void OnDrag(PointerEventData eventData)
        {

            if (BtnScr != null)
            {
                BtnScr.SetDrag(true);
            }
            if (ScrollScr != null)
            {            
                ScrollScr.OnDrag(eventData);
            }
        }

        public override void OnEndDrag(PointerEventData eventData)
        {

            if (BtnScr != null)
            {
                BtnScr.SetDrag(true);
            }
            if (ScrollScr != null)
            {
                ScrollScr.OnEndDrag(eventData);
            }
        }
    }
}
