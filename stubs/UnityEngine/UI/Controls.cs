// Stand-in for the Unity engine's UnityEngine.UI controls: Selectable, Button, Toggle,
// InputField, ScrollRect and Dropdown. They keep their state and fire their UnityEvents when it
// changes; pointer events come through ExecuteEvents. No transitions, popups, labels or keyboard.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    /// <summary>Always interactable.</summary>
    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, ISelectHandler, IDeselectHandler
    {
        protected Selectable() { }

        /// <summary>A press selects the object in EventSystem.current.</summary>
        public virtual void OnPointerDown(PointerEventData eventData)
        {
            // Any pointer button selects the object here, while Unity's Selectable reacts only to
            // the left button and only when it is interactable.
            if (EventSystem.current != null) EventSystem.current.SetSelectedGameObject(gameObject, eventData);
        }
        public virtual void OnPointerUp(PointerEventData eventData) { }
        public virtual void OnSelect(BaseEventData eventData) { }
        public virtual void OnDeselect(BaseEventData eventData) { }
    }

    public class Button : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        protected Button() { }
        public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }
        /// <summary>
        /// Every pointer button and every submit reaches Press, while Unity's Button ignores clicks
        /// by buttons other than the left one and does nothing when it is not interactable.
        /// </summary>
        void Press() { if (IsActive()) m_OnClick.Invoke(); }
        /// <summary>A click on an active button invokes onClick.</summary>
        public virtual void OnPointerClick(PointerEventData eventData) => Press();
        public virtual void OnSubmit(BaseEventData eventData) => Press();
    }

    public class Toggle : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        [SerializeField] bool m_IsOn;

        protected Toggle() { }
        /// <summary>Setting a new value fires onValueChanged.</summary>
        public bool isOn { get { return m_IsOn; } set { if (m_IsOn == value) return; m_IsOn = value; onValueChanged.Invoke(m_IsOn); } }

        /// <summary>
        /// A click by any pointer button flips the toggle here, while Unity's Toggle takes only the
        /// left button and skips non-interactable toggles.
        /// </summary>
        void InternalToggle() { if (IsActive()) isOn = !isOn; }
        /// <summary>A click on an active toggle flips isOn.</summary>
        public virtual void OnPointerClick(PointerEventData eventData) => InternalToggle();
        public virtual void OnSubmit(BaseEventData eventData) => InternalToggle();
    }

    /// <summary>Holds the text (cut to characterLimit) and fires onValueChanged on a change; selecting it through the
    /// EventSystem focuses it, deselecting (or DeactivateInputField) fires onEndEdit. There is no keyboard.</summary>
    public class InputField : Selectable
    {
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }

        [SerializeField] string m_Text = string.Empty;
        [SerializeField] int m_CharacterLimit;
        [SerializeField] SubmitEvent m_OnEndEdit = new SubmitEvent();
        [SerializeField] OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        int m_CaretPosition;
        bool m_Focused;

        protected InputField() { }
        public string text { get { return m_Text; } set { SetText(value, true); } }
        public void SetTextWithoutNotify(string input) => SetText(input, false);
        void SetText(string value, bool send)
        {
            value = value ?? "";
            if (m_CharacterLimit > 0 && value.Length > m_CharacterLimit) value = value.Substring(0, m_CharacterLimit);
            if (m_Text == value) return;
            m_Text = value;
            m_CaretPosition = Mathf.Clamp(m_CaretPosition, 0, m_Text.Length);
            if (send) m_OnValueChanged.Invoke(m_Text);
        }
        public int characterLimit { get { return m_CharacterLimit; } set { m_CharacterLimit = Math.Max(0, value); SetText(m_Text, true); } }
        /// <summary>Clamped to 0..text.Length; the text setter keeps it (clamped).</summary>
        public int caretPosition { get { return m_CaretPosition; } set { m_CaretPosition = Mathf.Clamp(value, 0, m_Text.Length); } }
        public SubmitEvent onEndEdit => m_OnEndEdit;
        public OnChangeEvent onValueChanged => m_OnValueChanged;

        protected override void OnDisable() { m_Focused = false; base.OnDisable(); }

        public void ActivateInputField() { if (IsActive() && !m_Focused) { m_Focused = true; m_CaretPosition = m_Text.Length; } }
        public void DeactivateInputField() { if (!m_Focused) return; m_Focused = false; m_OnEndEdit.Invoke(m_Text); }
        public override void OnSelect(BaseEventData eventData) { base.OnSelect(eventData); ActivateInputField(); }
        public override void OnDeselect(BaseEventData eventData) { DeactivateInputField(); base.OnDeselect(eventData); }
    }

    /// <summary>Moves content (unrestricted) by drags (the pointer's move in the ScrollRect's own rect, the viewport);
    /// onValueChanged gets normalizedPosition whenever content moves. Scroll events are taken but move nothing
    /// (there is no scroll input).</summary>
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler, IScrollHandler
    {
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }

        [SerializeField] RectTransform m_Content;
        [SerializeField] bool m_Horizontal = true, m_Vertical = true;
        [SerializeField] ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();
        Vector2 m_PointerStartLocalCursor, m_ContentStartPosition, m_PrevPosition;
        bool m_Dragging;

        protected ScrollRect() { }
        public RectTransform content { get { return m_Content; } set { m_Content = value; if (value != null) m_PrevPosition = value.anchoredPosition; } }
        public bool horizontal { get { return m_Horizontal; } set { m_Horizontal = value; } }
        public bool vertical { get { return m_Vertical; } set { m_Vertical = value; } }
        public ScrollRectEvent onValueChanged => m_OnValueChanged;
        RectTransform viewRect => (RectTransform)transform;

        static float Axis(Vector3 v, int axis) => axis == 0 ? v.x : v.y;
        void GetBounds(out Bounds view, out Bounds content)
        {
            var vr = viewRect.rect;
            view = new Bounds(vr.center, vr.size);
            content = m_Content != null ? RectTransformUtility.RelativeBounds(viewRect, m_Content) : new Bounds();
        }

        /// <summary>0 when content's left/bottom edge is at the viewport's, 1 at the right/top edge.</summary>
        public Vector2 normalizedPosition => new Vector2(GetNormalized(0), GetNormalized(1));

        float GetNormalized(int axis)
        {
            if (m_Content == null) return 0;
            GetBounds(out var vb, out var cb);
            float vmin = Axis(vb.min, axis), cmin = Axis(cb.min, axis), hidden = Axis(cb.size, axis) - Axis(vb.size, axis);
            if (hidden <= 0) return vmin > cmin + 0.001f ? 1 : 0;
            return (vmin - cmin) / hidden;
        }

        protected virtual void SetContentAnchoredPosition(Vector2 position)
        {
            var cur = m_Content.anchoredPosition;
            if (!m_Horizontal) position.x = cur.x;
            if (!m_Vertical) position.y = cur.y;
            if (position == cur) return;
            m_Content.anchoredPosition = position;
            // The event fires at once, during the drag, while Unity's ScrollRect reports from
            // LateUpdate, at most once per frame, and also when the viewport or content bounds
            // change.
            ReportMove();
        }
        void ReportMove() { m_PrevPosition = m_Content.anchoredPosition; m_OnValueChanged.Invoke(normalizedPosition); }
        /// <summary>Reports a move of the content made from outside (e.g. a script setting anchoredPosition).</summary>
        protected virtual void LateUpdate() { if (m_Content != null && m_Content.anchoredPosition != m_PrevPosition) ReportMove(); }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (!IsActive() || m_Content == null) return;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(viewRect, eventData.position, null, out m_PointerStartLocalCursor);
            m_ContentStartPosition = m_Content.anchoredPosition;
            m_Dragging = true;
        }
        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!m_Dragging || !IsActive() || m_Content == null) return;
            if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(viewRect, eventData.position, null, out var local)) return;
            var pos = m_ContentStartPosition + (local - m_PointerStartLocalCursor);
            SetContentAnchoredPosition(pos);
        }
        public virtual void OnEndDrag(PointerEventData eventData) => m_Dragging = false;
        public virtual void OnScroll(PointerEventData data) { }
    }

    /// <summary>A list of options. No popup list and no caption.</summary>
    public class Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            public OptionData(string text) { this.text = text; }
            /// <summary>
            /// This is read-only here, while Unity's OptionData text has a setter and the class
            /// also carries an image.
            /// </summary>
            public string text { get; }
        }

        [SerializeField] List<OptionData> m_Options = new List<OptionData>();

        protected Dropdown() { }
        internal override void OnCloned() { m_Options = new List<OptionData>(m_Options); }
        public List<OptionData> options => m_Options;
        public void AddOptions(List<string> options) { foreach (var s in options) m_Options.Add(new OptionData(s)); }
    }
}
