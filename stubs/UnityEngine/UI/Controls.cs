// Stand-in for the Unity engine's UnityEngine.UI controls: Selectable, Button, Toggle, ToggleGroup,
// InputField, ScrollRect and Dropdown. They keep their state and fire their UnityEvents when it
// changes; pointer events come through ExecuteEvents. No transitions, popups, labels or keyboard.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, ISelectHandler, IDeselectHandler
    {
        [SerializeField] bool m_Interactable = true;

        protected Selectable() { }
        public bool interactable
        {
            get { return m_Interactable; }
            set
            {
                if (m_Interactable == value) return;
                m_Interactable = value;
                var es = EventSystem.current;
                if (!value && es != null && es.currentSelectedGameObject == gameObject) es.SetSelectedGameObject(null);
            }
        }
        public virtual bool IsInteractable() => m_Interactable;


        /// <summary>A left press selects the object in EventSystem.current (when interactable).</summary>
        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            if (IsInteractable() && EventSystem.current != null) EventSystem.current.SetSelectedGameObject(gameObject, eventData);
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
        void Press() { if (IsActive() && IsInteractable()) m_OnClick.Invoke(); }
        /// <summary>A left click on an active, interactable button invokes onClick.</summary>
        public virtual void OnPointerClick(PointerEventData eventData) { if (eventData.button == PointerEventData.InputButton.Left) Press(); }
        public virtual void OnSubmit(BaseEventData eventData) => Press();
    }

    public class Toggle : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        [SerializeField] ToggleGroup m_Group;
        public ToggleEvent onValueChanged = new ToggleEvent();
        [SerializeField] bool m_IsOn;

        protected Toggle() { }
        public ToggleGroup group { get { return m_Group; } set { SetToggleGroup(value, true); } }
        /// <summary>Setting a new value fires onValueChanged; in a group, turning on turns the others off (their events fire
        /// first) and turning the last one off is refused unless allowSwitchOff.</summary>
        public bool isOn { get { return m_IsOn; } set { Set(value, true); } }
        public void SetIsOnWithoutNotify(bool value) => Set(value, false);

        void SetToggleGroup(ToggleGroup g, bool setMember)
        {
            if (m_Group != null) m_Group.UnregisterToggle(this);
            if (setMember) m_Group = g;
            if (g != null && IsActive())
            {
                g.RegisterToggle(this);
                if (m_IsOn) g.NotifyToggleOn(this);
            }
        }

        void Set(bool value, bool send)
        {
            if (m_IsOn == value) return;
            bool inGroup = m_Group != null && m_Group.isActiveAndEnabled && IsActive();
            if (!value && inGroup && !m_Group.allowSwitchOff && !m_Group.ActiveToggles().Any(t => t != this)) return;
            m_IsOn = value;
            if (value && inGroup) m_Group.NotifyToggleOn(this, send);
            if (send) onValueChanged.Invoke(m_IsOn);
        }

        void InternalToggle() { if (IsActive() && IsInteractable()) isOn = !isOn; }
        protected override void OnEnable() { base.OnEnable(); SetToggleGroup(m_Group, false); }
        protected override void OnDisable() { SetToggleGroup(null, false); base.OnDisable(); }
        /// <summary>A left click on an active, interactable toggle flips isOn.</summary>
        public virtual void OnPointerClick(PointerEventData eventData) { if (eventData.button == PointerEventData.InputButton.Left) InternalToggle(); }
        public virtual void OnSubmit(BaseEventData eventData) => InternalToggle();
    }

    public class ToggleGroup : UIBehaviour
    {
        [SerializeField] bool m_AllowSwitchOff;
        protected List<Toggle> m_Toggles = new List<Toggle>();
        protected ToggleGroup() { }
        internal override void OnCloned() { m_Toggles = new List<Toggle>(m_Toggles); }
        public bool allowSwitchOff { get { return m_AllowSwitchOff; } set { m_AllowSwitchOff = value; } }

        protected override void Start() { EnsureValidState(); base.Start(); }
        protected override void OnEnable() { EnsureValidState(); base.OnEnable(); }

        public void NotifyToggleOn(Toggle toggle, bool sendCallback = true)
        {
            if (toggle == null || !m_Toggles.Contains(toggle)) throw new ArgumentException(string.Format("Toggle {0} is not part of ToggleGroup {1}", toggle, this));
            foreach (var t in m_Toggles.ToArray())
            {
                if (t == toggle) continue;
                if (sendCallback) t.isOn = false; else t.SetIsOnWithoutNotify(false);
            }
        }
        public void UnregisterToggle(Toggle toggle) => m_Toggles.Remove(toggle);
        public void RegisterToggle(Toggle toggle) { if (!m_Toggles.Contains(toggle)) m_Toggles.Add(toggle); }
        /// <summary>Without allowSwitchOff one toggle is turned on; of several on, only the first stays on.</summary>
        public void EnsureValidState()
        {
            if (!m_AllowSwitchOff && !AnyTogglesOn() && m_Toggles.Count != 0) m_Toggles[0].isOn = true;
            var on = ActiveToggles().ToList();
            for (int i = 1; i < on.Count; i++) on[i].isOn = false;
        }
        public bool AnyTogglesOn() => m_Toggles.Any(t => t.isOn);
        public IEnumerable<Toggle> ActiveToggles() => m_Toggles.Where(t => t.isOn);
        public Toggle GetFirstActiveToggle() => ActiveToggles().FirstOrDefault();
        public void SetAllTogglesOff(bool sendCallback = true)
        {
            bool old = m_AllowSwitchOff;
            m_AllowSwitchOff = true;
            try { foreach (var t in m_Toggles.ToArray()) { if (sendCallback) t.isOn = false; else t.SetIsOnWithoutNotify(false); } }
            finally { m_AllowSwitchOff = old; }
        }
    }

    /// <summary>Holds the text (cut to characterLimit) and fires onValueChanged on a change; selecting it through the
    /// EventSystem focuses it, deselecting (or DeactivateInputField) fires onEndEdit. There is no keyboard.</summary>
    public class InputField : Selectable
    {
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }

        [SerializeField] protected string m_Text = string.Empty;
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
        public SubmitEvent onEndEdit { get { return m_OnEndEdit; } set { m_OnEndEdit = value; } }
        public OnChangeEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
        public bool isFocused => m_Focused;

        protected override void OnDisable() { m_Focused = false; base.OnDisable(); }

        public void ActivateInputField() { if (IsActive() && IsInteractable() && !m_Focused) { m_Focused = true; m_CaretPosition = m_Text.Length; } }
        public void DeactivateInputField() { if (!m_Focused) return; m_Focused = false; m_OnEndEdit.Invoke(m_Text); }
        public override void OnSelect(BaseEventData eventData) { base.OnSelect(eventData); ActivateInputField(); }
        public override void OnDeselect(BaseEventData eventData) { DeactivateInputField(); base.OnDeselect(eventData); }
    }

    /// <summary>Moves content (unrestricted) by drags (the pointer's move in the viewport) and scrolls;
    /// onValueChanged gets normalizedPosition whenever content moves.</summary>
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler, IScrollHandler
    {
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }

        [SerializeField] RectTransform m_Content, m_Viewport;
        [SerializeField] bool m_Horizontal = true, m_Vertical = true;
        [SerializeField] float m_ScrollSensitivity = 1f;
        [SerializeField] ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();
        Vector2 m_PointerStartLocalCursor, m_ContentStartPosition, m_PrevPosition;
        bool m_Dragging;

        protected ScrollRect() { }
        public RectTransform content { get { return m_Content; } set { m_Content = value; if (value != null) m_PrevPosition = value.anchoredPosition; } }
        public RectTransform viewport { get { return m_Viewport; } set { m_Viewport = value; } }
        public bool horizontal { get { return m_Horizontal; } set { m_Horizontal = value; } }
        public bool vertical { get { return m_Vertical; } set { m_Vertical = value; } }
        public float scrollSensitivity { get { return m_ScrollSensitivity; } set { m_ScrollSensitivity = value; } }
        public ScrollRectEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
        protected RectTransform viewRect => m_Viewport != null ? m_Viewport : (RectTransform)transform;

        static float Axis(Vector3 v, int axis) => axis == 0 ? v.x : v.y;
        void GetBounds(out Bounds view, out Bounds content)
        {
            var vr = viewRect.rect;
            view = new Bounds(vr.center, vr.size);
            content = m_Content != null ? RectTransformUtility.RelativeBounds(viewRect, m_Content) : new Bounds();
        }

        /// <summary>0 when content's left/bottom edge is at the viewport's, 1 at the right/top edge.</summary>
        public Vector2 normalizedPosition
        {
            get { return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); }
            set { SetNormalizedPosition(value.x, 0); SetNormalizedPosition(value.y, 1); }
        }
        public float horizontalNormalizedPosition { get { return GetNormalized(0); } set { SetNormalizedPosition(value, 0); } }
        public float verticalNormalizedPosition { get { return GetNormalized(1); } set { SetNormalizedPosition(value, 1); } }

        float GetNormalized(int axis)
        {
            if (m_Content == null) return 0;
            GetBounds(out var vb, out var cb);
            float vmin = Axis(vb.min, axis), cmin = Axis(cb.min, axis), hidden = Axis(cb.size, axis) - Axis(vb.size, axis);
            if (hidden <= 0) return vmin > cmin + 0.001f ? 1 : 0;
            return (vmin - cmin) / hidden;
        }
        protected virtual void SetNormalizedPosition(float value, int axis)
        {
            if (m_Content == null) return;
            GetBounds(out var vb, out var cb);
            float hidden = Axis(cb.size, axis) - Axis(vb.size, axis);
            if (hidden <= 0) return;
            float delta = Axis(vb.min, axis) - value * hidden - Axis(cb.min, axis);
            if (Mathf.Abs(delta) < 0.001f) return;
            var p = m_Content.anchoredPosition;
            if (axis == 0) p.x += delta; else p.y += delta;
            m_Content.anchoredPosition = p;
            ReportMove();
        }

        protected virtual void SetContentAnchoredPosition(Vector2 position)
        {
            var cur = m_Content.anchoredPosition;
            if (!m_Horizontal) position.x = cur.x;
            if (!m_Vertical) position.y = cur.y;
            if (position == cur) return;
            m_Content.anchoredPosition = position;
            ReportMove();
        }
        void ReportMove() { m_PrevPosition = m_Content.anchoredPosition; m_OnValueChanged.Invoke(normalizedPosition); }
        /// <summary>Reports a move of the content made from outside (e.g. a script setting anchoredPosition).</summary>
        protected virtual void LateUpdate() { if (m_Content != null && m_Content.anchoredPosition != m_PrevPosition) ReportMove(); }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || m_Content == null) return;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(viewRect, eventData.position, null, out m_PointerStartLocalCursor);
            m_ContentStartPosition = m_Content.anchoredPosition;
            m_Dragging = true;
        }
        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!m_Dragging || eventData.button != PointerEventData.InputButton.Left || !IsActive() || m_Content == null) return;
            if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(viewRect, eventData.position, null, out var local)) return;
            var pos = m_ContentStartPosition + (local - m_PointerStartLocalCursor);
            SetContentAnchoredPosition(pos);
        }
        public virtual void OnEndDrag(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left) m_Dragging = false;
        }
        /// <summary>Positive scrollDelta.y moves the content down (towards its top end), times scrollSensitivity.</summary>
        public virtual void OnScroll(PointerEventData data)
        {
            if (!IsActive() || m_Content == null) return;
            SetContentAnchoredPosition(m_Content.anchoredPosition - data.scrollDelta * m_ScrollSensitivity);
        }
    }

    /// <summary>Options and a value (clamped to the options) with onValueChanged. No popup list and no caption.</summary>
    public class Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            public OptionData() { }
            public OptionData(string text) { this.text = text; }
            public string text { get; set; }
            public Sprite image { get; set; }
        }
        [Serializable] public class DropdownEvent : UnityEvent<int> { }

        [SerializeField] int m_Value;
        [SerializeField] List<OptionData> m_Options = new List<OptionData>();
        [SerializeField] DropdownEvent m_OnValueChanged = new DropdownEvent();

        protected Dropdown() { }
        internal override void OnCloned() { m_Options = new List<OptionData>(m_Options); }
        public List<OptionData> options { get { return m_Options; } set { m_Options = value ?? new List<OptionData>(); } }
        public DropdownEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
        public int value { get { return m_Value; } set { Set(value, true); } }
        public void SetValueWithoutNotify(int input) => Set(input, false);
        void Set(int v, bool send)
        {
            if (m_Options.Count == 0) return;
            v = Mathf.Clamp(v, 0, m_Options.Count - 1);
            if (v == m_Value) return;
            m_Value = v;
            if (send) m_OnValueChanged.Invoke(m_Value);
        }
        public void AddOptions(List<OptionData> options) => m_Options.AddRange(options);
        public void AddOptions(List<string> options) { foreach (var s in options) m_Options.Add(new OptionData(s)); }
        public void ClearOptions() { m_Options.Clear(); m_Value = 0; }
    }
}
