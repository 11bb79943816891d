// Stand-in for the Unity engine's InputField: holds its text (fires onValueChanged on a change and shows it in
// its text component), focus (ActivateInputField / DeactivateInputField, which fires onEndEdit) and settings.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
	public enum TouchScreenKeyboardType { Default = 0, ASCIICapable = 1, NumbersAndPunctuation = 2, URL = 3, NumberPad = 4, PhonePad = 5, NamePhonePad = 6, EmailAddress = 7 }
}

namespace UnityEngine.UI
{
	public enum CanvasUpdate { Prelayout = 0, Layout = 1, PostLayout = 2, PreRender = 3, LatePreRender = 4, MaxUpdateValue = 5 }

	public class InputField : Selectable, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerClickHandler, ISubmitHandler
	{
		public enum ContentType { Standard = 0, Autocorrected = 1, IntegerNumber = 2, DecimalNumber = 3, Alphanumeric = 4, Name = 5, EmailAddress = 6, Password = 7, Pin = 8, Custom = 9 }
		public enum InputType { Standard = 0, AutoCorrect = 1, Password = 2 }
		public enum CharacterValidation { None = 0, Integer = 1, Decimal = 2, Alphanumeric = 3, Name = 4, EmailAddress = 5 }
		public enum LineType { SingleLine = 0, MultiLineSubmit = 1, MultiLineNewline = 2 }
		public delegate char OnValidateInput(string text, int charIndex, char addedChar);
		[Serializable] public class SubmitEvent : UnityEvent<string> { }
		[Serializable] public class OnChangeEvent : UnityEvent<string> { }

		[SerializeField] protected string m_Text = "";
		public Text textComponent;
		public Graphic placeholder;
		public int characterLimit;
		public ContentType contentType;
		public InputType inputType;
		public LineType lineType;
		public CharacterValidation characterValidation;
		public TouchScreenKeyboardType keyboardType;
		public char asteriskChar = '*';
		public bool readOnly, shouldHideMobileInput, customCaretColor;
		public float caretBlinkRate = 0.85f;
		public int caretWidth = 1;
		public Color caretColor = new Color(50f / 255f, 50f / 255f, 50f / 255f, 1f);
		public Color selectionColor = new Color(168f / 255f, 206f / 255f, 255f / 255f, 192f / 255f);
		[NotCopied] public SubmitEvent onEndEdit = new SubmitEvent();
		[NotCopied] public OnChangeEvent onValueChanged = new OnChangeEvent();
		[NotCopied] public OnValidateInput onValidateInput;
		[NotCopied] bool focused;
		[NotCopied] int caret, anchor;

		/// <summary>Cut to characterLimit; a change fires onValueChanged and updates the label.</summary>
		public string text
		{
			get { return m_Text; }
			set
			{
				string v = value ?? "";
				// Only characterLimit is applied here, unlike Unity, which also filters the text
				// through characterValidation and onValidateInput.
				if (characterLimit > 0 && v.Length > characterLimit) v = v.Substring(0, characterLimit);
				if (m_Text == v) return;
				m_Text = v;
				caret = Mathf.Min(caret, v.Length);
				anchor = Mathf.Min(anchor, v.Length);
				onValueChanged.Invoke(m_Text);
				UpdateLabel();
			}
		}
		public bool isFocused { get { return focused; } }
		public bool multiLine { get { return lineType != LineType.SingleLine; } }
		/// <summary>
		/// Always false in this stub, while in Unity it turns true when editing ends by Escape.
		/// </summary>
		public bool wasCanceled { get { return false; } }
		public int caretPosition { get { return caret; } set { caret = anchor = Mathf.Clamp(value, 0, m_Text.Length); } }
		public int selectionAnchorPosition { get { return anchor; } set { anchor = Mathf.Clamp(value, 0, m_Text.Length); } }
		public int selectionFocusPosition { get { return caret; } set { caret = Mathf.Clamp(value, 0, m_Text.Length); } }

		/// <summary>The text component shows the text (asterisks for a password); the placeholder shows while it is empty.</summary>
		void UpdateLabel()
		{
			if (textComponent != null)
				textComponent.text = inputType == InputType.Password || contentType == ContentType.Password ? new string(asteriskChar, m_Text.Length) : m_Text;
			if (placeholder != null) placeholder.enabled = m_Text.Length == 0;
		}
		public void ForceLabelUpdate() { UpdateLabel(); }
		protected override void Start() { base.Start(); UpdateLabel(); }

		/// <summary>
		/// This stub takes focus at once, unlike Unity, which activates the field on the next
		/// update.
		/// </summary>
		public void ActivateInputField() { if (IsActive() && IsInteractable()) focused = true; }
		/// <summary>Ends editing: a focused field loses focus and fires onEndEdit with its text.</summary>
		public void DeactivateInputField()
		{
			if (!focused) return;
			focused = false;
			onEndEdit.Invoke(m_Text);
		}
		public void MoveTextEnd(bool shift) { caret = m_Text.Length; if (!shift) anchor = caret; }
		public void MoveTextStart(bool shift) { caret = 0; if (!shift) anchor = 0; }
		public Vector2 ScreenToLocal(Vector2 screen) { return transform.InverseTransformPoint(screen); }
		/// <summary>
		/// This stub ignores the event, unlike Unity, which applies its keys to the text.
		/// </summary>
		public void ProcessEvent(Event e) { }
		public virtual void Rebuild(CanvasUpdate update) { }
		public virtual void LayoutComplete() { }
		public virtual void GraphicUpdateComplete() { }

		public override void OnSelect(BaseEventData eventData) { base.OnSelect(eventData); ActivateInputField(); }
		public override void OnDeselect(BaseEventData eventData) { DeactivateInputField(); base.OnDeselect(eventData); }
		public virtual void OnPointerClick(PointerEventData eventData) { ActivateInputField(); }
		public virtual void OnSubmit(BaseEventData eventData) { if (!focused) ActivateInputField(); }
		/// <summary>
		/// This stub leaves it empty, so typed keys never reach the text; Unity handles keyboard
		/// input in this call.
		/// </summary>
		public virtual void OnUpdateSelected(BaseEventData eventData) { }
		public virtual void OnBeginDrag(PointerEventData eventData) { }
		public virtual void OnDrag(PointerEventData eventData) { }
		public virtual void OnEndDrag(PointerEventData eventData) { }
	}
}
