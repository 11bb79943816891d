// Stand-in for the Unity engine's ScrollRect: drags and scrolls move the content, elastic and clamped
// movement keep it inside the view, and onValueChanged fires in LateUpdate when the content has moved.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IScrollHandler
	{
		public enum MovementType { Unrestricted = 0, Elastic = 1, Clamped = 2 }
		[Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }

		public RectTransform content;
		public RectTransform viewport;
		public bool horizontal = true;
		public bool vertical = true;
		public MovementType movementType = MovementType.Elastic;
		public float scrollSensitivity = 1f;
		[NotCopied] ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();
		public ScrollRectEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

		[NotCopied] bool dragging;
		[NotCopied] Vector2 pointerStart, contentStart;
		[NotCopied] Rect? prev;

		RectTransform viewRect { get { return viewport != null ? viewport : transform as RectTransform; } }

		// Content and view bounds in the view's local space; content smaller than the view counts as
		// view-sized around its pivot, as in the engine.
		void GetBounds(out Vector2 vMin, out Vector2 vMax, out Vector2 cMin, out Vector2 cMax)
		{
			Rect v = viewRect.rect;
			vMin = new Vector2(v.xMin, v.yMin);
			vMax = new Vector2(v.xMax, v.yMax);
			var corners = new Vector3[4];
			content.GetWorldCorners(corners);
			cMin = new Vector2(float.MaxValue, float.MaxValue);
			cMax = new Vector2(float.MinValue, float.MinValue);
			foreach (Vector3 w in corners)
			{
				Vector2 p = viewRect.InverseTransformPoint(w);
				cMin = Vector2.Min(cMin, p);
				cMax = Vector2.Max(cMax, p);
			}
			for (int a = 0; a < 2; a++)
			{
				float excess = (vMax[a] - vMin[a]) - (cMax[a] - cMin[a]);
				if (excess <= 0) continue;
				float centre = (cMin[a] + cMax[a]) / 2 - excess * (content.pivot[a] - 0.5f), half = (vMax[a] - vMin[a]) / 2;
				cMin[a] = centre - half;
				cMax[a] = centre + half;
			}
		}

		// How far the content must move, after moving by delta, to be back inside the view.
		Vector2 CalculateOffset(Vector2 delta)
		{
			Vector2 offset = Vector2.zero;
			if (movementType == MovementType.Unrestricted || content == null) return offset;
			Vector2 vMin, vMax, cMin, cMax;
			GetBounds(out vMin, out vMax, out cMin, out cMax);
			if (horizontal)
			{
				float min = cMin.x + delta.x, max = cMax.x + delta.x;
				if (min > vMin.x) offset.x = vMin.x - min; else if (max < vMax.x) offset.x = vMax.x - max;
			}
			if (vertical)
			{
				float min = cMin.y + delta.y, max = cMax.y + delta.y;
				if (max < vMax.y) offset.y = vMax.y - max; else if (min > vMin.y) offset.y = vMin.y - min;
			}
			return offset;
		}

		/// <summary>0..1 on each axis: 0 with the content's left/bottom edge at the view's, 1 at the right/top.</summary>
		public Vector2 normalizedPosition
		{
			get
			{
				if (content == null) return Vector2.zero;
				Vector2 vMin, vMax, cMin, cMax, r = Vector2.zero;
				GetBounds(out vMin, out vMax, out cMin, out cMax);
				for (int a = 0; a < 2; a++)
				{
					float span = (cMax[a] - cMin[a]) - (vMax[a] - vMin[a]);
					r[a] = span <= 0 ? (vMin[a] > cMin[a] ? 1 : 0) : (vMin[a] - cMin[a]) / span;
				}
				return r;
			}
		}

		public virtual void OnBeginDrag(PointerEventData eventData)
		{
			if (!IsActive() || content == null) return;
			pointerStart = viewRect.InverseTransformPoint(eventData.position);
			contentStart = content.anchoredPosition;
			dragging = true;
		}

		/// <summary>Moves the content with the pointer (on the enabled axes), clamped when movementType is Clamped.</summary>
		public virtual void OnDrag(PointerEventData eventData)
		{
			if (!dragging || !IsActive() || content == null) return;
			Vector2 pos = contentStart + ((Vector2)viewRect.InverseTransformPoint(eventData.position) - pointerStart);
			if (movementType == MovementType.Clamped) pos += CalculateOffset(pos - content.anchoredPosition);
			SetContentAnchoredPosition(pos);
		}

		public virtual void OnEndDrag(PointerEventData eventData) { dragging = false; }

		public virtual void OnScroll(PointerEventData data)
		{
			if (!IsActive() || content == null) return;
			Vector2 delta = data.scrollDelta;
			delta.y *= -1;
			if (vertical && !horizontal) { if (Mathf.Abs(delta.x) > Mathf.Abs(delta.y)) delta.y = delta.x; delta.x = 0; }
			if (horizontal && !vertical) { if (Mathf.Abs(delta.y) > Mathf.Abs(delta.x)) delta.x = delta.y; delta.y = 0; }
			Vector2 pos = content.anchoredPosition + delta * scrollSensitivity;
			if (movementType == MovementType.Clamped) pos += CalculateOffset(pos - content.anchoredPosition);
			SetContentAnchoredPosition(pos);
		}

		/// <summary>No inertia in this stand-in, so there is no movement to stop.</summary>
		public virtual void StopMovement() { }

		protected virtual void SetContentAnchoredPosition(Vector2 position)
		{
			if (!horizontal) position.x = content.anchoredPosition.x;
			if (!vertical) position.y = content.anchoredPosition.y;
			content.anchoredPosition = position;
		}

		/// <summary>Out of drag, elastic content goes back inside the view at once; content moved or resized since the last
		/// frame fires onValueChanged.</summary>
		protected virtual void LateUpdate()
		{
			if (content == null) return;
			if (!dragging && movementType != MovementType.Unrestricted)
			{
				Vector2 offset = CalculateOffset(Vector2.zero);
				if (offset != Vector2.zero) SetContentAnchoredPosition(content.anchoredPosition + offset);
			}
			Rect now = new Rect(content.anchoredPosition, content.rect.size);
			bool moved = prev.HasValue && (prev.Value.position != now.position || prev.Value.size != now.size);
			prev = now;
			if (moved) m_OnValueChanged.Invoke(normalizedPosition);
		}
	}
}
