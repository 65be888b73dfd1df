// Stand-in for UnityEngine.UI selectables (Unity engine absent): Button, Toggle, ToggleGroup, Slider, Scrollbar, InputField, Dropdown.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
    {
        public bool interactable { get; set; } = true;

        public virtual void OnPointerDown(PointerEventData eventData)
        {
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
        }

        public virtual void OnPointerExit(PointerEventData eventData)
        {
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        /// <summary>
        /// The event data is ignored, so a click with any pointer button fires onClick. Unity's
        /// Button and Toggle react only to the left button.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (isActiveAndEnabled && interactable)
                onClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        private bool _isOn;
        private ToggleGroup _group;

        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();

        public bool isOn
        {
            get => _isOn;
            set
            {
                _group?.Register(this);
                if (_isOn == value)
                    return;
                if (!value && _group != null && !_group.allowSwitchOff && _group.IsOnlyActive(this))
                    return;
                _isOn = value;
                if (value && _group != null)
                    _group.TurnOthersOff(this);
                onValueChanged.Invoke(value);
            }
        }

        public ToggleGroup group
        {
            get => _group;
            set
            {
                _group?.Unregister(this);
                _group = value;
                _group?.Register(this);
                if (_isOn && _group != null)
                    _group.TurnOthersOff(this);
            }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (isActiveAndEnabled && interactable)
                isOn = !isOn;
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        private readonly List<Toggle> _toggles = new List<Toggle>();

        internal bool allowSwitchOff;

        internal void Register(Toggle toggle)
        {
            if (!_toggles.Contains(toggle))
                _toggles.Add(toggle);
        }

        internal void Unregister(Toggle toggle) => _toggles.Remove(toggle);

        internal bool IsOnlyActive(Toggle toggle) => _toggles.TrueForAll(t => t == toggle || !t.isOn);

        internal void TurnOthersOff(Toggle active)
        {
            foreach (Toggle toggle in _toggles.ToArray())
            {
                if (toggle != active && toggle.isOn)
                {
                    bool allow = allowSwitchOff;
                    allowSwitchOff = true;
                    toggle.isOn = false;
                    allowSwitchOff = allow;
                }
            }
        }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float>
        {
        }

        private float _value;

        public SliderEvent onValueChanged { get; set; } = new SliderEvent();

        public float value
        {
            get => _value;
            set
            {
                // Clamps to a fixed range of 0 to 1. Unity's Slider clamps to its minValue and
                // maxValue, which only default to 0 and 1.
                float clamped = Mathf.Clamp01(value);
                if (_value == clamped)
                    return;
                _value = clamped;
                onValueChanged.Invoke(clamped);
            }
        }
    }

    public class Scrollbar : Selectable
    {
        private float _value;

        public float value
        {
            get => _value;
            set => _value = Mathf.Clamp01(value);
        }
    }

    public class InputField : Selectable
    {
        private string _text = "";

        public string text
        {
            get => _text;
            set => _text = value ?? "";
        }
    }

    public class Dropdown : Selectable
    {
        public class OptionData
        {
            public OptionData(string text)
            {
                this.text = text;
            }

            public string text { get; set; }
        }

        private readonly List<OptionData> _options = new List<OptionData>();
        private Text _captionText;

        public Text captionText
        {
            get
            {
                // On first read, a Text is created on a new child named Label. Unity's captionText
                // is a plain reference that stays null until one is assigned.
                if (_captionText == null)
                {
                    var label = new GameObject("Label");
                    label.transform.SetParent(transform, false);
                    _captionText = label.AddComponent<Text>();
                    RefreshCaption();
                }
                return _captionText;
            }
        }

        public void AddOptions(List<OptionData> options)
        {
            _options.AddRange(options);
            RefreshCaption();
        }

        public void ClearOptions()
        {
            _options.Clear();
            RefreshCaption();
        }

        private void RefreshCaption()
        {
            // The caption always shows the first option, since this stub keeps no selected value.
            // Unity shows the option at the dropdown's value index.
            if (_captionText != null)
                _captionText.text = _options.Count > 0 ? _options[0].text : "";
        }
    }
}
