// Stand-in for the Unity engine's UI controls: Selectable, Button, Toggle, Slider and Scrollbar hold their
// state and fire their UnityEvents; pointer events reach them through EventSystem.Send / Click.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
	{
		[SerializeField] bool m_Interactable = true;
		public Graphic targetGraphic;
		public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }

		/// <summary>False when interactable is off or a CanvasGroup above has interactable off.</summary>
		public virtual bool IsInteractable()
		{
			if (!m_Interactable) return false;
			// This stub checks every CanvasGroup above, unlike Unity, which stops at a group with
			// ignoreParentGroups set.
			foreach (CanvasGroup g in GetComponentsInParent<CanvasGroup>(true)) if (!g.interactable) return false;
			return true;
		}
		/// <summary>
		/// This stub calls OnSelect directly. Unity goes through the EventSystem, which first
		/// deselects the previous selection.
		/// </summary>
		public virtual void Select() { OnSelect(new BaseEventData(null)); }
		/// <summary>
		/// These pointer and selection handlers do nothing in this stub, so there are no colour or
		/// sprite transitions as in Unity.
		/// </summary>
		public virtual void OnPointerDown(PointerEventData eventData) { }
		public virtual void OnPointerUp(PointerEventData eventData) { }
		public virtual void OnPointerEnter(PointerEventData eventData) { }
		public virtual void OnPointerExit(PointerEventData eventData) { }
		public virtual void OnSelect(BaseEventData eventData) { }
		public virtual void OnDeselect(BaseEventData eventData) { }
	}

	public class Button : Selectable, IPointerClickHandler, ISubmitHandler
	{
		[Serializable] public class ButtonClickedEvent : UnityEvent { }
		[NotCopied] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
		public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

		/// <summary>Invokes onClick when the button is active and interactable.</summary>
		public virtual void OnPointerClick(PointerEventData eventData) { Press(); }
		public virtual void OnSubmit(BaseEventData eventData) { Press(); }
		void Press() { if (IsActive() && IsInteractable()) m_OnClick.Invoke(); }
	}

	public class Toggle : Selectable, IPointerClickHandler, ISubmitHandler
	{
		[Serializable] public class ToggleEvent : UnityEvent<bool> { }
		[SerializeField] bool m_IsOn;
		[NotCopied] public ToggleEvent onValueChanged = new ToggleEvent();
		/// <summary>Setting a different value fires onValueChanged.</summary>
		public bool isOn { get { return m_IsOn; } set { if (m_IsOn == value) return; m_IsOn = value; onValueChanged.Invoke(value); } }
		public virtual void OnPointerClick(PointerEventData eventData) { if (IsActive() && IsInteractable()) isOn = !isOn; }
		public virtual void OnSubmit(BaseEventData eventData) { OnPointerClick(null); }
	}

	public class Slider : Selectable
	{
		[Serializable] public class SliderEvent : UnityEvent<float> { }
		[SerializeField] float m_MinValue, m_MaxValue = 1f, m_Value;
		[SerializeField] bool m_WholeNumbers;
		[NotCopied] public SliderEvent onValueChanged = new SliderEvent();

		public float minValue { get { return m_MinValue; } set { m_MinValue = value; Set(m_Value); } }
		public float maxValue { get { return m_MaxValue; } set { m_MaxValue = value; Set(m_Value); } }
		public bool wholeNumbers { get { return m_WholeNumbers; } set { m_WholeNumbers = value; Set(m_Value); } }
		/// <summary>Clamped to minValue..maxValue and rounded when wholeNumbers; a change fires onValueChanged.</summary>
		public float value { get { return m_WholeNumbers ? Mathf.Round(m_Value) : m_Value; } set { Set(value); } }
		public float normalizedValue
		{
			get { return m_MinValue == m_MaxValue ? 0f : Mathf.Clamp01((value - m_MinValue) / (m_MaxValue - m_MinValue)); }
			set { this.value = Mathf.Lerp(m_MinValue, m_MaxValue, value); }
		}
		void Set(float input)
		{
			float v = Mathf.Clamp(input, m_MinValue, m_MaxValue);
			if (m_WholeNumbers) v = Mathf.Round(v);
			if (m_Value == v) return;
			m_Value = v;
			onValueChanged.Invoke(v);
		}
	}

	public class Scrollbar : Selectable
	{
		[Serializable] public class ScrollEvent : UnityEvent<float> { }
		[SerializeField] float m_Value;
		[NotCopied] public ScrollEvent onValueChanged = new ScrollEvent();
		/// <summary>Clamped to 0..1; a change fires onValueChanged.</summary>
		public float value { get { return m_Value; } set { float v = Mathf.Clamp01(value); if (m_Value == v) return; m_Value = v; onValueChanged.Invoke(v); } }
	}

	/// <summary>
	/// Empty in this stub, unlike Unity's, which raycasts against graphics under the pointer.
	/// </summary>
	public class GraphicRaycaster : UIBehaviour { }
}
