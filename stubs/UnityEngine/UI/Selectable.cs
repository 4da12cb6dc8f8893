// Part of the plain stand-in for the Unity engine (UnityEngine.UI controls: Selectable, Button, Toggle, ToggleGroup, Slider, InputField).
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [Serializable]
    public struct ColorBlock
    {
        public Color normalColor { get; set; }
        public Color highlightedColor { get; set; }
        public Color pressedColor { get; set; }
        public Color disabledColor { get; set; }
        public float colorMultiplier { get; set; }
        public float fadeDuration { get; set; }

        public static ColorBlock defaultColorBlock
        {
            get
            {
                return new ColorBlock
                {
                    normalColor = Color.white,
                    highlightedColor = new Color(0.96f, 0.96f, 0.96f),
                    pressedColor = new Color(0.78f, 0.78f, 0.78f),
                    disabledColor = new Color(0.78f, 0.78f, 0.78f, 0.5f),
                    colorMultiplier = 1f,
                    fadeDuration = 0.1f
                };
            }
        }
    }

    public class Selectable : UIBehaviour
    {
        [NonSerialized] private static List<Selectable> s_Selectables = new List<Selectable>();

        [SerializeField] private bool m_Interactable = true;
        [SerializeField] private ColorBlock m_Colors = ColorBlock.defaultColorBlock;
        [SerializeField] private Graphic m_TargetGraphic;

        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }

        public ColorBlock colors
        {
            get { return m_Colors; }
            set { m_Colors = value; }
        }

        public Graphic targetGraphic
        {
            get { return m_TargetGraphic; }
            set { m_TargetGraphic = value; }
        }

        // Interactable, and no CanvasGroup above says otherwise.
        public virtual bool IsInteractable()
        {
            if (!m_Interactable)
            {
                return false;
            }
            // This loop checks every enabled CanvasGroup up to the root; Unity stops climbing at a
            // group that has ignoreParentGroups set.
            for (Transform t = transform; t != null; t = t.parent)
            {
                CanvasGroup g = t.GetComponent<CanvasGroup>();
                if (g != null && g.enabled && !g.interactable)
                {
                    return false;
                }
            }
            return true;
        }

        protected override void Awake()
        {
            if (m_TargetGraphic == null)
            {
                m_TargetGraphic = GetComponent<Graphic>();
            }
        }

        protected override void OnEnable()
        {
            s_Selectables.Add(this);
        }

        protected override void OnDisable()
        {
            s_Selectables.Remove(this);
        }

        public virtual void Select()
        {
            if (EventSystem.current != null)
            {
                EventSystem.current.SetSelectedGameObject(gameObject);
            }
        }

        // Automatic navigation: the nearest active, interactable selectable above (or below) this one.
        private Selectable FindVertical(float sign)
        {
            Vector3 me = transform.position;
            Selectable best = null;
            float bestScore = float.MaxValue;
            foreach (Selectable s in s_Selectables)
            {
                if (s == this || !s.IsInteractable() || !s.isActiveAndEnabled)
                {
                    continue;
                }
                Vector3 d = s.transform.position - me;
                if (d.y * sign <= 0f)
                {
                    continue;
                }
                // This ranks candidates by |dy| + 2|dx| between transform positions and ignores
                // navigation mode and explicit links, unlike Unity, which scores by direction and
                // distance from rect edges. For example, an offset of (10, 5) scores 25 and loses
                // to (0, 20), which scores 20.
                float score = Math.Abs(d.y) + Math.Abs(d.x) * 2f;
                if (score < bestScore)
                {
                    bestScore = score;
                    best = s;
                }
            }
            return best;
        }

        public virtual Selectable FindSelectableOnUp()
        {
            return FindVertical(1f);
        }

        public virtual Selectable FindSelectableOnDown()
        {
            return FindVertical(-1f);
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        [SerializeField] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return m_OnClick; }
            set { m_OnClick = value; }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // Any pointer button clicks here; Unity's Button ignores every button but the left
            // one.
            if (IsActive() && IsInteractable())
            {
                m_OnClick.Invoke();
            }
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        [SerializeField] private bool m_IsOn;
        [SerializeField] private ToggleGroup m_Group;
        public ToggleEvent onValueChanged = new ToggleEvent();
        public Graphic graphic;

        public ToggleGroup group
        {
            get { return m_Group; }
            set
            {
                m_Group = value;
                if (IsActive())
                {
                    SetToggleGroup(m_Group, true);
                }
            }
        }

        public bool isOn
        {
            get { return m_IsOn; }
            set { Set(value, true); }
        }

        public void SetIsOnWithoutNotify(bool value)
        {
            Set(value, false);
        }

        private void SetToggleGroup(ToggleGroup newGroup, bool setMemberValue)
        {
            ToggleGroup old = m_Group;
            if (m_Group != null)
            {
                m_Group.UnregisterToggle(this);
            }
            if (setMemberValue)
            {
                m_Group = newGroup;
            }
            if (newGroup != null && IsActive())
            {
                newGroup.RegisterToggle(this);
            }
            if (newGroup != null && newGroup != old && m_IsOn && IsActive())
            {
                newGroup.NotifyToggleOn(this);
            }
        }

        internal void Set(bool value, bool sendCallback)
        {
            if (m_IsOn == value)
            {
                return;
            }
            m_IsOn = value;
            if (m_Group != null && IsActive())
            {
                if (m_IsOn || (!m_Group.AnyTogglesOn() && !m_Group.allowSwitchOff))
                {
                    m_IsOn = true;
                    m_Group.NotifyToggleOn(this, sendCallback);
                }
            }
            // The graphic is never shown or hidden to match m_IsOn here, unlike Unity, which fades
            // it on each change.
            if (sendCallback)
            {
                onValueChanged.Invoke(m_IsOn);
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            SetToggleGroup(m_Group, false);
        }

        protected override void OnDisable()
        {
            SetToggleGroup(null, false);
            base.OnDisable();
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && IsInteractable())
            {
                isOn = !isOn;
            }
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        [SerializeField] private bool m_AllowSwitchOff;
        [NonSerialized] private List<Toggle> m_Toggles = new List<Toggle>();

        internal override void OnCloned()
        {
            m_Toggles = new List<Toggle>();
        }

        public bool allowSwitchOff
        {
            get { return m_AllowSwitchOff; }
            set { m_AllowSwitchOff = value; }
        }

        public void RegisterToggle(Toggle toggle)
        {
            if (!m_Toggles.Contains(toggle))
            {
                m_Toggles.Add(toggle);
            }
        }

        public void UnregisterToggle(Toggle toggle)
        {
            m_Toggles.Remove(toggle);
        }

        public void NotifyToggleOn(Toggle toggle)
        {
            NotifyToggleOn(toggle, true);
        }

        public void NotifyToggleOn(Toggle toggle, bool sendCallback)
        {
            // This accepts a toggle that is not registered in the group; Unity throws
            // ArgumentException for one.
            foreach (Toggle t in m_Toggles.ToArray())
            {
                if (t != toggle)
                {
                    t.Set(false, sendCallback);
                }
            }
        }

        public bool AnyTogglesOn()
        {
            return m_Toggles.Exists(t => t.isOn);
        }

        public IEnumerable<Toggle> ActiveToggles()
        {
            return m_Toggles.FindAll(t => t.isOn);
        }

        public void SetAllTogglesOff()
        {
            bool old = m_AllowSwitchOff;
            m_AllowSwitchOff = true;
            foreach (Toggle t in m_Toggles.ToArray())
            {
                t.isOn = false;
            }
            m_AllowSwitchOff = old;
        }
    }

    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        [SerializeField] private float m_MinValue;
        [SerializeField] private float m_MaxValue = 1f;
        [SerializeField] private bool m_WholeNumbers;
        [SerializeField] protected float m_Value;
        [SerializeField] private SliderEvent m_OnValueChanged = new SliderEvent();

        public SliderEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        public float minValue
        {
            get { return m_MinValue; }
            set { m_MinValue = value; Set(m_Value, false); }
        }

        public float maxValue
        {
            get { return m_MaxValue; }
            set { m_MaxValue = value; Set(m_Value, false); }
        }

        public bool wholeNumbers
        {
            get { return m_WholeNumbers; }
            set { m_WholeNumbers = value; Set(m_Value, false); }
        }

        public virtual float value
        {
            get { return m_WholeNumbers ? Mathf.RoundToInt(m_Value) : m_Value; }
            set { Set(value, true); }
        }

        public float normalizedValue
        {
            get { return m_MaxValue == m_MinValue ? 0f : (value - m_MinValue) / (m_MaxValue - m_MinValue); }
            set { this.value = m_MinValue + (m_MaxValue - m_MinValue) * Mathf.Clamp01(value); }
        }

        public virtual void SetValueWithoutNotify(float input)
        {
            Set(input, false);
        }

        protected virtual void Set(float input, bool sendCallback)
        {
            float v = Mathf.Clamp(input, Math.Min(m_MinValue, m_MaxValue), Math.Max(m_MinValue, m_MaxValue));
            if (m_WholeNumbers)
            {
                v = Mathf.RoundToInt(v);
            }
            if (m_Value == v)
            {
                return;
            }
            m_Value = v;
            if (sendCallback)
            {
                m_OnValueChanged.Invoke(v);
            }
        }
    }

    public class InputField : Selectable, IPointerClickHandler
    {
        public enum ContentType
        {
            Standard,
            Autocorrected,
            IntegerNumber,
            DecimalNumber,
            Alphanumeric,
            Name,
            EmailAddress,
            Password,
            Pin,
            Custom
        }

        [Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        [Serializable]
        public class SubmitEvent : UnityEvent<string>
        {
        }

        [SerializeField] protected string m_Text = "";
        [SerializeField] private int m_CharacterLimit;
        [SerializeField] private ContentType m_ContentType;
        [SerializeField] private bool m_ReadOnly;
        [SerializeField] protected Text m_TextComponent;
        [SerializeField] protected Graphic m_Placeholder;
        [SerializeField] private OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        [SerializeField] private SubmitEvent m_OnEndEdit = new SubmitEvent();
        [NonSerialized] private bool m_Focused;

        public string text
        {
            get { return m_Text; }
            set { SetText(value, true); }
        }

        public void SetTextWithoutNotify(string input)
        {
            SetText(input, false);
        }

        private void SetText(string value, bool sendCallback)
        {
            value = value ?? "";
            if (m_CharacterLimit > 0 && value.Length > m_CharacterLimit)
            {
                value = value.Substring(0, m_CharacterLimit);
            }
            if (m_Text == value)
            {
                return;
            }
            m_Text = value;
            if (m_TextComponent != null)
            {
                // Only Password changes what is shown, and the placeholder is never toggled. Unity
                // also filters characters by content type and enables the placeholder only while
                // the text is empty.
                m_TextComponent.text = m_ContentType == ContentType.Password ? new string('*', value.Length) : value;
            }
            if (sendCallback)
            {
                m_OnValueChanged.Invoke(m_Text);
            }
        }

        public int characterLimit
        {
            get { return m_CharacterLimit; }
            set { m_CharacterLimit = value; SetText(m_Text, false); }
        }

        public ContentType contentType
        {
            get { return m_ContentType; }
            // Unity's setter also applies the type's line, input and validation settings; here the
            // setter only stores the type, so the shown label keeps its old masking until the text
            // next changes.
            set { m_ContentType = value; }
        }

        public bool readOnly
        {
            get { return m_ReadOnly; }
            set { m_ReadOnly = value; }
        }

        public Text textComponent
        {
            get { return m_TextComponent; }
            set { m_TextComponent = value; }
        }

        public Graphic placeholder
        {
            get { return m_Placeholder; }
            set { m_Placeholder = value; }
        }

        public OnChangeEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        public SubmitEvent onEndEdit
        {
            get { return m_OnEndEdit; }
            set { m_OnEndEdit = value; }
        }

        public bool isFocused
        {
            get { return m_Focused; }
        }

        public void ActivateInputField()
        {
            // Focus starts at once here; Unity only marks the field and activates it on its next
            // update.
            m_Focused = true;
            Select();
        }

        public void DeactivateInputField()
        {
            if (m_Focused)
            {
                m_Focused = false;
                m_OnEndEdit.Invoke(m_Text);
            }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && IsInteractable())
            {
                ActivateInputField();
            }
        }

        protected override void OnDisable()
        {
            m_Focused = false;
            base.OnDisable();
        }
    }
}
