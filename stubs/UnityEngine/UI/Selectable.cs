// Stand-in for Unity: UnityEngine.UI.Selectable, Button, Toggle and Slider.
// The host side "clicks" with onClick.Invoke() and moves a toggle or slider through isOn / value;
// no pointer raycasting happens. Toggle and Slider raise onValueChanged only when the value changes.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class Selectable : MonoBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        private bool _isOn;

        public ToggleEvent onValueChanged { get; } = new ToggleEvent();

        public bool isOn
        {
            get { return _isOn; }
            set
            {
                if (_isOn == value)
                {
                    return;
                }
                _isOn = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    /// <summary>
    /// Value kept inside [minValue, maxValue] and rounded when wholeNumbers is set; changing the range
    /// or wholeNumbers re-applies that to the current value (raising onValueChanged if it moves).
    /// </summary>
    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        private float _minValue;
        private float _maxValue = 1f;
        private bool _wholeNumbers;
        private float _value;

        public SliderEvent onValueChanged { get; } = new SliderEvent();

        public float minValue
        {
            get { return _minValue; }
            set
            {
                _minValue = value;
                Set(_value);
            }
        }

        public float maxValue
        {
            get { return _maxValue; }
            set
            {
                _maxValue = value;
                Set(_value);
            }
        }

        public bool wholeNumbers
        {
            get { return _wholeNumbers; }
            set
            {
                _wholeNumbers = value;
                Set(_value);
            }
        }

        public float value
        {
            get { return _wholeNumbers ? (float)Math.Round(_value) : _value; }
            set { Set(value); }
        }

        /// <summary>The value as a fraction of the range (0 when the range is empty).</summary>
        public float normalizedValue
        {
            get { return Mathf.Approximately(_minValue, _maxValue) ? 0f : Mathf.Clamp01((value - _minValue) / (_maxValue - _minValue)); }
        }

        private void Set(float input)
        {
            float next = Mathf.Clamp(input, _minValue, _maxValue);
            if (_wholeNumbers)
            {
                next = (float)Math.Round(next);
            }
            if (next == _value)
            {
                return;
            }
            _value = next;
            onValueChanged.Invoke(next);
        }
    }
}
